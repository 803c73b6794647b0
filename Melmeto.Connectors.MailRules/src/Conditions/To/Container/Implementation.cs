/*
 * Evaluates To containers through the People implementation; it is assembly-internal and adds no
 * properties.
 */
namespace Melmeto.Connectors.MailRules.Conditions.To.Container
{
    internal class Implementation : People.Container.Implementation
    {
        protected override void DefineProperties()
        {}
    }
}
