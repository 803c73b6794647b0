/*
 * Wraps one stream so that threads can share it, with each override running under a single private
 * lock. Property reads, Read, Write, Seek, SetLength, Flush and Close each take the lock for one
 * call only. A Seek followed by a separate Read can therefore still interleave with another
 * thread's call. ReadAt and WriteAt hold the lock across both setting the position and the
 * transfer, so callers who need the two kept together use those instead.
 */
using System;
using System.IO;

namespace Melmeto.IO
{
    /// <summary>
    /// Serialises the calls on a stream shared between threads: each call (and each
    /// position-then-read or -write done through ReadAt/WriteAt) runs under one lock.
    /// </summary>
    [Serializable]
    public class ThreadSafeStream : Stream
    {
        /// <summary>
        /// Guards each access to m_Stream made through the overrides and the positioned helpers. It
        /// is private, so outside code cannot take or block this lock.
        /// </summary>
        private readonly object _syncObject = new object();
        private Stream m_Stream;

        /// <summary>
        /// A null stream is refused at once, so later members use m_Stream without a null check.
        /// </summary>
        public ThreadSafeStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            m_Stream = stream;
        }

        /// <summary>
        /// The wrapped stream.
        /// </summary>
        public Stream Stream
        {
            get { return m_Stream; }
        }

        public override bool CanRead
        {
            get { lock (_syncObject) return m_Stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { lock (_syncObject) return m_Stream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { lock (_syncObject) return m_Stream.CanWrite; }
        }

        public override long Length
        {
            get { lock (_syncObject) return m_Stream.Length; }
        }

        public override long Position
        {
            get { lock (_syncObject) return m_Stream.Position; }
            set { lock (_syncObject) m_Stream.Position = value; }
        }

        public override void Flush()
        {
            lock (_syncObject) m_Stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (_syncObject) return m_Stream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            lock (_syncObject) return m_Stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            lock (_syncObject) m_Stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (_syncObject) m_Stream.Write(buffer, offset, count);
        }

        /// <summary>
        /// Reads count bytes (fewer at the end) from the given position.
        /// </summary>
        public int ReadAt(long position, byte[] buffer, int offset, int count)
        {
            lock (_syncObject)
            {
                // The position is set inside the lock, so no other thread can move it between this
                // seek and the reads below.
                m_Stream.Position = position;
                var total = 0;
                // A single Read may return fewer bytes than asked, so the loop keeps reading until
                // count bytes arrive or Read returns zero at the end. For example, asking for 10
                // bytes with 4 left returns 4.
                while (total < count)
                {
                    var n = m_Stream.Read(buffer, offset + total, count - total);
                    if (n <= 0)
                    {
                        break;
                    }
                    total += n;
                }
                return total;
            }
        }

        /// <summary>
        /// Writes at the given position; a negative position appends. Returns where the bytes went.
        /// </summary>
        public long WriteAt(long position, byte[] buffer, int offset, int count)
        {
            lock (_syncObject)
            {
                // A negative position becomes the current length. For a 100-byte stream and
                // position -1, the bytes go at 100 and 100 is returned.
                var at = position < 0 ? m_Stream.Length : position;
                m_Stream.Position = at;
                m_Stream.Write(buffer, offset, count);
                return at;
            }
        }

        public override void Close()
        {
            // The wrapped stream is closed under the lock so that it cannot close in the middle of
            // another thread's call. base.Close then closes the wrapper itself.
            lock (_syncObject) m_Stream.Close();
            base.Close();
        }
    }
}
