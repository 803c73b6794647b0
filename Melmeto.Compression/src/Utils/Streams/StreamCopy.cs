using System;
using System.IO;
using Melmeto.Compression.Utils.Exceptions;

namespace Melmeto.Compression.Utils.Streams
{

    /// <summary>
    /// Copies streams to other streams with either a specified byte length, or until the end of the input stream.
    /// </summary>
    internal class StreamCopy
    {
        /// <summary>
        /// Size of the buffer used for copying.
        /// </summary>
        private const Int32 DEFAULT_COPY_BUFFER_SIZE = 8192;

        /// <summary>
        /// Copies the <paramref name="source"/> stream to the <paramref name="dest"/>.
        /// </summary>
        /// <param name="source">Read data from this stream.</param>
        /// <param name="dest">Write data copied into this stream.</param>
        /// <param name="size">The number of bytes to copy. If -1, this method will
        /// read until the end of the stream is reached.</param>
        /// <returns>The number of bytes copied.</returns>
        /// <exception cref="ArgumentNullException">The <paramref name="source"/> or <paramref name="dest"/>
        /// streams are <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="size"/> is either less than -1, or 0.</exception>
        /// <exception cref="EndOfStreamException">The source stream ended before <paramref name="size"/> bytes
        /// were read.</exception>
        internal static Int64 Copy(Stream source, Stream dest, Int64 size)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            else if (dest == null)
            {
                throw new ArgumentNullException("dest");
            }
            else if ((size < -1) || (size == 0))
            {
                // Zero is rejected; -1 is the only value meaning copy to end of stream.
                ThrowException.ThrowArgumentOutOfRangeException("size", size, "The size can be -1 for up to end-of-stream copy, or a value greater than 0.");
            }

            // Read stream until either end of stream reached, or data required read
            Byte[] buffer = new Byte[DEFAULT_COPY_BUFFER_SIZE];
            Int64 numBytesCopiedSoFar = 0;
            while ((size == -1) || (numBytesCopiedSoFar < size))
            {
                // Determine how many bytes to read
                Int32 numBytesToCopy = buffer.Length;
                // The last chunk of a bounded copy is cut to what remains, so no more than size
                // bytes are read from the source. The cast fits because the value is below the
                // 8192-byte buffer length.
                if ((size != -1) && (numBytesToCopy > size - numBytesCopiedSoFar))
                {
                    numBytesToCopy = (Int32) (size - numBytesCopiedSoFar);
                }

                // Fill the given buffer with some data and check length before propagation to the caller's
                // buffer and the destination stream
                Int32 numBytesCopiedThisTime = source.Read(buffer, 0, numBytesToCopy);

                // If we've read nothing then the end of the stream may have been reached
                if (numBytesCopiedThisTime == 0)
                {
                    // If indicating read until the end of the stream, then we have reached the end (and
                    // thus the number of bytes copied is now defined too)
                    if (size == -1)
                    {
                        // Setting size to the count copied ends the loop and makes the return
                        // value the total. An empty source returns 0.
                        size = numBytesCopiedSoFar;
                    }
                    else
                    {
                        // Bytes already copied stay written to dest.
                        throw new EndOfStreamException("Premature end of stream reached.");
                    }
                }
                else
                {
                    // Write out the read bytes to the caller's given stream
                    dest.Write(buffer, 0, numBytesCopiedThisTime);

                    // Increment byte copying count
                    numBytesCopiedSoFar += numBytesCopiedThisTime;
                }
            }

            // For a bounded copy this equals the requested size.
            return size;
        }

    }
}
