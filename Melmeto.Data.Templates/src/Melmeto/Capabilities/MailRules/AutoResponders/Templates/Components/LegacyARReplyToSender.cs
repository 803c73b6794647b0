/*
 * Defines a template component that points ReplyToSenderBase at the "DisplayName" and
 * "EmailAddress" properties from the "AD" source. It uses the same base as the manager component
 * but with the sender's own fields. No constructor here sets DisplayName and the property is not
 * overridden, so the display name stays whatever the base provides, unlike the sibling components
 * that pin it. Cloning and copying forward to the base, and the other overrides are fixed picker
 * text, icon and sort keys.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Components;
using Melmeto.Data.Templates.Renderer.Helpers;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components
{
    [Serializable]
    [InsertableComponent("ReplyToSender", "Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components.ReplyToSender")]
    [Obsolete]
    [SupportedProducts(SupportedProductFlags.None)]
    public class LegacyARReplyToSender : ReplyToSenderBase, ICopy<LegacyARReplyToSender>
    {
        public LegacyARReplyToSender()
        {
        }

        public LegacyARReplyToSender(PartBase part)
            : base(part)
        {
        }

        public LegacyARReplyToSender(LegacyARReplyToSender other)
            : base(other)
        {
        }

        /// <summary>
        /// These four name and source overrides are the only lookup behaviour this class adds;
        /// changing any string changes which value the base reads.
        /// </summary>
        protected override string DisplayNamePropName
        {
            get { return "DisplayName"; }
        }

        protected override string DisplayNamePropSource
        {
            get { return "AD"; }
        }

        protected override string EmailAddressPropName
        {
            get { return "EmailAddress"; }
        }

        protected override string EmailAddressPropSource
        {
            get { return "AD"; }
        }

        /// <summary>
        /// This component has the same category and CategorySort as LegacyARHomePage, so only the
        /// Sort keys "0085" and "0095" separate the two within that group.
        /// </summary>
        public override string Category
        {
            get { return "Message Sender.General"; }
        }

        public override string CategorySort
        {
            get { return "001"; }
        }

        public override string Description
        {
            get { return "The E-mail from the AD including a mailto: hyperlink"; }
        }

        /// <summary>
        /// This class does not override DisplayName, so this localized string is the only naming
        /// hook it supplies to the base.
        /// </summary>
        protected override string TheDefaultDisplayName
        {
            get { return Localize.NewReplyToSender_TheDefaultDisplayName_E_mail__as_hyperlink_; }
        }

        public override Icon Icon
        {
            get { return Icons.ReplyToSender; }
        }

        public override string Sort
        {
            get { return "0085"; }
        }

        public override object Clone()
        {
            return new LegacyARReplyToSender(this);
        }

        public void CopyFrom(LegacyARReplyToSender other)
        {
            base.CopyFrom(other);
        }

        public override IFragment CreateFragment(PartBase part)
        {
            return new LegacyARReplyToSender(part);
        }

        protected override void InternalCopyFrom(object other)
        {
            // The as-cast yields null for any other type, and that null goes straight on to the
            // base copy.
            CopyFrom(other as LegacyARReplyToSender);
        }
    }
}
