/*
 * Base test for user-list conditions: a user matches when it has a directory entry and the
 * configured Users set contains it; without an entry the set is never queried.
 */
using System;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.People.Users
{
	public abstract class Implementation : DirectoryCondition
	{
		#region TestUser
		protected override bool TestUser( MailUser mailUser , PipelineSubmittedMessage message)
		{
			return mailUser.DirectoryEntry != null && Configuration.Users.Contains(mailUser.DirectoryEntry);
		}
		#endregion

		#region Properties
		#region Configuration
		private Configuration Configuration
		{
            get
            {
				return base.Configuration as Configuration;
            }
		}
		#endregion
		#endregion
	}
}
