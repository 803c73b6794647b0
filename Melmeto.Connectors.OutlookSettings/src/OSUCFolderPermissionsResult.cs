namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// A wrapper for the results from setting the permissions on the network share and on that share's folder in the file system.
    /// </summary> 
    public sealed class OSUCFolderPermissionsResult
    {
        /// <summary>
        /// A default instance containing share and folder permission result of success.
        /// </summary>
        public static readonly OSUCFolderPermissionsResult Default = new OSUCFolderPermissionsResult();

        /// <summary>
        /// Creates a new instance of an OSUCFolderPermissionsResult class.
        /// </summary>
        public OSUCFolderPermissionsResult()
            : this(share: null, shareWriteSuccessful: SharePermissionResult.Succeeded, rootWriteSuccessful: RootPermissionsResult.Succeeded)
        {
        }

        /// <summary>
        /// Creates a new instance of an OSUCFolderPermissionsResult class with the specifed parameters.
        /// </summary>
        /// <param name="share">Information about a network share.</param>
        /// <param name="shareWriteSuccessful">The write permissions result for the network share folder's ACL.</param>
        /// <param name="rootWriteSuccessful">The write permissions result for the network share's root directory.</param>
        public OSUCFolderPermissionsResult(Melmeto.IO.FileShareInfo share, SharePermissionResult shareWriteSuccessful, RootPermissionsResult rootWriteSuccessful)
        {
            // The share may be null, as it is for the parameterless constructor and the shared
            // Default instance, so callers must check it before use.
            this.Share = share;
            // Both results are fixed at construction because the setters are private, which lets
            // the shared Default instance be reused safely across callers.
            this.ShareWriteResult = shareWriteSuccessful;
            this.RootWriteResult = rootWriteSuccessful;
        }

        /// <summary>
        /// Gets the information for the share that was modified.
        /// </summary>
        public Melmeto.IO.FileShareInfo Share { get; private set; }

        /// <summary>
        /// Gets the permission result for the folder in the share.
        /// </summary>
        public SharePermissionResult ShareWriteResult { get; private set; }

        /// <summary>
        /// Gets the permission result for the root folder of the share.
        /// </summary>
        public RootPermissionsResult RootWriteResult { get; private set; }
    }
}
