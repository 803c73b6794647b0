/*
 * The sender white list rule. Its accounts are the senders and sender domains that the content
 * filter, the Sender ID filter and the Commtouch filter exempt, merged without repeats; the
 * console edits them through SenderListAccount's Sync properties. At end of data a sender that
 * matches an account gets a header and the configured actions (deliver by default), and no
 * further rules run by default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderWhiteList.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Melmeto.Console.Elements;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Microsoft.Exchange.Data.Transport.Smtp;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderWhiteList
{
    /// <summary>
    /// White list rule whose accounts are not stored with it but built from the bypass and
    /// exclusion lists of other filters, so removals land in those filters' settings.
    /// </summary>
    public class SenderWhiteListRulesProvider : SenderListRulesProvider
    {
        /// <summary>
        /// Cache for Accounts; null means it has to be rebuilt, which RefreshAccounts and
        /// RemoveRecord force.
        /// </summary>
        private PPEObjectCollection<SenderListAccount> accounts;

        public SenderWhiteListRulesProvider()
        {
        }

        public SenderWhiteListRulesProvider(Configuration configuration)
            : base(configuration)
        {
        }

        public override string Title
        {
            get { return "Sender White List"; }
        }

        public override Icon Icon
        {
            get { return Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.WhiteList; }
        }

        public override IList<PagePanel<RulesProvider>> ConfigurationPanels
        {
            // Each read builds a new list holding a new SenderWhiteListPanel.
            get { return new List<PagePanel<RulesProvider>>(new PagePanel<RulesProvider>[] { new SenderWhiteListPanel() }); }
        }

        protected override PPEObjectCollection<AntiSpamAction> GetDefaultActions()
        {
            // A new provider delivers matched mail; the action is owned by this provider from the
            // start, before Initialize runs.
            return new PPEObjectCollection<AntiSpamAction>() { new DeliverMessageAction() { Owner = this } };
        }

        protected override NextRuleAction GetDefaultNextRuleAction()
        {
            // With ProcessNoMoreRules a white-listed sender skips every later rule by default.
            return NextRuleAction.ProcessNoMoreRules;
        }

        /// <summary>
        /// Kept out of XML because the list is derived, not saved.
        /// </summary>
        [XmlIgnore]
        public override PPEObjectCollection<SenderListAccount> Accounts
        {
            get
            {
                // Built on the first read after a reset; later reads return the same collection
                // until the cache is cleared.
                if (accounts == null)
                {
                    accounts = new PPEObjectCollection<SenderListAccount>();

                    // Each source filter is read only when its provider is present; a missing one
                    // adds nothing.
                    if (ContentFilterProvider != null)
                    {
                        foreach (var record in ContentFilterProvider.BypassSettings.BypassedSenders)
                            AddAccount(record.Record, AddressType.EmailAddress);
                        foreach (var record in ContentFilterProvider.BypassSettings.BypassedSenderDomains)
                            AddAccount(record.Record, AddressType.Domain);
                    }

                    if (SenderIdFilterProvider != null)
                    {
                        // Entries of this list are added as domains.
                        foreach (var record in SenderIdFilterProvider.BypassedAddressesSettings.BlockedDomains)
                            AddAccount(record.Record, AddressType.Domain);
                    }

                    if (CommtouchFilterProvider != null)
                    {
                        foreach (var record in CommtouchFilterProvider.CommtouchExclusionSettings.SenderList)
                            AddAccount(record.Record, AddressType.EmailAddress);
                        foreach (var record in CommtouchFilterProvider.CommtouchExclusionSettings.SenderDomains)
                            AddAccount(record.Record, AddressType.Domain);
                    }
                }

                return accounts;
            }
        }

        private void AddAccount(string address, AddressType addressType)
        {
            // An entry is skipped when an account of the same type already has the same address
            // ignoring case, so a domain exempted by both the content filter and Commtouch, once
            // in capitals, yields one account; the same text as an address and as a domain still
            // gives two.
            foreach (SenderListAccount account in accounts)
            {
                if (account.AddressType == addressType && account.Address.Equals(address, StringComparison.OrdinalIgnoreCase))
                    return;
            }

            accounts.Add(new SenderListAccount(this, address, addressType));
        }

        internal void RefreshAccounts()
        {
            // While RemoveRecord is editing the filter lists, calls here are ignored; RemoveRecord
            // clears the cache itself when it finishes.
            if (isUpdating)
                return;

            accounts = null;
        }

        /// <summary>
        /// The address is removed from every source list, sender and domain lists alike, whatever
        /// its type.
        /// </summary>
        internal void RemoveRecord(string address)
        {
            isUpdating = true;

            if (ContentFilterProvider != null)
            {
                RemoveRecord(ContentFilterProvider.BypassSettings.BypassedSenders, address);
                RemoveRecord(ContentFilterProvider.BypassSettings.BypassedSenderDomains, address);
            }
            if (SenderIdFilterProvider != null)
                RemoveRecord(SenderIdFilterProvider.BypassedAddressesSettings.BlockedDomains, address);
            if (CommtouchFilterProvider != null)
            {
                RemoveRecord(CommtouchFilterProvider.CommtouchExclusionSettings.SenderList, address);
                RemoveRecord(CommtouchFilterProvider.CommtouchExclusionSettings.SenderDomains, address);
            }

            isUpdating = false;
            // Cleared after the flag is lowered, so the next Accounts read reflects all the
            // removals.
            accounts = null;
        }

        public override NextRuleAction OnEndOfDataEvent(Agent agent, ReceiveMessageEventSource source, EndOfDataEventArgs e, bool isOnAllowList, OperationDetail operationInfo)
        {
            // A missing sender becomes an empty string, which skips the check and goes straight to
            // the base result.
            string fromAddress = e.MailItem.FromAddress != null ? e.MailItem.FromAddress.ToString() : string.Empty;

            if (!string.IsNullOrEmpty(fromAddress))
            {
                // The first account that matches decides; the allow-list flag is not consulted in
                // this rule.
                foreach (SenderListAccount account in Accounts)
                {
                    if (account.IsMemberOf(fromAddress))
                    {
                        if (operationInfo != null)
                            operationInfo.Info(string.Format("Sender '{0}' is ON the white list", fromAddress));

                        // The header goes on before any action runs.
                        Melmeto.Connectors.MailRules.Exchange.MailHelper.AddHeader(e.MailItem.Message, "X-Melmeto-Sender", "Sender White List");

                        foreach (AntiSpamAction action in ActionsList)
                        {
                            action.ApplyAction(source, e);
                        }

                        // Returns the stored choice, which starts as ProcessNoMoreRules but can be
                        // changed on the settings page.
                        return NextRuleAction;
                    }
                }

                if (operationInfo != null)
                    operationInfo.Info(string.Format("Sender '{0}' is NOT on the white list", fromAddress));
            }

            // No match, or no sender, gives the base MoveToTheNextRule.
            return base.OnEndOfDataEvent(agent, source, e, isOnAllowList, operationInfo);
        }

        internal override void SelectScenario(ScenarioType scenario)
        {
            // Every listed preset restores the same deliver action and ProcessNoMoreRules; a
            // scenario not listed, such as Custom, leaves the settings as they are.
            switch (scenario)
            {
                case ScenarioType.Evaluation:
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                case ScenarioType.Quarantine:
                case ScenarioType.ToJunkFolder:
                case ScenarioType.Deployed:
                    ActionsList.Clear();
                    ActionsList.AddRange(DefaultActions);
                    NextRuleAction = GetDefaultNextRuleAction();
                    break;
            }
        }
    }
}
