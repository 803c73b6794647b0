/*
 * Two-valued choice between Is and IsNot; Is is the zero default.
 */
namespace Melmeto.Connectors.MailRules.Conditions.People.Contact
{
    public enum IsIsNot
    {
        Is,
        IsNot
    }
}
