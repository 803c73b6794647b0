/*
 * Offers the sender's postal address as one compound insertable field. The editor reads its
 * category, sort keys, description and icon. CreateFragment produces the instance placed into a
 * document part, and Clone copies it. The remaining overrides give the base class an imprint type
 * and five property names, all as plain strings.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Capabilities.MailRules.AutoResponders.Messaging;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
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
    public class AddressBlock : AddressBlockBase
    {
        #region Constructors

        public AddressBlock()
        {
        }

        public AddressBlock(IInsertableObject insertableObject, PartBase part)
            : base(insertableObject, part)
        {            
        }

        public AddressBlock(AddressBlock other)
            : base(other)
        {            
        }

        #endregion

        #region IInsertableObject Members

        public override string Category
        {
            // Shares the "Message Sender" prefix with the other sender fields; the text after the
            // dot is what sets this field apart.
            get { return "Message Sender.Address"; }
        }

        public override string CategorySort
        {
            // Zero-padded text key. Compared as strings, "002" falls after the General group's
            // "001" and before the Organization group's "004".
            get { return "002"; }
        }

        public override string Sort
        {
            get { return "0000"; }
        }

        public override string Description
        {
            get { return "A compound field containing address information"; }
        }

        public override Icon Icon
        {
            get { return Icons.AddressBlock; }
        }

        #endregion

        #region InsertableComponent Members

        public override IFragment CreateFragment(PartBase part)
        {
            // Passes itself as the insertable object along with the target part, giving a new
            // fragment on each call.
            return new AddressBlock(this, part);
        }

        #endregion

        #region Clonable Members
        // For general appliance of inherited components.
        public override object Clone()
        {
            return new AddressBlock(this);
        }

        #endregion

        #region AddressBlockBase Members

        protected override Type ImprintType
        {
            // The same AutoResponseImprint type is named by every auto-responder field that
            // overrides ImprintType.
            get { return typeof (AutoResponseImprint); }
        }

        protected override string StreetAddressPropName
        {
            // These five names are plain strings that the compiler does not check against
            // ImprintType. Renaming a property there leaves the matching name here stale, with no
            // build error.
            get { return "StreetAddress"; }
        }

        protected override string CityPropName
        {
            get { return "City"; }
        }

        protected override string StatePropName
        {
            get { return "State"; }
        }

        protected override string ZipPropName
        {
            get { return "Zip"; }
        }

        protected override string CountryStringPropName
        {
            get { return "CountryString"; }
        }

        #endregion
    }
}
