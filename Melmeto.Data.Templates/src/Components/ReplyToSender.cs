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
    [InsertableComponent("ReplyToSender", "Melmeto.Data.Templates.Components.ReplyToSender")]
    [Obsolete("Use the newer class 'NewReplyToSender'")]
    [SupportedProducts]
    public class ReplyToSender : Hyperlink, ICopy<ReplyToSender>
    {
        #region MEMBER VARIABLES

        /// <summary>
        /// Read once from resources when the object is built, then kept as this instance's display
        /// name.
        /// </summary>
        private readonly string _defaultDisplayName = Localize.ReplyToSender_DefaultDisplayName_E_mail__as_hyperlink_;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Default constructor
        /// </summary>
        public ReplyToSender()
        {
            DisplayName = _defaultDisplayName;
        }

        /// <summary>
        /// Construct a new HyperLink from the active designer options
        /// </summary>
        /// <param name="part"></param>
        public ReplyToSender(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;

            // Replaces the base link so it holds only the mailto scheme and the sender's address.
            Link.Content.Clear();
            Link.Content.AddFragment(new ConstantFragment("mailto:"));
            Link.Content.AddFragment(new FormatableStringFragment(new TemplateField("AD", "EmailAddress"), part));
            // The visible text is the same address the link targets; ContactBlock styles this
            // first fragment.
            LinkText.Content.AddFragment(new FormatableStringFragment(new TemplateField("AD", "EmailAddress"), part));

            // The tooltip reads as the prompt from resources followed by the sender's display
            // name.
            Title.Content.AddFragment(new ConstantFragment(Localize.ReplyToSender_ReplyToSender_Click_to_send_email_to_));
            Title.Content.AddFragment(new FormatableStringFragment(new TemplateField("AD", "DisplayName"), part));
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public ReplyToSender(ReplyToSender other)
            : base(other)
        {
        }
        #endregion

        #region DESIGN TIME PROPERTIES

        /// <summary>
        /// Human-readable name
        /// </summary>
        [LocalizedDefaultValueAttribute(typeof(ReplyToSender), "ReplyToSender_DefaultDisplayName_E_mail__as_hyperlink_")]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return _defaultDisplayName; }
        }

        /// <summary>Category where we will appear in the list.</summary>
        public override string Category
        {
            get { return Localize.ReplyToSender_Category_Message_Sender + "." + Localize.ReplyToSender_Category_General; }
        }

        /// <summary>Category where we will appear in the list.</summary>
        public override string CategorySort
        {
            get { return "001"; }
        }

        /// <summary>Sort order of the fragment in the category</summary>
        public override string Sort
        {
            get { return "0085"; }
        }
        /// <summary>Text describing what the fragment does.</summary>
        public override string Description
        {
            get { return Localize.ReplyToSender_Description_The_E_mail_from_the_AD_including_a_mailto__hyperlink; }
        }

        /// <summary>Icon to use for the fragment in the available fragments list.</summary>
        public override Icon Icon
        {
            get { return Icons.ReplyToSender; }
        }
        #endregion

        #region Implementation of IInsertableObject
        /// <summary>
        /// Called when the owning template needs a new instance of the object
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            return new ReplyToSender(part);
        }

        /// <summary>
        /// Clone this floating object
        /// </summary>
        /// <returns>A new deep copy of the floating object</returns>
        public override object Clone()
        {
            return new ReplyToSender(this);
        }
        #endregion

        /// <summary>
        /// Perform copying from another fragment.
        /// </summary>
        /// <param name="other"></param>
        protected override void InternalCopyFrom(object other)
        {
            // Any other type arrives here as null and is passed down to the base CopyFrom.
            CopyFrom(other as ReplyToSender);
        }

        /// <summary>
        /// Perform copying from another fragment.
        /// </summary>
        /// <param name="other"></param>
        public void CopyFrom(ReplyToSender other)
        {
            base.CopyFrom(other);
        }
    }
}
