/*
 * Evaluates the sender address text condition by handing routed and submitted messages to
 * SenderTester. NeedsCat and IsCachable both return false, and DefineProperties is overridden with
 * an empty body.
 */
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Conditions.People.Address.Text;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.Address.Text
{
    public class Implementation : Conditions.People.Address.Text.Implementation
    {
        #region Implementation Overrides
        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            return SenderTester.RoutedTest(message, this, ref summary);
        }

        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            // The submitted call passes only the message, this condition and the summary; the
            // event arguments are not passed on.
            return SenderTester.SubmittedTest(message, this, ref summary);
        }

        protected override void DefineProperties()
        {

        }

        public override bool NeedsCat
        {
            get
            {
                return false;
            }
        }

        protected override bool IsCachable
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
