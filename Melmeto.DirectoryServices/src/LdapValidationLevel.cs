/*
 * Selects how strictly an LDAP filter's parentheses are validated.
 */
namespace Melmeto.DirectoryServices
{
    public enum LdapValidationLevel
    {
        Normal,
        IgnoreAdditionalParenthesis
    }
}
