using System;
using System.IO;

using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Utils.Streams
{
    /// <summary>
    /// Melmeto.Compression.Utils.Streams.ZCryptStream is a class that handles cryption and decryption of

    /// PkZip files.

    /// </summary>

    /// <remarks>

    /// <para>PkZip's crypto engine is a weak byte-oriented

    /// stream cipher. One should therefore not use it for confidentiality - rather, this class is

    /// only intended for compatability with the PkZip file format.</para>

    /// </remarks>

    internal class ZCryptStream : Stream
    {
        /// <summary>
        /// Read decrypts and Write encrypts, in place and in order. The key state depends on every
        /// byte processed, so Seek or Position changes do not resynchronise it.
        /// </summary>
        private bool m_disposed = false;
        private Stream m_innerStream;
        private ZCrypt m_zcrypt;
        private bool m_transient;
        /// <summary>
        /// This stays empty when decrypting, so Write never emits a header in that mode.
        /// </summary>
        private byte[] m_header;
        private bool m_forceWriteHeader;
        private bool m_headerWritten;

        private ZCryptStream()
        {
        }

        /// <summary>

        /// Initializes a new instance of the <see cref="ZCryptStream"/> class.

        /// </summary>

        /// <param name="inner">The inner stream.</param>

        /// <param name="password">The password.</param>

        /// <param name="userSeed">The user seed.</param>

        /// <param name="encrypt">

        /// <c>true</c> to encrypt, <c>false</c> to decrypt.

        /// </param>

        public ZCryptStream(Stream inner, string password, long userSeed, bool encrypt) : this(
            inner,
            password,
            userSeed,
            encrypt,
            false
        )
        {
        }

        /// <summary>

        /// Initializes a new instance of the <see cref="ZCryptStream"/> class.

        /// </summary>

        /// <param name="inner">The inner stream.</param>

        /// <param name="password">The password.</param>

        /// <param name="userSeed">The user seed.</param>

        /// <param name="encrypt">

        /// <c>true</c> to encrypt, <c>false</c> to decrypt.

        /// </param>

        /// <param name="forceWriteHeader">

        /// <c>true</c> to enforce writing of the header,

        /// <c>false</c> to write the header only if there are bytes to write.

        /// </param>

        public ZCryptStream(
            Stream inner,
            string password,
            long userSeed,
            bool encrypt,
            bool forceWriteHeader
        )
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }

            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            // An empty password is rejected before any header is read or built.
            if (password.Length == 0)
            {
                throw new ArgumentException("The password is an empty string.", "password");
            }

            m_header = new byte[0];
            m_forceWriteHeader = forceWriteHeader;

            m_innerStream = inner;
            if (encrypt)
            {
                // Compression.
                m_zcrypt = new ZCrypt(password, userSeed, out m_header);
            }
            else
            {
                // Decompression.
                m_zcrypt = new ZCrypt(inner, password, userSeed);
            }
        }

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
                // Positions include the 12 header bytes, since they pass straight through to the
                // inner stream.
                return m_innerStream.Position;
            }
            set
            {
                this.CheckIfDisposed();
                m_innerStream.Position = value;
            }
        }
        #endregion

        /// <summary>

        /// Gets or sets a value indicating if the inner stream should not be closed

        /// when this stream is disposed.

        /// </summary>

        /// <value>

        /// <c>true</c> if the inner stream should stay open,

        /// otherwise <c>false</c>.

        /// </value>

        /// <remarks>

        /// You MUST set this property to true if you wrap ZCryptStreams around each other -

        /// HOWEVER, YOU MUST DISPOSE THE LAST ONE WIHTOUT CLOSING THE ORIGINAL STREAM USING

        /// <see cref="TransientStream"/>.

        /// </remarks>

        public bool Transient
        {
            get
            {
                this.CheckIfDisposed();
                return m_transient;
            }
            set
            {
                this.CheckIfDisposed();
                // Set this when other wrappers share the inner stream; Dispose then leaves it
                // open.
                m_transient = value;
            }
        }

        #region System.IO.Stream overrides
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

            if (!this.CanRead)
            {
                throw new NotSupportedException("The stream does not support reading.");
            }

            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            if (offset < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException(
                    "offset",
                    offset,
                    "The offset cannot be less than zero."
                );
            }

            if (count < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException(
                    "count",
                    count,
                    "The count cannot be less than zero."
                );
            }

            if (count > (buffer.Length - offset))
            {
                ThrowException.ThrowArgumentOutOfRangeException(
                    "count",
                    count,
                    "The count exceeds the buffer's remaining length after offset."
                );
            }

            // Only the bytes actually read are decrypted, so the keys advance exactly with the
            // stream.
            int read = m_innerStream.Read(buffer, offset, count);

            if (read != 0)
            {
                m_zcrypt.Decrypt(buffer, offset, read);
            }

            return read;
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

            if (!this.CanWrite)
            {
                throw new NotSupportedException("The stream does not support writing.");
            }

            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            if (offset < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException(
                    "offset",
                    offset,
                    "The offset cannot be less than zero."
                );
            }

            if (count < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException(
                    "count",
                    count,
                    "The count cannot be less than zero."
                );
            }

            if (count > (buffer.Length - offset))
            {
                ThrowException.ThrowArgumentOutOfRangeException(
                    "count",
                    count,
                    "The count exceeds the buffer's remaining length after offset."
                );
            }

            // If this is the first time we write data, write the encrypted header as well.
            if (!m_headerWritten && m_header.Length > 0)
            {
                // The header is written once, before the first data. A Write of zero bytes still
                // emits it.
                m_innerStream.Write(m_header, 0, m_header.Length);
                m_headerWritten = true;
            }

            // The caller's buffer is overwritten with ciphertext.
            m_zcrypt.Crypt(buffer, offset, count);
            m_innerStream.Write(buffer, offset, count);
        }
        #endregion

        ~ZCryptStream()
        {
            // When finalized, neither the header is written nor the inner stream closed.
            this.Dispose(false);
        }

        /// <summary>

        /// Releases the resources used by the ZCryptStream object.

        /// </summary>

        /// <param name="disposing">

        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.

        /// </param>

        /// <remarks>

        /// This will also close the inner stream if <paramref name="disposing"/> is true,

        /// unless <see cref="Transient"/> is set.

        /// </remarks>

        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    //  Ensure there is data to flush!!
                    try
                    {
                        // This forces the header out even when no data was written, for example
                        // for an empty entry.
                        if (m_forceWriteHeader && (!m_headerWritten) && (m_header.Length > 0))
                        {
                            m_innerStream.Write(m_header, 0, m_header.Length);
                            m_headerWritten = true;
                        }
                        // Errors from writing the header or flushing are swallowed so that closing
                        // still proceeds.
                        this.Flush();
                    }
                    catch
                    {
                        // We are just flushing the output.
                    }

                    if (!m_transient)
                    {
                        // The inner stream is closed unless Transient is set.
                        m_innerStream.Close();
                    }
                }

                m_innerStream = null;
                m_disposed = true;
            }
        }

        private void CheckIfDisposed()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(
                    "ZCryptStream",
                    "Cannot access a stream once it has been closed."
                );
            }
        }
    }
}
