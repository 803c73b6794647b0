/*
 * Reuses the people user-list test as is; the empty DefineProperties override defines nothing and
 * does not call the base version.
 */
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.To.Users
{
	public class Implementation : Conditions.People.Users.Implementation
	{
		#region METHODS

		protected override void DefineProperties() { }

		#endregion
	}
}
