/*
 * Reuses the inside/outside test; its empty DefineProperties override does not call the base
 * version.
 */
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Conditions.To.InsideOutside
{
	public class Implementation : People.InsideOutside.Implementation
	{
		#region PRIVATE METHODS

		protected override void DefineProperties() {}

		#endregion
	}
}
