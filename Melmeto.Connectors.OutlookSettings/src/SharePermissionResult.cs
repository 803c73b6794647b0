namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// The result of setting permissions on the signature staging share
    /// </summary>
    public enum SharePermissionResult
    {
        /// <summary>
        /// Default value
        /// </summary>
        None,
        /// <summary>
        /// Permissions on the folder could not be read
        /// </summary>
        UnableReadSecurity,
        /// <summary>
        /// Setting permissions on the file failed
        /// </summary>
        SetPermissionsFailed,
        /// <summary>
        /// Setting permissions on the file succeeded
        /// </summary>
        Succeeded
    }
}
