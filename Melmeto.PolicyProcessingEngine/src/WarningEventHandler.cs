namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Called when a warning has been accepted.
    /// </summary>
    public delegate void WarningAcceptor();
}
