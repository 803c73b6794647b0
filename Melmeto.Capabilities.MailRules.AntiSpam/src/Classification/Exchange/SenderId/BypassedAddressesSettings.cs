/*
 * Keeps two exemption lists in one settings object: recipients and sender domains, each a
 * collection of DataRecord entries. DefineProperties registers each list under a long internal
 * name and a short name from PSPropertyNames, with a new empty collection as its default. The
 * typed properties read and write those entries through the Properties table. Domain entries add a
 * validity check, while recipient entries only supply their record name.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.Messaging;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId
{
    public class BypassedAddressesSettings : PPEPSObject
    {
        protected override void DefineProperties()
        {
            DefinePSProperty(PropertyNames.BypassedRecipients, PSPropertyNames.BypassedRecipients,
                typeof(PPEObjectCollectionEx<ExcludedRecipient>), new PPEObjectCollectionEx<ExcludedRecipient>());

            // The short name from PSPropertyNames is registered next to the internal key.
            DefinePSProperty(PropertyNames.BypassedSenderDomains, PSPropertyNames.BypassedSenderDomains, 
                typeof(PPEObjectCollectionEx<ExcludedSenderDomain>), new PPEObjectCollectionEx<ExcludedSenderDomain>());
        }

        public PPEObjectCollection<ExcludedRecipient> BypassedRecipients
        {
            get { return (PPEObjectCollection<ExcludedRecipient>)Properties[PropertyNames.BypassedRecipients].Value; }
            set { Properties[PropertyNames.BypassedRecipients].Value = value; }
        }

        /// <summary>
        /// BlockedDomains is backed by the BypassedSenderDomains entry, the same list that the
        /// ExcludedSenderDomain records below belong to.
        /// </summary>
        public PPEObjectCollection<ExcludedSenderDomain> BlockedDomains
        {
            get { return (PPEObjectCollection<ExcludedSenderDomain>)Properties[PropertyNames.BypassedSenderDomains].Value; }
            set { Properties[PropertyNames.BypassedSenderDomains].Value = value; }
        }

        public static class PSPropertyNames
        {
            public const string BypassedRecipients = "BypassedRecipients";
            public const string BypassedSenderDomains = "BypassedSenderDomains";
        }

        /// <summary>
        /// These keys spell SenderID in capitals. Each record class's PropertyName is one of these
        /// keys with ".Record" appended, so the two must be changed together.
        /// </summary>
        public static class PropertyNames
        {
            public const string BypassedRecipients = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderID.BypassedAddressesSettings.BypassedRecipients";
            public const string BypassedSenderDomains = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderID.BypassedAddressesSettings.BypassedSenderDomains";
        }


        public override PPEPSCmd SetCmdlet
        {
            get { return null; }
        }

        public override PPEPSCmd GetCmdlet
        {
            get { return null; }
        }
    }

    public class ExcludedRecipient : DataRecord
    {
        public override string PropertyName
        {
            get
            {
                return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderID.BypassedAddressesSettings.BypassedRecipients.Record";
            }
        }
    }

    public class ExcludedSenderDomain : DataRecord
    {
        public override string PropertyName
        {
            get
            {
                return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderID.BypassedAddressesSettings.BypassedSenderDomains.Record";
            }
        }

        protected override bool CheckValid()
        {
            // An entry is valid only if SmtpAddress.IsValidDomain accepts its Record.
            // ExcludedRecipient has no such override.
            return SmtpAddress.IsValidDomain(Record);
        }
    }

}
