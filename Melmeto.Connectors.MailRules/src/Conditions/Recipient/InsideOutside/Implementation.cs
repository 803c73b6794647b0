/*
 * Evaluates the recipient inside/outside condition by handing both routed and submitted messages
 * to RecipientTester, with this instance as the condition to test.
 */
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Conditions.People.InsideOutside;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.InsideOutside
{
    public class Implementation : Conditions.People.InsideOutside.Implementation
    {
        #region ConditionImplementation Overrides
        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            return RecipientTester.RoutedTest(message, this, ref summary);
        }

        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            return RecipientTester.SubmittedTest(message, args, this, ref summary);
        }

        /// <summary>
        /// Left empty, so the base DefineProperties isn't called from here.
        /// </summary>
        protected override void DefineProperties()
        {

        }


        #endregion
    }
}
