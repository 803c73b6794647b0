/*
 * Wraps the people manager condition for recipients: both evaluation stages go to RecipientTester
 * with this condition as the tester, and routed messages always fail with a summary saying the
 * condition is tested on submitted messages only.
 */
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Conditions.People.Manager;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Manager
{
    public class Implementation : Conditions.People.Manager.Implementation
    {
        #region Overrides
        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            return RecipientTester.RoutedTest(message, this, ref summary);
        }

        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            // Unlike the routed stage, this passes the event args through, which the submitted
            // recipient test takes along with the message.
            return RecipientTester.SubmittedTest(message, args, this, ref summary);
        }

        /// <summary>
        /// The base is not called, so no properties are defined at this level.
        /// </summary>
        protected override void DefineProperties()
        {

        }
        #endregion
    }
}
