using System;
using System.Collections.Generic;
using System.IO;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Utils.Streams
{
    /// <summary>
    /// A read-only stream that presents a sliding window onto another stream, allowing you to seek backwards within
    /// the window history. If you attempt to read more data than is available in the window then
    /// it will be pulled from the inner stream (and the window will advance).
    /// </summary>
    internal class SlidingWindowStream : Stream
    {
        #region Fields and properties

        /// <summary>
        /// Default size of each buffer in the window.
        /// </summary>
        private const Int32 DEFAULT_BLOCK_SIZE = 8192;

        /// <summary>
        /// Default number of buffers in the window.
        /// </summary>
        private const Int32 DEFAULT_NUM_BLOCKS = 9;

        /// <summary>
        /// The inner stream being buffered via this <see cref="SlidingWindowStream"/>.
        /// </summary>
        private Stream m_innerStream;

        /// <summary>
        /// <c>true</c> to indicate that the inner stream shouldn't be closed when this object is disposed.
        /// </summary>
        private bool m_transient;

        /// <summary>
        /// Current position, relative to the start of the inner buffer, of a particular client of this class. 
        /// </summary>
        private LinkedList<Int64> m_relativePositions;

        /// <summary>
        /// The window's buffers, oldest first. The last node is the newest buffer, the one being
        /// filled from the inner stream; when it is full the first node is removed and re-added at
        /// the end to be overwritten.
        /// </summary>
        private LinkedList<byte[]> m_buffers;

        /// <summary>
        /// Size of every buffer in the list; all buffers are the same size.
        /// </summary>
        private Int32 m_bufferSize;

        /// <summary>
        /// Capacity of the whole window: buffer size times buffer count, 73728 bytes with the
        /// defaults (8192 × 9).
        /// </summary>
        private Int32 m_totalBufferSize;

        /// <summary>
        /// Fill level of the newest buffer (m_buffers.Last), from 0 to m_bufferSize. Reaching
        /// m_bufferSize makes the next pull recycle the front buffer.
        /// </summary>
        private Int32 m_lastBufferOffset;

        /// <summary>
        /// Read cursor relative to the newest byte pulled from the inner stream: zero when the
        /// cursor is at the head, minus n when n buffered bytes are still ahead of it.
        /// </summary>
        private Int32 m_bufferOffset;

        /// <summary>
        /// Buffer node the read cursor is in; null until the first read.
        /// </summary>
        private LinkedListNode<byte[]> m_currentBufferNode;

        /// <summary>
        /// Cursor offset within m_currentBufferNode.
        /// </summary>
        private Int32 m_currentBufferOffset;

        /// <summary>
        /// Bytes the window currently holds, capped at m_totalBufferSize; seeks back further than
        /// this are rejected.
        /// </summary>
        private Int32 m_bytesUsed;

        /// <summary>
        /// Number of valid bytes in the current buffer: m_bufferSize for a full buffer,
        /// m_lastBufferOffset for the newest one.
        /// </summary>
        private Int32 m_currentBufferSize;

        /// <summary>
        /// When set, full buffers evicted from the front of the window are written here before
        /// being reused.
        /// </summary>
        private Stream m_discardedDataStream;

        /// <summary>
        /// Bytes still to be skipped when evicted buffers are written to the discard stream.
        /// </summary>
        private Int32 m_discardedDataStartingOffset;

        private Int64 m_discardedCount;

        /// <summary>
        /// Gets a value indicating whether the current stream supports reading or not.
        /// </summary>
        public override bool CanRead
        {
            get
            {
                CheckIfDisposed();
                return m_innerStream.CanRead;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports seeking or not.
        /// </summary>
        public override bool CanSeek
        {
            get
            {
                CheckIfDisposed();
                return m_innerStream.CanSeek;
            }
        }

        /// <summary>
        /// Always returns <c>false</c>, as this stream is read-only.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the length of the inner stream encapsulated here.
        /// </summary>
        public override long Length
        {
            get
            {
                CheckIfDisposed();
                return m_innerStream.Length;
            }
        }

        /// <summary>
        /// Gets or sets the current position in the inner stream.
        /// </summary>
        public override long Position
        {
            get
            {
                CheckIfDisposed();
                // Reports the inner stream's position, i.e. how far data has been pulled into the
                // window; it does not move when buffered data is re-read or sought within the
                // window. Setting it moves only the inner stream and leaves the window untouched.
                return m_innerStream.Position;
            }
            set
            {
                CheckIfDisposed();
                m_innerStream.Position = value;
            }
        }


        /// <summary>
        /// Gets or sets a <c>bool</c> value indicating whether the inner stream's life cycle is transient, i.e. whether
        /// the inner stream is left open when this object is disposed.
        /// </summary>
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

        /// <summary>
        /// Returns the inner stream encapsulated in this instance.
        /// </summary>
        public Stream InnerStream
        {
            get
            {
                return m_innerStream;
            }
        }

        /// <summary>
        /// Gets or sets the discarded data stream. If writing this data into another stream, set it here, and then
        /// call <see cref="FlushWindowToDiscardedDataStream()"/> when finished.
        /// </summary>
        public System.IO.Stream DiscardedDataStream
        {
            get
            {
                return m_discardedDataStream;
            }
            set
            {
                m_discardedDataStream = value;
                // The skip count is m_bytesUsed plus m_bufferOffset, and that many bytes are
                // skipped as buffers are evicted. Example: with 10000 bytes held and the cursor
                // 500 bytes behind the head, it is 10000 + (-500) = 9500.
                m_discardedDataStartingOffset = m_bytesUsed + m_bufferOffset;
            }
        }

        /// <summary>
        /// Pulls data from the inner stream until the buffer is empty, and writes the resulting data to the configured
        /// <see cref="DiscardedDataStream">discard stream</see>.
        /// The position is assumed to start from the absolute start of the window.
        /// </summary>
        /// <returns>The number of bytes written to the discard stream (if any configured), i.e. the total size
        /// of the inner stream.</returns>
        /// <exception cref="ArgumentNullException">No discard stream is configured.</exception>
        public Int32 FlushWindowToDiscardedDataStream()
        {
            return FlushWindowToDiscardedDataStream(null, m_discardedDataStream);
        }

        /// <summary>
        /// Pulls data from the inner stream until the buffer is empty, and writes the resulting data to the configured
        /// <see cref="DiscardedDataStream">discard stream</see>.
        /// Always flushes from the start of the window, not the relative offset associated with this object, so move the window if
        /// necessary first.
        /// </summary>
        /// <param name="startingPosition">The starting position used as the base address for seeking. If 
        /// <c>null</c> then the base will be the absolute start of the stream at
        /// position zero. If a relative position handle is passed, then the address
        /// of that relative position is used.
        /// </param>
        /// <returns>The number of bytes written to the discard stream (if any configured), i.e. the total size
        /// of the inner stream.</returns>
        /// <exception cref="ArgumentNullException">No discard stream is configured.</exception>
        public Int32 FlushWindowToDiscardedDataStream(Object startingPosition)
        {
            return FlushWindowToDiscardedDataStream(startingPosition, m_discardedDataStream);
        }

        /// <summary>
        /// Pulls data from the inner stream until the buffer is empty, and writes the resulting data to the configured
        /// <see cref="DiscardedDataStream">discard stream</see>.
        /// Always flushes from the start of the window, not the relative offset associated with this object, so move the window if
        /// necessary first.
        /// </summary>
        /// <param name="startingPosition">The starting position used as the base address for seeking. If 
        /// <c>null</c> then the base will be the absolute start of the stream at
        /// position zero. If a relative position handle is passed, then the address
        /// of that relative position is used.
        /// </param>
        /// <param name="discardedDataStream">Stream to discard the data to.</param>
        /// <returns>The number of bytes written to the discard stream (if any configured), i.e. the total size
        /// of the inner stream.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="discardedDataStream"/> is
        /// <c>null</c>.</exception>
        public Int32 FlushWindowToDiscardedDataStream(Object startingPosition, Stream discardedDataStream)
        {
            if (discardedDataStream == null)
            {
                throw new ArgumentNullException("discardedDataStream");
            }

            // Add our relative position so we don't lose it while fidgeting with seeking
            Object relative = AddRelativePosition();

            // Cope with starting position being null or not being a two-position relative handle
            Int64 startingRelativePosition;
            if (startingPosition == null)
            {
                // With no starting handle, go back over every byte behind the cursor to the oldest
                // byte held. Example: 20000 bytes held and the cursor 500 behind the head gives
                // -19500, landing exactly at the start of the window.
                startingRelativePosition = -(m_bytesUsed + m_bufferOffset); // In the past
            }
            else
            {
                startingRelativePosition = GetRelativePosition(startingPosition);

                // The handle's value is how far the cursor has moved since the handle was added; a
                // handle further back than the window holds falls back to the window start.
                if (startingRelativePosition <= m_bytesUsed + m_bufferOffset)
                {
                    startingRelativePosition = -startingRelativePosition; // In the past
                }
                else
                {
                    startingRelativePosition = -(m_bytesUsed + m_bufferOffset); // In the past
                }
            }

            // Seek to start relative to our starting position
            SeekFromCurrentPosition(startingRelativePosition);

            // Write from here to the end of the stream
            Int32 bytesRemaining;
            Int32 bytesToRead;
            Int32 bytesRead;
            Int32 bytesWritten;
            Byte[] copyBuffer = new Byte[m_bufferSize];

            // The helper handle moved back with the seek, so its negated value is the distance
            // back to where the caller was: the copy ends at the original cursor.
            bytesRemaining = (Int32) (-GetRelativePosition(relative));
            bytesWritten = 0;

            while (bytesRemaining > 0)
            {
                bytesToRead = Math.Min(copyBuffer.Length, bytesRemaining);
                // Re-reads data already in the window; the Read also advances every handle,
                // including the helper one removed below.
                bytesRead = Read(copyBuffer, 0, bytesToRead);

                discardedDataStream.Write(copyBuffer, 0, bytesRead);

                bytesRemaining -= bytesRead;
                bytesWritten += bytesRead;
            }

            // Removing the helper handle keeps it from being advanced by later reads.
            RemoveRelativePosition(relative);

            return bytesWritten;
        }

        /// <summary>
        /// Gets the value for the position contained within this <see cref="SlidingWindowStream"/>
        /// at which <see cref="AddRelativePosition()"/> was called to return the 
        /// <i>relativePosition</i> passed into this method.
        /// </summary>
        /// <param name="relativePosition">The relative position passed into the method.
        /// </param>
        /// <returns>Relative position value.</returns>
        public Int64 GetRelativePosition(Object relativePosition)
        {
            // Any object that is not a LinkedListNode<Int64> is rejected.
            LinkedListNode<Int64> node = relativePosition as LinkedListNode<Int64>;
            if (node == null)
            {
                throw new ArgumentException("The handle is invalid.", "relativePosition");
            }

            // The value is the initial value plus every byte the cursor has moved since the handle
            // was added; reads and in-window seeks add to it.
            return node.Value;
        }

        /// <summary>
        /// Sets the value for the position within this <see cref="SlidingWindowStream"/> at which 
        /// <see cref="AddRelativePosition()"/> was called to return the <i>relativePosition</i> passed into this method.
        /// </summary>
        /// <param name="relativePosition">The relative memento passed into the method.</param>
        /// <param name="value">The new relative position value.
        /// </param>
        /// <returns>The old relative position.</returns>
        public Int64 SetRelativePosition(Object relativePosition, Int64 value)
        {
            LinkedListNode<Int64> node = relativePosition as LinkedListNode<Int64>;
            if (node == null)
            {
                throw new ArgumentException("The handle is invalid.", "relativePosition");
            }

            Int64 oldPosition = node.Value;
            // The handle keeps being advanced from the new value, and
            // SeekFromCurrentPosition(Object) then moves back by that amount.
            node.Value = value;
            return oldPosition;
        }

        /// <summary>
        /// Adds a relative position handle to start recording at the current position of the current read stream
        /// in this <see cref="SlidingWindowStream"/> instance.
        /// </summary>
        /// <returns>Memento for removing this function, a reference to a <see cref="LinkedListNode{T}"/>
        /// containing a <c>long</c> type, positioned in the internal linked list.</returns>
        public Object AddRelativePosition()
        {
            return AddRelativePosition(0);
        }

        /// <summary>
        /// Adds a relative position handle to start recording at the current position of the current read stream
        /// in this <see cref="SlidingWindowStream"/> instance.
        /// </summary>
        /// <param name="initialValue">Initial relative position value.
        /// </param>
        /// <returns>Memento for removing this function, a reference to a <see cref="LinkedListNode{T}"/>
        /// containing a <c>long</c> type, positioned in the internal linked list.</returns>
        public Object AddRelativePosition(Int64 initialValue)
        {
            LinkedListNode<Int64> node = new LinkedListNode<Int64>(initialValue);

            // The handle list is created lazily; UpdateStreamPositions does nothing while it is
            // null.
            if (m_relativePositions == null)
            {
                m_relativePositions = new LinkedList<Int64>();
            }

            m_relativePositions.AddLast(node);

            return node;
        }

        /// <summary>
        /// Removes the relative position added via <see cref="AddRelativePosition()"/> for this 
        /// <see cref="SlidingWindowStream"/> instance.
        /// </summary>
        /// <param name="relativePosition">The relative position handle to remove, from an earlier call to
        /// <see cref="AddRelativePosition()"/>.
        /// </param>
        /// <returns>The associated value removed.</returns>
        /// <exception cref="InvalidOperationException">No <c>AddRelativePosition</c> was ever called.</exception>
        public Int64 RemoveRelativePosition(Object relativePosition)
        {
            LinkedListNode<Int64> node = relativePosition as LinkedListNode<Int64>;
            if (node == null)
            {
                throw new ArgumentException("The handle is invalid.", "relativePosition");
            }
            else if (m_relativePositions == null)
            {
                throw new InvalidOperationException("No relative positions have been created yet. "
                    + "You need to call AddRelativePosition() to create a relative position object.");
            }

            Int64 oldPosition = node.Value;
            // LinkedList.Remove throws InvalidOperationException if the node belongs to another
            // list or was already removed.
            m_relativePositions.Remove(node);
            return oldPosition;
        }

        /// <summary>
        /// Moves the inner stream's position to a relative location, which should be a handle to a relative position
        /// returned from the <see cref="AddRelativePosition()"/> method on an instance of this class.
        /// </summary>
        /// <param name="relativePosition">The relative position to seek to, from the position of the inner stream 
        /// at the time of the last call to <see cref="AddRelativePosition()"/> (or positive/negative number passed
        /// into <see cref="SetRelativePosition(Object, Int64)"/> method).
        /// </param>
        /// <exception cref="ArgumentException">The <paramref name="relativePosition"/> is not valid. 
        /// Either call <see cref="AddRelativePosition()"/> to get a relative position, or pass a relative
        /// position returned from that method as the reference here.
        /// It can't be a random object.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The offset refers to a position in the past that is too
        /// far for this sliding window stream to accommodate, or the new position has become negative. You can use
        /// <see cref="FlushWindowToDiscardedDataStream()"/> methods to discard the old data if required.</exception>
        public void SeekFromCurrentPosition(Object relativePosition)
        {
            Int64 offset = GetRelativePosition(relativePosition);
            // Seeking back by the handle's value returns the cursor to where the handle was added.
            // Example: add a handle, read 300 bytes (value 300), and this call seeks -300,
            // bringing the value back to 0.
            SeekFromCurrentPosition(-offset);
        }

        /// <summary>
        /// Advances the position of the current stream by the specified offset relative to the last increment
        /// of <see cref="AddRelativePosition()"/> (or handles created with 
        /// <see cref="AddRelativePosition(Int64)"/>).
        /// </summary>
        /// <param name="offset">The offset in bytes to seek from the current position of the underlying stream.
        /// If the offset is negative (in the past) then possibly data will be re-read if it is still
        /// in the window.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">The offset refers to a position in the past that is too
        /// far for this sliding window stream to accommodate, or the new position has become negative.
        /// You can use
        /// <see cref="FlushWindowToDiscardedDataStream()"/> methods to discard the old data if required.</exception>
        public void SeekFromCurrentPosition(Int64 offset)
        {
            // Target relative to the head of the window. Example: 20000 bytes held and the cursor
            // at the head; an offset of -5000 gives -5000, within the window, and the next 5000
            // bytes read come from the buffers; an offset of -25000 lands before the window and
            // throws.
            Int64 absoluteOffset = offset + m_bufferOffset;

            // The target lies between the oldest byte held and the head, so it is reached by
            // moving the cursor through the buffers without touching the inner stream.
            if ((absoluteOffset <= 0) && (-absoluteOffset <= m_bytesUsed))
            {
                Int32 intOffset = (Int32) offset;
                m_bufferOffset = (Int32) absoluteOffset;

                Int32 newOffset;

                // Move to the correct position
                while (true)
                {
                    newOffset = m_currentBufferOffset + intOffset;

                    // Can the new offset fit in the current buffer?
                    if (newOffset < 0)
                    {
                        // Move to the previous buffer
                        intOffset = newOffset;

                        m_currentBufferNode = m_currentBufferNode.Previous;
                        // Stepping back lands at the end of the previous buffer, which is full
                        // because only the newest buffer can be partly filled.
                        m_currentBufferOffset = m_bufferSize;
                        m_currentBufferSize = m_bufferSize;
                    }
                    else if (newOffset >= m_bufferSize)
                    {
                        // Move to the next buffer
                        intOffset -= m_bufferSize - m_currentBufferOffset;

                        m_currentBufferNode = m_currentBufferNode.Next;
                        m_currentBufferOffset = 0;

                        // The newest buffer may be only partly filled, so its valid size is its
                        // fill level.
                        if (m_currentBufferNode == m_buffers.Last)
                        {
                            // If this is the last buffer it might not contain the full number of
                            // bytes
                            m_currentBufferSize = m_lastBufferOffset;
                        }
                        else
                        {
                            m_currentBufferSize = m_bufferSize;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                m_currentBufferOffset = newOffset;

                // Handles move by the same distance as the cursor, so their values stay in step
                // after the seek.
                UpdateStreamPositions((Int32) offset);
            }
            else if (absoluteOffset > 0)
            {
                // A target ahead of the head is reached by reading, which pulls data from the
                // inner stream and advances the window.
                Int32 newOffset = (Int32) offset;

                Byte[] buffer = new Byte[newOffset];

                Read(buffer, 0, newOffset);
            }
            else
            {
                // The target is older than anything the window still holds.
                throw new ArgumentOutOfRangeException("offset");
            }
        }

        #endregion

        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="inner">The inner stream to store data from in the buffer.</param>
        public SlidingWindowStream(Stream inner) : this(inner, DEFAULT_BLOCK_SIZE, DEFAULT_NUM_BLOCKS)
        {
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        /// <param name="inner">The inner stream to store data from in the buffer.</param>
        /// <param name="bufferSize">The size of each buffer.</param>
        /// <param name="numBuffers">The number of buffers that should be stored so that the entire window is 
        /// <paramref name="bufferSize"/> times <paramref name="numBuffers"/>.
        /// </param>
        public SlidingWindowStream(Stream inner, Int32 bufferSize, Int32 numBuffers)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }
            else if (bufferSize <= 0)
            {
                throw new ArgumentException("The buffer size must be larger than zero", "bufferSize");
            }
            else if (numBuffers <= 0)
            {
                throw new ArgumentException("The number of buffers must be larger than zero", "numBuffers");
            }

            m_innerStream = inner;
            m_bufferSize = bufferSize;
            m_buffers = new LinkedList<byte[]>();
            m_totalBufferSize = bufferSize*numBuffers;

            for (int i = 0; i < numBuffers; i++)
            {
                // All buffers are allocated up front; the window never grows or shrinks, and
                // buffers are only reordered.
                m_buffers.AddLast(new byte[bufferSize]);
            }
        }

        /// <summary>
        /// Disposes this instance, optionally called from the destructor.
        /// </summary>
        /// <param name="explicitDispose">True to indicate this is being called from the implementor's
        /// <c>IDisposable.Dispose()</c> function, otherwise it's set when called from the destructor.
        /// </param>
        protected override void Dispose(bool explicitDispose)
        {
            // The inner stream doubles as the disposed flag; a second Dispose does nothing.
            if (m_innerStream != null)
            {
                // The inner stream is closed only on an explicit dispose and only when it is not
                // transient.
                if (explicitDispose && !m_transient)
                {
                    m_innerStream.Close();
                }

                m_discardedDataStream = null;
                m_innerStream = null;
                m_currentBufferNode = null;
                m_buffers.Clear();

                if (m_relativePositions != null)
                {
                    m_relativePositions.Clear();
                }
            }
        }

        /// <summary>
        /// Throws an <see cref="ObjectDisposedException"/> if this instance has been disposed.
        /// </summary>
        private void CheckIfDisposed()
        {
            if (m_innerStream == null)
            {
                throw new ObjectDisposedException(GetType().Name, "Cannot access a stream once it has been closed.");
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// This method does nothing but defers to the inner stream's <c>Flush</c>.
        /// </summary>
        public override void Flush()
        {
            CheckIfDisposed();
            m_innerStream.Flush();
        }

        /// <summary>
        /// Defers to the inner stream.
        /// </summary>
        public override Int64 Seek(Int64 offset, SeekOrigin origin)
        {
            CheckIfDisposed();
            return m_innerStream.Seek(offset, origin);
        }

        /// <summary>
        /// Defers to the inner stream for setting the length (which is normally invalid with read-only streams anyway).
        /// </summary>
        public override void SetLength(Int64 value)
        {
            CheckIfDisposed();
            m_innerStream.SetLength(value);
        }

        /// <summary>
        /// Reads bytes, re-reading buffered data where the position lies in the window's history, and pulling
        /// more data from the inner stream into the window (advancing it) as required.
        /// </summary>
        /// <returns>The actual number of bytes read, which may be fewer than the requested number of bytes, but will never
        /// exceed <paramref name="count"/>.</returns>
        /// <exception cref="NotSupportedException"> The <see cref="CanRead"/> property is <c>false</c> if the inner
        /// stream does not support reading.</exception>
        /// <exception cref="ObjectDisposedException">If the stream is disposed.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="offset"/> or <paramref name="count"/> are 
        /// less than zero, or <paramref name="count"/> is larger than the buffer's length minus
        /// <paramref name="offset"/>.</exception>
        public override Int32 Read(Byte[] buffer, Int32 offset, Int32 count)
        {
            CheckIfDisposed();

            if (!CanRead)
            {
                throw new NotSupportedException("The inner stream does not support reading.");
            }
            else if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            else if (offset < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException("offset", offset, "The offset must be greater than zero.");
            }
            else if (count < 0)
            {
                ThrowException.ThrowArgumentOutOfRangeException("count", count, "Count must be greater than zero.");
            }
            else if (count > buffer.Length - offset)
            {
                ThrowException.ThrowArgumentOutOfRangeException("count", count, "Count must be less than the buffer's remaining length after the specified offset.");
            }

            Int32 bytesToCopy;
            Int32 totalBytesCopied = 0;
            Int32 bytesCopied;
            Int32 bytesToRead;
            Int32 bytesRead;
            LinkedListNode<byte[]> oldestBuffer;

            // Example for a fresh stream reading 100 bytes: nothing is buffered, so 100 bytes are
            // pulled into the newest buffer and m_bufferOffset drops to -100; the loop then runs
            // again and copies them out, bringing it back to 0. Data always reaches the caller
            // through the window, so it can be re-read later.
            do
            {
                // Copy out bytes already buffered ahead of the cursor.
                while ((m_bufferOffset < 0) && (count > 0))
                {
                    // Move down to the next buffer if we've finished with this one
                    if (m_currentBufferOffset >= m_currentBufferSize)
                    {
                        LinkedListNode<byte[]> nextNode = m_currentBufferNode.Next;

                        m_currentBufferOffset = 0;

                        // With no later buffer, the size is set to zero so nothing is copied from
                        // this node.
                        if (nextNode == null)
                        {
                            // We definitely don't have any data available
                            m_currentBufferSize = 0;
                        }
                        else
                        {
                            m_currentBufferNode = nextNode;

                            if (m_currentBufferNode == m_buffers.Last)
                            {
                                // Newest buffer: only its filled part is valid.
                                m_currentBufferSize = m_lastBufferOffset;
                            }
                            else
                            {
                                m_currentBufferSize = m_bufferSize;
                            }
                        }
                    }

                    // Re-reading some old buffered bytes
                    bytesToCopy = Math.Min(count, m_currentBufferSize - m_currentBufferOffset);

                    Buffer.BlockCopy(m_currentBufferNode.Value, m_currentBufferOffset, buffer, offset,
                        bytesToCopy);

                    count -= bytesToCopy;
                    offset += bytesToCopy;
                    totalBytesCopied += bytesToCopy;

                    m_currentBufferOffset += bytesToCopy;
                    m_bufferOffset += bytesToCopy;
                }

                // The newest buffer receives data from the inner stream; the same variable holds
                // the recycled front buffer below.
                oldestBuffer = m_buffers.Last;

                // bytesRead counts bytes still to pull, starting with whatever the caller still
                // wants.
                bytesRead = count;
                // First read: the cursor starts in the buffer that is about to be filled.
                if (m_currentBufferNode == null)
                {
                    // Make sure there is a current buffer to re-read the newly pulled data from
                    m_currentBufferNode = oldestBuffer;
                }
                while (bytesRead > 0)
                {
                    // The newest buffer is full, so the front buffer is recycled as the new newest
                    // one.
                    if (m_lastBufferOffset >= m_bufferSize)
                    {
                        // Move on to another buffer as we've filled this one
                        oldestBuffer = m_buffers.First;
                        m_buffers.RemoveFirst();

                        // Until the window has been filled once, the front buffers have never held
                        // data, so there is nothing to drop or write out. Once it is full, the
                        // recycled buffer's contents leave the window.
                        if (m_bytesUsed >= m_totalBufferSize)
                        {
                            m_bytesUsed -= m_bufferSize;

                            if (m_discardedDataStream != null)
                            {
                                // The buffer already contained some bytes.
                                // We need to skip those in the discarded data
                                // stream as we've already written them.
                                Int32 bytesToWrite = 0;
                                Int32 bytesToSkip = 0;

                                // The discarded data starting offset indicates
                                // how many bytes of the total discarded data
                                // are currently held in this buffer. We need
                                // to skip these.
                                if (m_discardedDataStartingOffset > 0)
                                {
                                    // Example with 8192-byte buffers and 10000 bytes to skip: the
                                    // first eviction skips the whole buffer and leaves 1808; the
                                    // next skips 1808 and writes the remaining 6384.
                                    if (m_discardedDataStartingOffset < oldestBuffer.Value.Length)
                                    {
                                        // Discarded data starting offset is
                                        // less than buffer size so skip bytes
                                        // here
                                        bytesToSkip = m_discardedDataStartingOffset;
                                        m_discardedDataStartingOffset = 0;
                                    }
                                    else
                                    {
                                        // The buffer is completely thrown away
                                        // so store how many bytes we've skipped
                                        m_discardedDataStartingOffset -= oldestBuffer.Value.Length;
                                        bytesToSkip = oldestBuffer.Value.Length;
                                    }
                                }

                                // Evicted buffers are always full, so the whole length minus the
                                // skipped prefix is written.
                                bytesToWrite = oldestBuffer.Value.Length - bytesToSkip;

                                // Only bother to store it if there's something to store
                                if (bytesToWrite > 0)
                                {
                                    // Copy the buffer into the discard stream as we're about to
                                    // throw it away. First argument isn't a typo, the oldest buffer is the one we've
                                    // just removed, and second parameter is starting offset...
                                    m_discardedDataStream.Write(oldestBuffer.Value, bytesToSkip, bytesToWrite);
                                    m_discardedCount += bytesToWrite;
                                }
                            }
                        }

                        // Make this the newest buffer. No need to update the actual data as we'll
                        // just overwrite it.
                        m_buffers.AddLast(oldestBuffer);
                        // The recycled buffer is overwritten from its start.
                        m_lastBufferOffset = 0;
                    }

                    // Determine how many bytes to copy from the inner stream.
                    bytesToRead = Math.Min(bytesRead, m_bufferSize - m_lastBufferOffset);

                    // Copy from the inner stream into this buffer
                    bytesCopied = m_innerStream.Read(oldestBuffer.Value, m_lastBufferOffset, bytesToRead);

                    // A zero return means the inner stream has ended; the pull stops and this Read
                    // returns fewer bytes than asked.
                    if (bytesCopied > 0)
                    {
                        // Advance the fill position of the newest buffer
                        m_lastBufferOffset += bytesCopied;

                        // If the oldest buffer is the current buffer, then update the size available.
                        if (oldestBuffer == m_currentBufferNode)
                        {
                            // Lets the copy loop read the new bytes when the cursor is in the
                            // newest buffer.
                            m_currentBufferSize += bytesCopied;
                        }

                        // Newly pulled bytes are now ahead of the cursor and are copied out on the
                        // next pass of the outer loop.
                        m_bufferOffset -= bytesCopied;

                        // The window holds at most m_totalBufferSize bytes; eviction above takes
                        // m_bufferSize back off.
                        m_bytesUsed = Math.Min(m_bytesUsed + bytesCopied,
                            m_totalBufferSize);

                        bytesRead -= bytesCopied;
                    }
                    else
                    {
                        // End of stream, exit the loop by forcing a zero bytes read, and
                        // ensure the loop terminated so that the next iteration doesn't keep it going.
                        bytesRead = 0;
                    }
                }
            }
            while ((count > 0) && (m_bufferOffset < 0));

            // Handles advance only by bytes actually returned to the caller.
            UpdateStreamPositions(totalBytesCopied);

            return totalBytesCopied;
        }

        /// <summary>
        /// This method is not supported and will raise <see cref="NotSupportedException"/> when this
        /// <see cref="SlidingWindowStream"/> object is being used.
        /// </summary>
        /// <exception cref="NotSupportedException">This stream is read-only.</exception>
        public override void Write(Byte[] buffer, Int32 offset, Int32 count)
        {
            throw new NotSupportedException("A SlidingWindowStream object does not support writing.");
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Updates the relative position indicator shared by any callers of this method, adding
        /// <paramref name="numBytes"/> to the current position.
        /// </summary>
        /// <param name="numBytes">Number of bytes to increment the relative overall position by.</param>
        protected void UpdateStreamPositions(Int32 numBytes)
        {
            if (m_relativePositions != null)
            {
                for (LinkedListNode<Int64> currentLocationNode = m_relativePositions.First;
                    currentLocationNode != null; currentLocationNode = currentLocationNode.Next)
                {
                    // Every handle moves by the same amount, so the difference between two handles
                    // stays fixed.
                    currentLocationNode.Value += numBytes;
                }
            }
        }
        #endregion
    }
}
