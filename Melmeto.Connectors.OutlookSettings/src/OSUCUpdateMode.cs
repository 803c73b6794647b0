namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// How often and if OSUC should check for updates.
    /// </summary>
    public enum OSUCUpdateMode
    {
        /// <summary>
        /// OSUC runs at pre-defined intervals, i.e. if it is configured to check every 30 minutes then it will do that.
        /// </summary>
        Continuous,
        /// <summary>
        /// OSUC is activated once whenever a user logs on.
        /// </summary>
        Once
    }
}
