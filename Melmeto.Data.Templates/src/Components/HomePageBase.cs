using System;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.Attributes;
using Melmeto.Data.Templates.Components.Base;

namespace Melmeto.Data.Templates.Components
{
	/// <summary>
	/// Abstract class for a home page from Active Directory.
	/// </summary>
	[Serializable]
	[XmlType("HomePageBase2")]
    [XmlRoot("HomePageBase2")]
    public abstract class HomePageBase : Hyperlink, ICopy<HomePageBase>
	{
		#region Constructors

		/// <summary>
		/// HomePageBase constructor
		/// </summary>
		protected HomePageBase()
		{
			DisplayName = _defaultDisplayName;
		}

		/// <summary>
		/// HomePageBase constructor
		/// </summary>
		/// <param name="part"></param>
		protected HomePageBase(PartBase part) : base(part)
		{
			DisplayName = _defaultDisplayName;
			Link.Clear();
			Link.AddConstant("http://");
			Link.AddField(WebPagePropSource, WebPagePropName);
			LinkText.AddField(WebPagePropSource, WebPagePropName);
		}

		/// <summary>
		/// HomePageBase copy constructor
		/// </summary>
		/// <param name="other"></param>
		public HomePageBase(HomePageBase other) : base(other)
		{
		}

		#endregion

		#region Copy methods

		/// <summary>
		/// Copy from other
		/// </summary>
		/// <param name="other"></param>
		public void CopyFrom(HomePageBase other)
		{
			base.CopyFrom(other);
		}

		/// <summary>
		/// Inner copy implementation
		/// </summary>
		/// <param name="other"></param>
		protected abstract override void InternalCopyFrom(object other);

		/// <summary>
		/// Creates a copy of this component
		/// </summary>
		/// <returns></returns>
		public abstract override object Clone();

		#endregion

		#region Component description

		/// <summary>
		/// Category of the component
		/// </summary>
		public abstract override string Category { get; }

		/// <summary>
		/// Sort key of the category
		/// </summary>
		public abstract override string CategorySort { get; }

		/// <summary>
		/// Sort key of the component
		/// </summary>
		public abstract override string Sort { get; }

		/// <summary>
		/// Description of the component
		/// </summary>
		public abstract override string Description { get; }

		/// <summary>
		/// Icon of the component
		/// </summary>
		public abstract override Icon Icon { get; }

		/// <summary>
		/// Creates the fragment for the given part
		/// </summary>
		/// <param name="part"></param>
		/// <returns></returns>
		public abstract override IFragment CreateFragment(PartBase part);

		#endregion

		#region Public properties

		protected abstract string WebPagePropSource { get; }
		protected abstract string WebPagePropName { get; }

		#endregion

        #region Private variables
		
        private readonly string _defaultDisplayName = Resources.Localize.HomePageBase_DefaultDisplayName_Web_page__as_hyperlink_;

        #endregion

        #region Public propeties

        [LocalizedDefaultValueAttribute(typeof(HomePageBase), "HomePageBase_DefaultDisplayName_Web_page__as_hyperlink_")]
		[System.ComponentModel.Browsable(false)]
        public override string DisplayName
		{
            // The getter always returns the localized default, so assigning DisplayName does not
            // change what is read back.
            get { return _defaultDisplayName; }
		}

		#endregion
	}
}
