using System;
using System.IO;

namespace Melmeto.IO
{
    /// <summary>
    /// A read/write, seekable stream kept in memory while it is small; once its length passes the
    /// memory limit its content moves to a temporary file, which is deleted when the stream closes.
    /// </summary>
    public class FileBackedMemoryStream : Stream
    {
        /// <summary>
        /// The memory limit when none is given.
        /// </summary>
        public const int DefaultMemorySize = 1024 * 1024;

        private readonly int m_MemorySize;
        private Stream m_Stream;
        private bool m_Closed;

        public FileBackedMemoryStream()
            : this(DefaultMemorySize)
        {
        }

        /// <param name="memorySize">The number of bytes kept in memory before the stream moves to a file.</param>
        public FileBackedMemoryStream(int memorySize)
        {
            m_MemorySize = memorySize < 0 ? 0 : memorySize;
            m_Stream = new MemoryStream();
        }

        public override bool CanRead
        {
            get { return !m_Closed; }
        }

        public override bool CanSeek
        {
            get { return !m_Closed; }
        }

        public override bool CanWrite
        {
            get { return !m_Closed; }
        }

        public override long Length
        {
            get { return Inner.Length; }
        }

        public override long Position
        {
            get { return Inner.Position; }
            set { Inner.Position = value; }
        }

        public override void Flush()
        {
            Inner.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return Inner.Read(buffer, offset, count);
        }

        public override int ReadByte()
        {
            return Inner.ReadByte();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return Inner.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            EnsureCapacity(value);
            Inner.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            EnsureCapacity(Inner.Position + count);
            Inner.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            EnsureCapacity(Inner.Position + 1);
            Inner.WriteByte(value);
        }

        protected override void Dispose(bool disposing)
        {
            if (!m_Closed)
            {
                m_Closed = true;
                if (disposing)
                {
                    m_Stream.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private Stream Inner
        {
            get
            {
                if (m_Closed)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return m_Stream;
            }
        }

        /// <summary>
        /// Moves the content from memory to a temporary file when the stream is about to grow past
        /// the memory limit.
        /// </summary>
        private void EnsureCapacity(long length)
        {
            var memory = Inner as MemoryStream;
            if (memory == null || length <= m_MemorySize)
            {
                return;
            }
            var file = new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None,
                                      4096, FileOptions.DeleteOnClose);
            try
            {
                memory.WriteTo(file);
                file.Position = memory.Position;
            }
            catch
            {
                file.Dispose();
                throw;
            }
            m_Stream = file;
            memory.Dispose();
        }
    }
}
