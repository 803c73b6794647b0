/*
 * Holds the sender-blocking settings as named properties: a flag for blocking empty senders, and
 * three lists of blocked senders, blocked domains, and domains with their subdomains. Each setting
 * has a long internal key from PropertyNames and a short PowerShell name from PSPropertyNames, and
 * DefinePSProperty pairs the two. The typed properties read and write the shared Properties
 * dictionary under the internal key. Both the get and set cmdlets are null, so the class names no
 * cmdlet of its own.
 */
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders
{
    public class BlockedSendersSettings : PPEPSObject
    {
        /// <summary>
        /// Internal keys used to index Properties; the editor panel also passes them to
        /// PropertyControlMap, so renaming one must be matched there.
        /// </summary>
        public static class PropertyNames
        {
            public const string BlockEmptySenders = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderFilter.BlockedSendersSettings.BlockEmptySenders";
            public const string BlockedSender = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderFilter.BlockedSendersSettings.BlockedSender";
            public const string BlockedDomain = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderFilter.BlockedSendersSettings.BlockedDomain";
            public const string BlockedDomainAndSubdomains = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderFilter.BlockedSendersSettings.BlockedDomainAndSubdomains";
        }

        /// <summary>
        /// Short PowerShell-side names, matched one-to-one with the PropertyNames keys in
        /// DefineProperties.
        /// </summary>
        public static class PSPropertyNames
        {
            public const string BlockEmptySenders = "BlankSenderBlockingEnabled";
            public const string BlockedSender = "BlockedSenders";
            public const string BlockedDomain = "BlockedDomains";
            public const string BlockedDomainAndSubdomains = "BlockedDomainsAndSubdomains";
        }

        /// <summary>
        /// Registers each setting with its type and default: blocking of empty senders starts off
        /// (false), and each list starts as a new empty collection, so after this has run every key
        /// the getters read exists.
        /// </summary>
        protected override void DefineProperties()
        {
            DefinePSProperty(PropertyNames.BlockEmptySenders, PSPropertyNames.BlockEmptySenders, typeof(bool), false);
            DefinePSProperty(PropertyNames.BlockedSender, PSPropertyNames.BlockedSender, typeof(PPEObjectCollectionEx<BlockedSender>), new PPEObjectCollectionEx<BlockedSender>());
            DefinePSProperty(PropertyNames.BlockedDomain, PSPropertyNames.BlockedDomain, typeof(PPEObjectCollectionEx<BlockedDomain>), new PPEObjectCollectionEx<BlockedDomain>());
            DefinePSProperty(PropertyNames.BlockedDomainAndSubdomains, PSPropertyNames.BlockedDomainAndSubdomains, typeof(PPEObjectCollectionEx<BlockedDomainAndSubdomains>), new PPEObjectCollectionEx<BlockedDomainAndSubdomains>());
        }

        public BlockedSendersSettings():base()
        { }

        public override PPEPSCmd GetCmdlet
        {
            get { return null; }
        }

        public override PPEPSCmd SetCmdlet
        {
            get { return null; }
        }


        public bool BlockEmptySenders
        {
            // Unboxes the stored object; a non-bool value in this slot would throw
            // InvalidCastException.
            get { return (bool)Properties[PropertyNames.BlockEmptySenders].Value; }
            set { Properties[PropertyNames.BlockEmptySenders].Value = value; }
        }

        public PPEObjectCollection<BlockedSender> BlockedSender
        {
            // The default stored value is a PPEObjectCollectionEx, read back through the
            // PPEObjectCollection type; the setter replaces the whole collection rather than
            // editing it.
            get { return (PPEObjectCollection<BlockedSender>)Properties[PropertyNames.BlockedSender].Value; }
            set { Properties[PropertyNames.BlockedSender].Value = value; }
        }

        public PPEObjectCollection<BlockedDomain> BlockedDomain
        {
            get { return (PPEObjectCollection<BlockedDomain>)Properties[PropertyNames.BlockedDomain].Value; }
            set { Properties[PropertyNames.BlockedDomain].Value = value; }
        }

        public PPEObjectCollection<BlockedDomainAndSubdomains> BlockedDomainAndSubdomains
        {
            get { return (PPEObjectCollection<BlockedDomainAndSubdomains>)Properties[PropertyNames.BlockedDomainAndSubdomains].Value; }
            set { Properties[PropertyNames.BlockedDomainAndSubdomains].Value = value; }
        }


    }

}
