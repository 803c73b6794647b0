/*
 * Tests one mail user for the people address pattern condition by matching the user's mail address
 * string against the configured pattern list through PatternListTester; results are not cached and
 * NeedsCat is false.
 */
using System.DirectoryServices;

using Melmeto.Messaging;
using Melmeto.DirectoryServices;
using Melmeto.Diagnostics;
using Melmeto.Connectors.MailRules.Transport;
using Text = Melmeto.Connectors.MailRules.Conditions.People.Address.Text;

namespace Melmeto.Connectors.MailRules.Conditions.People.Address.Pattern
{
	public abstract class Implementation : DirectoryCondition
	{
		protected override bool TestUser(MailUser mailUser, PipelineSubmittedMessage message)
		{
			return PatternListTester.Test(mailUser.MailAddress.Address, Configuration as MailRulesTextPatternConditionConfiguration);
		}

		#region Condition overrides

		protected override bool IsCachable
		{
			get
			{
				return false; 
			}
		}

		public override bool NeedsCat
		{
			get 
			{
				return false; 
			} 
		}

		#endregion
	}
}
