using System;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Resources;
using Melmeto.Data.Templates.Renderer.Helpers;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// Provides an insertable HyperLink fragment to allow design-inberit configuration
    /// to produce HTML hyperlinks in the message.
    /// </summary>
    [Serializable]
    [InsertableComponent("HomePage", "Melmeto.Data.Templates.Components.HomePage")]
    [Obsolete("Use the newer class 'NewHomePage'")]
    [SupportedProducts]
    public class HomePage : Hyperlink, ICopy<HomePage>
    {
        #region MEMBER VARIABLES

        /// <summary>
        /// Read once from resources when the object is built, then kept as this instance's display
        /// name.
        /// </summary>
        private readonly string _defaultDisplayName = Localize.HomePage_DefaultDisplayName_Web_page__as_hyperlink_;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Default constructor
        /// </summary>
        public HomePage()
        {
            DisplayName = _defaultDisplayName;
        }

        /// <summary>
        /// Construct a new HyperLink from the active designer options
        /// </summary>
        /// <param name="part"></param>
        public HomePage(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;

            // Replaces whatever link the base class set up, so the link is only the scheme and the
            // web page field.
            Link.Clear();
            // A fixed scheme is put in front, so the directory value is expected to be a host and
            // path without one.
            Link.AddConstant("http://");
            Link.AddField("AD", "WebPage");
            // The same field is shown as the visible text, so reader and link show one address.
            LinkText.AddField("AD", "WebPage");
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public HomePage(HomePage other) : base(other) { }
        #endregion

        #region DESIGN TIME PROPERTIES

        /// <summary>
        /// Human-readable name
        /// </summary>
        [LocalizedDefaultValueAttribute(typeof(HomePage), "HomePage_DefaultDisplayName_Web_page__as_hyperlink_")]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return _defaultDisplayName; }
        }

        /// <summary>Category where we will appear in the list.</summary>
        public override string Category
        {
            get { return Localize.HomePage_Category_Message_Sender + "." + Localize.HomePage_Category_General; }
        }

        /// <summary>Category where we will appear in the list.</summary>
        public override string CategorySort
        {
            get { return "001"; }
        }

        /// <summary>Sort order of the fragment in the category</summary>
        public override string Sort
        {
            // Sort keys are compared as text, so the padding keeps "0095" after "0085".
            get { return "0095"; }
        }
        /// <summary>Text describing what the fragment does.</summary>
        public override string Description
        {
            get { return Localize.HomePage_Description_The_Web_page_from_the_AD_including_a_hyperlink; }
        }

        /// <summary>Icon to use for the fragment in the available fragments list.</summary>
        public override Icon Icon
        {
            get { return Icons.HomePage; }
        }
        #endregion

        #region Implementation of IInsertableObject
        /// <summary>
        /// Called when the owning template needs a new instance of the object
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            return new HomePage(part);
        }

        /// <summary>
        /// Clone this floating object
        /// </summary>
        /// <returns>A new deep copy of the floating object</returns>
        public override object Clone()
        {
            return new HomePage(this);
        }
        #endregion

        /// <summary>
        /// Perform copying from another fragment.
        /// </summary>
        /// <param name="other"></param>
        protected override void InternalCopyFrom(object other)
        {
            // Any other type arrives here as null and is passed down to the base CopyFrom.
            CopyFrom(other as HomePage);
        }

        /// <summary>
        /// Perform copying from another fragment.
        /// </summary>
        /// <param name="other"></param>
        public void CopyFrom(HomePage other)
        {
            base.CopyFrom(other);
        }
    }
}
