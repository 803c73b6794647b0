/*
 * Offers the sender's own email address as a mailto hyperlink field in the General group. It
 * shares ReplyToSenderBase with ReplyToManager and differs in labels, sort keys and the two
 * literal property names. ContactBlock names this type as its ReplyToSenderType.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Melmeto.Capabilities.MailRules.AutoResponders.DirectoryServices.Schema;
using Melmeto.Capabilities.MailRules.AutoResponders.Messaging;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Common.UI;
using Melmeto.Common.UI.Properties;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration.Components;
using Melmeto.Data;
using Melmeto.Data.Templates;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components
{
    [Serializable]
    public class ReplyToSender : ReplyToSenderBase
    {
        #region Constructors

        /// <summary>
        /// Unlike ReplyToManager, no constructor sets DisplayName, so it keeps whatever the base
        /// gives it.
        /// </summary>
        public ReplyToSender()
        {
        }

        public ReplyToSender(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        public ReplyToSender(ReplyToSender other)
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
            // Under string order, "0085" places it between ContactBlock ("0000") and HomePage
            // ("0095"), all three in CategorySort "001".
            get { return "0085"; }
        }

        public override string Description
        {
            get { return "The E-mail from the AD including a mailto: hyperlink"; }
        }

        public override Icon Icon
        {
            get { return Icons.ReplyToSender; }
        }

        #endregion

        #region InsertableComponent Members

        public override IFragment CreateFragment(PartBase part)
        {
            // A new fragment on each call, bound to the given part with this field as its source
            // object.
            return new ReplyToSender(this, part);
        }

        #endregion

        #region Clonable Members
        // For general appliance of inherited components.
        public override object Clone()
        {
            return new ReplyToSender(this);
        }

        #endregion

        protected override Type ImprintType
        {
            get { return typeof(AutoResponseImprint); }
        }

        protected override string EmailAddressPropName
        {
            // Literal names, whereas ReplyToManager derives its names from
            // AutoResponderADProperty. "EmailAddress" matches the name ContactBlock uses.
            get { return "EmailAddress"; }
        }

        protected override string DisplayNamePropName
        {
            get { return "DisplayName"; }
        }
    }
}
