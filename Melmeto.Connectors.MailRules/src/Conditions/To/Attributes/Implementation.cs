/*
 * Evaluates To recipient attributes through the People implementation, adding no properties.
 */
namespace Melmeto.Connectors.MailRules.Conditions.To.Attributes
{
	public class Implementation : People.Attributes.Implementation
	{
		protected override void DefineProperties()
		{}
	}
}
