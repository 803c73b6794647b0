/*
 * Represents one exempt address in the merged recipient list and shows, as four flags, whether
 * that address is in each filter's bypass list. Reading a flag looks the address up through the
 * owning provider. Writing a flag adds or removes the address in that filter's list through the
 * provider's generic helpers, inside a BeginUpdate/EndUpdate pair on the capability settings.
 * Clearing a flag is ignored when it is the address's last remaining exemption, so these flags can
 * never remove an account from all four lists.
 */
using MelmetoConnectors = Melmeto.Connectors.MailRules.Exchange;
using CFTypes = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
using IPBTypes = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders;
using SIDTypes = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId;
using CTTypes = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RecipientWhiteList
{
    /// <summary>
    /// Recipient White List Account.
    /// </summary>
    public class RecipientWhiteListAccount : DataRecord
    {
        #region Properties

        /// <summary>
        /// Set only by the two-argument constructor. Every Sync property dereferences it, so an
        /// account made with the parameterless constructor cannot use them.
        /// </summary>
        private RecipientWhiteListRulesProvider Owner
        {
            get;
            set;
        }

        /// <summary>
        /// Searched again on every read. Returns the settings of the first capability on the owning
        /// connector whose settings are of type Settings, or null if there is none.
        /// </summary>
        private Settings CapabilitySettings
        {
            get
            {
                foreach (PolicyProcessingEngine.Capability c in (Owner.Configuration.Feature.Parent as PolicyProcessingEngine.Connector).Capabilities)
                {
                    if (c.Settings is Settings)
                        return c.Settings as Settings;
                }

                return null;
            }
        }

        /// <summary>
        /// Get or Set track sync to content filter on this account.
        /// </summary>
        public bool SyncContentFilter
        {
            get
            {
                // True while the content filter's bypass list holds this address in any letter
                // case.
                return (Owner.GetRecord<CFTypes.BypassedRecipient>(Owner.ContentFilterProvider.BypassSettings.BypassedRecipients, Record) != null);
            }
            set
            {
                // BeginUpdate and EndUpdate bracket the change so the settings receive it as one
                // update. EndUpdate sits in finally so the pair stays balanced if adding or
                // removing throws. CapabilitySettings is looked up separately for each of the two
                // calls.
                try
                {
                    CapabilitySettings.BeginUpdate();

                    // Setting true replaces any existing entry, so repeated sets leave a single
                    // record. Setting false removes the entry only while another filter still
                    // lists the address. For example, an address listed only here stays listed and
                    // the getter keeps returning true, so the account still appears the next time
                    // AccountsList is built.
                    if (value)
                        Owner.AddRecord<CFTypes.BypassedRecipient>(Owner.ContentFilterProvider.BypassSettings.BypassedRecipients, Record);
                    else if (SyncIPBlockListProvider || SyncSenderId || SyncCommtouch)
                        Owner.RemoveRecord<CFTypes.BypassedRecipient>(Owner.ContentFilterProvider.BypassSettings.BypassedRecipients, Record);
                }
                finally
                {
                    CapabilitySettings.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Get or Set track sync to ipp on this account.
        /// </summary>
        public bool SyncIPBlockListProvider
        {
            get
            {
                return (Owner.GetRecord<IPBTypes.IPBlockListExceptionAddress>(Owner.IPBlockListProviderFilterProvider.Exceptions, Record) != null);
            }
            set
            {
                try
                {
                    CapabilitySettings.BeginUpdate();

                    // Same rule as SyncContentFilter: the entry is removed only while at least one
                    // of the other three lists still holds the address.
                    if (value)
                        Owner.AddRecord<IPBTypes.IPBlockListExceptionAddress>(Owner.IPBlockListProviderFilterProvider.Exceptions, Record);
                    else if (SyncContentFilter || SyncSenderId || SyncCommtouch)
                        Owner.RemoveRecord<IPBTypes.IPBlockListExceptionAddress>(Owner.IPBlockListProviderFilterProvider.Exceptions, Record);
                }
                finally
                {
                    CapabilitySettings.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Get or Set track sync to sender id on this account.
        /// </summary>
        public bool SyncSenderId
        {
            get
            {
                return (Owner.GetRecord<SIDTypes.ExcludedRecipient>(Owner.SenderIdFilterProvider.BypassedAddressesSettings.BypassedRecipients, Record) != null);
            }
            set
            {
                try
                {
                    CapabilitySettings.BeginUpdate();

                    if (value)
                        Owner.AddRecord<SIDTypes.ExcludedRecipient>(Owner.SenderIdFilterProvider.BypassedAddressesSettings.BypassedRecipients, Record);
                    else if (SyncContentFilter || SyncIPBlockListProvider || SyncCommtouch)
                        Owner.RemoveRecord<SIDTypes.ExcludedRecipient>(Owner.SenderIdFilterProvider.BypassedAddressesSettings.BypassedRecipients, Record);
                }
                finally
                {
                    CapabilitySettings.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Get or Set track sync to commtouch on this account.
        /// </summary>
        public bool SyncCommtouch
        {
            get
            {
                return (Owner.GetRecord<CTTypes.CommtouchBypassedRecipient>(Owner.CommtouchFilterProvider.CommtouchExclusionSettings.RecipientList, Record) != null);
            }
            set
            {
                try
                {
                    CapabilitySettings.BeginUpdate();

                    // The other three getters are read inside the update bracket, and each
                    // searches its own filter list.
                    if (value)
                        Owner.AddRecord<CTTypes.CommtouchBypassedRecipient>(Owner.CommtouchFilterProvider.CommtouchExclusionSettings.RecipientList, Record);
                    else if (SyncContentFilter || SyncIPBlockListProvider || SyncSenderId)
                        Owner.RemoveRecord<CTTypes.CommtouchBypassedRecipient>(Owner.CommtouchFilterProvider.CommtouchExclusionSettings.RecipientList, Record);
                }
                finally
                {
                    CapabilitySettings.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public override string PropertyName
        {
            get
            {
                return "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RecipientWhiteList.RecipientWhiteListAccount";
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the RecipientWhiteListAccount class.
        /// </summary>
        public RecipientWhiteListAccount()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RecipientWhiteListAccount class.
        /// </summary>
        /// <param name="account">The account.</param>
        /// <param name="owner">The owner.</param>
        public RecipientWhiteListAccount(string account, RecipientWhiteListRulesProvider owner)
        {
            // Record, inherited from DataRecord, is the address that every Sync lookup and edit
            // uses; Owner supplies the filter lists.
            Record = account;
            Owner = owner;
        }

        #endregion
    }
}
