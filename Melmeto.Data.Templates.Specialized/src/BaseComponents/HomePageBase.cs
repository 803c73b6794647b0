/*
 * Base for a hyperlink field showing the sender's web page. Derived classes name the directory
 * type and property holding the address, and the part-aware constructor binds both link target and
 * visible text to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Interfaces;
using Melmeto.DirectoryServices;


namespace Melmeto.Data.Templates.Specialized.BaseComponents
{
	[Serializable]
	[XmlType("HomePageBase2")]
	[XmlRoot("HomePageBase2")]
	public abstract class HomePageBase : Hyperlink, ICopy<HomePageBase>
	{
		private const string DefaultDisplayName = "Web page (as hyperlink)";

		public HomePageBase()
		{
			DisplayName = DefaultDisplayName;
		}

		/// <summary>
		/// Link is cleared so the constant prefix comes first: the target is that prefix followed
		/// by the directory value, while the visible text is the value alone. The abstract members
		/// run here before any derived constructor body, so their overrides must not rely on
		/// derived instance state.
		/// </summary>
		public HomePageBase(IInsertableObject insertableObject, PartBase part)
			: base(insertableObject, part)
		{
			DisplayName = DefaultDisplayName;
			Link.Clear();
			Link.AddConstant("http://");
			Link.AddField(ImprintType, WebPagePropName);
			LinkText.AddField(ImprintType, WebPagePropName);
		}

		public HomePageBase(HomePageBase other)
			: base(other)
		{ }

		public void CopyFrom(HomePageBase other)
		{
			base.CopyFrom(other);
		}

		protected abstract override void InternalCopyFrom(object other);

		public abstract override string Category { get; }

		public abstract override string CategorySort { get; }

		public abstract override string Sort { get; }

		public abstract override string Description { get; }

		public abstract override Icon Icon { get; }

		public abstract override IFragment CreateFragment(PartBase part);

		public abstract override object Clone();

		protected abstract Type ImprintType { get; }

		protected abstract string WebPagePropName { get; }

		[DefaultValue(DefaultDisplayName)]
		public override string DisplayName
		{
			get { return base.DisplayName; }
			set { base.DisplayName = value; }
		}
	}
}
