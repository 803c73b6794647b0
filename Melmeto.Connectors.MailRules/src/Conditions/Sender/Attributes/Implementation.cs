/*
 * Sender-attribute condition built on the people-attribute condition, handing routed and submitted
 * messages to SenderTester along with itself.
 */
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Properties;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging.Transport;
using Melmeto.PolicyProcessingEngine.Resources;


namespace Melmeto.Connectors.MailRules.Conditions.Sender.Attributes
{
	public class Implementation : Conditions.People.Attributes.Implementation
	{
		#region Implementation

        /// <summary>
        /// The event args go unused; SenderTester gets this condition and the summary by reference,
        /// and its result is returned as is.
        /// </summary>
        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            return SenderTester.RoutedTest(message, this, ref summary);
        }

        /// <summary>
        /// Same as the routed path, but for messages at submission.
        /// </summary>
        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            return SenderTester.SubmittedTest(message, this, ref summary);
        }

		protected override void DefineProperties()
		{
		}

		#endregion
	}
}
