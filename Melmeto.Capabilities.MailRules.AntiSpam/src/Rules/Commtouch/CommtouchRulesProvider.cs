/*
 * The Commtouch rule. The Commtouch classification filter leaves its result on the mail item
 * (AntiSpamProperties.MelmetoCommtouch, a CommtouchResult name). At end of data a Spam or Bulk
 * result runs the configured actions and returns this rule's NextRuleAction; any other result,
 * no result, or an allow-listed sender hands over to the base rule.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Microsoft.Exchange.Data.Transport.Smtp;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.Commtouch
{
    /// <summary>
    /// Rule for the Commtouch verdict: only a Spam or Bulk result stored on the mail item makes it
    /// act, and every other outcome ends in the base MoveToTheNextRule.
    /// </summary>
    public class CommtouchRulesProvider : RulesProvider
    {
        /// <summary>
        /// Parameterless constructor; unlike the one taking a configuration, it does not fill
        /// ActionsList with the default actions, so the list holds only what is stored.
        /// </summary>
        public CommtouchRulesProvider()
        {
        }

        public CommtouchRulesProvider(Configuration configuration)
            : base(configuration)
        {
        }

        public override string Title
        {
            get { return "Commtouch"; }
        }

        public override Icon Icon
        {
            get { return Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.ContentFilter; }
        }

        protected override PPEObjectCollection<AntiSpamAction> GetDefaultActions()
        {
            // A new provider starts with a single action that moves matched mail to the junk
            // folder; DefaultActions calls this and so gets a fresh collection on each read.
            return new PPEObjectCollection<AntiSpamAction>() { DeliverToJunkFolderAction.Create(this) };
        }

        protected override NextRuleAction GetDefaultNextRuleAction()
        {
            // Overrides the base MoveToTheNextRule, so by default a Spam or Bulk match stops later
            // rules from running.
            return NextRuleAction.ProcessNoMoreRules;
        }

        public override NextRuleAction OnEndOfDataEvent(Agent agent, ReceiveMessageEventSource source, EndOfDataEventArgs e, bool isOnAllowList, OperationDetail operationInfo)
        {
            if (!isOnAllowList)
            {
                // Stays null when the property is missing or holds something other than a string;
                // that is logged as "none" and ends in the base result.
                string result = null;
                if (e.MailItem.Properties.ContainsKey(AntiSpamProperties.MelmetoCommtouch))
                    result = e.MailItem.Properties[AntiSpamProperties.MelmetoCommtouch] as string;

                if (operationInfo != null)
                    operationInfo.Info(string.Format("Commtouch result: {0}", result ?? "none"));

                // String equality here is ordinal and case-sensitive, so the stored value must be
                // exactly the enum name, such as "Spam" or "Bulk", to match.
                if (result == CommtouchResult.Spam.ToString() || result == CommtouchResult.Bulk.ToString())
                {
                    foreach (AntiSpamAction action in ActionsList)
                    {
                        // Quarantine actions get a reason built from their own setting plus the
                        // verdict: a reason of "Melmeto Anti-spam filter. Commtouch" with result
                        // Bulk becomes "Melmeto Anti-spam filter. Commtouch Commtouch: Bulk.".
                        if (action is QuarantineAction)
                            action.ApplyAction(source, e, String.Format("{0} Commtouch: {1}.", ((QuarantineActionSettings)action.Settings).QuarantineReason, result));
                        else
                            action.ApplyAction(source, e);
                    }

                    // Every action in the list has run, in list order, before the stored
                    // NextRuleAction is returned.
                    return NextRuleAction;
                }
            }
            else if (operationInfo != null)
            {
                operationInfo.Info("Message is on the Auto White List. This rule will not apply.");
            }

            // Reached both for allow-listed senders and for results other than Spam or Bulk.
            return base.OnEndOfDataEvent(agent, source, e, isOnAllowList, operationInfo);
        }

        internal override void SelectScenario(ScenarioType scenario)
        {
            // Each preset clears the list, installs one action and resets NextRuleAction to
            // ProcessNoMoreRules; a scenario not listed, such as Custom, leaves both as they are.
            switch (scenario)
            {
                case ScenarioType.Evaluation:
                // The flag combination needs its own case label because the switch matches exact
                // values; the flag test below then picks between the two header actions.
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                    ActionsList.Clear();
                    if ((scenario & ScenarioType.PrependSubject) == ScenarioType.PrependSubject)
                        ActionsList.Add(ModifyMessageAction.CreateAddHeaderPrependSubject(AntiSpamHeaders.MelmetoSpam, AntiSpamHeaderValues.SPAM, AntiSpamHeaderValues.SpamPrefix, this));
                    else
                        ActionsList.Add(ModifyMessageAction.CreateAddHeader(AntiSpamHeaders.MelmetoSpam, AntiSpamHeaderValues.SPAM, true, this));
                    NextRuleAction = GetDefaultNextRuleAction();
                    break;
                case ScenarioType.Deployed:
                    ActionsList.Clear();
                    ActionsList.Add(RejectMessageAction.Create(RejectMode.RejectResponse, "550", "######## SPAM EMAIL NOT ACCEPTED ########", this));
                    NextRuleAction = GetDefaultNextRuleAction();
                    break;
                case ScenarioType.Quarantine:
                    ActionsList.Clear();
                    ActionsList.Add(QuarantineAction.Create(this, "Melmeto Anti-spam filter. Commtouch"));
                    NextRuleAction = GetDefaultNextRuleAction();
                    break;
                case ScenarioType.ToJunkFolder:
                    ActionsList.Clear();
                    ActionsList.AddRange(DefaultActions);
                    NextRuleAction = GetDefaultNextRuleAction();
                    break;
            }
        }
    }
}
