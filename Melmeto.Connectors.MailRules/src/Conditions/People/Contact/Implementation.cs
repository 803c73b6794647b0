using System.DirectoryServices;

using Melmeto.Diagnostics;
using Melmeto.Messaging;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.People.Contact
{
	public abstract class Implementation : DirectoryCondition
	{
		protected override bool TestUser(MailUser mailUser, PipelineSubmittedMessage message)
		{
			// With Is, the user needs a directory entry of type Contact. With IsNot, a user with
			// no entry at all also passes. For example, an address with no entry gives false under
			// Is and true under IsNot.
			if ((Configuration as Configuration).IsIsNot == IsIsNot.Is)
			{
				return (mailUser.DirectoryEntry != null && mailUser.DirectoryEntry.ObjectType == ObjectType.Contact);
			}
			return (mailUser.DirectoryEntry == null || (mailUser.DirectoryEntry.ObjectType != ObjectType.Contact));
		}

		protected override void DefineProperties()
		{
			// We dont need to define any properties here because the implementation
			// has a copy of the configuration class
		}
	}
}
