using System;
using System.IO;
using System.Text;

using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Utils.Streams
{
    /// <summary>
    /// Melmeto.Compression.Utils.Streams.StreamSearcher represents a stream searcher that can be used

    /// to find occurances of a pattern in a stream. The pattern can be represents as any primitive data

    /// type, such as <see cref="System.Boolean"/>, <see cref="System.Int32"/>,

    /// <see cref="System.Double"/>, <c>string</c>, etc., or as an array of <see cref="System.Byte"/>.

    /// </summary>

    internal class StreamSearcher
    {
        /// <summary>

        /// The default buffer size in bytes.

        /// </summary>

        protected const int DefaultBufferSize = 1024 * 32;

        /// <summary>

        /// The stream.

        /// </summary>

        protected Stream m_stream;
        /// <summary>
        /// The buffer size starts at the default; the constructor then replaces it through the
        /// BufferSize setter.
        /// </summary>
        private int m_bufferSize = DefaultBufferSize;

        #region Construction
        /// <summary>

        /// Initializes a new instance of the <see cref="StreamSearcher"/> class.

        /// </summary>

        /// <param name="stream">The stream.</param>

        /// <exception cref="ArgumentNullException">

        ///		<paramref name="stream"/> cannot be null.

        /// </exception>

        public StreamSearcher(Stream stream) : this(stream, 0)
        {
        }

        /// <summary>

        /// Initializes a new instance of the <see cref="StreamSearcher"/> class with a buffer size.

        /// </summary>

        /// <param name="stream">The stream.</param>

        /// <param name="bufferSize">The size of the buffer.</param>

        /// <exception cref="ArgumentNullException">

        ///		<paramref name="stream"/> cannot be null.

        /// </exception>

        public StreamSearcher(Stream stream, int bufferSize)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            m_stream = stream;
            // This goes through the property so the seekability rule applies. m_stream must
            // already be assigned because the setter reads m_stream.CanSeek.
            BufferSize = bufferSize;
        }

        #endregion

        #region Properties
        /// <summary>

        /// Gets the size of the buffer used when searching.

        /// </summary>

        /// <remarks>

        /// <para>

        /// The buffer size must be greated than one byte, but cannot exceed the length of the stream.

        /// If the value is set to zero, the buffer size is set to a default length.

        /// </para>

        /// <para>

        /// If the stream's direct source cannot seek, the buffer size must be exactly one to exploit

        /// the ability to seek back in the stream.

        /// </para>

        /// </remarks>

        /// <exception cref="ArgumentOutOfRangeException">

        ///		The stream's direct source cannot seek, but the buffer size is set to a value greater than one.

        ///	</exception>

        public int BufferSize
        {
            get
            {
                return m_bufferSize;
            }
            set
            {
                // On a non-seekable stream only 0 and 1 are accepted, and both store 1. A seekable
                // stream given 0 gets the 32768-byte default instead.
                if (!m_stream.CanSeek)
                {
                    // If we can't seek, the buffer size must not be explicitly set to greater than one.
                    if (value != 0 && value != 1)
                    {
                        throw new ArgumentOutOfRangeException(
                            "The buffer size cannot be greater than one for a non-seekable stream."
                        );
                    }

                    m_bufferSize = 1;
                }
                else
                {
                    // Zero or a negative value falls back to DefaultBufferSize, which is 32 * 1024
                    // = 32768 bytes.
                    m_bufferSize = (value > 0) ? value : DefaultBufferSize;
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(bool value)
        {
            // BitConverter.GetBytes gives the bytes in machine byte order, so the pattern is the
            // value's in-memory layout. A bool is 1 byte, a char or short 2, an int or float 4,
            // and a long or double 8.
            return this.InternalFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(char value)
        {
            return this.InternalFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(double value)
        {
            return this.InternalFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(short value)
        {
            return this.InternalFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(int value)
        {
            return this.InternalFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(long value)
        {
            return this.InternalFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(float value)
        {
            return this.InternalFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(ushort value)
        {
            return this.InternalFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(uint value)
        {
            return this.InternalFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(ulong value)
        {
            return this.InternalFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool Find(byte[] value)
        {
            // Only the array overload can get null; the primitive overloads always build a
            // non-empty array.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // An empty array returns true without moving the stream.
            return this.InternalFind(value);
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(bool value)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(char value)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(double value)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(short value)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(int value)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(long value)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(float value)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(ushort value)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(uint value)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// With withinRange true, only the first 1024-byte block read from the end is searched.
        /// With false, the search goes on with the larger default buffer.
        /// </summary>
        public bool ReverseFind(uint value, bool withinRange)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value), withinRange);
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(ulong value)
        {
            return this.InternalReverseFind(BitConverter.GetBytes(value));
        }

        /// <summary>

        /// Find a value in the reverse order in the stream.

        /// </summary>

        /// <param name="value">The value to search for.</param>

        /// <returns>

        ///		True if the value was found in the stream, otherwise false.

        /// </returns>

        public bool ReverseFind(byte[] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return this.InternalReverseFind(value);
        }
        #endregion

        #region Protected Implementation
        /// <summary>
        /// This leaves m_stream null, so a derived class must assign it before calling any member
        /// that reads the stream.
        /// </summary>
        protected StreamSearcher() : base()
        {}

        /// <summary>

        /// Finds a given value in the stream.

        /// </summary>

        /// <param name="value">The value.</param>

        /// <returns>

        ///		True if found, otherwise false.

        /// </returns>
        protected virtual bool FindImpl(byte[] value)
        {
            // The search runs forward from the current position. On a match the stream is left
            // just after the last matched byte; with no match it is left at the end. valueIndex is
            // not reset between reads, so a pattern split across two reads still matches.
            int bytesRead = 0;
            byte[] buffer = new byte[this.BufferSize];
            int bufferIndex = 0;
            int valueIndex = 0;

            // Read buffer size until whole stream has been read.
            while ((bytesRead = m_stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                // Search through buffer.
                for (bufferIndex = 0; bufferIndex < bytesRead; )
                {
                    if (buffer[bufferIndex] == value[valueIndex])
                    {
                        valueIndex++;
                    }
                    else if (valueIndex > 0)
                    {
                        // On a mismatch after a partial match, the scan steps back so it restarts
                        // one byte after where the partial match began, or at the start of this
                        // read if the partial match began in an earlier read. For the pattern "aab" in
                        // "aaab", the mismatch at index 2 restarts the scan at index 1, and the
                        // match ends at index 3.
                        bufferIndex = Math.Max(bufferIndex - valueIndex, -1);
                        valueIndex = 0;
                    }

                    bufferIndex++;

                    // If the index of the value array equals the length of the value then we found the answers!
                    if (valueIndex >= value.Length)
                    {
                        // Now we need to go back in the buffer incase the value spawned two buffers.
                        if (bytesRead - bufferIndex != 0)
                        {
                            // This seeks back over the part of the buffer not yet scanned. For
                            // example, with 100 bytes read and the match ending at bufferIndex 40,
                            // it seeks -60, so the stream sits just after the match.
                            m_stream.Seek(-(bytesRead - bufferIndex), SeekOrigin.Current);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The search runs backwards from the current position, which is treated as the end: offset
        /// starts at m_stream.Length. The first pass always uses a 1024-byte buffer whatever
        /// BufferSize is. Later passes use DefaultBufferSize unless withinRange stops the search
        /// after the first pass.
        /// </summary>
        protected virtual bool ReverseFindImpl(byte[] value, bool withinRange)
        {
            int bytesRead = 0;
            long offset = m_stream.Length;
            byte[] buffer = new byte[1024];
            int bufferIndex = 0;
            int valueIndex = value.Length;
            bool doneTrying = false;

            // Keep reading until we reach the beginning of the stream.
            while (offset > 0)
            {
                // If we have gone back the buffer size, then get the whole buffer again.
                if (offset < buffer.Length)
                {
                    // When fewer bytes than one buffer remain before offset, the search reads from
                    // the start of the stream instead of stepping back a full buffer.
                    m_stream.Seek(0, SeekOrigin.Begin);
                }
                // Or just set the position back.
                else
                {
                    m_stream.Seek(-buffer.Length, SeekOrigin.Current);
                }

                // Read buffer size until whole stream has been read.
                if ((bytesRead = m_stream.Read(buffer, 0, (int) ((offset < buffer.Length) ? offset : buffer.Length))) > 0)
                {
                    // Search through buffer backwards.
                    for (bufferIndex = bytesRead; bufferIndex > 0; )
                    {
                        // Both indexes are decremented before use, so the scan compares the last
                        // pattern byte first and moves left.
                        byte b = buffer[--bufferIndex];
                        if (b == value[--valueIndex])
                        {
                            // If the index of the value array equals the length of the value then we found the answers!
                            if (valueIndex == 0)
                            {
                                // Seek the reading position of the stream back so it points to where
                                // the value starts. bytesRead is the amount of bytes read from the stream.
                                // bufferIndex is where the value starts in the buffer.
                                // value.Length is the search value length.
                                m_stream.Seek(
                                    - ((m_stream.Length - offset + bytesRead) - (bufferIndex) - value.Length),
                                    SeekOrigin.End
                                );

                                return true;
                            }
                        }
                        else
                        {
                            // Reset.
                            bufferIndex = Math.Min(bufferIndex + value.Length - valueIndex - 1, bytesRead);
                            valueIndex = value.Length;
                        }
                    }

                    // offset now marks the stream offset of the leftmost byte already scanned.
                    offset -= bytesRead;
                }

                // Seek the reading position back for reading back through the stream again later.
                if (offset > buffer.Length)
                {
                    // Together with the seek at the top of the loop, this rewinds past the bytes
                    // just read so the next read covers the block before them.
                    m_stream.Seek(- buffer.Length, SeekOrigin.Current);
                }

                // This runs only after the first pass. withinRange ends the search there;
                // otherwise the buffer grows once to DefaultBufferSize, and doneTrying prevents a
                // second growth.
                if (!doneTrying)
                {
                    if (withinRange)
                    {
                        return false;
                    }

                    // Second try.
                    buffer = new byte[StreamSearcher.DefaultBufferSize];
                    doneTrying = true;
                }
            }

            return false;
        }
        #endregion

        #region Implementation
        private bool InternalFind(byte[] value)
        {
            // An empty pattern counts as found at the current position, and the stream is not
            // touched.
            if (value.Length == 0)
            {
                return true;
            }

            return FindImpl(value);
        }

        private bool InternalReverseFind(byte[] value)
        {
            if (value.Length == 0)
            {
                return true;
            }

            return ReverseFindImpl(value, false);
        }

        private bool InternalReverseFind(byte[] value, bool withinRange)
        {
            if (value.Length == 0)
            {
                return true;
            }

            return ReverseFindImpl(value, withinRange);
        }
        #endregion
    }
}
