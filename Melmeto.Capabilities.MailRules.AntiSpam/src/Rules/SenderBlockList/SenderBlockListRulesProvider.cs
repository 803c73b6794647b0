/*
 * Runs the block-list rule against each incoming message and keeps that list in step with the
 * sender filter's blocked-sender settings. On end of data, the sender address is compared with a
 * cached list of accounts built from three settings lists: blocked addresses, blocked domains, and
 * blocked domains with subdomains. On a match, the message gets a header and the configured
 * actions run. Otherwise control passes to the base rule. AddAccount and RemoveAccount change the
 * settings and the cache together. They set isUpdating so that RefreshAccounts cannot drop the
 * cache in the middle of an edit. SelectScenario replaces the action list with a preset.
 */
using System;
using System.Windows.Forms;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Console.Elements;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Microsoft.Exchange.Data.Transport.Smtp;
using System.Xml.Serialization;
using System.Collections.Generic;
using Melmeto.Capabilities.MailRules.AntiSpam;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList
{
	public class SenderBlockListRulesProvider : SenderListRulesProvider
	{
		public SenderBlockListRulesProvider()
		{

		}

		public SenderBlockListRulesProvider(Configuration configuration)
			: base(configuration)
		{
			
		}

		public override string Title
		{
			get
			{
				return "Sender Block List";
			}
		}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.BlockList;
			}
		}

		public override IList<PagePanel<RulesProvider>> ConfigurationPanels
		{
			get 
			{
				// Builds a new list holding a new panel on every read, so callers never share
				// panel instances.
				return new List<PagePanel<RulesProvider>>(new PagePanel<RulesProvider>[]
					{
						new SenderBlockListPanel()
					});
			}
		}

		protected override void DefineProperties()
		{
			base.DefineProperties();
		}

		/// <summary>
		/// A match silently deletes the message by default; the Deployed scenario copies
		/// DefaultActions into the action list.
		/// </summary>
		protected override PPEObjectCollection<AntiSpamAction> GetDefaultActions()
		{
			return new PPEObjectCollection<AntiSpamAction>() { 
				RejectMessageAction.Create(RejectMode.SilentDelete, this)
			};
		}

		/// <summary>
		/// After a match, no later rules run unless the configured NextRuleAction is changed.
		/// </summary>
		protected override NextRuleAction GetDefaultNextRuleAction()
		{
			return NextRuleAction.ProcessNoMoreRules;
		}

		/// <summary>
		/// A matching sender returns the configured NextRuleAction straight away, and the base
		/// handler is skipped. A null or empty sender, or one with no matching account, falls
		/// through to the base handler with the same arguments, including isOnAllowList.
		/// </summary>
		public override NextRuleAction OnEndOfDataEvent(Agent agent, ReceiveMessageEventSource source, EndOfDataEventArgs e, bool isOnAllowList, OperationDetail operationInfo)
		{
			bool NeedToApplyActions = false;
			string fromAddress = string.Empty;

			// fromAddress stays empty when the sender is null or renders as an empty string, which
			// skips the block-list check entirely.
			if (e.MailItem.FromAddress != null)
			{
				if (!String.IsNullOrEmpty(e.MailItem.FromAddress.ToString()))
				{
					fromAddress = e.MailItem.FromAddress.ToString();
				}
			}

			if (!string.IsNullOrEmpty(fromAddress))
			{
				// check the account members
				foreach (SenderListAccount a in Accounts)
				{
					// Accounts are tested in cache order: addresses first, then domains, then
					// domains with subdomains. The first account that matches decides the outcome
					// and is the one logged.
					if (a.IsMemberOf(fromAddress))
					{
						NeedToApplyActions = true;
						if (operationInfo != null)
							operationInfo.Info(string.Format("Sender '{0}' is ON the block list", fromAddress));
						break;
					}

					if (NeedToApplyActions)
					{
						break;
					}
				}
				

				if (NeedToApplyActions)
				{
					if (operationInfo != null)
						operationInfo.Info("Adding header to the message.");

					// The header is added once, before any action runs, so every action sees the
					// tagged message.
					Melmeto.Connectors.MailRules.Exchange.MailHelper.AddHeader(e.MailItem.Message, "X-Melmeto-Sender", "Sender Block List");

					// Actions run in list order, each with the same event source and arguments; an
					// empty list means only the header is added.
					foreach (AntiSpamAction action in ActionsList)
					{
						if (operationInfo != null)
							operationInfo.Info("Applying action.");

						action.ApplyAction(source, e);
					}

					return NextRuleAction;
				}
				else
				{
					if (operationInfo != null)
						operationInfo.Info(string.Format("Sender '{0}' is NOT on the block list", fromAddress));
				}
			}

			return base.OnEndOfDataEvent(agent, source, e, isOnAllowList, operationInfo);
		}

		/// <summary>
		/// Cached account list; null means the next read of Accounts rebuilds it from the settings.
		/// </summary>
		private PPEObjectCollection<SenderListAccount> accounts;

		/// <summary>
		/// This needs to be a new list from time to time so that the users
		/// of the rules provider (the UI) know that the list has been refreshed.
		/// </summary>
		[XmlIgnore]
		public override PPEObjectCollection<SenderListAccount> Accounts
		{
			get
			{
				// Rebuilds only when the cache is null. For example, three blocked addresses, two
				// domains and one domain with subdomains give six accounts, in that order.
				if (accounts == null)
				{
					accounts = new PPEObjectCollection<SenderListAccount>();

					foreach (Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.BlockedSender bs in this.SenderFilter.BlockedSendersSettings.BlockedSender)
						accounts.Add(new SenderListAccount(this, bs.Record, AddressType.EmailAddress));

					foreach (Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.BlockedDomain bs in this.SenderFilter.BlockedSendersSettings.BlockedDomain)
						accounts.Add(new SenderListAccount(this, bs.Record, AddressType.Domain));

					foreach (Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.BlockedDomainAndSubdomains bs in this.SenderFilter.BlockedSendersSettings.BlockedDomainAndSubdomains)
						accounts.Add(new SenderListAccount(this, bs.Record, AddressType.DomainWithSubdomains));
				}

				return accounts;
			}
		}

		/// <summary>
		/// Only Evaluation, Evaluation combined with PrependSubject, Deployed, Quarantine and
		/// ToJunkFolder match a case; any other value leaves the actions unchanged. Each case
		/// clears the list first, so a preset replaces the existing actions rather than adding to
		/// them.
		/// </summary>
		internal override void SelectScenario(ScenarioType scenario)
		{
			switch (scenario)
			{
				case ScenarioType.Evaluation:
				case ScenarioType.Evaluation | ScenarioType.PrependSubject:
					this.ActionsList.Clear();
					// With PrependSubject, the action adds the spam header and also prefixes the
					// subject; without it, the action only adds the header.
					if ((scenario & ScenarioType.PrependSubject) == ScenarioType.PrependSubject)
					{
						this.ActionsList.Add(ModifyMessageAction.CreateAddHeaderPrependSubject(AntiSpamHeaders.MelmetoSpam, AntiSpamHeaderValues.SenderBlockList, AntiSpamHeaderValues.SpamPrefix, this));
					}
					else
					{
						this.ActionsList.Add(ModifyMessageAction.CreateAddHeader(AntiSpamHeaders.MelmetoSpam, AntiSpamHeaderValues.SenderBlockList, true, this));
					}
					this.NextRuleAction = GetDefaultNextRuleAction();
					break;
				case ScenarioType.Deployed:
					this.ActionsList.Clear();
					this.ActionsList.AddRange(DefaultActions);
					this.NextRuleAction = GetDefaultNextRuleAction();
					break;
				case ScenarioType.Quarantine:
					this.ActionsList.Clear();
					this.ActionsList.Add(QuarantineAction.Create(this, "Melmeto Anti-spam filter. Sender Block List: Sender is on the block list"));
					this.NextRuleAction = GetDefaultNextRuleAction();
					break;
				case ScenarioType.ToJunkFolder:
					this.ActionsList.Clear();
					this.ActionsList.Add(DeliverToJunkFolderAction.Create(this));
					this.NextRuleAction = GetDefaultNextRuleAction();
					break;
			}
		}

		internal void RefreshAccounts()
		{
			// While an add or remove is in progress, the cache is kept. If it were dropped, the
			// Accounts getter would rebuild it from settings that already hold the change, and
			// AddAccount's later Add would then list the new entry twice.
			if (isUpdating)
				return;

			accounts = null;
		}

		/// <summary>
		/// Removes the first record in the settings list for the account's type that satisfies
		/// account.IsMemberOf, and then removes the account from the cache. If no record matches,
		/// the settings stay as they were but the cached account is still removed.
		/// </summary>
		internal void RemoveAccount(SenderListAccount account)
		{
			// make sure the underlying lists know we are about to update them
			this.isUpdating = true;

			switch (account.AddressType)
			{
				case AddressType.EmailAddress:
					foreach (Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.BlockedSender bs in this.SenderFilter.BlockedSendersSettings.BlockedSender)
					{
						if (account.IsMemberOf(bs.Record))
						{
							this.SenderFilter.BlockedSendersSettings.BlockedSender.Remove(bs);
							// The loop ends right after Remove, so enumeration never continues
							// over the changed collection, and only one record is removed.
							break;
						}
					}
					break;
				case AddressType.Domain:
					foreach (Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.BlockedDomain bd in this.SenderFilter.BlockedSendersSettings.BlockedDomain)
					{
						if (account.IsMemberOf(bd.Record))
						{
							this.SenderFilter.BlockedSendersSettings.BlockedDomain.Remove(bd);
							break;
						}
					}
					break;
				case AddressType.DomainWithSubdomains:
					foreach (Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.BlockedDomainAndSubdomains bd in this.SenderFilter.BlockedSendersSettings.BlockedDomainAndSubdomains)
					{
						if (account.IsMemberOf(bd.Record))
						{
							this.SenderFilter.BlockedSendersSettings.BlockedDomainAndSubdomains.Remove(bd);
							break;
						}
					}
					break;
			}

			// now that the list has been updated we can remove the cached account
			this.Accounts.Remove(account);

			// changes to the underlying lists are complete
			this.isUpdating = false;
		}

		/// <summary>
		/// Appends a record built from account.Address to the settings list for the account's type,
		/// without checking for an existing entry. An AddressType not covered by the switch changes
		/// only the cache.
		/// </summary>
		internal void AddAccount(SenderListAccount account)
		{
			// make sure the underlying lists know we are about to update them
			this.isUpdating = true;

			PPEObjectCollection<SenderListAccount> cachedAccounts = this.Accounts;

			switch (account.AddressType)
			{
				case AddressType.EmailAddress:
					this.SenderFilter.BlockedSendersSettings.BlockedSender.Add(new Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.BlockedSender() { Record = account.Address });
					break;
				case AddressType.Domain:
					this.SenderFilter.BlockedSendersSettings.BlockedDomain.Add(new Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.BlockedDomain() { Record = account.Address });
					break;
				case AddressType.DomainWithSubdomains:
					this.SenderFilter.BlockedSendersSettings.BlockedDomainAndSubdomains.Add(new Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.BlockedDomainAndSubdomains() { Record = account.Address });
					break;
			}

			// now we can update the cached list (built before the settings were changed)
			cachedAccounts.Add(account);

			// changes to the underlying lists are complete
			this.isUpdating = false;
		}
	}
}
