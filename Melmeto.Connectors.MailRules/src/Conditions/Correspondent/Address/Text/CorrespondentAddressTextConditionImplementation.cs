/*
 * Evaluates a correspondent address text condition by passing routed and submitted messages, with
 * this instance, to CorrespondentTester; caching and NeedsCat are both off.
 */
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Connectors.MailRules.Conditions.People.Address.Text;
using Melmeto.Diagnostics;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Address.Text
{
	public class CorrespondentAddressTextConditionImplementation : People.Address.Text.Implementation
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
		/// Empty with no base call, so inherited property definitions do not run for this object.
		/// </summary>
		protected override void DefineProperties()
		{
		}

		public override bool NeedsCat
		{
			get { return false; }
		}

		#region Condition overrides

		protected override bool IsCachable
		{
			get
			{
				return false;
			}
		}

		#endregion
	}
}
