namespace Melmeto.Common
{
    /// <summary>
    /// Enables drive space information
    /// </summary>
    public interface IDriveSpaceInfo
    {
        /// <summary>
        /// Gets the name of the drive.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the total free space.
        /// </summary>
        /// <value>
        /// The total free space.
        /// </value>
        long TotalFreeSpace { get; }

        /// <summary>
        /// Gets the total size of the drive.
        /// </summary>
        /// <value>
        /// The total size.
        /// </value>
        long TotalSize { get; }
    }
}
