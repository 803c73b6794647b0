/*
 * Seven text comparison operators; StartsWith is the zero value, so it is the default.
 */
namespace Melmeto.Connectors.MailRules.Conditions.Header.Text
{
    public enum Operator
    {
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain,
        IsEqualTo,
        IsPresent,
        IsNotPresent
    }
}
