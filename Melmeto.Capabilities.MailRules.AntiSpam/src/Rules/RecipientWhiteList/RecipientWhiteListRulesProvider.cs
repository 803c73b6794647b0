/*
 * Builds one recipient exemption list from the bypass lists of four classification filters, and
 * lets a message through when any envelope recipient is on it. The filter objects are found once
 * by scanning the classification settings of sibling features, then cached in fields. The merged
 * account list is built lazily from the filters' lists and cached until RefreshAccounts clears it.
 * Each account holds a reference back to this provider and uses its generic add, remove and lookup
 * helpers to edit the individual filter lists. At end of data, a matching recipient adds a header
 * and returns the configured next-rule action; otherwise the base rule decides.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Xml.Serialization;
using Console = Melmeto.Console;

using Melmeto.Diagnostics;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Smtp;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using PPEObjectCollection = Melmeto.PolicyProcessingEngine.PPEObjectCollection<Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RecipientWhiteList.RecipientWhiteListAccount>;
using CFTypes = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
using IPBTypes = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders;
using SIDTypes = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId;
using CTTypes = Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RecipientWhiteList
{
    /// <summary>
    /// Recipient White List Rules Provider class
    /// </summary>
    public class RecipientWhiteListRulesProvider : RulesProvider
    {
        #region Fields

        /// <summary>
        /// Cached union of the four filters' bypass lists, with one entry per address regardless of
        /// letter case. Null means it has not been built yet or was cleared by RefreshAccounts, and
        /// AddRecord(string) does nothing while it is null.
        /// </summary>
        private PPEObjectCollection accountsList;

        /// <summary>
        /// Filled by FindClassificationProviders, where one scan sets all four fields. A field that
        /// stays null makes its property scan again on every access.
        /// </summary>
        CFTypes.ContentFilter contentFilterProvider = null;
        IPBTypes.IPBlockListProviderFilter ipBlockListProviderFilter = null;
        SIDTypes.SenderIdFilter senderIdFilter = null;
        CTTypes.CommtouchFilter commtouchFilter = null;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the RecipientWhiteListRulesProvider class.
        /// </summary>
        public RecipientWhiteListRulesProvider() : base() { }
        /// <summary>
        /// Initializes a new instance of the RecipientWhiteListRulesProvider class.
        /// </summary>
        public RecipientWhiteListRulesProvider(Configuration configuration) : base(configuration) { }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the title of this Rule.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Recipient White List";
            }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        public override Icon Icon
        {
            get
            {
                return Resources.Icons.WhiteList;
            }
        }

        /// <summary>
        /// Gets the configuration panels.
        /// </summary>
        public override IList<Console.Elements.PagePanel<RulesProvider>> ConfigurationPanels
        {
            get
            {
                return new List<Console.Elements.PagePanel<RulesProvider>>
                {
                  new UI.RecipientWhiteListPanel()
                };
            }
        }

        /// <summary>
        /// Gets the accounts list.
        /// </summary>
        [XmlIgnore]
        public PPEObjectCollection AccountsList
        {
            get
            {
                if (accountsList == null)
                {
                    // Must be assigned before the loops, because AddRecord ignores records while
                    // the field is null.
                    accountsList = new PPEObjectCollection();

                    if (ContentFilterProvider != null)
                        foreach(CFTypes.BypassedRecipient recipient in ContentFilterProvider.BypassSettings.BypassedRecipients)
                            AddRecord(recipient.Record);

                    if (IPBlockListProviderFilterProvider != null)
                        foreach (IPBTypes.IPBlockListExceptionAddress address in IPBlockListProviderFilterProvider.Exceptions)
                            AddRecord(address.Record);

                    if (SenderIdFilterProvider != null)
                        foreach (SIDTypes.ExcludedRecipient recipient in SenderIdFilterProvider.BypassedAddressesSettings.BypassedRecipients)
                            AddRecord(recipient.Record);

                    if (CommtouchFilterProvider != null)
                        foreach (CTTypes.CommtouchBypassedRecipient recipient in CommtouchFilterProvider.CommtouchExclusionSettings.RecipientList)
                            AddRecord(recipient.Record);
                }

                return accountsList;
            }
        }

        /// <summary>
        /// Returns the cached filter and runs the shared scan only while the field is null. If no
        /// such filter is configured, it returns null and scans again on every access; the other
        /// three provider properties work the same way.
        /// </summary>
        internal CFTypes.ContentFilter ContentFilterProvider
        {
            get
            {
                if (contentFilterProvider == null)
                    FindClassificationProviders();

                return contentFilterProvider;
            }
        }

        internal IPBTypes.IPBlockListProviderFilter IPBlockListProviderFilterProvider
        {
            get
            {
                if (ipBlockListProviderFilter == null)
                    FindClassificationProviders();

                return ipBlockListProviderFilter;
            }
        }

        internal SIDTypes.SenderIdFilter SenderIdFilterProvider
        {
            get
            {
                if (senderIdFilter == null)
                    FindClassificationProviders();

                return senderIdFilter;
            }
        }

        internal CTTypes.CommtouchFilter CommtouchFilterProvider
        {
            get
            {
                if (commtouchFilter == null)
                    FindClassificationProviders();

                return commtouchFilter;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refresh Accounts List
        /// </summary>
        internal void RefreshAccounts()
        {
            // Only drops the cache. The next AccountsList read rebuilds it from the filters'
            // lists, so it reflects changes made to those lists after the last build.
            accountsList = null;
        }
        
        /// <summary>
        /// Adds a record to lists
        /// </summary>
        /// <param name="recipient">Recipient</param>
        private void AddRecord(string recipient)
        {
            // A linear scan keeps the list free of invariant-culture, case-insensitive duplicates,
            // so building the list takes time quadratic in the number of records.
            if (accountsList != null)
            {
                foreach (RecipientWhiteListAccount account in accountsList)
                {
                    if (account.Record.Equals(recipient, StringComparison.InvariantCultureIgnoreCase))
                        return;
                }

                // The account gets this provider as its owner so its Sync properties can reach the
                // four filter lists.
                accountsList.Add(new RecipientWhiteListAccount(recipient, this));
            }
        }

        /// <summary>
        /// Removes the address, matched case-insensitively, from all four filter lists; lists that
        /// lack it stay unchanged. The cached AccountsList is not touched.
        /// </summary>
        internal void RemoveRecord(string address)
        {
            if (ContentFilterProvider != null)
                RemoveRecord<CFTypes.BypassedRecipient>(ContentFilterProvider.BypassSettings.BypassedRecipients, address);
            if (IPBlockListProviderFilterProvider != null)
                RemoveRecord<IPBTypes.IPBlockListExceptionAddress>(IPBlockListProviderFilterProvider.Exceptions, address);
            if (SenderIdFilterProvider != null)
                RemoveRecord<SIDTypes.ExcludedRecipient>(SenderIdFilterProvider.BypassedAddressesSettings.BypassedRecipients, address);
            if (CommtouchFilterProvider != null)
                RemoveRecord<CTTypes.CommtouchBypassedRecipient>(CommtouchFilterProvider.CommtouchExclusionSettings.RecipientList, address);
        }

        internal void AddRecord<T>(PolicyProcessingEngine.PPEObjectCollection<T> collection, string recordToAdd) where T : DataRecord, new()
        {
            RemoveRecord<T>(collection, recordToAdd);
            collection.Add(new T { Record = recordToAdd });
        }

        internal void RemoveRecord<T>(PolicyProcessingEngine.PPEObjectCollection<T> collection, string record) where T : DataRecord
        {
            T recordToRemove = collection.Find(delegate(T dr)
            {
                return dr.Record.Equals(record, StringComparison.InvariantCultureIgnoreCase);
            });

            if (recordToRemove != null)
                collection.Remove(recordToRemove);
        }

        /// <summary>
        /// Returns the first case-insensitive match, or null when the address is absent; the Sync
        /// getters use that null check as their flag.
        /// </summary>
        internal T GetRecord<T>(PolicyProcessingEngine.PPEObjectCollection<T> collection, string record) where T : DataRecord
        {
            return collection.Find(delegate(T dr)
            {
                return dr.Record.Equals(record, StringComparison.InvariantCultureIgnoreCase);
            });
        }

        /// <summary>
        /// Walks every feature under this rule's parent, looks inside those with classification
        /// settings, and keeps each provider of one of the four filter types. If there are several
        /// providers of one type, the last one visited wins; a type that is not found leaves its
        /// field unchanged.
        /// </summary>
        private void FindClassificationProviders()
        {
            foreach (PolicyProcessingEngine.Feature.Feature feature in Configuration.Feature.Parent.Features)
            {
                if (feature.Configuration is Classification.Configuration)
                {
                    Classification.Configuration clsConfig = feature.Configuration as Classification.Configuration;

                    foreach (Classification.ClassificationProvider provider in clsConfig.AllProviders)
                    {
                        if (provider is CFTypes.ContentFilter)
                            contentFilterProvider = provider as CFTypes.ContentFilter;

                        if (provider is IPBTypes.IPBlockListProviderFilter)
                            ipBlockListProviderFilter = provider as IPBTypes.IPBlockListProviderFilter;

                        if (provider is SIDTypes.SenderIdFilter)
                            senderIdFilter = provider as SIDTypes.SenderIdFilter;

                        if (provider is CTTypes.CommtouchFilter)
                            commtouchFilter = provider as CTTypes.CommtouchFilter;
                    }
                }
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Define the properties of the provider.
        /// </summary>
        protected override void DefineProperties()
        {
            base.DefineProperties();
        }

        /// <summary>
        /// Gets the default actions.
        /// </summary>
        protected override PolicyProcessingEngine.PPEObjectCollection<AntiSpamAction> GetDefaultActions()
        {
            // The default action list holds one DeliverMessageAction owned by this rule.
            // SelectScenario restores it along with the default next-rule action.
            return new PolicyProcessingEngine.PPEObjectCollection<AntiSpamAction>
            {
                new DeliverMessageAction { Owner = this }
            };
        }

        /// <summary>
        /// Gets the default next rule action.
        /// </summary>
        protected override NextRuleAction GetDefaultNextRuleAction()
        {
            return NextRuleAction.MoveToTheNextRule;
        }

        /// <summary>
        /// Execute for message with recipient on allow list
        /// </summary>
        /// <param name="agent">The agent.</param>
        /// <param name="source">The source.</param>
        /// <param name="e">The participating <see cref="Microsoft.Exchange.Data.Transport.Smtp.EndOfDataEventArgs"/> instance containing the event data.</param>
        /// <param name="isOnAllowList">if set to <c>true</c> message recipients are on allow lists.</param>
        /// <returns>Next rule action</returns>
        public override NextRuleAction OnEndOfDataEvent(Protocol.Agent agent, ReceiveMessageEventSource source, EndOfDataEventArgs e,
            bool isOnAllowList, OperationDetail operationInfo)
        {
            // A message already flagged by the allow-list check skips the recipient lookup
            // entirely, and the base rule handles it.
            if (isOnAllowList)
            {
                if (operationInfo != null)
                    operationInfo.Info("Message is on the Auto White List. This rule will not apply.");

                return (base.OnEndOfDataEvent(agent, source, e, isOnAllowList, operationInfo));
            }
            else
            {
                // Set when any envelope recipient matches an account. The full address string is
                // compared ordinally, ignoring case, unlike the invariant-culture comparison used
                // to build the list.
                bool recipientFound = false;

                foreach (EnvelopeRecipient recipient in e.MailItem.Recipients)
                {
                    // If AccountsList has not been built yet, it is built here on first use, so
                    // that message's check reads all four filter lists.
                    foreach (RecipientWhiteListAccount account in AccountsList)
                    {
                        if (recipient.Address.ToString().Equals(account.Record, StringComparison.OrdinalIgnoreCase))
                        {
                            recipientFound = true;
                            if (operationInfo != null)
                                operationInfo.Info(string.Format("Recipient '{0}' is ON the list", recipient.Address.ToString()));

                            break;
                        }
                    }

                    if (!recipientFound && operationInfo != null)
                        operationInfo.Info(string.Format("Recipient '{0}' is NOT on the list", recipient.Address.ToString()));

                    if (recipientFound)
                        break;
                }

                // One matching recipient is enough: the whole message, other recipients included,
                // gets the header and this rule's next-rule action.
                if (recipientFound)
                {
                    if (operationInfo != null)
                        operationInfo.Info("Adding header to the message.");

                    // Added once per message, however many recipients matched.
                    Melmeto.Connectors.MailRules.Exchange.MailHelper.AddHeader(e.MailItem.Message, "X-Melmeto-Recipient", "Recipient White List");

                    // Returns the rule's configured value, which is MoveToTheNextRule unless
                    // changed. The base handler is not called on this path.
                    return NextRuleAction;
                }
            }

            // No recipient matched, so the result comes from the base rule, called with the same
            // arguments.
            return base.OnEndOfDataEvent(agent, source, e, isOnAllowList, operationInfo);
        }

        /// <summary>
        /// Selects the scenario.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        internal override void SelectScenario(ScenarioType scenario)
        {
            // The listed scenarios, including the combined Evaluation | PrependSubject value,
            // reset this rule to its defaults. Evaluation | Quarantine, Custom and any other value
            // keep the current actions and next-rule action.
            switch (scenario)
            {
                case ScenarioType.Evaluation:
                case ScenarioType.Quarantine:
                case ScenarioType.ToJunkFolder:
                case ScenarioType.Deployed:
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:

                    // Clearing first replaces any user-chosen actions instead of adding the
                    // defaults to them.
                    ActionsList.Clear();
                    ActionsList.AddRange(DefaultActions);
                    NextRuleAction = GetDefaultNextRuleAction();

                    break;

                case ScenarioType.Evaluation | ScenarioType.Quarantine:
                case ScenarioType.Custom:
                default:

                    break;
            }
        }

        #endregion

    }
}
