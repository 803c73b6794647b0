/*
 * Matches a submitted message whose message class begins with ipm.task in any case, such as
 * IPM.Task or IPM.TaskRequest.
 */
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Task
{
	public class Implementation : MailRulesConditionImplementation
	{
		protected override void DefineProperties()
		{}

        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            var messageClassOriginal = message.Envelope.Message.MessageClass;
            // Lowering with the invariant culture lets one lowercase prefix cover every casing.
            var messageClassLowered = messageClassOriginal.ToLowerInvariant();

            return messageClassLowered.StartsWith("ipm.task");
        }
	}
}
