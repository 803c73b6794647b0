/*
 * Evaluates To contacts through the People implementation, adding no properties.
 */
namespace Melmeto.Connectors.MailRules.Conditions.To.Contact
{
    public class Implementation : People.Contact.Implementation
    {
        protected override void DefineProperties()
        {}
    }
}
