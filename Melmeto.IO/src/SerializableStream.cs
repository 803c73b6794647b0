/*
 * Wraps a stream of type T, passes every stream call on to it, and adds serialization support.
 * GetObjectData saves the full content from the start, together with the current position. The
 * deserialization constructor writes that content into a new T and moves back to the saved
 * position. The wrapper owns the wrapped stream and disposes it along with itself.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Melmeto.IO
{
    /// <summary>
    /// A stream of type T that can be serialized with what it holds: serializing saves its content
    /// and position, deserializing puts them into a new T.
    /// </summary>
    [Serializable]
    public class SerializableStream<T> : Stream, ISerializable
        where T : Stream, new()
    {
        private const string ContentName = "Content";
        private const string PositionName = "Position";

        private readonly T m_stream;

        public SerializableStream()
            : this(new T())
        {
        }

        public SerializableStream(T stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            m_stream = stream;
        }

        /// <summary>
        /// The new T must be writable and seekable. For 100 bytes saved at position 40, the write
        /// leaves the position at 100, and the last line moves it back to 40.
        /// </summary>
        protected SerializableStream(SerializationInfo info, StreamingContext context)
            : this(new T())
        {
            var content = (byte[])info.GetValue(ContentName, typeof(byte[]));
            m_stream.Write(content, 0, content.Length);
            m_stream.Position = info.GetInt64(PositionName);
        }

        public override bool CanRead
        {
            get { return m_stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return m_stream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return m_stream.CanWrite; }
        }

        public override long Length
        {
            get { return m_stream.Length; }
        }

        public override long Position
        {
            get { return m_stream.Position; }
            set { m_stream.Position = value; }
        }

        public override void Flush()
        {
            m_stream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return m_stream.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return m_stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            m_stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            m_stream.Write(buffer, offset, count);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The whole content is copied from position 0, so the wrapped stream must be seekable
            // and readable. The position is restored afterwards, so serializing does not move the
            // caller's place.
            var position = m_stream.Position;
            var content = new MemoryStream();
            m_stream.Position = 0;
            m_stream.CopyTo(content);
            m_stream.Position = position;
            info.AddValue(ContentName, content.ToArray());
            info.AddValue(PositionName, position);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The wrapped stream is disposed even when the caller passed it in, so the caller
                // must not use it after disposing the wrapper.
                m_stream.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
