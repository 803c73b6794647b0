using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Melmeto.IO
{
    /// <summary>
    /// Provides methods for reading a stream of encoded data and returning the data as bytes in the requested encoding.
    /// </summary>
    public sealed class ConvertEncodingStream : Stream
    {
        /// <summary>
        /// All converted content is kept in blocks of exactly this many bytes except the last,
        /// which lets a position map to a block by division.
        /// </summary>
        private const int blockSize = 1024;
        private readonly ConvertEncoding m_Converter;
        private readonly Stream m_InnerStream;
        private bool m_Closed;
        /// <summary>
        /// Converted bytes stay in memory for the life of the stream so that backward seeks can be
        /// served without re-reading the inner stream.
        /// </summary>
        private IList<List<byte>> m_ConvertedContent;
        /// <summary>
        /// Computed once and cached; computing it converts the whole inner stream.
        /// </summary>
        private long? m_ConvertedLength;
        private long m_ConvertedPosition;
        private bool m_ReadComplete;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertEncodingStream"/> class.
        /// </summary>
        /// <param name="innerStream">The stream containing the encoded data.</param>
        /// <param name="originalEncoding">The encoding of the data in the <paramref name="innerStream"/> parameter.</param>
        /// <param name="targetEncoding">The required output encoding.</param>
        public ConvertEncodingStream(Stream innerStream, Encoding originalEncoding, Encoding targetEncoding)
        {
            if (innerStream == null)
            {
                throw new ArgumentNullException("innerStream");
            }

            if (originalEncoding == null)
            {
                throw new ArgumentNullException("originalEncoding");
            }

            if (targetEncoding == null)
            {
                throw new ArgumentNullException("targetEncoding");
            }

            if (!innerStream.CanRead)
            {
                throw new ArgumentException("Stream must support reading");
            }

            m_InnerStream = innerStream;
            // When the two encodings are equal no converter buffers are created and every member
            // passes straight through to the inner stream.
            m_Converter = new ConvertEncoding(originalEncoding, targetEncoding);
        }

        #region Stream Members

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports reading.
        /// </summary>
        /// <value></value>
        /// <returns>true if the stream supports reading; otherwise, false.</returns>
        public override bool CanRead
        {
            get
            {
                return !m_Closed;
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports seeking.
        /// </summary>
        /// <value></value>
        /// <returns>true if the stream supports seeking; otherwise, false.</returns>
        public override bool CanSeek
        {
            get
            {
                // Converted content is buffered, so seeking works even when the inner stream
                // cannot seek.
                return !m_Closed && (m_Converter.IsEncodingRequired() || m_InnerStream.CanSeek);
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports writing.
        /// </summary>
        /// <value></value>
        /// <returns>true if the stream supports writing; otherwise, false.</returns>
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets the length in bytes of the stream.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// A long value representing the length of the stream in bytes.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">A class derived from Stream does not support seeking. </exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Length
        {
            get
            {
                this.CheckDisposed();

                if (!m_Converter.IsEncodingRequired())
                {
                    return m_InnerStream.Length;
                }

                // The first call reads and converts the entire inner stream into memory.
                return ConvertedLength;
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets or sets the position within the current stream.
        /// </summary>
        /// <value></value>
        /// <returns>The current position within the stream.</returns>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support seeking. </exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Position
        {
            get
            {
                this.CheckDisposed();

                if (!m_Converter.IsEncodingRequired())
                {
                    return m_InnerStream.Position;
                }

                return ConvertedPosition;
            }

            set
            {
                this.CheckDisposed();

                if (m_Converter.IsEncodingRequired())
                {
                    // Only the converted position moves; the inner stream keeps reading forward
                    // sequentially regardless.
                    ConvertedPosition = value;
                }
                else
                {
                    m_InnerStream.Position = value;
                }
            }
        }

        /// <summary>
        /// Gets a list of the converted content as blocks of bytes.
        /// </summary>
        private IList<List<byte>> ConvertedContent
        {
            get
            {
                return m_ConvertedContent ?? (m_ConvertedContent = new List<List<byte>>());
            }
        }
        
        /// <summary>
        /// Gets the length of the converted content.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long ConvertedLength
        {
            get
            {
                // Caching here means later growth of the inner stream is not reflected in Length.
                return m_ConvertedLength ?? (m_ConvertedLength = GetConvertedLength()).Value;
            }
        }

        /// <summary>
        /// Gets or sets the position in the converted content, this could be different to the inner stream when using character sets that do not have
        /// a 1:1 correlation to bytes.
        /// </summary>
        private long ConvertedPosition
        {
            get
            {
                return m_ConvertedPosition;
            }

            set
            {
                // A position past the converted length is allowed; reads there simply return 0
                // bytes.
                if (value != ConvertedPosition)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    m_ConvertedPosition = value;
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.IO.Stream"/> and optionally releases the managed resources.
        /// </summary>
        public override void Close()
        {
            base.Close();
            // Closing this stream also closes the inner stream it was given.
            m_InnerStream.Close();
            m_Closed = true;
        }

        /// <summary>
        /// When overridden in a derived class, clears all buffers for this stream and causes any buffered data to be written to the underlying device.
        /// </summary>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception>
        public override void Flush()
        {
        }

        /// <summary>
        /// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
        /// </summary>
        /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between offset and (offset + count - 1) replaced by the bytes read from the current source.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin storing the data read from the current stream.</param>
        /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
        /// <returns>
        /// The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available, or zero (0) if the end of the stream has been reached.
        /// </returns>
        /// <exception cref="T:System.ArgumentException">
        /// The sum of offset and count is larger than the buffer length.
        ///                 </exception>
        /// <exception cref="T:System.ArgumentNullException">
        /// buffer is null.
        ///                 </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// offset or count is negative.
        ///                 </exception>
        /// <exception cref="T:System.IO.IOException">
        /// An I/O error occurs.
        ///                 </exception>
        /// <exception cref="T:System.NotSupportedException">
        /// The stream does not support reading.
        ///                 </exception>
        /// <exception cref="T:System.ObjectDisposedException">
        /// Methods were called after the stream was closed.
        ///                 </exception>
        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckDisposed();

            if (!m_Converter.IsEncodingRequired())
            {
                return m_InnerStream.Read(buffer, offset, count);
            }

            return ReadEncodedContents(buffer, offset, count);
        }

        /// <summary>
        /// When overridden in a derived class, sets the position within the current stream.
        /// </summary>
        /// <param name="offset">A byte offset relative to the <paramref name="origin"/> parameter.</param>
        /// <param name="origin">A value of type <see cref="T:System.IO.SeekOrigin"/> indicating the reference point used to obtain the new position.</param>
        /// <returns>
        /// The new position within the current stream.
        /// </returns>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support seeking, such as if the stream is constructed from a pipe or console output. </exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override long Seek(long offset, SeekOrigin origin)
        {
            CheckDisposed();

            switch (origin)
            {
                case SeekOrigin.Begin:
                        // The setter rejects negative positions, so seeking before the start
                        // throws.
                        Position = offset;
                    break;
                case SeekOrigin.Current:
                        Position += offset;
                    break;
                case SeekOrigin.End:
                    // Offset is added to the end, so a negative offset moves back from the end,
                    // e.g. length 100 and offset -10 gives position 90.
                    Position = this.Length + offset;
                    break;
            }

            return Position;
        }

        /// <summary>
        /// When overridden in a derived class, sets the length of the current stream.
        /// </summary>
        /// <param name="value">The desired length of the current stream in bytes.</param>
        /// <exception cref="T:System.IO.IOException">An I/O error occurs. </exception>
        /// <exception cref="T:System.NotSupportedException">The stream does not support both writing and seeking, such as if the stream is constructed from a pipe or console output. </exception>
        /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed. </exception>
        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// When overridden in a derived class, writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the current stream.</param>
        /// <param name="count">The number of bytes to be written to the current stream.</param>
        /// <exception cref="T:System.ArgumentException">
        /// The sum of offset and count is greater than the buffer length.
        ///                 </exception>
        /// <exception cref="T:System.ArgumentNullException">
        /// buffer is null.
        ///                 </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// offset or count is negative.
        ///                 </exception>
        /// <exception cref="T:System.IO.IOException">
        /// An I/O error occurs.
        ///                 </exception>
        /// <exception cref="T:System.NotSupportedException">
        /// The stream does not support writing.
        ///                 </exception>
        /// <exception cref="T:System.ObjectDisposedException">
        /// Methods were called after the stream was closed.
        ///                 </exception>
        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        #endregion Stream Members

        #region Private Methods

        /// <summary>
        /// Appends the converted content.
        /// </summary>
        /// <param name="byteCount">The number of bytes in the encoded data.</param>
        private void AppendConvertedBytes(int byteCount)
        {
            // Nothing to copy; avoids adding an empty block.
            if (byteCount == 0)
            {
                return;
            }

            var startIndex = 0;
            // Continue filling the last block if it still has room, so every block but the last
            // stays full.
            var list = GetActiveList();
            while (byteCount > 0)
            {
                if (list == null)
                {
                    list = new List<byte>(blockSize);
                    ConvertedContent.Add(list);
                }

                var appendCount = this.AppendConvertedBytes(byteCount, startIndex, list);
                startIndex += appendCount;
                byteCount -= appendCount;
                // After the first pass the current block is full, so later passes start a new
                // block.
                list = null;
            }
        }
        
        /// <summary>
        /// Appends the converted content.
        /// </summary>
        /// <param name="byteCount">The number of bytes in the encoded data.</param>
        /// <param name="startIndex">The index to begin copying encoded data from.</param>
        /// <param name="list">The list to copy encoded data to.</param>
        /// <returns></returns>
        private int AppendConvertedBytes(int byteCount, int startIndex, List<byte> list)
        {
            // Copies at most the room left in the block; the caller loops over the remainder.
            var available = blockSize - list.Count;
            var count = Math.Min(available, byteCount);
            var bytes = new byte[count];
            // Source is the converter's shared output buffer, valid only until the next Convert
            // call, so it must be copied immediately.
            Array.Copy(m_Converter.EncodeTargetBytes, startIndex, bytes, 0, count);
            list.AddRange(bytes);
            return count;
        }

        /// <summary>
        /// Checks whether the stream has been disposed.
        /// </summary>
        private void CheckDisposed()
        {
            if (m_Closed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }

        /// <summary>
        /// Ensures that all of the content has been converted. 
        /// </summary>
        private void EnsureContentAvailable()
        {
            // Int32.MaxValue means read until the inner stream returns 0.
            this.EnsureContentAvailable(Int32.MaxValue);
        }

        /// <summary>
        /// Ensures that at least the requested amount of content has been converted. 
        /// </summary>
        private void EnsureContentAvailable(int requestedCount)
        {
            // Counts only bytes already converted beyond the current position.
            long available = GetCurrentRemainingCount();
            if (requestedCount <= available)
            {
                return;
            }

            // Reads in blocks of the same size that the converter's buffers were sized for.
            var originalContent = new byte[blockSize];
            while (available < requestedCount && !m_ReadComplete)
            {
                var read = m_InnerStream.Read(originalContent, 0, blockSize);
                if (read > 0)
                {
                    // A read may end mid-character; the decoder keeps those trailing bytes and may
                    // return fewer characters, so count can be 0 here.
                    var count = m_Converter.Convert(originalContent, read);
                    this.AppendConvertedBytes(count);
                    available += count;
                }
                else if (!m_ReadComplete)
                {
                    // End of input: a zero count flushes whatever the decoder and encoder still hold.
                    var count = m_Converter.Convert(originalContent, 0);
                    this.AppendConvertedBytes(count);
                    available += count;
                }

                // A zero-byte read marks end of input, after which the inner stream is never read
                // again.
                m_ReadComplete = read == 0;
            }
        }

        /// <summary>
        /// Gets the converted content.
        /// </summary>
        private List<byte> GetActiveList()
        {
            List<byte> list = null;
            if (ConvertedContent.Count > 0)
            {
                list = ConvertedContent[ConvertedContent.Count - 1];
                // A full block cannot take more bytes, so a new one must be started.
                if (list.Count == blockSize)
                {
                    list = null;
                }
            }
            return list;
        }

        /// <summary>
        /// Gets the length of the converted.
        /// </summary>
        private long GetConvertedLength()
        {
            this.EnsureContentAvailable();
            return GetConvertedLengthImpl();
        }

        /// <summary>
        /// Gets the length of the converted impl.
        /// </summary>
        private long GetConvertedLengthImpl()
        {
            // Relies on every block but the last being full, e.g. 3 blocks with 200 bytes in the
            // last gives 2*1024+200 = 2248.
            return ConvertedContent.Count == 0 ? 0 : ((ConvertedContent.Count - 1) * blockSize) + ConvertedContent[ConvertedContent.Count - 1].Count;
        }

        /// <summary>
        /// Gets the current remaining count.
        /// </summary>
        private long GetCurrentRemainingCount()
        {
            // Negative when the position was set beyond the converted content.
            return GetConvertedLengthImpl() - ConvertedPosition;
        }

        /// <summary>
        /// Reads the encoded contents.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="count">The count.</param>
        private int ReadEncodedContents(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // Converts enough input to cover the request where possible; fewer bytes come back
            // near the end of input.
            EnsureContentAvailable(count);
            // Block index and offset from the position, e.g. position 2500 gives block 2, offset
            // 452.
            var listIndex = (int)(this.Position / blockSize);
            var listPosition = (int)(this.Position % blockSize);
            var bytesRead = 0;
            while (listIndex < this.ConvertedContent.Count)
            {
                var list = this.ConvertedContent[listIndex];
                var listCopyCount = Math.Min(list.Count - listPosition, count);
                if (listCopyCount < 0)
                {
                    break;
                }

                list.CopyTo(listPosition, buffer, offset, listCopyCount);
                offset += listCopyCount;
                bytesRead += listCopyCount;
                listIndex++;
                count -= listCopyCount;
                listPosition = 0;

                // Stops once satisfied; otherwise runs to the last block and returns what was
                // there.
                if (count == 0)
                {
                    break;
                }
            }

            // Advances by the number of bytes actually copied, not the number requested.
            this.Position += bytesRead;
            return bytesRead;
        }

        #endregion Private Methods

        #region Nested Types

        /// <summary>
        /// Private implementation of an Encoding converter.
        /// </summary>
        private sealed class ConvertEncoding
        {
            private readonly char[] m_DecodeOriginalCharacters;
            private readonly Decoder m_DecodeOriginalStream;
            private readonly byte[] m_EncodeTargetBytes;
            private readonly Encoder m_EncodeTargetStream;

            /// <summary>
            /// Initializes a new instance of the <see cref="ConvertEncoding"/> class.
            /// </summary>
            /// <param name="originalEncoding">The encoding of the data to convert.</param>
            /// <param name="targetEncoding">The encoding to convert to.</param>
            public ConvertEncoding(Encoding originalEncoding, Encoding targetEncoding)
            {
                // Equal encodings leave the decoder null, which IsEncodingRequired reports as no
                // conversion.
                if (!originalEncoding.Equals(targetEncoding))
                {
                    m_DecodeOriginalStream = originalEncoding.GetDecoder();
                    // Sized for the largest character count one block of input can decode to, so
                    // GetChars never overflows it.
                    var maxCharCount = originalEncoding.GetMaxCharCount(blockSize);
                    m_DecodeOriginalCharacters = new char[maxCharCount];

                    m_EncodeTargetStream = targetEncoding.GetEncoder();
                    // Sized from the maximum character count so one full block of characters
                    // always fits after encoding.
                    var maxByteCount = targetEncoding.GetMaxByteCount(maxCharCount);
                    m_EncodeTargetBytes = new byte[maxByteCount];
                }
            }

            /// <summary>
            /// Gets the bytes in a encoded state.
            /// </summary>
            public byte[] EncodeTargetBytes
            {
                get
                {
                    return m_EncodeTargetBytes;
                }
            }

            /// <summary>
            /// Converts the specified original bytes to new bytes.
            /// </summary>
            /// <param name="originalBuffer">The original buffer.</param>
            /// <param name="originalCount">The original count.</param>
            public int Convert(byte[] originalBuffer, int originalCount)
            {
                var encoded = 0;
                var flush = originalCount == 0;
                var characterCount = m_DecodeOriginalStream.GetChars(originalBuffer, 0, originalCount, m_DecodeOriginalCharacters, 0, flush);
                if (characterCount > 0 || flush)
                {
                    // flush is false until the end of input so the encoder keeps state, such as
                    // pending surrogate halves, between blocks.
                    encoded = m_EncodeTargetStream.GetBytes(m_DecodeOriginalCharacters, 0, characterCount, m_EncodeTargetBytes, 0, flush);
                }

                return encoded;
            }

            /// <summary>
            /// Determines whether encoding is required.
            /// </summary>
            /// <returns>
            /// 	<c>true</c> if encoding is required; otherwise, <c>false</c>.
            /// </returns>
            public bool IsEncodingRequired()
            {
                return m_DecodeOriginalStream != null;
            }
        }

        #endregion Nested Types
    }
}
