/*
 * Evaluates the header-text condition at submission by testing each configured header row against
 * the message and combining the results with the configured logic and ignore-case flag. The routed
 * evaluation is always met.
 */
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Smtp;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;

using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.Header.Text
{
	public class Implementation : MailRulesConditionImplementation
	{
		public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
		{
			return true;
		}

		/// <summary>
		/// Hides the base Configuration with a typed cast; a configuration of another type makes
		/// this null.
		/// </summary>
		private Conditions.Header.Text.Configuration Configuration
		{
			get
			{
				return base.Configuration as Conditions.Header.Text.Configuration;
			}
		}

		public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
		{
			// And starts true and Or starts false, so an empty list meets And but not Or. The loop
			// stops at the first decisive row, and any other logic value stays false.
			bool meetsCondition = (Configuration.Logic == Logic.And);

			foreach (HeaderConditionItem row in Configuration.Headers)
			{
				bool result = row.Test(message.Envelope.Message, Configuration.IgnoreCase);

				if (result && Configuration.Logic == Logic.Or)
				{
					meetsCondition = true;
					break;
				}
				else if (!result && Configuration.Logic == Logic.And)
				{
					meetsCondition = false;
					break;
				}
			}

			return meetsCondition;
		}

		protected override void DefineProperties()
		{
			// No configuration required
		}
	}
}
