/*
 * Implements the Sender ID rule: at end of data it reads the sender ID result header and applies
 * one of three configured actions. ActionsList is positional, with slot 0 for fail, slot 1 for
 * soft fail and slot 2 for neutral, and GetDefaultActions and every preset in SelectScenario build
 * it in that order. A recognised failure returns this rule's own NextRuleAction. A pass, an
 * unknown value, a missing or empty header, or an allow-listed sender falls through to the base
 * implementation. SelectScenario rebuilds the list and resets NextRuleAction for each preset
 * scenario, and leaves custom settings untouched.
 */
using System;
using System.Collections.Generic;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderId.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderFiltering;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Diagnostics;
using Microsoft.Exchange.Data.Transport.Smtp;
using Melmeto.Connectors.MailRules;
using Melmeto.Capabilities.MailRules.AntiSpam;


namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderId
{
    public class SenderIdRulesProvider : RulesProvider
    {
        #region Constructors

        public SenderIdRulesProvider()
            : base()
        {
        }

        public SenderIdRulesProvider(Configuration configuration)
            : base(configuration)
        {
        }

        #endregion
        
        #region Properties

        public override string Title
        {
            get { return "Sender ID"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Icons.SenderIdFilter; }
        }
       
        /// <summary>
        /// Returns a new list of new panel instances on every read: the general Sender ID page,
        /// followed by one page per failure level.
        /// </summary>
        public override IList<Melmeto.Console.Elements.PagePanel<RulesProvider>> ConfigurationPanels
        {
            get
            {
                return new List<Melmeto.Console.Elements.PagePanel<RulesProvider>>()
                {
                    new SenderIdPanel(),
                    new SPFFailPanel(),
                    new SPFSoftFailPanel(),
                    new SPFNeutralPanel()
                };
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Slot 0 rejects with code 550 and a fixed response text. Slots 1 and 2 set SCL 2 and add
        /// an X-Melmeto-MayBeSpam header whose value names the result.
        /// </summary>
        protected override Melmeto.PolicyProcessingEngine.PPEObjectCollection<AntiSpamAction> GetDefaultActions()
        {
            Melmeto.PolicyProcessingEngine.PPEObjectCollection<AntiSpamAction> defaultActions =
            new Melmeto.PolicyProcessingEngine.PPEObjectCollection<AntiSpamAction>()
			{
				RejectMessageAction.Create(RejectMode.RejectResponse, "550", "######## INVALID SENDER: SPF_FAIL ########", this),
                ModifyMessageAction.CreateSetSCLAddHeader(2, "X-Melmeto-MayBeSpam", "SPF_SOFTFAIL", false, this),
                ModifyMessageAction.CreateSetSCLAddHeader(2, "X-Melmeto-MayBeSpam", "SPF_NEUTRAL", false, this)                
			};
            return defaultActions;
        }

        public override NextRuleAction OnEndOfDataEvent(
            Agent agent,
            ReceiveMessageEventSource source,
            EndOfDataEventArgs e, 
            bool isOnAllowList,
            OperationDetail operationInfo)
        {
            // operationInfo is optional; every log line below checks it for null, so the rule
            // behaves the same without it.
            if (!isOnAllowList)
            {
                var senderIdHeader = MailHelper.FindHeader(e.MailItem.Message, AntiSpamHeaders.SenderIdResult);
                // A header with a null or empty value is treated the same as a missing header.
                if (senderIdHeader != null && !string.IsNullOrEmpty(senderIdHeader.Value))
                {
                    if (operationInfo != null)
                    {
                        operationInfo.Info(string.Format("Header '{0}'. Value '{1}'.", senderIdHeader.Name, senderIdHeader.Value));
                    }
                    

                    var appliedActionResult = false;
                    // Lower-casing and trimming lets differently written values match; for example
                    // " SoftFail " becomes "softfail" and selects slot 1.
                    switch (senderIdHeader.Value.ToLowerInvariant().Trim())
                    {
                        // Following techniques from http://www.microsoft.com/mscorp/safety/technologies/senderid/technology/spec.mspx
                        case "fail":
                            // Relies on slot 0 being the fail action; GetDefaultActions and each
                            // SelectScenario preset put it first.
                            ActionsList[0].ApplyAction(source, e);
                            if (operationInfo != null)
                            {
                                operationInfo.Info("Applying action: SPF FAIL.");
                            }
                            appliedActionResult = true; 
                            break;

                        // Both spellings are accepted and map to slot 1.
                        case "soft fail":
                        case "softfail":
                            ActionsList[1].ApplyAction(source, e);
                            if (operationInfo != null)
                            {
                                operationInfo.Info("Applying action: SPF SOFT FAIL.");
                            }
                            appliedActionResult = true;
                            break;

                        case "neutral":
                            ActionsList[2].ApplyAction(source, e);
                            if (operationInfo != null)
                            {
                                operationInfo.Info("Applying action: SPF NEUTRAL.");
                            }
                            appliedActionResult = true;
                            break;

                        // A pass, like any unrecognised value, leaves appliedActionResult false,
                        // so "No action taken." is logged and control reaches the base call.
                        case "pass":
                            // Do nothing.
                            break;
                    }

                    // Only a matched failure returns the configured NextRuleAction directly; every
                    // other path ends at the base implementation.
                    if (appliedActionResult)
                    {
                        return this.NextRuleAction;
                    }
                    else if(operationInfo != null)
                    {
                        operationInfo.Info("No action taken.");
                    }
                }
                else if(operationInfo != null)
                {
                    operationInfo.Info(string.Format("Header '{0}' is not found.", AntiSpamHeaders.SenderIdResult));
                }
            }
            else if(operationInfo != null)
            {
                operationInfo.Info("Message is on the Auto White List. This rule will not apply.");
            }

            // Reached for allow-listed senders, missing or empty headers, pass and unknown values.
            return base.OnEndOfDataEvent(agent, source, e, isOnAllowList, operationInfo);
        }

        /// <summary>
        /// ScenarioType values are combined as flags but matched by exact value, so any combination
        /// not listed skips the switch and leaves ActionsList and NextRuleAction as they were.
        /// </summary>
        internal override void SelectScenario(ScenarioType scenario)
        {
            switch(scenario)
            {
                case ScenarioType.Evaluation:
                // Evaluation only marks messages: fail gets the spam header and soft fail and
                // neutral get the may-be-spam header, with a subject prefix added only when
                // PrependSubject is set.
                case ScenarioType.Evaluation | ScenarioType.PrependSubject:
                    {
                        this.ActionsList.Clear();
                        // Bit test that picks the subject-prefix variants; Evaluation |
                        // PrependSubject takes this branch, and plain Evaluation takes the
                        // header-only branch.
                        if((scenario & ScenarioType.PrependSubject) == ScenarioType.PrependSubject){
                            this.ActionsList.Add(ModifyMessageAction.CreateAddHeaderPrependSubject(AntiSpamHeaders.MelmetoSpam, AntiSpamHeaderValues.SPF_FAIL, AntiSpamHeaderValues.SpamPrefix, this));
                            this.ActionsList.Add(ModifyMessageAction.CreateAddHeaderPrependSubject(AntiSpamHeaders.MelmetoMayBeSpam, AntiSpamHeaderValues.SPF_SOFTFAIL, AntiSpamHeaderValues.MaybeSpamPrefix, this));
                            this.ActionsList.Add(ModifyMessageAction.CreateAddHeaderPrependSubject(AntiSpamHeaders.MelmetoMayBeSpam, AntiSpamHeaderValues.SPF_NEUTRAL, AntiSpamHeaderValues.MaybeSpamPrefix, this));
                        }
                        else {
                            this.ActionsList.Add(ModifyMessageAction.CreateAddHeader(AntiSpamHeaders.MelmetoSpam, AntiSpamHeaderValues.SPF_FAIL, true, this));
                            this.ActionsList.Add(ModifyMessageAction.CreateAddHeader(AntiSpamHeaders.MelmetoMayBeSpam, AntiSpamHeaderValues.SPF_SOFTFAIL, true, this));
                            this.ActionsList.Add(ModifyMessageAction.CreateAddHeader(AntiSpamHeaders.MelmetoMayBeSpam, AntiSpamHeaderValues.SPF_NEUTRAL, true, this));
                        }
                        // Every preset resets NextRuleAction to the provider default, so an
                        // earlier choice does not carry over into the new scenario.
                        this.NextRuleAction = GetDefaultNextRuleAction();
                       
                        break;
                    }

                case ScenarioType.Deployed:
                    {
                        this.ActionsList.Clear();
                        // Deployed copies DefaultActions into the list instead of building the
                        // actions here.
                        this.ActionsList.AddRange(DefaultActions);
                        this.NextRuleAction = GetDefaultNextRuleAction();
                                                
                        break;
                    }

                case ScenarioType.Quarantine:
                    {
                        this.ActionsList.Clear();
                        // Quarantine changes only slot 0; soft fail and neutral are still marked
                        // with SCL 2 and the may-be-spam header.
                        this.ActionsList.Add(QuarantineAction.Create(this, "Melmeto Anti-spam filter. Sender Id: SPF_FAIL"));
                        this.ActionsList.Add(ModifyMessageAction.CreateSetSCLAddHeader(2, AntiSpamHeaders.MelmetoMayBeSpam, AntiSpamHeaderValues.SPF_SOFTFAIL, false, this));
                        this.ActionsList.Add(ModifyMessageAction.CreateSetSCLAddHeader(2, AntiSpamHeaders.MelmetoMayBeSpam, AntiSpamHeaderValues.SPF_NEUTRAL, false, this));
                        this.NextRuleAction = GetDefaultNextRuleAction();                        
                        
                        break;
                    }

                // These cases leave ActionsList and NextRuleAction untouched, so whatever the list
                // already holds is kept.
                case ScenarioType.Evaluation | ScenarioType.Quarantine:
                case ScenarioType.Custom:
                    break;

                case ScenarioType.ToJunkFolder:
                    {
                        this.ActionsList.Clear();
                        // Only slot 0 sends fail results to the junk folder; slots 1 and 2 are
                        // marked the same way as in Quarantine.
                        this.ActionsList.Add(DeliverToJunkFolderAction.Create(this));
                        this.ActionsList.Add(ModifyMessageAction.CreateSetSCLAddHeader(2, AntiSpamHeaders.MelmetoMayBeSpam, AntiSpamHeaderValues.SPF_SOFTFAIL, false, this));
                        this.ActionsList.Add(ModifyMessageAction.CreateSetSCLAddHeader(2, AntiSpamHeaders.MelmetoMayBeSpam, AntiSpamHeaderValues.SPF_NEUTRAL, false, this));
                        this.NextRuleAction = GetDefaultNextRuleAction();
                       
                        break;
                    }
            }
        }

        #endregion
    }
}
