/*
 * Offers the sender's manager's email address as a hyperlink field in the Organization group. It
 * reuses ReplyToSenderBase and changes only the display name, the labels and the two property
 * names. Those names come from AutoResponderADProperty enum members rather than literals.
 * CreateFragment and Clone create new instances through the part-bound and copy constructors.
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
    public class ReplyToManager : ReplyToSenderBase
    {
        /// <summary>
        /// Used by the DefaultValue attribute and by both non-copy constructors, so all three stay
        /// in step.
        /// </summary>
        private const string DefaultDisplayName = "Manager's E-mail (as hyperlink)";
        #region Constructors

        public ReplyToManager()
        {
            DisplayName = DefaultDisplayName;
        }

        public ReplyToManager(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
            DisplayName = DefaultDisplayName;
        }

        /// <summary>
        /// Leaves DisplayName as the base copy constructor sets it, without resetting it to the
        /// default.
        /// </summary>
        public ReplyToManager(ReplyToManager other)
            : base(other)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Forwards to the base only. It exists to carry DefaultValue, so component-model tools
        /// such as a property grid can recognise the default text.
        /// </summary>
        [DefaultValue(DefaultDisplayName)]
        public override string DisplayName
        {
            get { return base.DisplayName; }
            set { base.DisplayName = value; }
        }

        #endregion

        #region IInsertableObject Members

        public override string Category
        {
            get { return "Message Sender.Organization"; }
        }

        public override string CategorySort
        {
            // "004" sorts after the Address group's "002" under string comparison.
            get { return "004"; }
        }

        public override string Sort
        {
            get { return "0046"; }
        }

        public override string Description
        {
            // Read from a resource strings class, whereas the sibling fields return literal text.
            get { return AutoResponderConnectorComponentStrings.HyperlinkedManagerEmailDescription; }
        }

        public override Icon Icon
        {
            // Same icon as ReplyToSender.
            get { return Icons.ReplyToSender; }
        }

        #endregion

        #region InsertableComponent Members

        public override IFragment CreateFragment(PartBase part)
        {
            return new ReplyToManager(this, part);
        }

        #endregion

        #region Clonable Members
        // For general appliance of inherited components.
        public override object Clone()
        {
            return new ReplyToManager(this);
        }

        #endregion

        protected override Type ImprintType
        {
            get { return typeof (AutoResponseImprint); }
        }

        protected override string EmailAddressPropName
        {
            // Enum ToString gives the member name, here "ManagerEmail". Renaming the enum member
            // therefore changes the string handed to the base, with no compiler warning.
            get { return AutoResponderADProperty.ManagerEmail.ToString(); }
        }

        protected override string DisplayNamePropName
        {
            // Likewise gives "ManagerDisplayName".
            get { return AutoResponderADProperty.ManagerDisplayName.ToString(); }
        }
    }
}
