/*
 * Evaluates To address patterns through the People implementation, adding no properties.
 */
namespace Melmeto.Connectors.MailRules.Conditions.To.Address.Pattern
{
    public class Implementation : People.Address.Pattern.Implementation
    {
        protected override void DefineProperties()
        {}
    }
}
