/*
 * Presents several streams end to end as one read-only, seekable stream. One logical position is
 * kept here, and Length is the sum of the parts' lengths. Read maps the position onto a part by
 * walking the list from the start, repositions that part, and reads on into the following parts
 * until the request is met. Disposing the compound stream disposes every part.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Melmeto.IO
{
    /// <summary>
    /// Reads a list of streams one after the other as one seekable stream. Each part is read from its
    /// start; Streams may be changed until reading begins.
    /// </summary>
    public class CompoundStream : Stream
    {
        private readonly List<Stream> m_streams = new List<Stream>();
        private long m_position;

        /// <summary>
        /// The parts, in reading order.
        /// </summary>
        public IList<Stream> Streams
        {
            // The live list is returned, so parts added or removed through it bypass the null
            // check in addStream.
            get { return m_streams; }
        }

        public void addStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            m_streams.Add(stream);
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// The sum is recomputed on every get, so every part must report a length; for example,
        /// parts of 3 and 5 bytes give 8.
        /// </summary>
        public override long Length
        {
            get
            {
                long length = 0;
                foreach (var stream in m_streams)
                {
                    length += stream.Length;
                }
                return length;
            }
        }

        public override long Position
        {
            get { return m_position; }
            // A position past the end is accepted, and Read then returns 0.
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                m_position = value;
            }
        }

        public override void Flush()
        {
        }

        /// <summary>
        /// Example: with parts of 3 and 5 bytes, position 2 and count 4, the first part is set to 2
        /// and gives 1 byte, then the second is set to 0 and gives 3. Read returns 4, and the
        /// position becomes 6.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            var total = 0;
            long partStart = 0;
            foreach (var stream in m_streams)
            {
                if (count == 0)
                {
                    break;
                }
                var partLength = stream.Length;
                var partEnd = partStart + partLength;
                if (m_position < partEnd)
                {
                    // This overwrites the part's own position, so each part must be seekable and
                    // should not be moved by other readers between calls.
                    stream.Position = m_position - partStart;
                    while (count > 0 && m_position < partEnd)
                    {
                        // The cast cannot overflow because the result is never more than count,
                        // which is an int.
                        var wanted = (int)Math.Min(count, partEnd - m_position);
                        var read = stream.Read(buffer, offset, wanted);
                        if (read <= 0)
                        {
                            break;
                        }
                        offset += read;
                        count -= read;
                        total += read;
                        m_position += read;
                    }
                }
                partStart = partEnd;
            }
            return total;
        }

        /// <summary>
        /// SeekOrigin.Begin takes the default branch. A negative result throws through the Position
        /// setter, which leaves the position unchanged.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Current:
                    Position = m_position + offset;
                    break;
                case SeekOrigin.End:
                    Position = Length + offset;
                    break;
                default:
                    Position = offset;
                    break;
            }
            return m_position;
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var stream in m_streams)
                {
                    stream.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
