namespace Melmeto.Connectors.OutlookSettings.Options
{
    /// <summary>
    /// Enumeration for format stripping modes.
    /// </summary>
    public enum RemovalMode
    {
        /// <summary>
        /// Remove native signatures and HTML code.
        /// </summary>
        RemoveAll,
        /// <summary>
        /// Remove native signatures only.
        /// </summary>
        RemoveMelmeto,
        /// <summary>
        /// Don't remove anything.
        /// </summary>
        DoNotRemove
    }
}
