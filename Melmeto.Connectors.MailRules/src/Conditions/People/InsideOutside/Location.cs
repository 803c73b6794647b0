/*
 * Two-valued choice between Inside and Outside; Inside is the zero default.
 */
namespace Melmeto.Connectors.MailRules.Conditions.People.InsideOutside
{
    public enum Location
    {
        Inside,
        Outside
    }
}
