/*
 * Applies the manager condition to a correspondent: it inherits the per-user manager test and
 * hands both routed and submitted evaluation to CorrespondentTester, passing this condition and
 * the summary by reference.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Manager;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Manager
{
    public class CorrespondentManagerConditionImplementation : People.Manager.Implementation
    {
        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            return CorrespondentTester.RoutedTest(message, this, ref summary);
        }

        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            return CorrespondentTester.SubmittedTest(message, this, ref summary);
        }

        /// <summary>
        /// Adds no properties of its own.
        /// </summary>
        protected override void DefineProperties()
        {
        }
    }
}
