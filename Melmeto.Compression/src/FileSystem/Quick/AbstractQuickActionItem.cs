namespace Melmeto.Compression.FileSystem.Quick
{
    #region Using directives
    using System;
    using System.ComponentModel;
    using System.IO;

    using Melmeto.Compression.FileSystem;
    #endregion

    /// <summary>
    /// This class is used to wrap AbstractFile information in a quick access manner.
    /// The memmbers and constructor are protected because it is not supposed to be
    /// used externally.
    /// Only subclasses should be used externally.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AbstractQuickActionItem
    {
        /// <summary>
        /// The abstract file for which this item holds information.
        /// </summary>
        protected AbstractFile m_abstractFile;

        /// <summary>
        /// Gets the name of the file or directory which is the target of this item.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return m_abstractFile.Name;
            }
        }

        /// <summary>
        /// Gets the full name of the file or dir which is the target of this item.
        /// </summary>
        /// <value>The full name.</value>
        public string FullName
        {
            get
            {
                return m_abstractFile.FullName;
            }
        }

        /// <summary>
        /// Gets the attributes for the target of this item.
        /// </summary>
        /// <value>The attributes.</value>
        public FileAttributes Attributes
        {
            get
            {
                return m_abstractFile.Attributes;
            }
        }

        /// <summary>
        /// Gets the last write date time for the target of this item.
        /// </summary>
        /// <value>The last write date time.</value>
        public DateTime LastWriteDateTime
        {
            get
            {
                return m_abstractFile.LastWriteDateTime;
            }
        }

        /// <summary>
        /// Gets the last access date time for the target of this item.
        /// </summary>
        /// <value>The last access date time.</value>
        public DateTime LastAccessDateTime
        {
            get
            {
                return m_abstractFile.LastAccessDateTime;
            }
        }

        /// <summary>
        /// Gets the creation date time for the target of this item.
        /// </summary>
        /// <value>The creation date time.</value>
        public DateTime CreationDateTime
        {
            get { return m_abstractFile.CreationDateTime; }
        }

        /// <summary>
        /// Gets the size in bytes of this item.
        /// </summary>
        /// <value>The size in bytes.</value>
        public long Size
        {
            get { return m_abstractFile.Size; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractQuickActionItem"/> class.
        /// </summary>
        /// <param name="abstractFile">The abstract file.</param>
        protected AbstractQuickActionItem(AbstractFile abstractFile)
        {
            // Every property reads the wrapped file on each call and nothing is cached. This check
            // keeps them from failing on a null reference.
            if(abstractFile == null)
            {
                throw new ArgumentNullException("abstractFile");
            }

            // This is set only here, and subclasses may read m_abstractFile directly. Property
            // values come from the wrapped AbstractFile at the moment of each call.
            m_abstractFile = abstractFile;
        }
    }
}
