/*
 * Tests the submitted message's subject against the configured word list with TextListTester and
 * returns whether it matched. TextListTester hands back the subject, possibly with triggers
 * removed, and that text is written to the message only when it differs.
 */
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.Subject.Text
{
	public class Implementation : MailRulesConditionImplementation
	{
        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            var updatedSample = string.Empty;
            var foundInSubject = TextListTester.Test(message.Envelope.Message.Subject, Configuration as MailRulesTextListConditionConfiguration, out updatedSample);
            if (message.Envelope.Message.Subject != updatedSample) // Setting the same value may cause an exception on Exchange 2010
                message.Envelope.Message.Subject = updatedSample;

            return foundInSubject;
        }

		protected override void DefineProperties()
		{}
	}
}
