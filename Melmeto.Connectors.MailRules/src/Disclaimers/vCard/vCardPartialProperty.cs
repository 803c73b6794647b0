using System;
using System.Collections.Generic;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	/// <summary>
	/// One part of a <see cref="vCardPropertyGroup"/>: it has no vCard name of its own and is
	/// written through its group.
	/// </summary>
	[Serializable]
	public class vCardPartialProperty : vCardPropertyBase
	{
		public vCardPartialProperty(string category, string displayName, string description, int sortOrder)
			: this(category, displayName, description, sortOrder, string.Empty)
		{
		}

		public vCardPartialProperty(string category, string displayName, string description, int sortOrder, string value)
			: base(category, displayName, description, sortOrder, string.Empty, value)
		{
		}

		public override bool IsCharsetRequired
		{
			get { return false; }
		}

		protected override bool ShouldRenderValue(IvCardContext context)
		{
			// Written by its group only.
			return false;
		}

		protected override void DefineProperties(IDictionary<string, vCardPropertyBase> properties)
		{
			// A part has no sub-properties.
		}
	}

	/// <summary>
	/// A part that is not shown in the grid; its value is the imprint field of the same name.
	/// </summary>
	[Serializable]
	public sealed class vCardHiddenProperty : vCardPartialProperty
	{
		public vCardHiddenProperty(string category, int sortOrder, string value)
			: base(category, value, string.Empty, sortOrder, value)
		{
		}

		public override bool IsVisible
		{
			get { return false; }
		}
	}
}
