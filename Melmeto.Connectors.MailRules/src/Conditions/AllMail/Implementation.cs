/*
 * Evaluates the match-everything condition. The routed and submitted evaluations both ignore the
 * message and event arguments, set the summary to a fixed always-met sentence and return true; no
 * properties are defined.
 */
using Melmeto.PolicyProcessingEngine;

using Melmeto.Messaging;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.AllMail
{
	public class Implementation : MailRulesConditionImplementation
	{
		public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
		{
			summary = "The condition 'All messages' is always met";
			return true;
		}

		public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
		{
			summary = "The condition 'All messages' is always met";
			return true;
		}

		protected override void DefineProperties()
		{
			// No configuration required
		}
	}
}
