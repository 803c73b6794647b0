/*
 * Evaluates a correspondent address pattern condition by handing routed and submitted messages,
 * together with this instance, to CorrespondentTester; its results are not cached.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Address.Pattern;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Diagnostics;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Address.Pattern
{
	public class CorrespondentAddressPatternConditionImplementation : People.Address.Pattern.Implementation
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
		/// Left empty with no base call, so no inherited property definitions run for this object.
		/// </summary>
		protected override void DefineProperties()
		{
		}

		protected override bool IsCachable
		{
			get
			{
				return false;
			}
		}

		public override bool NeedsCat
		{
			get { return false; }
		}
	}
}
