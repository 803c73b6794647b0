/*
 * Base test for manager conditions: a user passes when the first manager value in their directory
 * entry equals the distinguished name of any configured manager.
 */
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;


namespace Melmeto.Connectors.MailRules.Conditions.People.Manager
{
	public abstract class Implementation : DirectoryCondition
	{
		#region TestUser
		protected override bool TestUser(MailUser mailUser, PipelineSubmittedMessage message)
		{
			if (mailUser.DirectoryEntry.PropertyValues[DirectoryAttributes.Manager].Count > 0)
			{
				var manager = mailUser.DirectoryEntry.PropertyValues[ DirectoryAttributes.Manager ][ 0 ].ToString();

				// The comparison is case-insensitive and stops at the first match; configured
				// entries without a distinguished name are skipped, and a user with no manager
				// value fails at once.
				foreach(LocalDirectoryEntry l_entry in Configuration.Managers)
				{
					if (l_entry.PropertyValues[DirectoryAttributes.DistinguishedName].Count > 0)
					{
						var dn = l_entry.PropertyValues[DirectoryAttributes.DistinguishedName][0].ToString();
						if (string.Compare(dn, manager, true) == 0)
						{
							return true;
						}
					}
				}
			}
			return false;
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

		protected override void DefineProperties()
		{
		}


		public override Transport.Categorizer Categorizer
		{
			get { return base.Categorizer; }
			set
			{
				base.Categorizer = value;
				// Registers "manager" with the categorizer as a property this condition needs, the
				// attribute TestUser reads.
				if (Categorizer != null)
				{
					Categorizer.ConditionRequiredProperties.Add("manager");
				}
			}
		}
	}
}
