namespace Melmeto.Compression.Zip
{
    using Melmeto.Compression.Compression;
    using Melmeto.Compression.FileSystem;
    using Melmeto.Compression.FileSystem.Quick;
    using Melmeto.Compression.Zip.Sfx;

    /// <summary>
    /// Represents the quick action used by QuickZip.
    /// </summary>
    class QuickZipCompression : Melmeto.Compression.FileSystem.Quick.AbstractQuickAction
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the QuickZipCompression class.
        /// </summary>
        public QuickZipCompression()
        {
        }

        #endregion //Public Constructors

        #region Overloaded Methods

        /// <summary>
        /// Invokes the construction of an AbstractQuickActionItem.
        /// </summary>
        /// <param name="fileSystemItem">The node to use to create the AbstractQuickActionItem.</param>
        /// <returns>An AbstractQuickActionItem.</returns>
        protected override AbstractQuickActionItem OnGetFolderContentItemFound(FileSystemItem fileSystemItem)
        {
            // Every item produced here is a QuickZipItem, which the cast in
            // QuickZip.ConvertToQuickZipItem depends on.
            if (fileSystemItem is ZippedFile)
            {
                return new QuickZipItem((ZippedFile)fileSystemItem);
            }
            else
            {
                // Folders and other items that are not zipped files yield null instead of an item.
                return null;    // Only support zip files
            }
        }
        #endregion // Overloaded Methods
    }
}
