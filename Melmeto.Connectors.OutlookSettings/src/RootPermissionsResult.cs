namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// The result of setting permissions on the signature staging folder
    /// </summary>
    public enum RootPermissionsResult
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
        /// Remote procedure call on file not attempted.
        /// </summary>
        RemoteSetNotAttempted,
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
