/*
 * Matches a directory user when the address type the message reports for that user shares a flag
 * with the configured To/Cc value. The condition declares no categorizer need and is not cached.
 */
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.ToOrCC
{
	public class CorrespondentToOrCCConditionImplementation : DirectoryCondition
	{
		#region NeedsCat
		public override bool NeedsCat
		{
			get { return false; }
		}
		#endregion

		#region IsCacheable
		protected override bool IsCachable
		{
			get { return false; }
		}
		#endregion

		protected override bool TestUser( MailUser mailUser, PipelineSubmittedMessage message )
		{
			// Example: a user in Cc matches TO|CC, because the AND is nonzero, but not TO alone,
			// because the AND gives 0.
			return ( message.GetAddressType( mailUser ) & Configuration.AddressType ) != 0;
		}

		#region Properties
		#region Configuration
		private CorrespondentToOrCCConditionConfiguration Configuration
		{
			get
			{
				return base.Configuration as CorrespondentToOrCCConditionConfiguration;
			}
		}
		#endregion
		#endregion

		protected override void DefineProperties()
		{
		}
	}
}
