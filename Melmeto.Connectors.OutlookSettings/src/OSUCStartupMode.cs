namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// Whether and how OSUC should notify end users.
    /// </summary>
    public enum OSUCStartupMode
    {
        /// <summary>
        /// Prompt end users and then notify them with a screen message when OSUC runs.
        /// </summary>
        Interactive,
        /// <summary>
        /// Are not prompted, updates occur silently in the background.
        /// </summary>
        Silent,
    }
}
