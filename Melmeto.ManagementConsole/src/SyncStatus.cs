namespace Melmeto.ManagementConsole
{
    /// <summary>
    /// The status object passed while saving snap-in data
    /// </summary>
    public sealed class SyncStatus : Status
    {
    }
}
