/*
 * Accepts writes without storing them and tracks only a position and a length. This lets the
 * stream measure how many bytes some output would take without keeping it.
 */
using System;
using System.IO;

namespace Melmeto.IO
{
    /// <summary>
    /// Discards what is written to it but counts it: Length is the number of bytes written, which
    /// measures an output without keeping it.
    /// </summary>
    public class NullStream : Stream
    {
        private long m_length;
        private long m_position;

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { return m_length; }
        }

        public override long Position
        {
            get { return m_position; }
            set { m_position = value; }
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// SeekOrigin.Begin falls to the default case. From End, the offset is added to the current
        /// length: with length 10, Seek(-2, End) sets the position to 8.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Current:
                    m_position += offset;
                    break;
                case SeekOrigin.End:
                    m_position = m_length + offset;
                    break;
                default:
                    m_position = offset;
                    break;
            }
            return m_position;
        }

        public override void SetLength(long value)
        {
            m_length = value;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Only count matters, since the bytes are never kept. Length grows to the furthest
            // position reached. Writing 10 bytes from 0 gives length 10; seeking to 4 and writing
            // 3 then leaves position 7 and length 10.
            m_position += count;
            if (m_position > m_length)
            {
                m_length = m_position;
            }
        }
    }
}
