using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace Melmeto.Common.Extensions
{
    public static class StreamExtensions
    {
        public static char ReadAnsiChar(this Stream stm)
        {
            return (char)stm.ReadOneByte();
        }

        public static byte[] ReadBytes(this Stream stm, int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", "Cannot have negative count");
            }

            var ret = new byte[count];
            int index = 0;
            while (count > 0)
            {
                int read = stm.Read(ret, index, count);
                if (read == 0) break;
                index += read;
                count -= read;
            }

            // Now we work out whether our result is the "right" size or
            // whether we need to trim it, e.g. because we hit the end
            // of the stream.
            if (index != ret.Length)
            {
                var trimmed = new byte[index];
                Buffer.BlockCopy(ret, 0, trimmed, 0, index);
                ret = trimmed;
            }

            return ret;
        }

        public static char ReadChar(this Stream stm)
        {
            byte[] data = stm.FillBuffer(2);
            return (char)BitConverter.ToUInt16(data, 0);
        }

        [CLSCompliant(false)]
        public static ushort ReadUInt16(this Stream stm)
        {
            byte[] data = stm.FillBuffer(2);
            return BitConverter.ToUInt16(data, 0);
        }

        public static Int16 ReadInt16(this Stream stm)
        {
            byte[] data = stm.FillBuffer(2);
            return BitConverter.ToInt16(data, 0);
        }

        [CLSCompliant(false)]
        public static uint ReadUInt32(this Stream stm)
        {
            byte[] data = stm.FillBuffer(4);
            return BitConverter.ToUInt32(data, 0);
        }

        public static int ReadInt32(this Stream stm)
        {
            byte[] data = stm.FillBuffer(4);
            return BitConverter.ToInt32(data, 0);
        }

        [CLSCompliant(false)]
        public static ulong ReadUInt64(this Stream stm)
        {
            byte[] data = stm.FillBuffer(8);
            return BitConverter.ToUInt64(data, 0);
        }

        public static long ReadInt64(this Stream stm)
        {
            byte[] data = stm.FillBuffer(8);
            return BitConverter.ToInt64(data, 0);
        }

        public static byte ReadOneByte(this Stream stm)
        {
            int n = stm.ReadByte();
            if (n == -1)
            {
                throw new EndOfStreamException();
            }
            return (byte)n;
        }

        public static void WriteInt32(this Stream stm, int value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            stm.Write(bytes, 0, bytes.Length);
        }

        private static byte[] FillBuffer(this Stream stm, int count)
        {
            var ret = stm.ReadBytes(count);
            if (ret.Length != count)
            {
                throw new EndOfStreamException();
            }
            return ret;
        }

        /// <summary>
        /// Copies the current <see cref="Stream"/> to the copyToStream.
        /// </summary>
        /// <param name="sourceStream">The copy from stream.</param>
        /// <param name="copyToStream">The stream to copy to.</param>
        /// <returns>
        /// 	<c>true</c> if bytes were copied; otherwise 
        /// 	<c>false</c>
        /// </returns>
        /// <exception cref="InvalidOperationException">Supplied stream cannot be read.</exception>
        /// <remarks>
        /// No stream positions are reset if the stream seeks.
        /// </remarks>
        public static bool CopyTo(this Stream sourceStream, Stream copyToStream)
        {
            bool result = false;
            if (sourceStream.CanRead == false)
            {
                throw new InvalidOperationException("Supplied stream canot be read from.");
            }

            var buffer = new byte[4096];
            long? fromPosition = null;
            if (sourceStream.CanSeek)
            {
                fromPosition = sourceStream.Position;
                sourceStream.Position = 0;
            }

            while (true)
            {
                var numberOfBytesRead = sourceStream.Read(buffer, 0, buffer.Length);

                if (numberOfBytesRead <= 0)
                {
                    break;
                }

                result = true;
                copyToStream.Write(buffer, 0, numberOfBytesRead);
            }

            if (fromPosition != null)
            {
                sourceStream.Position = fromPosition.Value;
            }

            if (copyToStream.CanSeek)
            {
                copyToStream.Position = 0;
            }
            copyToStream.Flush();
            return result;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Stream"/> instances are considered equal.
        /// </summary>
        /// <param name="original">The first <see cref="Stream"/> to compare.</param>
        /// <param name="compare">The second <see cref="Stream"/> to compare.</param>
        /// <returns>
        /// 	<c>true</c> if both <see cref="Stream"/> instances are equal; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Collections.Generic.EqualityComparer`1<System.Byte>.Equals(System.Byte,System.Byte)", Justification = "Copied form original AlwaysEncrypted code.")]
        public static bool StreamEquals(this Stream original, Stream compare)
        {
            if (ReferenceEquals(original, compare))
            {
                return true;
            }

            if (original == null)
            {
                return compare == null;
            }

            // Since we've already checked for reference equality (which also covers the null), then we know they aren't equal.
            if (compare == null)
            {
                return false;
            }

            // We can only tell if the lengths are different if we can seek.
            if (original.CanSeek && compare.CanSeek && original.Length != compare.Length)
            {
                return false;
            }

            // Ok, we're going to have to read.
            var comparer = EqualityComparer<byte>.Default;
            var bufferOriginal = new byte[4096];
            var bufferCompare = new byte[4096];
            int originalBytesRead = 0;
            int compareBytesRead = 0;
            do
            {
                bufferOriginal = original.ReadBytes(4096);
                originalBytesRead = bufferOriginal.Length;
                bufferCompare = compare.ReadBytes(4096);
                compareBytesRead = bufferCompare.Length;

                // They have different lengths, so they can't be equal.
                if (originalBytesRead != compareBytesRead)
                {
                    return false;
                }
                for (int i = 0; i < originalBytesRead; i++)
                {
                    // We've found a difference, no need to continue. Yay for short-circuiting.
                    if (!comparer.Equals(bufferOriginal[i], bufferCompare[i]))
                    {
                        return false;
                    }
                }
            } while (originalBytesRead > 0 && compareBytesRead > 0);
            return true;
        }

        /// <summary>
        /// Returns the Stream represented by the passed in Stream.
        /// </summary>
        /// <param name="stream">The Stream to access the array for.</param>
        /// <returns>The array of the Stream.</returns>
        /// <remarks>
        /// If the stream can seek, the array returned is from the 
        /// position of the stream when passed in.
        /// </remarks>
        public static byte[] ToArray(this Stream stream)
        {
            if (stream == null)
            {
                // Turns out we could use linq, but if extension methods are compiled into their own libraries,
                // funky things happen, because it would need to return System.Core. This helps alleviate that pain.
                throw new ArgumentNullException("stream");
            }

            byte[] result;
            if (stream.CanSeek)
            {
                var length = (int)(stream.Length - stream.Position);
                result = stream.ReadBytes(length);
            }
            else
            {
                using (var outputStream = new MemoryStream())
                {
                    CopyTo(stream, outputStream);
                    result = outputStream.ToArray();
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a stream into an <see cref="IEnumerable{T}"/>.
        /// </summary>
        /// <param name="data">The stream to create the enumerable from.</param>
        /// <returns>An enumerable based on the passed in stream.</returns>
        public static IEnumerable<byte> ToEnumerable(this Stream data)
        {
            if (data == null)
            {
                // Turns out we could use linq, but if extension methods are compiled into their own libraries,
                // funky things happen, because it would need to return System.Core. This helps alleviate that pain.
                throw new ArgumentNullException("data");
            }

            var result = data as IEnumerable<byte>;
            if (result == null)
            {
                if (data.CanRead == false)
                {
                    throw new InvalidOperationException("Supplied stream canot be read from.");
                }

                result = InternalToEnumerable(data);
            }
            return result;
        }

        public static Stream ToStream(this IEnumerable<byte> data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            return new MemoryStream(data.ToArray());
        }

        #region InternalToEnumerable
        /// <summary>
        /// Reads the stream as an <see cref="IEnumerable{T}"/> of bytes, restoring
        /// the position of a seekable stream afterwards.
        /// </summary>
        /// <param name="data">The stream to read.</param>
        /// <returns>The bytes of the stream.</returns>
        private static IEnumerable<byte> InternalToEnumerable(Stream data)
        {
            // We only want to manipulate position
            // checks here to exist, because otherwise
            // we really don't know what we are doing.
            long? oldPosition = null;
            if (data.CanSeek)
            {
                // If we get up to that max size, everything
                // else is going to go wrong, so I don't
                // care that we won't put this back
                // if we fail.
                // Yes, we could do a try/finally,
                // but that would be ugly everywhere
                // and we won't know what the position
                // was if we are using a stream doing
                // magic with e.g. syncing over the network.
                oldPosition = data.Position;
                data.Position = 0;
            }

            byte[] buffer = new byte[4096];
            int bytesRead = 0;
            do
            {
                bytesRead = data.Read(buffer, 0, 4096);
                for (int i = 0; i < bytesRead; i++)
                {
                    yield return buffer[i];
                }
            } while (bytesRead > 0);

            if (oldPosition != null)
            {
                data.Position = oldPosition.Value;
            }
        }
        #endregion
    }
}
