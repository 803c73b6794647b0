/*
 * Offers the sender's web page as a hyperlinked insertable field in the General group. The editor
 * reads its category, sort keys, description and icon. CreateFragment and Clone produce new
 * instances through the two non-default constructors. The base class is given the
 * AutoResponseImprint type and a single property name.
 */
using System;
using System.Drawing;
using Melmeto.Capabilities.MailRules.AutoResponders.Messaging;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration.Components;
using Melmeto.Data.Templates;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates.Components
{
    [Serializable]
    public class HomePage : HomePageBase
    {
        #region Constructors

        public HomePage()
        {
        }

        public HomePage(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {
        }

        public HomePage(HomePage other)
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
            // "0095" is the highest key among the General fields in this document. Under string
            // order it follows ContactBlock ("0000") and ReplyToSender ("0085").
            get { return "0095"; }
        }

        public override string Description
        {
            get { return "The Web page from the AD including a hyperlink"; }
        }

        public override Icon Icon
        {
            get { return Icons.HomePage; }
        }

        #endregion

        #region InsertableComponent Members

        public override IFragment CreateFragment(PartBase part)
        {
            // A new fragment on each call, with this field as the insertable object and the given
            // part as its location.
            return new HomePage(this, part);
        }

        #endregion
        #region Clonable Members

        // For general appliance of inherited components.
        public override object Clone()
        {
            return new HomePage(this);
        }

        #endregion
        protected override Type ImprintType
        {
            get { return typeof(AutoResponseImprint); }
        }

        protected override string WebPagePropName
        {
            // The only property name handed to the base. It is a plain string that the compiler
            // does not check against AutoResponseImprint.
            get { return "WebPage"; }
        }
    }
}
