namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// What FaultTolerance.Handle decided for the failed message.
    /// </summary>
    public enum FaultToleranceResult
    {
        Unknown,
        Continue,
        Cancel
    }
}
