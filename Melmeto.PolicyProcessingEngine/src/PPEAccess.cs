namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Access bitmaps for a class' accessibility using the Policy Processing Engine Scripting
    /// interface.
    /// </summary>
    public enum PPEAccess
    {
        /// <summary>Can only recieve from/return information</summary>
        Read = 0x00,
        /// <summary>Can only pass to/commit its information</summary>
        Write = 0x01,
        /// <summary>Can commit/return I/O from/to its PowerShell script provider</summary>
        ReadWrite = 0x02,
    }
}
