/*
 * Evaluates the recipient address text condition by handing routed and submitted messages to
 * RecipientTester. It passes itself as the condition and forwards the summary by reference.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Address.Text;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Address.Text
{
    public class Implementation : People.Address.Text.Implementation
    {
        #region Methods

        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            return RecipientTester.RoutedTest(message, this, ref summary);
        }

        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            return RecipientTester.SubmittedTest(message, args, this, ref summary);
        }

        /// <summary>
        /// This empty override does not call the base, so no properties are defined at this level.
        /// </summary>
        protected override void DefineProperties() { }

        #endregion
    }
}
