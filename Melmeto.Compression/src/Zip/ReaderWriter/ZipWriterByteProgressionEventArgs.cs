/*
 * Carries progress for one item while it is written: the count of bytes processed so far and the
 * item's local header. Unlike the reader's progress arguments, it holds no total, so it offers no
 * percentage.
 */
using System;


namespace Melmeto.Compression.Zip.ReaderWriter
{
    public class ZipWriterByteProgressionEventArgs : EventArgs
    {
        private long m_bytesProcessed;
        private ZipItemLocalHeader m_zipItemLocalHeader;

        public ZipWriterByteProgressionEventArgs(ZipItemLocalHeader zipItemLocalHeader, long bytesProcessed)
        {
            m_bytesProcessed = bytesProcessed;
            m_zipItemLocalHeader = zipItemLocalHeader;
        }

        public Int64 BytesProcessed
        {
            get
            {
                return m_bytesProcessed;
            }
        }

        public ZipItemLocalHeader ZipItemLocalHeader
        {
            get
            {
                // A null header given to the constructor is reported only here, when the header is
                // read.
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
