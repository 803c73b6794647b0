using System.DirectoryServices;
using System.Collections.Generic;

using Melmeto.Diagnostics;
using Melmeto.Messaging;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.People.Attributes
{
	#region Mail Rule Attribute condition implementation

	public abstract class Implementation : DirectoryCondition
	{
		#region Condition members

		/// <summary>
		/// A user without a directory entry always fails, since the filter can only be run against
		/// directory entries.
		/// </summary>
		protected override bool TestUser(MailUser mailUser, PipelineSubmittedMessage message)
		{
			if (mailUser.DirectoryEntry != null)
			{

				// A one-entry set is searched with the configured container and filter. Any hit
				// means the user matches.
				LocalDirectoryEntrySet users = new LocalDirectoryEntrySet();
				users.Add(mailUser.DirectoryEntry);

				LocalDirectoryEntrySet matchingUsers = LocalDirectoryEntrySet.Create(Configuration.Container, users, Configuration.Filter,
					null, null);

				return (!(matchingUsers.IsEmptySet));
			}
			return false;

		}

		// This is the method that actually does all the condition work
		protected override List<MailUser> TestUsers(
			IEnumerable<MailUser> mailUsers, PipelineSubmittedMessage message)
		{
			// Users without entries are skipped both when the set is built and when results are
			// checked. If no user has an entry, an empty list is returned and no query is run.
			List<MailUser> returnValue = new List<MailUser>();
			// This will make a LocalDirectoryEntrySet out of the mail users so that
			// our test can operate on them
			LocalDirectoryEntrySet users = new LocalDirectoryEntrySet();
			foreach (MailUser mailUser in mailUsers)
			{
				if (mailUser.DirectoryEntry != null)
				{
					users.Add(mailUser.DirectoryEntry);
				}
			}
			// All users are covered by one query. For example, five users with entries lead to one
			// directory search, not five.
			if (!(users.IsEmptySet))
			{
				// Here is where the ActiveDirectory is actually queried for a list of users that
				// match our mail users
				LocalDirectoryEntrySet matchingUsers = LocalDirectoryEntrySet.Create(
					Configuration.Container, users, Configuration.Filter,
					null, null);

				// Use LocalDirectoryEntrySet .Contains() to see if the mail user matches AD values
				foreach (MailUser mailUser in mailUsers)
				{
					if (mailUser.DirectoryEntry != null && matchingUsers.Contains(mailUser.DirectoryEntry))
					{
						// Final list of mailusers that match are returned back
						returnValue.Add(mailUser);
					}
				}
			}
			return returnValue;
		}

		#endregion
		#region Properties

		// We need to do a cast a few places in here
		private Configuration Configuration
		{
			get
			{
				// Yields null if the base configuration is not the attribute Configuration type.
				return base.Configuration as Configuration;
			}
		}
		#endregion
	}
	#endregion
}
