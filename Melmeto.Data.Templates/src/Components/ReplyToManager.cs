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
    [InsertableComponent("ReplyToManager", "Melmeto.Data.Templates.Components.ReplyToManager")]
    [Obsolete("Use the newer class 'NewReplyToManager'")]
    [SupportedProducts]
    public class ReplyToManager : Hyperlink, ICopy<ReplyToManager>
    {
        #region MEMBER VARIABLES

        /// <summary>
        /// Read once from resources when the object is built, then kept as this instance's display
        /// name.
        /// </summary>
        private readonly string _defaultDisplayName = Localize.ReplyToManager_DefaultDisplayName_Manager_s_E_mail__as_hyperlink_;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Default constructor
        /// </summary>
        public ReplyToManager()
        {
            DisplayName = _defaultDisplayName;
        }

        /// <summary>
        /// Construct a new HyperLink from the active designer options
        /// </summary>
        /// <param name="part"></param>
        public ReplyToManager(PartBase part)
            : base(part)
        {
            DisplayName = _defaultDisplayName;

            // Replaces the base link so it holds only the mailto scheme and the manager's address.
            Link.Content.Clear();
            Link.Content.AddFragment(new ConstantFragment("mailto:"));
            Link.Content.AddFragment(new FormatableStringFragment(new TemplateField("AD", "ManagerEmail"), part));
            // The visible text is the same address the link targets.
            LinkText.Content.AddFragment(new FormatableStringFragment(new TemplateField("AD", "ManagerEmail"), part));

            // The tooltip reads as the prompt from resources followed by the manager's display
            // name.
            Title.Content.AddFragment(new ConstantFragment(Localize.ReplyToManager_ReplyToManager_Click_to_send_email_to_));
            Title.Content.AddFragment(new FormatableStringFragment(new TemplateField("AD", "ManagerDisplayName"), part));
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="other"></param>
        public ReplyToManager(ReplyToManager other)
            : base(other)
        {
        }
        #endregion

        #region DESIGN TIME PROPERTIES

        /// <summary>
        /// Human-readable name
        /// </summary>
        [LocalizedDefaultValueAttribute(typeof(ReplyToManager), "ReplyToManager_DefaultDisplayName_Manager_s_E_mail__as_hyperlink_")]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return _defaultDisplayName; }
        }

        /// <summary>Category where we will appear in the list.</summary>
        public override string Category
        {
            get { return Localize.ReplyToManager_Category_Message_Sender + "." + Localize.ReplyToManager_Category_Organization; }
        }

        /// <summary>Category where we will appear in the list.</summary>
        public override string CategorySort
        {
            get { return "004"; }
        }

        /// <summary>Sort order of the fragment in the category</summary>
        public override string Sort
        {
            get { return "0046"; }
        }
        /// <summary>Text describing what the fragment does.</summary>
        public override string Description
        {
            get { return Localize.ReplyToManager_Description_The_Manager_s_E_mail_from_the_AD_including_a_mailto__hyperlink; }
        }

        /// <summary>Icon to use for the fragment in the available fragments list.</summary>
        public override Icon Icon
        {
            // Shares the sender's icon.
            get { return Icons.ReplyToSender; }
        }
        #endregion

        #region Implementation of IInsertableObject
        /// <summary>
        /// Called when the owning template needs a new instance of the object
        /// </summary>
        public override IFragment CreateFragment(PartBase part)
        {
            return new ReplyToManager(part);
        }

        /// <summary>
        /// Clone this floating object
        /// </summary>
        /// <returns>A new deep copy of the floating object</returns>
        public override object Clone()
        {
            return new ReplyToManager(this);
        }
        #endregion

        /// <summary>
        /// Perform copying from another fragment.
        /// </summary>
        /// <param name="other"></param>
        protected override void InternalCopyFrom(object other)
        {
            // Any other type arrives here as null and is passed down to the base CopyFrom.
            CopyFrom(other as ReplyToManager);
        }

        /// <summary>
        /// Perform copying from another fragment.
        /// </summary>
        /// <param name="other"></param>
        public void CopyFrom(ReplyToManager other)
        {
            base.CopyFrom(other);
        }
    }
}
