using System;
using System.IO;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Utils.Streams
{

    /// <summary>
    /// A decorator stream that presents a logical non-seekable stream to reading and writing clients, that exposes
    /// virtual position while locking out
    /// physical seeking. Useful when the decorated stream is at a non-zero position when passed to the client.
    /// </summary>
    internal class PositionedStream : Stream
    {
        #region Fields and properties

        /// <summary>
        /// The inner stream to read from or write to.
        /// </summary>
        private Stream m_innerStream;

        /// <summary>
        /// <c>true</c> to indicate that the inner stream shouldn't be closed when this object is disposed.
        /// </summary>
        private bool m_transient;

        /// <summary>
        /// Virtual position to expose as stream being at. The end needn't be reported as the end of the stream,
        /// but this is the base address for all reads and writes.
        /// </summary>
        private long m_position;

        /// <summary>
        /// Makes Dispose run its body only once.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Indicates whether the new stream is forcing itself to be non-seekable. Always false and without setter.
        /// </summary>
        /// <returns>Always <c>false</c>.</returns>
        public override bool CanSeek
        {
            get
            {
                // The constructor rejects seekable inner streams, so this never hides seeking that
                // the inner stream supports.
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports reading.
        /// </summary>
        /// <returns>
        /// true if the stream supports reading; otherwise, false.
        /// </returns>
        public override Boolean CanRead
        {
            get
            {
                return !m_disposed && m_innerStream.CanRead;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports writing.
        /// </summary>
        /// <returns>
        /// true if the stream supports writing; otherwise, false.
        /// </returns>
        public override Boolean CanWrite
        {
            get
            {
                return !m_disposed && m_innerStream.CanWrite;
            }
        }

        /// <summary>
        /// Returns the inner stream decorated by this instance.
        /// </summary>
        /// <returns> The decorated stream .</returns>
        public Stream InnerStream
        {
            get
            {
                return m_innerStream;
            }
        }

        /// <summary>
        /// This method is not supported as the stream is locked to be non-seekable.
        /// </summary>
        /// <returns>Never returns.</returns>
        public override long Length
        {
            get
            {
                throw new NotSupportedException("Cannot get the length of a non-seekable stream.");
            }
        }

        /// <summary>
        /// Gets the position of the new virtual stream. Setting the position is not supported as the stream is
        /// locked to be non-seekable.
        /// </summary>
        public override long Position
        {
            get
            {
                // This is the starting value plus every byte moved through this wrapper; the inner
                // stream's own position is never consulted. Reads and writes done directly on
                // InnerStream are not counted.
                return m_position;
            }
            set
            {
                throw new NotSupportedException("Cannot change the position of a non-seekable stream.");
            }
        }

        /// <summary>
        /// Gets or sets the decorated stream's life-cycle. When this class is
        /// disposed, and the transient flag is <c>false</c>, the inner stream is closed.
        /// </summary>
        /// <value><c>true</c> to mark the inner stream as transient (i.e. created external to this class and
        /// should only be closed by the creator); otherwise, <c>false</c>.</value>
        public bool Transient
        {
            get
            {
                return m_transient;
            }
            set
            {
                m_transient = value;
            }
        }

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="stream">Stream to decorate.</param>
        /// <param name="position">Starting position to return from <see cref="Position"/>.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="stream"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">The <paramref name="position"/> is less than zero.</exception>
        /// <exception cref="System.ArgumentException">If the decorated <paramref name="stream"/> is seekable.
        /// You do not need this class if the stream is seekable.
        /// </exception>
        public PositionedStream(Stream stream, long position)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            else if (position < 0)
            {
                throw new ArgumentOutOfRangeException("position", position, "The starting position cannot be less than zero.");
            }
            else if (stream.CanSeek)
            {
                // A seekable stream already reports its real position, so only non-seekable
                // streams are accepted.
                throw new ArgumentException("The inner stream cannot be seekable.", "stream");
            }

            m_innerStream = stream;
            // Example: a network stream from which a 100-byte header was already consumed is
            // wrapped with position 100; after 50 more bytes are read here, Position is 150.
            m_position = position;
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="stream">The decorated stream.</param>
        public PositionedStream(Stream stream): this(stream, 0)
        {
        }

        /// <summary>
        /// Flushes the decorated stream.
        /// </summary>
        public override void Flush()
        {
            CheckIfDisposed();
            m_innerStream.Flush();
        }

        /// <summary>
        /// Disposes of this instance, and closes the decorated stream unless
        /// <see cref="P:PositionedStream.Transient">transient</see> is true.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> called from
        /// <see cref="M:System.IDisposable.Dispose()"/>; otherwise, the method
        /// is being called from the destructor if the implementor forgot to <see cref="M:System.IDisposable.Dispose()"/>.</param>
        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    if (!m_transient)
                    {
                        // The inner stream is closed only on an explicit Dispose or Close; the
                        // finalizer path leaves it alone, as it may have been finalized already.
                        m_innerStream.Close();
                    }
                }

                m_innerStream = null;

                m_disposed = true;
            }
        }

        /// <summary>
        /// Checks if this object is disposed, raising a <see cref="ObjectDisposedException"/> if so.
        /// </summary>
        private void CheckIfDisposed()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("PositionedStream", "Cannot access a stream once it has been closed.");
            }
        }

        /// <summary>
        /// Reads a number of bytes from the current stream decorated by this instance.
        /// </summary>
        /// <param name="count">The number of bytes to be read from the current stream.</param>
        /// <param name="buffer">A byte array that will receive the data read from the decorated stream.</param>
        /// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin
        /// storing the data read from the current stream.</param>
        /// <returns>The total number of bytes read into the buffer. This can be less than the number of bytes
        /// requested if that many bytes are not currently available.</returns>
        public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
        {
            CheckIfDisposed();
            Int32 bytes = 0;

            try
            {
                // The position is updated in the finally block; if the inner Read throws, bytes is
                // still zero and the position does not move. A zero return at end of stream also
                // leaves it unchanged.
                bytes = m_innerStream.Read(buffer, offset, count);
                return bytes;
            }
            finally
            {
                m_position += bytes;
            }
        }

        /// <summary>
        /// Reads the next byte from the current stream, and increments the <see cref="Position"/>
        /// by one (assuming the operation returns a non-negative value).
        /// </summary>
        /// <returns>The next byte read from the current stream.</returns>
        public override Int32 ReadByte()
        {
            CheckIfDisposed();
            Int32 data = m_innerStream.ReadByte();

            // -1 signals end of stream, so only a real byte advances the position.
            if (data != -1)
            {
                m_position++;
            }

            return data;
        }

        /// <summary>
        /// This method is not supported as the stream is locked to be non-seekable.
        /// </summary>
        /// <returns>Never returns.</returns>
        public override Int64 Seek(Int64 offset, SeekOrigin origin)
        {
            throw new NotSupportedException("Cannot change the position of a non-seekable stream.");
        }

        /// <summary>
        /// This method is not supported as the stream is locked to be non-seekable.
        /// </summary>
        public override void SetLength(Int64 value)
        {
            throw new NotSupportedException("Cannot set the length of this stream.");
        }

        /// <summary>
        /// Writes a sequence of bytes to the current stream decroated by this
        /// instance, and updates the <see cref="Position"/>
        /// to reflect the changes (assuming the operation successfully writes some bytes.
        /// </summary>
        /// <param name="count">The number of bytes to write to the current stream.</param>
        /// <param name="buffer">An array of bytes to write to the current
        /// stream.</param><param name="offset">The zero-based byte offset in buffer
        /// at which to begin copying bytes to the current stream.</param>
        public override void Write(Byte[] buffer, Int32 offset, Int32 count)
        {
            CheckIfDisposed();
            m_innerStream.Write(buffer, offset, count);
            // Stream.Write either writes every byte or throws, so the full count is added; if the
            // inner write throws, this line is not reached and the position stays put.
            m_position += count;
        }

        /// <summary>
        /// Writes a byte to the current stream decorated by this instance at the current position and updates
        /// the position.
        /// </summary>
        /// <param name="value">The byte to write to the stream.</param>
        public override void WriteByte(Byte value)
        {
            CheckIfDisposed();
            m_innerStream.WriteByte(value);
            // Same rule as Write: incremented only after the inner write returns.
            m_position++;
        }

        #endregion
    }
}
