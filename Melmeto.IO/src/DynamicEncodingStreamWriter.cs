using System;
using System.IO;
using System.Text;

namespace Melmeto.IO
{
    /// <summary>
    /// Writes text to a stream in an encoding that can be changed part way (ApplyEncoding) and set
    /// back to the one it was made with (RevertEncoding), as a vCard does for a value with its own
    /// charset. Like a StreamWriter, disposing it closes the stream.
    /// </summary>
    public class DynamicEncodingStreamWriter : TextWriter
    {
        private readonly Stream m_stream;
        private readonly Encoding m_originalEncoding;
        private Encoding m_encoding;
        private Encoder m_encoder;

        /// <summary>
        /// Writes UTF-8 (without a byte order mark), as a StreamWriter does by default.
        /// </summary>
        public DynamicEncodingStreamWriter(Stream stream)
            : this(stream, new UTF8Encoding(false))
        {
        }

        public DynamicEncodingStreamWriter(Stream stream, Encoding encoding)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            m_stream = stream;
            m_originalEncoding = encoding;
            SetEncoding(encoding);
        }

        /// <summary>
        /// The encoding text is written in now.
        /// </summary>
        public override Encoding Encoding
        {
            get { return m_encoding; }
        }

        /// <summary>
        /// Writes what follows in the encoding.
        /// </summary>
        public void ApplyEncoding(Encoding encoding)
        {
            if (encoding == null)
            {
                throw new ArgumentNullException("encoding");
            }
            SetEncoding(encoding);
        }

        /// <summary>
        /// Writes what follows in the encoding the writer was made with.
        /// </summary>
        public void RevertEncoding()
        {
            SetEncoding(m_originalEncoding);
        }

        public override void Write(char value)
        {
            Write(new[] { value }, 0, 1);
        }

        public override void Write(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                var chars = value.ToCharArray();
                Write(chars, 0, chars.Length);
            }
        }

        public override void Write(char[] buffer, int index, int count)
        {
            Encode(buffer, index, count, false);
        }

        public override void Flush()
        {
            Encode(new char[0], 0, 0, true);
            m_stream.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Flush();
                m_stream.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Ends what the current encoder holds (a pending surrogate half, a shift state) before the
        /// encoding changes.
        /// </summary>
        private void SetEncoding(Encoding encoding)
        {
            if (m_encoder != null)
            {
                Encode(new char[0], 0, 0, true);
            }
            m_encoding = encoding;
            m_encoder = encoding.GetEncoder();
        }

        private void Encode(char[] chars, int index, int count, bool flush)
        {
            var bytes = new byte[m_encoder.GetByteCount(chars, index, count, flush)];
            var written = m_encoder.GetBytes(chars, index, count, bytes, 0, flush);
            if (written > 0)
            {
                m_stream.Write(bytes, 0, written);
            }
        }
    }
}
