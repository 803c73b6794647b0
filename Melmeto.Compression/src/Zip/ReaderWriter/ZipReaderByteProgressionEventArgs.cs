/*
 * Carries progress for one item while it is read: the bytes processed so far, the item's
 * uncompressed size, and the item's local header. The two-argument constructor passes -1 as the
 * size, which Percent treats as unknown. Percent turns the two counts into a whole-number
 * percentage.
 */
using System;

namespace Melmeto.Compression.Zip.ReaderWriter
{
    public class ZipReaderByteProgressionEventArgs : EventArgs
    {
        private long m_bytesProcessed;
        private long m_uncompressedSize;
        private ZipItemLocalHeader m_zipItemLocalHeader;

        public ZipReaderByteProgressionEventArgs(ZipItemLocalHeader zipItemLocalHeader, long bytesProcessed) : this(zipItemLocalHeader, bytesProcessed, -1)
        { }

        public ZipReaderByteProgressionEventArgs(ZipItemLocalHeader zipItemLocalHeader, long bytesProcessed, long totalBytesCount)
        {
            m_bytesProcessed = bytesProcessed;
            m_uncompressedSize = totalBytesCount;
            m_zipItemLocalHeader = zipItemLocalHeader;
        }

        public Int64 BytesProcessed
        {
            get
            {
                return m_bytesProcessed;
            }
        }

        public Int64 UncompressedSize
        {
            get
            {
                return m_uncompressedSize;
            }
        }

        /// <summary>
        /// Returns -1 while the total is unknown. For example, 512 of 2048 bytes gives 25. A count
        /// above the total pushes the result past 255, and the checked cast throws
        /// OverflowException. A total of zero reports 100.
        /// </summary>
        public Int16 Percent
        {
            get
            {
                if (m_uncompressedSize == -1)
                {
                    return -1;
                }
                if (m_uncompressedSize == 0)
                {
                    return 100;
                }
                // Multiplying before dividing keeps precision in integer arithmetic: 1 byte of 3
                // gives 100 / 3 = 33, whereas dividing first would give 0.
                return checked((byte)(m_bytesProcessed * 100 / m_uncompressedSize));
            }
        }

        public ZipItemLocalHeader ZipItemLocalHeader
        {
            get
            {
                // For an instance built with a null header, reading the header throws here rather
                // than returning null.
                if (m_zipItemLocalHeader == null)
                {
                    throw new NullReferenceException("ZipItemLocalHeader is null.");
                }
                else
                {
                    return m_zipItemLocalHeader;
                }
            }
        }
    }
}
