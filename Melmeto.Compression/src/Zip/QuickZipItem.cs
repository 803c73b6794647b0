/*
 * Exposes a zip entry's stored details (compressed size, checksum, compression and encryption
 * settings, comment) as read-only properties, each read straight from the ZippedFile held in the
 * base class's m_abstractFile field. A compression percentage is also derived from Size and
 * CompressedSize.
 */
using System;
using Melmeto.Compression.Compression;
using Melmeto.Compression.FileSystem.Quick;

namespace Melmeto.Compression.Zip
{
    public class QuickZipItem : AbstractQuickActionItem
    {
        /// <summary>
        /// The base constructor receives zippedFile before this null check runs.
        /// </summary>
        internal QuickZipItem(ZippedFile zippedFile) : base(zippedFile)
        {
            if (zippedFile == null)
            {
                throw new ArgumentNullException("zippedFile");
            }
        }

        public long CompressedSize
        {
            get
            {
                return ((ZippedFile)m_abstractFile).CompressedSize;
            }
        }

        /// <summary>
        /// Gives the percentage of space saved, truncated by integer division. For example, Size
        /// 1000 and CompressedSize 250 give 750 * 100 / 1000 = 75.
        /// </summary>
        public Byte CompressionRatio
        {
            get
            {
                // Returns 0 both to avoid dividing by zero and when compression saved nothing. For
                // non-negative sizes the result stays below 100, so it fits in a Byte.
                if (this.Size == 0 || this.CompressedSize >= this.Size)
                {
                    return 0;
                }

                return (Byte)((this.Size - this.CompressedSize) * 100 / this.Size);
            }
        }

        public Int32 Crc32
        {
            get
            {
                return ((ZippedFile)m_abstractFile).Crc32;
            }
        }

        public CompressionMethod CompressionMethod
        {
            get
            {
                return ((ZippedFile) m_abstractFile).CompressionMethod;
            }
        }

        public Boolean Encrypted
        {
            get
            {
                return ((ZippedFile)m_abstractFile).Encrypted;
            }
        }
        public EncryptionMethod EncryptionMethod
        {
            get
            {
                return ((ZippedFile)m_abstractFile).EncryptionMethod;
            }
        }
        public Int32 EncryptionStrength
        {
            get
            {
                return ((ZippedFile)m_abstractFile).EncryptionStrength;
            }
        }

        public String Comment
        {
            get
            {
                return ((ZippedFile)m_abstractFile).Comment;
            }
        }
    }
}
