/*
 * Tests one mail user by checking the user's mail address against the configured character
 * sequences through TextListTester, with no caching.
 */
using System.DirectoryServices;

using Melmeto.Messaging;
using Melmeto.DirectoryServices;
using Melmeto.Diagnostics;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.People.Address.Text
{
	public abstract class Implementation : DirectoryCondition
	{
		protected override bool TestUser(MailUser mailUser, PipelineSubmittedMessage message)
		{
			string condition;

			// The tester's out value is not needed for the yes/no result and is dropped.
			return TextListTester.Test(mailUser.MailAddress.Address, Configuration as MailRulesTextListConditionConfiguration, out condition);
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
