using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	/// <summary>
	/// A vCard property whose value is built from its sub-properties (the parts of a name, an
	/// address or a telephone number).
	/// </summary>
	[Serializable]
	public abstract class vCardPropertyGroup : vCardPropertyBase
	{
		protected vCardPropertyGroup(string category, string displayName, string description, int sortOrder, string name)
			: base(category, displayName, description, sortOrder, name)
		{
		}

		protected vCardPropertyGroup(string category, string displayName, string description, int sortOrder, string name, string value)
			: base(category, displayName, description, sortOrder, name, value)
		{
		}

		/// <summary>
		/// Gets whether any of the sub-properties holds a value.
		/// </summary>
		protected bool HasGroupValue
		{
			get { return Properties.Values.Any(property => !string.IsNullOrEmpty(property.Value)); }
		}

		protected override void FillAttributes(IList<Attribute> attributes)
		{
			base.FillAttributes(attributes);
			// The grid expands a group into its sub-properties, in their sequence.
			attributes.Add(new TypeConverterAttribute(typeof(vCardContainerTypeConverter)));
		}

		protected override bool ShouldRenderValue(IvCardContext context)
		{
			// A group is written when one of its parts resolves to text.
			return base.ShouldRenderValue(context) ||
				Properties.Values.Any(property => !string.IsNullOrEmpty(context.ResolveValue(property.Value)));
		}
	}
}
