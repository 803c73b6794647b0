using System;
using System.IO;

using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Utils.Streams
{
    /// <summary>
    /// Melmeto.Compression.Utils.Streams.TransientStream is a class that

    /// enables nesting of stream derivatives while allow them to remain open

    /// as long as they are needed in the manifold compression chain.

    /// </summary>

    internal class TransientStream : Stream
    {
        #region Data members
        /// <summary>
        /// This class passes every member straight through to the inner stream. Dispose only drops
        /// the reference and never closes or flushes the inner stream. Wrapping a shared stream in
        /// one lets wrappers that close their inner stream on dispose be disposed without closing
        /// the shared one.
        /// </summary>
        private bool m_disposed = false;
        private Stream m_innerStream = null;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// The private constructor prevents creating an instance without an inner stream.
        /// </summary>
        private TransientStream()
        {
        }

        /// <summary>

        /// Initializes a new instance of the <see cref="TransientStream"/> class.

        /// </summary>

        /// <param name="innerStream">The inner stream.</param>

        /// <exception cref="ArgumentNullException">

        ///		<paramref name="innerStream"/> cannot be null.

        /// </exception>

        public TransientStream(Stream innerStream)
        {
            if (innerStream == null)
            {
                throw new ArgumentNullException("innerStream");
            }

            m_innerStream = innerStream;
        }

        /// <summary>

        /// Releases the resources used by the TransientStream object.

        /// </summary>

        ~TransientStream()
        {
            // The finalizer and Dispose(true) do the same thing here: the inner stream is left
            // alone in both cases.
            this.Dispose(false);
        }
        #endregion

        #region System.IO.Stream overrides
        /// <summary>

        /// Gets a value indicating whether the stream can be read.

        /// </summary>

        /// <value>

        /// <c>true</c> if the stream can be read, otherwise <c>false</c>.

        /// </value>

        public override bool CanRead
        {
            get
            {
                // Each member checks disposal first, because Dispose sets m_innerStream to null.
                // Without the check, callers would get a NullReferenceException instead of an
                // ObjectDisposedException.
                this.CheckIfDisposed();
                return m_innerStream.CanRead;
            }
        }

        /// <summary>

        /// Gets a value indicating whether the stream can seek to the new position.

        /// </summary>

        /// <value>

        /// <c>true</c> if the stream can seek, otherwise <c>false</c>.

        /// </value>

        public override bool CanSeek
        {
            get
            {
                this.CheckIfDisposed();
                return m_innerStream.CanSeek;
            }
        }

        /// <summary>

        /// Gets a value indicating whether the stream can be written to.

        /// </summary>

        /// <value>

        /// <c>true</c> if the stream can write, otherwise <c>false</c>.

        /// </value>

        public override bool CanWrite
        {
            get
            {
                this.CheckIfDisposed();
                return m_innerStream.CanWrite;
            }
        }

        /// <summary>

        /// Gets the length of the stream in bytes.

        /// </summary>

        /// <value>

        /// The length of the stream in bytes.

        /// </value>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override long Length
        {
            get
            {
                this.CheckIfDisposed();
                return m_innerStream.Length;
            }
        }

        /// <summary>

        /// Gets the position of the stream.

        /// </summary>

        /// <value>

        /// The position of the stream.

        /// </value>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override long Position
        {
            get
            {
                this.CheckIfDisposed();
                return m_innerStream.Position;
            }
            set
            {
                this.CheckIfDisposed();
                m_innerStream.Position = value;
            }
        }

        /// <summary>

        /// Flushes the stream.

        /// </summary>

        public override void Flush()
        {
            this.CheckIfDisposed();
            m_innerStream.Flush();
        }

        /// <summary>

        /// Sets the position of the stream.

        /// </summary>

        /// <param name="offset">The offset, relative to <paramref name="origin"/>.</param>

        /// <param name="origin">The origin.</param>

        /// <returns>

        /// The new position of the stream, expressed as a 64-bit signed integer.

        ///	</returns>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override long Seek(long offset, SeekOrigin origin)
        {
            this.CheckIfDisposed();

            return m_innerStream.Seek(offset, origin);
        }

        /// <summary>

        /// Sets the length of the stream.

        /// </summary>

        /// <param name="value">The new length of the stream.</param>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override void SetLength(long value)
        {
            this.CheckIfDisposed();

            m_innerStream.SetLength(value);
        }

        /// <summary>

        /// Reads a block of bytes from the stream and writes the data in a given buffer.

        /// </summary>

        /// <param name="buffer">

        /// When this method returns, contains the specified byte array with the values between

        /// <paramref name="offset"/> and (<paramref name="offset"/> + <paramref name="count"/> - 1)

        /// replaced by the bytes read from the current source.

        /// </param>

        /// <param name="offset">

        /// The byte offset (zero-based) in array at which the read bytes will be placed.

        /// </param>

        /// <param name="count">The maximum number of bytes to read.</param>

        /// <returns>

        /// The total number of bytes read into the buffer. This might be less than the number of

        /// bytes requested if that number of bytes are not currently available, or zero (0) if

        /// the end of the stream has been reached.

        /// </returns>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override int Read(byte[] buffer, int offset, int count)
        {
            this.CheckIfDisposed();

            return m_innerStream.Read(buffer, offset, count);
        }

        /// <summary>

        /// Writes a block of bytes to the current stream using data read from a buffer.

        /// </summary>

        /// <param name="buffer">The buffer to write data from.</param>

        /// <param name="offset">

        /// The zero-based byte offset in <paramref name="buffer"/> from which to begin

        /// copying bytes to the current stream.

        /// </param>

        /// <param name="count">The maximum number of bytes to write.</param>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override void Write(byte[] buffer, int offset, int count)
        {
            this.CheckIfDisposed();

            m_innerStream.Write(buffer, offset, count);
        }

        /// <summary>

        /// Reads one byte from the stream and advances the position within the stream by one byte,

        /// or returns -1 if at the end of the stream.

        /// </summary>

        /// <returns>

        /// The unsigned bye cast to an Int32, or -1 if at the end of the stream.

        /// </returns>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override int ReadByte()
        {
            this.CheckIfDisposed();

            return m_innerStream.ReadByte();
        }

        /// <summary>

        /// Writes a byte to the current position of the stream and advances the position within the stream by one byte.

        /// </summary>

        /// <param name="value">The byte to write to the stream.</param>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override void WriteByte(byte value)
        {
            this.CheckIfDisposed();

            m_innerStream.WriteByte(value);
        }
        #endregion

        /// <summary>

        /// Releases the resources used by the TransientStream object.

        /// </summary>

        /// <param name="disposing">

        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.

        /// </param>

        /// <remarks>

        /// The inner stream is left open.

        /// </remarks>

        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                // The inner stream is neither flushed nor closed; whoever owns it must still close
                // it.
                m_innerStream = null;
                // A second Dispose is a no-op.
                m_disposed = true;
            }
        }

        private void CheckIfDisposed()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(
                    "TransientStream",
                    "Cannot access a stream once it has been closed."
                );
            }
        }
    }
}
