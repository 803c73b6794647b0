using System;

using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// Provides data for the request of another disk of a split zip file.
    /// </summary>
    public class DiskRequiredEventArgs : FileSystemEventArgs
    {
        /// <summary>
        /// Every field is validated both in the constructor and in the setters, so handlers always
        /// see a known reason and action, a non-null file, a disk number of at least 1 and a
        /// non-negative split size.
        /// </summary>
        private DiskRequiredReason m_reason;
        private AbstractFile m_zipFile;
        private int m_number;
        private long m_splitSize;
        private DiskRequiredAction m_action;

        internal DiskRequiredEventArgs(
            DiskRequiredReason reason, AbstractFile zipFile, int diskNumber, long splitSize, DiskRequiredAction defaultAction
        ) : base()
        {
            if (!Enum.IsDefined(typeof(DiskRequiredReason), reason))
            {
                throw new ArgumentException("Unknown reason.", "reason");
            }

            if (zipFile == null)
            {
                throw new ArgumentNullException("zipFile");
            }

            // Disk numbers count from 1.
            if (diskNumber < 1)
            {
                ThrowException.ThrowArgumentOutOfRangeException(
                    "diskNumber",
                    diskNumber,
                    "The disk number cannot be less than 1."
                );
            }

            // A split size of zero passes validation; only negative values are rejected.
            if (splitSize < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException(
                    "splitSize",
                    splitSize,
                    "The split size cannot be less than zero."
                );
            }

            if (!Enum.IsDefined(typeof(DiskRequiredAction), defaultAction))
            {
                throw new ArgumentException("Unknown default action.", "defaultAction");
            }

            m_reason = reason;
            m_zipFile = zipFile;
            m_number = diskNumber;
            m_splitSize = splitSize;
            // Action starts at the caller's default, so a handler that does not set it leaves that
            // default in place.
            m_action = defaultAction;
        }

        /// <summary>
        /// Gets the reason why the disk is required.
        /// </summary>
        public DiskRequiredReason Reason
        {
            get
            {
                return m_reason;
            }
        }

        /// <summary>
        /// Gets or sets the zip file segment that should be used.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// Thrown if value is null.
        /// </exception>
        public AbstractFile ZipFile
        {
            get
            {
                return m_zipFile;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(
                        "value",
                        "The next zip file segment cannot be null."
                    );
                }

                // Handlers may substitute a different segment, but not null. DiskNumber and Reason
                // are read-only.
                m_zipFile = value;
            }
        }

        /// <summary>
        /// Gets the number that should be used to name the next zip file segment.
        /// </summary>
        public int DiskNumber
        {
            get
            {
                return m_number;
            }
        }

        /// <summary>
        /// Gets or sets the size that the zip file segment should be restricted to.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if value is negative.
        /// </exception>
        public long SplitSize
        {
            get
            {
                return m_splitSize;
            }
            set
            {
                if (value < 0L)
                {
                    ThrowException.ThrowArgumentOutOfRangeException(
                        "value",
                        value,
                        "The split size cannot be less than zero."
                    );
                }

                m_splitSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the action to take in response to the requested new disk.
        /// </summary>
        /// <exception cref="System.ArgumentException">
        /// Thrown if value is unknown.
        /// </exception>
        public DiskRequiredAction Action
        {
            get
            {
                return m_action;
            }
            set
            {
                if (!Enum.IsDefined(typeof(DiskRequiredAction), value))
                {
                    throw new ArgumentException("Unknown action.", "value");
                }

                m_action = value;
            }
        }
    }
}
