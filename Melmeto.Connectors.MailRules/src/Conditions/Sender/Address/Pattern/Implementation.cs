/*
 * Evaluates the sender address pattern condition by handing routed and submitted messages to
 * SenderTester. Results aren't cached, categorization isn't requested, and DefineProperties is
 * overridden with an empty body.
 */
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Conditions.People.Address.Pattern;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.Address.Pattern
{
    public class Implementation : Conditions.People.Address.Pattern.Implementation
    {
        #region Implementation Overrides
        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            return SenderTester.RoutedTest(message, this, ref summary);
        }

        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            // Unlike the routed call, the submitted call doesn't pass the event arguments on.
            return SenderTester.SubmittedTest(message, this, ref summary);
        }

        protected override void DefineProperties()
        {

        }

        protected override bool IsCachable
        {
            get
            {
                return false;
            }
        }

        public override bool NeedsCat
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
