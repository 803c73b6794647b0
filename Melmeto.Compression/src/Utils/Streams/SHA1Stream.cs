using System;
using System.IO;
using Melmeto.Compression.Utils.Exceptions;
using System.Security.Cryptography;


namespace Melmeto.Compression.Utils.Streams
{
    /// <summary>
    /// A read/write decorator stream that computes a SHA-1 hash on all data read from or written to it. The instance's
    /// <see cref="ComputeFinalHash()"/> method then returns the computed hash when data is done being processed.
    /// </summary>
    /// <remarks>
    /// <para>This class wraps a System.Security.Cryptography.HMACSHA1 object from the .NET framework.</para>
    /// </remarks>
    internal class SHA1Stream : Stream
    {
        #region Fields and properties

        /// <summary>
        /// The inner stream to write to.
        /// </summary>
        private Stream m_innerStream;

        /// <summary>
        /// The HMAC-SHA1 computing object to use. (HMAC-SHA1 is derived from the standard SHA-1 algorithm.)
        /// </summary>
        private HMACSHA1 m_hmacSha1;

        /// <summary>
        /// Number of bytes written
        /// </summary>
        private long m_count;

        /// <summary>
        /// Indicates whether the inner stream can be read from.
        /// </summary>
        /// <returns>
        /// <c>true</c> if there is an inner stream and it is readable; otherwise, <c>false</c>.</returns>
        public override bool CanRead
        {
            get
            {
                CheckIfDisposed();
                // The constructor accepts a null inner stream. Without one nothing can be read,
                // and Read throws NotSupportedException.
                return (m_innerStream != null) ? m_innerStream.CanRead : false;
            }
        }

        /// <summary>
        /// Indicates whether the current stream supports seeking.
        /// </summary>
        public override bool CanSeek
        {
            get
            {
                CheckIfDisposed();
                // The stream never seeks: Length, Position, Seek and SetLength all throw
                // NotSupportedException.
                return false;
            }
        }

        /// <summary>
        /// Indicates whether the current stream can be written to.
        /// </summary>
        /// <returns>
        /// <c>true</c> if there is no inner stream, or the inner stream is writable; otherwise, <c>false</c>.</returns>
        public override bool CanWrite
        {
            get
            {
                CheckIfDisposed();
                // With no inner stream the object is a write-only hash sink: written bytes are
                // hashed and counted but go nowhere.
                return (m_innerStream == null) ? true : m_innerStream.CanWrite;
            }
        }

        /// <summary>
        /// Gets the inner stream that data is read from and written to, or <c>null</c> if there is none.
        /// </summary>
        public System.IO.Stream InnerStream
        {
            get
            {
                return m_innerStream;
            }
        }

        /// <summary>
        /// Gets the length of the current stream.
        /// </summary>
        /// <returns>
        /// A long value representing the length of the stream in bytes.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">A class derived
        /// from Stream does not support seeking. </exception>
        public override long Length
        {
            get
            {
                CheckIfDisposed();
                throw new NotSupportedException(GetType().Name + " does not support seeking.");
            }
        }

