/*
 * Rules provider that acts on mail already marked with the SenderBlocked property. At end of data
 * it skips allow-listed mail. When the property parses as true, it logs, runs every action in
 * ActionsList in order and returns its own NextRuleAction. Every other path logs why and hands the
 * message to the base RulesProvider. SelectScenario replaces ActionsList with the preset for the
 * chosen scenario, and every preset ends rule processing.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderFiltering
{
    using System.Collections.Generic;
    using System.Drawing;
    
    using Melmeto.Console.Elements;
    using Melmeto.PolicyProcessingEngine;
    using Microsoft.Exchange.Data.Transport.Smtp;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderFiltering.UI;
    using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
    using Melmeto.Diagnostics;

    public class SenderFilteringRulesProvider : RulesProvider
    {
        public SenderFilteringRulesProvider()
        {
        }

        /// <summary>
        /// Ties the provider to the rules Configuration through the base constructor.
        /// </summary>
        public SenderFilteringRulesProvider(Configuration configuration)
            : base(configuration)
        {
        }

        /// <summary>
        /// Gets the <see cref="Title"/>.
        /// </summary>
        public override string Title
        {
            get { return "Sender Filtering"; }
        }

        /// <summary>
        /// Gets the <see cref="Icon"/>.
        /// </summary>
        public override Icon Icon
        {
            get { return Resources.Icons.Filter; }
        }

        /// <summary>
        /// Gets the <see cref="ConfigurationPanels"/>.
        /// </summary>
        public override IList<PagePanel<RulesProvider>> ConfigurationPanels
        {
            get
            {
                // A new list and panel on each read, so every ProviderSheet gets its own panel
                // instance.
                return new List<PagePanel<RulesProvider>>
                           {
                               new SenderFilteringPanel()
                           };
            }
        }

        #region RuleProvider Overrides

        protected override PPEObjectCollection<AntiSpamAction> GetDefaultActions()
        {
            PPEObjectCollection<AntiSpamAction> result = new PPEObjectCollection<AntiSpamAction>();

            // One action: an SMTP rejection with reply code 550 and fixed text.
            result.Add(RejectMessageAction.Create(RejectMode.RejectResponse, "550", "######## INVALID SENDER ########", this));

            return result;
        }

        protected override NextRuleAction GetDefaultNextRuleAction()
        {
            // Every scenario branch below resets NextRuleAction to this value.
            return NextRuleAction.ProcessNoMoreRules;
        }

        public override NextRuleAction OnEndOfDataEvent(Agent agent, ReceiveMessageEventSource source, EndOfDataEventArgs e, bool isOnAllowList, OperationDetail operationInfo)
        {
            // Allow-listed messages skip the block check and go straight to the base handling.
            if (!isOnAllowList)
            {
                if (e.MailItem.Properties.ContainsKey(AntiSpamProperties.SenderBlocked))
                {
                    bool isSenderBlocked = false;
                    // The value goes through Convert.ToString before parsing, so both a stored
                    // bool true and the string "true" count; a value such as "yes" fails TryParse
                    // and is treated like false, logged as not blocked.
                    if (bool.TryParse(System.Convert.ToString(e.MailItem.Properties[AntiSpamProperties.SenderBlocked]), out isSenderBlocked))
                    {
                        if (isSenderBlocked)
                        {
                            // operationInfo is optional, and every log call is guarded against
                            // null.
                            if (operationInfo != null)
                            {
                                operationInfo.Info(string.Format("Sender '{0}' is ON the block list", e.MailItem.FromAddress.ToString()));
                            }
                            // All actions run in list order; the loop does not stop after one of
                            // them, such as a rejection.
                            foreach (AntiSpamAction action in this.ActionsList)
                            {
                                if (operationInfo != null)
                                {
                                    operationInfo.Info("Applying action.");
                                }
                                
                                action.ApplyAction(source, e);
                                
                            }
                            // Returns without calling the base, so blocked mail gets only this
                            // provider's actions and next-rule choice.
                            return this.NextRuleAction;
                        }
                    }
                    if (operationInfo != null)
                    {
                        operationInfo.Info(string.Format("Sender '{0}' is NOT on the block list", e.MailItem.FromAddress.ToString()));
                    }
                }
                else
                {
                    if (operationInfo != null)
                    {
                        operationInfo.Info(string.Format("Property '{0}' is not found on the message", AntiSpamProperties.SenderBlocked));
                    }
                }
            }
            else
            {
                if (operationInfo != null)
                {
                    operationInfo.Info("Message is on the Auto White List. This rule will not apply.");
                }
            }
            // Reached for allow-listed mail, a missing property, or a value that is false or
            // unparseable.
            return base.OnEndOfDataEvent(agent, source, e, isOnAllowList, operationInfo);
        }

        #endregion

        internal override void SelectScenario(ScenarioType scenario)
        {
            // Only these exact values match; a combination such as Quarantine with PrependSubject,
            // or Custom, hits no case and leaves ActionsList and NextRuleAction as they were.
            switch (scenario)
            {
                case ScenarioType.Evaluation:
                // The flag combination is its own case label, so Evaluation with PrependSubject
                // lands here alongside plain Evaluation.
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                    {
                        // S1.2
                        ActionsList.Clear();
                        // Only the two values above reach this case, so the bit test tells them
                        // apart.
                        if ((scenario & ScenarioType.PrependSubject) == ScenarioType.PrependSubject)
                        {
                            // Adds the spam header with the InvalidSender value and puts
                            // SpamPrefix on the subject.
                            ActionsList.Add(ModifyMessageAction.CreateAddHeaderPrependSubject(AntiSpamHeaders.MelmetoSpam, AntiSpamHeaderValues.InvalidSender, AntiSpamHeaderValues.SpamPrefix, this));
                        }
                        else
                        {
                            // Same header and value, without touching the subject.
                            ActionsList.Add(ModifyMessageAction.CreateAddHeader(AntiSpamHeaders.MelmetoSpam, AntiSpamHeaderValues.InvalidSender, true, this));
                        }
                        NextRuleAction = GetDefaultNextRuleAction();
                    }
                    break;

                case ScenarioType.Quarantine:
                    {
                        // S3
                        ActionsList.Clear();
                        // Clearing first keeps actions from piling up when scenarios are switched,
                        // so quarantine is the only action kept.
                        ActionsList.Add(QuarantineAction.Create(this, "Melmeto Anti-spam filter. Sender Filtering"));

                        NextRuleAction = GetDefaultNextRuleAction();
                    }
                    break;

                case ScenarioType.ToJunkFolder:
                    {
                        // S4
                        ActionsList.Clear();
                       
                        ActionsList.Add(DeliverToJunkFolderAction.Create(this));

                        NextRuleAction = GetDefaultNextRuleAction();
                    }
                    break;

                case ScenarioType.Deployed:
                    {
                        // Profile 3 Deployed
                        ActionsList.Clear();
                        // Restores the provider's DefaultActions in place of a preset list.
                        ActionsList.AddRange(DefaultActions);
                        NextRuleAction = GetDefaultNextRuleAction();
                        break;
                    }
            }
        }
    }
}
