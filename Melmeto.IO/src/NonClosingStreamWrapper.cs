using System;
using System.IO;

namespace Melmeto.IO
{
    /// <summary>
    /// Passes every call on to the wrapped stream, except that closing or disposing the wrapper
    /// leaves the wrapped stream open (readers, writers and crypto streams close what they wrap).
    /// </summary>
    public class NonClosingStreamWrapper : Stream
    {
        private readonly Stream m_Stream;
        private bool m_Closed;

        public NonClosingStreamWrapper(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            m_Stream = stream;
        }

        public override bool CanRead
        {
            get { return !m_Closed && m_Stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return !m_Closed && m_Stream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return !m_Closed && m_Stream.CanWrite; }
        }

        public override long Length
        {
            get
            {
                CheckClosed();
                return m_Stream.Length;
            }
        }

        public override long Position
        {
            get
            {
                CheckClosed();
                return m_Stream.Position;
            }
            set
            {
                CheckClosed();
                m_Stream.Position = value;
            }
        }

        public override void Flush()
        {
            CheckClosed();
            m_Stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckClosed();
            return m_Stream.Read(buffer, offset, count);
        }

        public override int ReadByte()
        {
            CheckClosed();
            return m_Stream.ReadByte();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            CheckClosed();
            return m_Stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            CheckClosed();
            m_Stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckClosed();
            m_Stream.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            CheckClosed();
            m_Stream.WriteByte(value);
        }

        /// <summary>
        /// Flushes the wrapped stream; the wrapped stream and the wrapper stay open, because a
        /// ContentStream hands the same wrapper to every reader, each of which disposes it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !m_Closed && m_Stream.CanWrite)
            {
                m_Stream.Flush();
            }
            base.Dispose(disposing);
        }

        private void CheckClosed()
        {
            if (m_Closed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