        /// <summary>
        /// Gets or sets the current position of the stream.
        /// </summary>
        /// <returns>
        /// The current position of the stream.
        /// </returns>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs.
        /// </exception><exception cref="T:System.NotSupportedException">The
        /// stream does not support seeking. </exception>
        public override long Position
        {
            get
            {
                CheckIfDisposed();
                throw new NotSupportedException(GetType().Name + " does not support seeking.");
            }
            set
            {
                CheckIfDisposed();
                throw new NotSupportedException(GetType().Name + " does not support seeking.");
            }
        }
        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="inner">The inner stream to transparently hash.</param>
        /// <param name="authenticationKey">The authentication key to use to initialize the message
        /// authentication algorithm of HMACSHA1. You could use a simple non-secret string here, or if you're using it as
        /// a message authentication scheme, use a key that only the sender of a message and receiver will know.
        /// This class never exposes the key, and doesn't use it beyond setting the key for the
        /// <see cref="HMACSHA1"/> object.</param>
        public SHA1Stream(Stream inner, byte[] authenticationKey)
        {
            m_innerStream = inner;
            // The key is passed straight to HMACSHA1. Both sides must use the same key bytes to
            // produce the same hash for the same data.
            m_hmacSha1 = new HMACSHA1(authenticationKey);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Computes the last of the hash for the <see cref="HMACSHA1"/> that gets filled in
        /// when reads and writes are performed.
        /// </summary>
        /// <returns>The computed hash.</returns>
        public byte[] ComputeFinalHash()
        {
            // Compute the last of the hashes (i.e. the entire, or rest thereof that
            // is less than one block)
            byte[] zeroBytesBuffer = new byte[0];
            // Finishes the HMAC over every byte that Read and Write passed to TransformBlock, in
            // the order they passed. Call it once all data has gone through.
            m_hmacSha1.TransformFinalBlock(zeroBytesBuffer, 0, 0);

            // Copy that final hash
            byte[] computedHash = m_hmacSha1.Hash;

            // HMAC-SHA1 always yields a 20-byte value.
            return computedHash;
        }

        /// <summary>
        /// Flushes the actual contents of the backing store.
        /// </summary>
        public override void Flush()
        {
            CheckIfDisposed();
            if (m_innerStream != null)
            {
                m_innerStream.Flush();
            }
        }

        /// <summary>
        /// This stream transform does not support seeking, and <see cref="NotSupportedException"/> is always
        /// thrown from this method.
        /// </summary>
        /// <param name="offset">A byte offset relative to the origin parameter.</param>
        /// <param name="origin">A value of type <see cref="T:System.IO.SeekOrigin"/> indicating the reference
        /// point used to obtain the new position.</param>
        /// <returns>Never.</returns>
        /// <exception cref="NotSupportedException">Always thrown from this method.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the stream is disposed prior to this method is
        /// called.</exception>
        public override long Seek(long offset, SeekOrigin origin)
        {
            CheckIfDisposed();
            throw new NotSupportedException(GetType().Name + " does not support seeking.");
        }

        /// <summary>
        /// This stream transform does not support length assignments, and <see cref="NotSupportedException"/> is
        /// always thrown from this method.
        /// </summary>
        /// <param name="value">The desired length of the current stream in bytes, but this method always throws
        /// without processing.</param>
        /// <exception cref="NotSupportedException">Always thrown from this method.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the stream is disposed prior to this method is
        /// called.</exception>
        public override void SetLength(long value)
        {
            CheckIfDisposed();
            throw new NotSupportedException(GetType().Name + " does not support seeking.");
        }

        /// <summary>
        /// Reads a sequence of bytes from the current stream, and advances the position
        /// within the stream by the number of bytes read.
        /// </summary>
        /// <param name="buffer">The array containing bytes to read to.</param>
        /// <param name="offset">The offset within buffer to begin writing at.</param>
        /// <param name="count">The number of bytes to read from the current stream, and propagated to the
        /// inner stream.</param>
        /// <returns>The total number of bytes read into the buffer. This might be less than the
        /// number of bytes requested if that many bytes are not available, or it might be zero
        /// if the end of the stream is reached.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="buffer"/> is
        /// <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="offset"/> is less than zero.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="count"/> is less than zero.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="count"/> is greater than the buffer
        /// length.</exception>
        /// <exception cref="NotSupportedException">This transformation does not support reading.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the stream is disposed prior to this method is
        /// called.</exception>
        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckIfDisposed();

            // CanRead is false when there is no inner stream, so a write-only hash sink rejects
            // reads here.
            if (!CanRead)
            {
                throw new NotSupportedException(GetType().Name + " does not support reading.");
            }
            else if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            else if (offset < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset cannot be less than zero.");
            }
            else if (count < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count cannot be less than zero.");
            }
            else if (count > buffer.Length - offset)
            {
                ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count exceeds the buffer's remaining length after offset.");
            }

            // Step 1: read from actual inner stream
            int actualBytesRead = m_innerStream.Read(buffer, offset, count);

            // Step 2: compute hash for bytes read
            if (actualBytesRead > 0)
            {
                // Only the bytes actually read are hashed, so short reads and a zero read at end
                // of stream keep the hash exact. TransformBlock writes its output over the same
                // range it reads, which leaves the caller's data unchanged.
                m_hmacSha1.TransformBlock(buffer, offset, actualBytesRead, buffer, offset);
            }

            return actualBytesRead;
        }

        /// <summary>
        /// Writes a sequence of bytes to the current stream (and hashes them with the <see cref="HMACSHA1"/> member),
        /// and propagates them to the inner stream if there is one.
        /// </summary>
        /// <param name="buffer">The array containing bytes to write.</param>
        /// <param name="offset">The offset within buffer to begin writing at.</param>
        /// <param name="count">The number of bytes to write from buffer.</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckIfDisposed();

            if (!CanWrite)
            {
                throw new NotSupportedException(GetType().Name + " does not support writing.");
            }
            else if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset cannot be less than zero.");
            }
            else if (count < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count cannot be less than zero.");
            }
            else if (count > buffer.Length - offset)
            {
                ThrowException.ThrowArgumentOutOfRangeException("count", count, "The count exceeds the buffer's remaining length after offset.");
            }

            // Update the hash 
            if (count > 0)
            {
                // Bytes are hashed before the inner write, so they are part of the hash even if
                // the inner Write then throws. A zero count is skipped.
                m_hmacSha1.TransformBlock(buffer, offset, count, buffer, offset);
            }

            // Increment count
            m_count += count;

            // Write to the inner stream if there is one
            if (m_innerStream != null)
            {
                m_innerStream.Write(buffer, offset, count);
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Overrides the stream's <see cref="Stream.Dispose(bool)"/> method to clear the
        /// HMAC-SHA1 provider and close the inner stream.
        /// </summary>
        /// <param name="disposing"><c>true</c> when called from <c>Dispose()</c>; <c>false</c> when called
        /// from the destructor.</param>
        protected override void Dispose(bool disposing)
        {
            // The HMAC object doubles as the disposed flag; once it is null, CheckIfDisposed
            // throws and further Dispose calls do nothing.
            if (m_hmacSha1 != null)
            {
                if (disposing)
                {
                    // Close the inner stream if there is one
                    if (m_innerStream != null)
                    {
                        // There is no transient option here: an explicit Dispose or Close always
                        // closes the inner stream.
                        m_innerStream.Close();
                    }

                    // Dispose of our HMAC-SHA1 provider if available
                    m_hmacSha1.Clear();
                }

                m_innerStream = null;
                // Cleared on both the explicit and the finalizer path, so the instance counts as
                // disposed either way.
                m_hmacSha1 = null;
            }
        }

        /// <summary>
        /// Checks if this instance has been disposed.
        /// </summary>
        /// <exception cref="ObjectDisposedException">The HMAC-SHA1 provider is
        /// <c>null</c>, and so the instance has been disposed.
        /// </exception>
        private void CheckIfDisposed()
        {
            // Has the instance been disposed?
            if (m_hmacSha1 == null)
            {
                throw new ObjectDisposedException(GetType().Name, "Cannot access a stream once it has been closed.");
            }
        }

        #endregion
    }
}
