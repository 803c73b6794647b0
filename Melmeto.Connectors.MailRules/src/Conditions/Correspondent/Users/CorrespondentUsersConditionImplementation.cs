/*
 * Each routed or submitted message is passed, together with this condition, to
 * CorrespondentTester, which returns the match result and can update the summary.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Users;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Users
{
	/// <summary>
	/// Both evaluation paths go through CorrespondentTester; membership in Users is the inherited
	/// test.
	/// </summary>
	public class CorrespondentUsersConditionImplementation : People.Users.Implementation
	{
		#region Evaluation

		public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
		{
			// Summary is passed on by reference, so whatever the tester writes reaches the caller.
			return CorrespondentTester.RoutedTest(message, this, ref summary);
		}

		public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
		{
			return CorrespondentTester.SubmittedTest(message, this, ref summary);
		}
		#endregion

		/// <summary>
		/// Left empty, so this condition declares no properties of its own.
		/// </summary>
		protected override void DefineProperties()
		{
		}
	}
}
