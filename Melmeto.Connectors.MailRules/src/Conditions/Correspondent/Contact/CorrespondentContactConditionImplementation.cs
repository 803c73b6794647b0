/*
 * Applies the inherited contact test to one correspondent: routed and submitted evaluation both
 * pass the message and this object to CorrespondentTester, whose answer is returned as is.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Contact;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Diagnostics;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Contact
{
	/// <summary>
	/// Contact test applied to the correspondent through CorrespondentTester, for both routed and
	/// submitted messages.
	/// </summary>
	public class CorrespondentContactConditionImplementation : People.Contact.Implementation
	{
		/// <summary>
		/// The args are not used, and summary is passed by ref so the tester can fill it in.
		/// </summary>
		public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
		{
			return CorrespondentTester.RoutedTest(message, this, ref summary);
		}

		public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
		{
			return CorrespondentTester.SubmittedTest(message, this, ref summary);
		}

		protected override void DefineProperties()
		{
		}
	}
}
