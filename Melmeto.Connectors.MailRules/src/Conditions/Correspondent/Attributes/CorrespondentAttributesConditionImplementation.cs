/*
 * Adapts the inherited attribute condition to one correspondent: both evaluation overrides hand
 * the message, this condition and the summary to CorrespondentTester and return its result
 * unchanged.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Attributes;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Diagnostics;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Attributes
{
	/// <summary>
	/// Attribute condition evaluated for the correspondent through CorrespondentTester, for both
	/// routed and submitted messages.
	/// </summary>
	public class CorrespondentAttributesConditionImplementation : People.Attributes.Implementation
	{
		public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
		{
			return CorrespondentTester.RoutedTest(message, this, ref summary);
		}

		/// <summary>
		/// The event args are ignored, and CorrespondentTester can write summary through the ref.
		/// </summary>
		public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
		{
			return CorrespondentTester.SubmittedTest(message, this, ref summary);

		}

		/// <summary>
		/// The body is empty and does not call the base version.
		/// </summary>
		protected override void DefineProperties()
		{
		}
	}
}
