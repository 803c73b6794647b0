using System;
using System.IO;

using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Utils.Streams
{
    /// <summary>
    /// Melmeto.Compression.Utils.Streams.WindowStream is a class that

    /// sets a 'window' on another stream, keeping reads and writes within

    /// the given bounds, as if it is the operating eyes on a different world.

    /// </summary>

    internal class WindowStream : Stream
    {
        #region Data members
        /// <summary>
        /// Positions and lengths seen by callers are relative to m_beginOffset. The window shares
        /// the inner stream's own position, so anyone else moving the inner stream outside the
        /// window makes CheckInnerStream throw an IOException.
        /// </summary>
        private bool m_disposed = false;
        private Stream m_innerStream = null;
        /// <summary>
        /// The window starts at this absolute offset in the inner stream.
        /// </summary>
        private long m_beginOffset = 0;
        /// <summary>
        /// A value of -1 means the window is unbounded and runs to the end of the inner stream.
        /// </summary>
        private long m_length = 0;
        /// <summary>
        /// This is cached at construction, and it decides whether positions come from the inner
        /// stream or from m_position.
        /// </summary>
        private bool m_innerSeekable = false;
        /// <summary>
        /// This counts bytes read, and is only used when the inner stream cannot seek.
        /// </summary>
        private long m_position = 0;
        #endregion

        #region Construction / Destruction
        private WindowStream()
        {
        }

        /// <summary>

        /// Initializes a new instance of the <see cref="WindowStream"/> class.

        /// </summary>

        /// <param name="inner">The inner stream.</param>

        /// <param name="offset">The beginning offset of the window.</param>

        /// <param name="length">The length of the window.</param>

        /// <exception cref="ArgumentNullException">

        ///		<paramref name="inner"/> cannot be null.

        /// </exception>

        /// <remarks>

        /// If the window length is less than zero, the length is set to the length

        /// of the inner stream less any offset.

        /// </remarks>

        public WindowStream(Stream inner, long offset, long length)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }

            m_innerStream = inner;
            m_beginOffset = offset;
            m_length = length;

            // The assignment caches CanSeek. A seekable inner stream is clamped into the window:
            // with offset 100 and length 50, position 10 moves to 100 and position 200 moves to
            // 150. A position already inside the window is kept.
            if (m_innerSeekable = m_innerStream.CanSeek)
            {
                if (m_innerStream.Position < offset)
                {
                    m_innerStream.Position = offset;
                }
                else if (length != -1 && m_innerStream.Position > (offset + length))
                {
                    m_innerStream.Position = offset + length;
                }
            }

            // For a non-seekable inner stream this check does nothing.
            this.CheckInnerStream();
        }

        /// <summary>

        /// Initializes a new instance of the <see cref="WindowStream"/> class.

        /// </summary>

        /// <param name="inner">The inner stream.</param>

        /// <param name="length">The length of the window.</param>

        /// <exception cref="ArgumentNullException">

        ///		<paramref name="inner"/> cannot be null.

        /// </exception>

        /// <remarks>

        /// If the window length is less than zero, the length is set to the length

        /// of the inner stream less any offset.

        /// </remarks>

        public WindowStream(Stream inner, long length) : this(inner, inner.Position, length)
        {
        }

        /// <summary>

        /// Initializes a new instance of the <see cref="WindowStream"/> class.

        /// </summary>

        /// <param name="inner">The inner stream.</param>

        /// <exception cref="ArgumentNullException">

        ///		<paramref name="inner"/> cannot be null.

        /// </exception>

        /// <remarks>

        /// The window length is set to the length of the inner stream less any offset.

        /// </remarks>

        public WindowStream(Stream inner) : this(inner, inner.Position, inner.Length - inner.Position)
        {
        }

        /// <summary>

        /// Releases the resources used by the WindowStream object.

        /// </summary>

        ~WindowStream()
        {
            // When finalized, the inner stream is not closed; only the reference is dropped.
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

        /// <exception cref="NotSupportedException">

        /// If the length was not specified and the inner stream does not support seeking to the end,

        /// this is thrown.

        /// </exception>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override long Length
        {
            get
            {
                this.CheckIfDisposed();

                // An unbounded length is recomputed on each call, so it follows growth of the
                // inner stream. For example, an inner length of 1000 with offset 200 gives 800.
                if (m_length == -1)
                {
                    if (m_innerStream.CanSeek)
                    {
                        return (m_innerStream.Length - m_beginOffset);
                    }

                    // Position -1 is really the end, and if we can't seek to position -1 we can't get the length.
                    throw new NotSupportedException("Cannot get the length of this non-seekable stream.");
                }
                else
                {
                    return m_length;
                }
            }
        }

        /// <summary>

        /// Gets the position of the stream.

        /// </summary>

        /// <value>

        /// The position of the stream.

        /// </value>

        /// <exception cref="ArgumentOutOfRangeException">

        /// If a negative value is assigned to position, or if a valid value is

        /// assigned to position, but it is beyond the end of the window, this is thrown.

        /// </exception>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override long Position
        {
            get
            {
                this.CheckIfDisposed();
                this.CheckInnerStream();
                // This translates to window coordinates: inner position 250 with offset 200 gives
                // 50. It throws IOException if the inner stream was moved outside the window.
                return m_innerStream.Position - m_beginOffset;
            }
            set
            {
                this.CheckIfDisposed();

                if (value < 0)
                {
                    ThrowException.ThrowArgumentOutOfRangeException(
                        "Position",
                        value,
                        "The posision in the stream cannot be set to a negative value."
                    );
                }

                // Setting the position exactly to m_length, the end of the window, is allowed. A
                // larger value throws rather than being clamped, unlike Seek.
                if (m_length != -1 && value > m_length)
                {
                    ThrowException.ThrowArgumentOutOfRangeException(
                        "Position",
                        value,
                        "The position in the stream cannot be set beyond the end of the stream."
                    );
                }

                m_innerStream.Position = value + m_beginOffset;
            }
        }

        /// <summary>

        /// Flushes the stream.

        /// </summary>

        /// <remarks>

        /// Flushes the inner stream.

        /// </remarks>

        public override void Flush()
        {
            this.CheckIfDisposed();
            m_innerStream.Flush();
        }

        /// <summary>

        /// Sets the position of the stream, measured from the beginning

        /// of the window.

        /// </summary>

        /// <param name="offset">The new position of the stream.</param>

        /// <returns>

        ///	The new position of the stream.

        /// </returns>

        /// <exception cref="ArgumentOutOfRangeException">

        /// If <paramref name="origin"/> is not a valid <see cref="SeekOrigin"/> member, this is thrown.

        /// </exception>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        /// <remarks>

        /// If <paramref name="offset"/> moves the stream outside the bounds of the window,

        /// it is silently restricted to the window, i.e. if it is specified to move before

        /// the beginning, it will move to the beginning. If it is specified to move beyond

        /// the end of the window, it will move to the end of the window.

        /// </remarks>

        public override long Seek(long offset, SeekOrigin origin)
        {
            this.CheckIfDisposed();
            this.CheckInnerStream();

            // The switch below has no default case. An undefined origin would leave realOffset at
            // 0 and be passed on to the inner stream, so it is rejected here.
            if (!Enum.IsDefined(typeof(SeekOrigin), origin))
            {
                ThrowException.ThrowArgumentOutOfRangeException(
                    "origin",
                    origin,
                    "The seek origin is not a valid SeekOrigin member."
                );
            }

            // realOffset is the target measured from the window start and is used only for
            // clamping. offset becomes the value handed to the inner stream with the same origin.
            long realOffset = 0;

            switch (origin)
            {
                case SeekOrigin.Begin:
                    realOffset = offset;
                    // For example, with a window starting at 200, Seek(10, Begin) becomes inner
                    // Seek(210, Begin).
                    offset += m_beginOffset;
                    break;
                case SeekOrigin.Current:
                    realOffset = m_innerStream.Position - m_beginOffset + offset;
                    break;
                case SeekOrigin.End:
                    if (m_length != -1)
                    {
                        realOffset = m_length + offset;
                        // The inner end lies (innerLength - begin - m_length) bytes past the
                        // window end. With inner length 1000, begin 200 and length 500, Seek(-10,
                        // End) gives realOffset 490 and inner offset -310, which is inner position
                        // 690.
                        offset -= (m_innerStream.Length - m_beginOffset) - m_length;
                    }
                    else
                    {
                        realOffset = this.m_innerStream.Length - m_beginOffset + offset;
                    }
                    break;
            }

            // Out-of-window targets are moved back to the nearest edge. For example, with begin
            // 200 and length 500, Seek(600, Begin) gives inner offset 800 - 100 = 700, which is
            // window position 500.
            if (realOffset < 0)
            {
                offset -= realOffset;
            }
            else if (m_length != -1 && realOffset > m_length)
            {
                offset -= realOffset - m_length;
            }

            // The return value is in window coordinates.
            return m_innerStream.Seek(offset, origin) - m_beginOffset;
        }

        /// <summary>

        /// Sets the length of the stream.

        /// </summary>

        /// <param name="value">The new length of the stream.</param>

        /// <exception cref="NotSupportedException">

        /// If the initial length of the window was specified as negative one,

        /// signifying that the length should the span the entire, unlimited

        /// stream, this is thrown.

        /// </exception>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        /// <remarks>

        /// This will also set the length of the inner stream.

        /// </remarks>

        public override void SetLength(long value)
        {
            this.CheckIfDisposed();
            this.CheckInnerStream();

            // This resizes the inner stream to begin + value, so shrinking also drops any inner
            // data past the window. For example, begin 200 with SetLength(50) makes the inner
            // length 250.
            m_innerStream.SetLength(m_beginOffset + value);

            // An unbounded window stays unbounded.
            if (m_length != -1)
            {
                m_length = value;
            }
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
            this.CheckInnerStream();

            if (!this.CanRead)
            {
                throw new NotSupportedException("The WindowStream object does not support reading.");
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

            // So we don't exceed our window, reduce the read count.
            if (m_length != -1)
            {
                // If the inner stream is not seekable, we have to calculate the position ourselves.
                long position = (m_innerSeekable) ? m_innerStream.Position : m_position;

                // The count is reduced to the bytes left in the window. With begin 200, length
                // 500, position 650 and count 100, only 50 are requested. At the window end count
                // becomes 0 and Read returns 0.
                if ((position - m_beginOffset + count) > m_length)
                {
                    // The cast cannot overflow, because the result is smaller than the original
                    // int count.
                    count = (int) (m_length - (position - m_beginOffset));
                }
            }

            count = m_innerStream.Read(buffer, offset, count);

            // In order to calculate the position if the inner stream is not seekable, we need to save the read count.
            if (!m_innerSeekable)
            {
                // This advances by the bytes actually read, not by the count requested.
                m_position += count;
            }

            return count;
        }

        /// <summary>

        /// Begins an asynchronous read operation.

        /// </summary>

        /// <param name="buffer">The buffer to read data into.</param>

        /// <param name="offset">The byte offset in <paramref name="buffer"/> at which to begin writing data from the stream.</param>

        /// <param name="count">The maximum number of bytes to read.</param>

        /// <param name="callback">An optional asynchronous callback, to be called when the read is complete.</param>

        /// <param name="state">A user-provided object that distinguishes this particular asynchronous read request from other requests.</param>

        /// <returns>An IAsyncResult that represents the asynchronous read, which could still be pending.</returns>

        /// <exception cref="ArgumentNullException">

        /// If <paramref name="buffer"/> is a null reference, this is thrown.

        /// </exception>

        /// <exception cref="ArgumentOutOfRangeException">

        /// If the offset or count are less than zero, or greater than the buffer size allows, this is thrown.

        /// </exception>

        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            if (!this.CanRead)
            {
                throw new NotSupportedException("This WindowStream object does not support reading.");
            }

            if (buffer == null)
            {
                throw new ArgumentNullException("buffer", "The buffer parameter cannot be null.");
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException(
                    "offset",
                    "The offset parameter cannot be less than zero."
                );
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException(
                    "count",
                    "The count parameter cannot be less than zero."
                );
            }

            if (count > (buffer.Length - offset))
            {
                throw new ArgumentOutOfRangeException(
                    "count",
                    "The count parameter exceeds the buffer's remaining length after offset."
                );
            }

            // So we don't exceed our window, reduce the read count.
            if (m_length != -1)
            {
                // If the inner stream is not seekable, we have to calculate the position ourselves.
                long position = (m_innerSeekable) ? m_innerStream.Position : m_position;

                // This is the same window clamp as in Read. For a non-seekable inner stream,
                // m_position is only advanced in EndRead.
                if ((position - m_beginOffset + count) > m_length)
                {
                    count = (int) (m_length - (position - m_beginOffset));
                }
            }

            return m_innerStream.BeginRead(buffer, offset, count, callback, state);
        }

        /// <summary>

        /// Waits for the pending asynchronous read to complete.

        /// </summary>

        /// <param name="asyncResult">The result returned from BeginRead.</param>

        /// <returns>The total number of bytes read into the buffer.</returns>

        /// <exception cref="ArgumentNullException">

        /// If <paramref name="asyncResult"/> is a null reference, this is thrown.

        /// </exception>

        /// <exception cref="InvalidOperationException">

        /// If the asynchronous read has not been completed yet, this is thrown.

        /// </exception>

        public override int EndRead(IAsyncResult asyncResult)
        {
            int readCount = m_innerStream.EndRead(asyncResult);

            // In order to calculate the position if the inner stream is not seekable, we need to save the read count.
            if (!m_innerSeekable)
            {
                // Without this, the next Read on a non-seekable inner stream would compute its
                // window clamp from a stale position.
                m_position += readCount;
            }

            return readCount;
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

        /// <remarks>

        /// If the modification of the inner stream would result in modifying the length

        /// of the inner stream, the window's length is updated to reflect the change.

        /// </remarks>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override void Write(byte[] buffer, int offset, int count)
        {
            this.CheckIfDisposed();
            this.CheckInnerStream();

            if (!this.CanWrite)
            {
                throw new NotSupportedException("The WindowStream object does not support writing.");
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

            if (count > buffer.Length - offset)
            {
                ThrowException.ThrowArgumentOutOfRangeException(
                    "count",
                    count,
                    "The count exceeds the buffer's remaining length after offset."
                );
            }

            // Calculate old length.
            long oldLength = (m_length != -1 && m_innerSeekable) ? m_innerStream.Length : 0;

            // Unlike Read, the count is not trimmed to the window.
            m_innerStream.Write(buffer, offset, count);

            // Add the difference that we wrote.
            if (m_length != -1 && m_innerSeekable)
            {
                // The window grows by however much the inner stream grew, and at least to the new
                // position. Writing 30 bytes at the end of a 700-byte inner stream adds 30;
                // overwriting existing bytes inside the window adds 0.
                m_length = Math.Max(m_length + m_innerStream.Length - oldLength, m_innerStream.Position - m_beginOffset);
            }
        }

        /// <summary>

        /// Begins an asynchronous write operation.

        /// </summary>

        /// <param name="buffer">The buffer to write data from.</param>

        /// <param name="offset">The byte offset in <paramref name="buffer"/> from which to begin writing.</param>

        /// <param name="count">The maximum number of bytes to write.</param>

        /// <param name="callback">
        /// An optional asynchronous callback, to be called when the write is complete.
        /// </param>

        /// <param name="state">
        /// A user-provided object that distinguishes this particular asynchronous write request
        /// from other requests.
        /// </param>

        /// <returns>An IAsyncResult that represents the asynchronous write, which could still be pending.</returns>

        /// <exception cref="ArgumentNullException">

        /// If <paramref name="buffer"/> is a null reference, this is thrown.

        /// </exception>

        /// <exception cref="ArgumentOutOfRangeException">

        /// If the offset or count are less than zero, or greater than the buffer size allows, this is thrown.

        /// </exception>

        /// <exception cref="ObjectDisposedException">

        /// If the object has been disposed, this is thrown.

        /// </exception>

        public override IAsyncResult BeginWrite(
            byte[] buffer,
            int offset,
            int count,
            AsyncCallback callback,
            object state
        )
        {
            this.CheckIfDisposed();
            this.CheckInnerStream();

            if (!this.CanWrite)
            {
                throw new NotSupportedException("This WindowStream object does not support writing.");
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

            // The window length is updated in EndWrite for asynchronous writes.
            return m_innerStream.BeginWrite(buffer, offset, count, callback, state);
        }

        /// <summary>

        /// Ends an asynchronous write operation.

        /// </summary>

        /// <param name="asyncResult">The result returned by <see cref="BeginWrite"/>.</param>

        /// <exception cref="ArgumentNullException">

        /// If <paramref name="asyncResult"/> is a null reference, this is thrown.

        /// </exception>

        /// <exception cref="InvalidOperationException">

        /// If the asynchronous operation was not yet completed, this is thrown.

        /// </exception>

        public override void EndWrite(IAsyncResult asyncResult)
        {
            if (asyncResult == null)
            {
                throw new ArgumentNullException("buffer");
            }

            // This throws instead of blocking when the operation is still pending.
            if (!asyncResult.IsCompleted)
            {
                throw new InvalidOperationException("The asynchronous operation hasn't been completed yet.");
            }

            m_innerStream.EndWrite(asyncResult);

            if (m_length != -1 && m_innerSeekable)
            {
                m_length = Math.Max(m_length, m_innerStream.Position - m_beginOffset);
            }
        }
        #endregion

        /// <summary>

        /// Releases the resources used by the WindowStream object.

        /// </summary>

        /// <param name="disposing">

        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.

        /// </param>

        /// <remarks>

        /// This will also close the inner stream if <paramref name="disposing"/> is true.

        /// </remarks>

        protected override void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    // Disposing closes the inner stream. To keep it open, wrap it in a
                    // TransientStream first.
                    m_innerStream.Close();
                }

                m_innerStream = null;
                m_disposed = true;
            }
        }

        private void CheckIfDisposed()
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("WindowStream", "Cannot access a stream once it has been closed.");
            }
        }

        private void CheckInnerStream()
        {
            // Check that the inner stream is within our window.
            if (m_innerStream.CanSeek)
            {
                // The window end is inclusive, so a position equal to begin + length is still
                // valid.
                if (m_innerStream.Position < m_beginOffset ||
                    (m_length != -1 && m_innerStream.Position > (m_beginOffset + m_length)))
                {
                    throw new IOException(
                        "The inner stream of the WindowStream has been accessed directly, " +
                        "preventing the WindowStream from working properly."
                    );
                }
            }
        }
    }
}
