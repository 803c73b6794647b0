/*
 * Evaluates To group membership through the People implementation, adding no properties.
 */
namespace Melmeto.Connectors.MailRules.Conditions.To.Groups
{
    public class Implementation : People.Groups.Implementation
    {
        protected override void DefineProperties()
        {}
    }
}
