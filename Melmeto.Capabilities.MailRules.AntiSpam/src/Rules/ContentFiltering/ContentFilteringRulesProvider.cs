/*
 * Decides whether a message is spam by reading the spam confidence level header on the message,
 * and runs the configured actions when the rating meets a threshold. The threshold lives in the
 * provider's property bag: DefineProperties defines it with a default of 7, and SCLThreshold reads
 * and writes it. SelectScenario rebuilds the action list for a chosen preset, and the console
 * edits the same state through ContentFilteringPanel. At end of data, OnEndOfDataEvent parses the
 * header with TryParseScl and compares it to SCLThreshold. It then either applies every action in
 * order and returns NextRuleAction, or hands over to the base implementation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.Exchange.Data.Common;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Smtp;
using System.Globalization;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Console.Elements;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ContentFiltering.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ContentFiltering
{
    public class ContentFilteringRulesProvider : RulesProvider
    {
        public struct PropertyNames
        {
            /// <summary>
            /// Key under which the threshold is stored in the provider's property bag; SCLThreshold
            /// reads and writes through it, and the panel maps its editor to it.
            /// </summary>
            public static string SCLThreshold = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ContentFiltering.SCLThreshold";
        }

        /// <summary>
        /// Threshold used when the property is first defined and restored by every scenario in
        /// SelectScenario; with it, ratings of 7, 8 and 9 count as spam.
        /// </summary>
        const int defaultSCLThreshold =7;

        /// <summary>
        /// Creates the Content Filtering Rules Provider with the default action and scenario of Reject Message.
        /// </summary>
        public ContentFilteringRulesProvider() { }

        /// <summary>
        /// Creates the Content Filtering Rules Provider with the provided action from a configured scenario.
        /// </summary>
        /// <param name="configuration">Instance of configuration.</param>
        public ContentFilteringRulesProvider(Configuration configuration) : base(configuration) { }

        /// <summary>
        /// Friendly name of the AntiSpam scenario when displayed in console.
        /// </summary>
        public override string Title
        {
            get { return "Content Filtering"; }
        }

        /// <summary>
        /// Icon image of the AntiSpam scenario when displayed in console.
        /// </summary>
        public override Icon Icon
        {
            get { return Icons.ContentFilter; }
        }

        /// <summary>
        /// Displays the AntiSpam scenario configuration panels when displayed in console.
        /// </summary>
        public override IList<PagePanel<RulesProvider>> ConfigurationPanels
        {
            // A new list holding a fresh ContentFilteringPanel is built on every read, so callers
            // never share a panel instance.
            get { return new List<PagePanel<RulesProvider>>(new PagePanel<RulesProvider>[] { new ContentFilteringPanel() }); }
        }

        /// <summary>
        /// Define the collection of configurable properties for content filtering scenario
        /// </summary>
        protected override void DefineProperties()
        {
            // Base properties are defined first, then the integer threshold is added with its
            // default, which is what lets SCLThreshold cast the stored value to int.
            base.DefineProperties();
            DefineProperty(PropertyNames.SCLThreshold, typeof(int), defaultSCLThreshold);
        }

        /// <summary>
        /// Return the collection of default actions to be applied when the class creates a new instance.
        /// </summary>
        /// <returns>Default collection of actions.</returns>
        protected override PPEObjectCollection<AntiSpamAction> GetDefaultActions()
        {
            // The default set holds a single reject action that answers with a 550 response code
            // and the fixed text.
            return new PPEObjectCollection<AntiSpamAction>(new AntiSpamAction[] { RejectMessageAction.Create(RejectMode.RejectResponse, "550", "######## SPAM EMAIL NOT ACCEPTED ########", this) });
        }

        /// <summary>
        /// Executed on the OnEndOfDataEvent method of Messaging Connector's Edge SMTP (Simple Mail Transfer Protocol)
        /// after spam protection agent has done scanning the message for spam. This method
        /// determines if a message should be marked as spam or not based on the
        /// content filtering rules.
        /// </summary>
        /// <param name="agent">Current agent.</param>
        /// <param name="source">The SMTP receive event source.</param>
        /// <param name="e">The SMTP EndOfData event arguments.</param>
        /// <param name="isOnAllowList">Message is on the Auto White List.</param>
        /// <param name="operationInfo">Operation detail if diagnostic info is enabled.</param>
        /// <returns>NextRuleAction for Management's agent.</returns>
        public override NextRuleAction OnEndOfDataEvent(Protocol.Agent agent, ReceiveMessageEventSource source, EndOfDataEventArgs e, bool isOnAllowList, OperationDetail operationInfo)
        {
            // Allow-listed messages skip the SCL check entirely and go straight to the base
            // implementation.
            if (!isOnAllowList)
            {
                // Placeholder only; TryParseScl always overwrites it, with 0 when parsing fails.
                int sclRating = -1;
                Header scl = MailHelper.FindHeader(e.MailItem.Message, AntiSpamHeaders.SpamConfidenceLevel);
                // A missing header and a value that is not an integer in -1..9 both take the else
                // branch and log "not found"; a header value of "12" or "abc" is treated as
                // absent.
                if (scl != null && TryParseScl(scl.Value, out sclRating))
                {
                    if (operationInfo != null) { operationInfo.Info(String.Format("Header: {0}. Value: {1}.", scl.Name, scl.Value)); }

                    // Compares with >=, so with threshold 7 a rating of 7, 8 or 9 runs the
                    // actions, while -1 through 6 fall through to the base implementation.
                    if (sclRating >= SCLThreshold)
                    {
                        //Message is spam. Apply actions and exit. Message will be considered to be checked no more.
                        if (operationInfo != null) { operationInfo.Info(String.Format("SCL rating {0} is >= threshold {1}.", sclRating, SCLThreshold)); }
                        // Every action runs in list order and the loop has no early exit, so a
                        // reject followed by another action applies both.
                        foreach (AntiSpamAction action in ActionsList)
                        {
                            if (operationInfo != null) { operationInfo.Info("Applying action."); }
                            // Quarantine actions get a reason that appends the rating to their
                            // configured reason; with the Quarantine scenario and SCL 8 it reads
                            // "Melmeto Anti-spam filter. Content Filtering SCL: 8."
                            if (action is QuarantineAction)
                            {
                                QuarantineActionSettings quarantineSettings = action.Settings as QuarantineActionSettings;
                                action.ApplyAction(source, e, String.Format("{0} SCL: {1}.", quarantineSettings.QuarantineReason, sclRating));
                            }
                            else
                            {
                                action.ApplyAction(source, e);
                            }
                        }
                        // Returning the configured NextRuleAction here, instead of calling the
                        // base, is what ends this rule's handling of a spam message.
                        return NextRuleAction;
                    }
                }
                else
                {
                    if (operationInfo != null) { operationInfo.Info(String.Format("Header: {0} is not found", AntiSpamHeaders.SpamConfidenceLevel)); }
                }
            }
            else
            {
                if (operationInfo != null) { operationInfo.Info("Message is on the Auto White List. This rule will not apply."); }
            } 
           
            // Reached for allow-listed messages, missing or invalid headers, and ratings below the
            // threshold.
            return base.OnEndOfDataEvent(agent, source, e, isOnAllowList, operationInfo);
        }


        /// <summary>
        /// Replaces the action list and resets NextRuleAction and the threshold to their defaults
        /// for a preset; a scenario value matched by no case leaves the provider unchanged.
        /// </summary>
        internal override void SelectScenario(ScenarioType scenario)
        {
            switch (scenario)
            {
                case (ScenarioType.Evaluation):
                // ScenarioType values are combined as flags here, so Evaluation with
                // PrependSubject shares this case and the bit test below picks the variant.
                case (ScenarioType.Evaluation | ScenarioType.PrependSubject):
                    {
                        ActionsList.Clear();

                        // With the flag set, the action adds the spam header and prefixes the
                        // subject; without it, only the header is added.
                        if ((scenario & ScenarioType.PrependSubject) == ScenarioType.PrependSubject)
                            ActionsList.Add(ModifyMessageAction.CreateAddHeaderPrependSubject(AntiSpamHeaders.MelmetoSpam, AntiSpamHeaderValues.ContentFiltering, AntiSpamHeaderValues.SpamPrefix, this));
                        else
                            ActionsList.Add(ModifyMessageAction.CreateAddHeader(AntiSpamHeaders.MelmetoSpam, AntiSpamHeaderValues.ContentFiltering, true, this));

                        NextRuleAction = GetDefaultNextRuleAction();
                        SCLThreshold = defaultSCLThreshold;
                        break;
                    }
                case (ScenarioType.Deployed):
                    {
                        ActionsList.Clear();

                        ActionsList.AddRange(DefaultActions);
                        NextRuleAction = GetDefaultNextRuleAction();
                        SCLThreshold = defaultSCLThreshold;
                        break;
                    }
                case (ScenarioType.Quarantine):
                    {
                        ActionsList.Clear();

                        // This reason becomes the prefix of the text OnEndOfDataEvent passes when
                        // quarantining.
                        ActionsList.Add(QuarantineAction.Create(this, "Melmeto Anti-spam filter. Content Filtering"));
                        NextRuleAction = GetDefaultNextRuleAction();
                        SCLThreshold = defaultSCLThreshold;
                        break;
                    }
                case (ScenarioType.ToJunkFolder):
                    {
                        ActionsList.Clear();

                        // Junk folder delivery only rewrites the SCL header to 9; see
                        // DeliverToJunkFolderAction.
                        ActionsList.Add(DeliverToJunkFolderAction.Create(this));

                        NextRuleAction = GetDefaultNextRuleAction();
                        SCLThreshold = defaultSCLThreshold;
                        break;
                    }

            }
        }

        public int SCLThreshold
        {
            // The stored value is boxed; the cast succeeds because DefineProperties registers it
            // as int.
            get { return (int)Properties[PropertyNames.SCLThreshold].Value; }
            set { Properties[PropertyNames.SCLThreshold].Value = value; }
        }

        /// <summary>
        /// Accepts only invariant-culture integers from -1 to 9; anything else, including null or
        /// empty input, returns false with scl set to 0.
        /// </summary>
        public bool TryParseScl(string s, out int scl)
        {
            if (Int32.TryParse(
                s,
                NumberStyles.Integer,
                CultureInfo.InvariantCulture,
                out scl) &&
                (scl >= -1) &&
                (scl <= 9))
            {
                return true;
            }
            else
            {
                scl = 0;
                return false;
            }
        }

    }
}
