namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Returns the command used to set a value through PowerShell.
    /// </summary>
    public delegate PPEPSCmd PSSetter();
}
