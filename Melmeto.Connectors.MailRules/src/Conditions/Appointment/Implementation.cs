/*
 * Matches meeting-related messages on submission by their message class; it defines no properties
 * and leaves the summary unset.
 */
using System;

using Melmeto.Messaging;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.Appointment
{
	public class Implementation : MailRulesConditionImplementation
	{
		protected override void DefineProperties()
		{
			// No configuration required
		}

		public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
		{
			// Lowercasing before the ordinal prefix test makes the test case-insensitive:
			// "IPM.Schedule.Meeting.Request" becomes "ipm.schedule.meeting.request" and matches.
			string messageClass = message.Envelope.Message.MessageClass.ToLowerInvariant();
			return (messageClass.StartsWith("ipm.schedule", StringComparison.Ordinal) || messageClass.StartsWith("ipm.appointment", StringComparison.Ordinal));
		}
	}
}
