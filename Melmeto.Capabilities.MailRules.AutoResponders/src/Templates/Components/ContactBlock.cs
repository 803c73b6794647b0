/*
 * Offers the sender's contact numbers and email address as one insertable table field. The editor
 * reads its category, sort keys, description and icon, and CreateFragment produces the instance
 * placed into a part. The protected overrides give the base class the AutoResponseImprint type,
 * four property names and the ReplyToSender type.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Capabilities.MailRules.AutoResponders.Messaging;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Editors.RichTextEditor;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Melmeto.Messaging.Serialization.TemplateIntegration;
using Melmeto.Messaging.TemplateIntegration.Components;
using Melmeto.Data;
using Melmeto.Data.Templates;
using Microsoft.Exchange.Data.Common.ContentFilter;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components
{
    [Serializable]
    public class ContactBlock : ContactBlockBase
    {
        #region Constructors

        public ContactBlock()
        {
        }

        public ContactBlock(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        /// <summary>
        /// Takes any ContactBlockBase rather than only ContactBlock, so a ContactBlock can be built
        /// as a copy of another subclass of that base.
        /// </summary>
        public ContactBlock(ContactBlockBase other)
            : base(other)
        {
        }

        #endregion

        #region IInsertableObject Members

        public override string Category
        {
            get { return "Message Sender.General"; }
        }

        public override string CategorySort
        {
            get { return "001"; }
        }

        public override string Sort
        {
            // Within the General group ("001"), "0000" sorts ahead of ReplyToSender's "0085" and
            // HomePage's "0095" under string comparison.
            get { return "0000"; }
        }

        public override string Description
        {
            get { return "Smart Table containing contact numbers and email address with labels and several layout options."; }
        }

        public override Icon Icon
        {
            get { return Icons.ContactBlock; }
        }

        #endregion

        #region InsertableComponent Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new ContactBlock(this, part);
        }

        #endregion

        #region Clonable Members
        // For general appliance of inherited components.
        public override object Clone()
        {
            return new ContactBlock(this);
        }

        #endregion

        protected override Type ImprintType
        {
            get { return typeof(AutoResponseImprint); }
        }

        protected override string TelephonePropName
        {
            // Plain strings that the compiler does not check against ImprintType.
            get { return "Telephone"; }
        }
        protected override string FaxPropName
        {
            get { return "Fax"; }
        }
        protected override string MobilePropName
        {
            get { return "Mobile"; }
        }
        protected override string EmailPropName
        {
            // Uses the same "EmailAddress" name as ReplyToSender, so both fields name one imprint
            // property.
            get { return "EmailAddress"; }
        }
        protected override Type ReplyToSenderType
        {
            // Names the ReplyToSender type from this namespace, not ReplyToManager, so the block
            // is tied to the sender's own address.
            get { return typeof(ReplyToSender); }
        }
    }
}
