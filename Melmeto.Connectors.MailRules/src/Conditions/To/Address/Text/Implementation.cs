/*
 * Evaluates To address character sequences through the People implementation, adding no
 * properties.
 */
namespace Melmeto.Connectors.MailRules.Conditions.To.Address.Text
{
	public class Implementation : People.Address.Text.Implementation
	{
        protected override void DefineProperties()
        {}
	}
}
