/*
 * Defines a template component that gives ReplyToSenderBase the AD property names for a manager's
 * display name and e-mail address, "ManagerDisplayName" and "ManagerEmail", both from the "AD"
 * source. Those four overrides choose which values the base works with. The rest of the class pins
 * the display name to a constant and supplies fixed picker text, icon and sort keys. It has no
 * fields of its own, so cloning and copying only forward to the base.
 */
using System;
using System.ComponentModel;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Resources;
using System.Drawing;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components
{
    [Serializable]
    [InsertableComponent("ReplyToManager", "Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components.ReplyToManager")]
    [Obsolete]
    [SupportedProducts(SupportedProductFlags.None)]
    public sealed class LegacyARReplyToManager : ReplyToSenderBase, ICopy<LegacyARReplyToManager>
    {
        /// <summary>
        /// Used by both non-copy constructors, the DisplayName getter and its DefaultValue
        /// attribute; it is a const because attribute arguments must be compile-time constants.
        /// </summary>
        private const string DefaultDisplayName = "Manager E-mail (as hyperlink)";

        public LegacyARReplyToManager()
        {
            DisplayName = DefaultDisplayName;
        }

        public LegacyARReplyToManager(PartBase part)
            : base(part)
        {
            DisplayName = DefaultDisplayName;
        }

        public LegacyARReplyToManager(LegacyARReplyToManager other)
            : base(other)
        {
        }

        /// <summary>
        /// Each name is paired with a source, and both pairs here use "AD", so the display name and
        /// the address are read from the same source.
        /// </summary>
        protected override string DisplayNamePropName
        {
            get { return "ManagerDisplayName"; }
        }

        protected override string DisplayNamePropSource
        {
            get { return "AD"; }
        }

        protected override string EmailAddressPropName
        {
            get { return "ManagerEmail"; }
        }

        protected override string EmailAddressPropSource
        {
            get { return "AD"; }
        }

        public override string Category
        {
            get { return "Message Sender.Organization"; }
        }

        public override string CategorySort
        {
            get { return "004"; }
        }

        public override string Description
        {
            get { return "The Manager's E-mail from the AD including a mailto: hyperlink"; }
        }

        /// <summary>
        /// DisplayName always returns the English constant, while TheDefaultDisplayName below
        /// returns a localized resource string, so the two can differ whenever the resource text is
        /// not exactly "Manager E-mail (as hyperlink)".
        /// </summary>
        [DefaultValue(DefaultDisplayName)]
        [Browsable(false)]
        public override string DisplayName
        {
            get { return DefaultDisplayName; }
        }
        
        protected override string TheDefaultDisplayName
        {
            get { return Localize.NewReplyToManager_TheDefaultDisplayName_Manager_s_E_mail__as_hyperlink_; }
        }

        public override Icon Icon
        {
            get { return Icons.ReplyToSender; }
        }

        /// <summary>
        /// "0046" as a zero-padded text key places this entry ahead of "0085" and "0095" used by
        /// the sender and home page components.
        /// </summary>
        public override string Sort
        {
            get { return "0046"; }
        }

        public override object Clone()
        {
            return new LegacyARReplyToManager(this);
        }

        public void CopyFrom(LegacyARReplyToManager other)
        {
            base.CopyFrom(other);
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new LegacyARReplyToManager(part);
        }

        /// <summary>
        /// Objects of other types arrive at CopyFrom as null because of the as-cast.
        /// </summary>
        protected override void InternalCopyFrom(object other)
        {
            CopyFrom(other as LegacyARReplyToManager);
        }
    }
}
