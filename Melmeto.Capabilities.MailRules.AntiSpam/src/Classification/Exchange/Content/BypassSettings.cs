/*
 * Holds the three content-filter bypass lists: recipients, senders and sender domains. Each list
 * is a collection property in the inherited Properties table, keyed by an internal name, mapped to
 * a PowerShell parameter name, and empty by default. The accessors cast the stored value to
 * PPEObjectCollection, so the PPEObjectCollectionEx instances created as defaults are read through
 * that type. Reading and writing to Exchange is done by the owning ContentFilter, whose set
 * command lists these parameter names.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content
{
    public class BypassSettings : PPEPSObject
    {
        #region Property names

        /// <summary>
        /// Parameter names that ContentFilter.SetCmdlet includes, so the lists are sent with
        /// set-contentfilterconfig.
        /// </summary>
        public static class PSPropertyNames
        {
            public const string BypassedRecipients = "BypassedRecipients";
            public const string BypassedSenderDomains = "BypassedSenderDomains";
            public const string BypassedSenders = "BypassedSenders";
        }

        public static class PropertyNames
        {
            public const string BypassedRecipients = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.BypassSettings.BypassedRecipients";
            public const string BypassedSenderDomains = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.BypassSettings.BypassedSenderDomains";
            public const string BypassedSenders = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.BypassSettings.BypassedSenders";
        }

        #endregion

        /// <summary>
        /// Each call creates its own new empty collections as defaults, so no default list instance
        /// is shared between calls.
        /// </summary>
        protected override void DefineProperties()
        {
            DefinePSProperty(PropertyNames.BypassedRecipients, PSPropertyNames.BypassedRecipients, typeof(PPEObjectCollectionEx<BypassedRecipient>), new PPEObjectCollectionEx<BypassedRecipient>());
            DefinePSProperty(PropertyNames.BypassedSenderDomains, PSPropertyNames.BypassedSenderDomains, typeof(PPEObjectCollectionEx<BypassedSenderDomain>), new PPEObjectCollectionEx<BypassedSenderDomain>());
            DefinePSProperty(PropertyNames.BypassedSenders, PSPropertyNames.BypassedSenders, typeof(PPEObjectCollectionEx<BypassedSender>), new PPEObjectCollectionEx<BypassedSender>());
        }

        /// <summary>
        /// Null; these lists travel with the owner's get-contentfilterconfig and
        /// set-contentfilterconfig commands.
        /// </summary>
        public override PPEPSCmd GetCmdlet
        {
            get { return null; }
        }

        public override PPEPSCmd SetCmdlet
        {
            get { return null; }
        }

        /// <summary>
        /// A setter replaces the whole collection object in the table rather than merging entries.
        /// </summary>
        public PPEObjectCollection<BypassedRecipient> BypassedRecipients
        {
            get { return (PPEObjectCollection<BypassedRecipient>)Properties[PropertyNames.BypassedRecipients].Value; }
            set { Properties[PropertyNames.BypassedRecipients].Value = value; }
        }

        public PPEObjectCollection<BypassedSenderDomain> BypassedSenderDomains
        {
            get { return (PPEObjectCollection<BypassedSenderDomain>)Properties[PropertyNames.BypassedSenderDomains].Value; }
            set { Properties[PropertyNames.BypassedSenderDomains].Value = value; }
        }

        public PPEObjectCollection<BypassedSender> BypassedSenders
        {
            get { return (PPEObjectCollection<BypassedSender>)Properties[PropertyNames.BypassedSenders].Value; }
            set { Properties[PropertyNames.BypassedSenders].Value = value; }
        }
    }
}
