namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// Where the Categorizer places a mail domain: one of the organization's own, or outside.
    /// </summary>
    public enum DomainLocation
    {
        Internal,
        External
    }
}
