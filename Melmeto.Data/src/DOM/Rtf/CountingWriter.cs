/*
 * Wraps a TextWriter in a new TWriter and passes each write straight to that TWriter's BaseWriter
 * while counting characters. Callers read NumWritten before and after a write to get a span.
 * Encoding reports whatever SetEncoding last assigned, starting from code page 1252.
 */
using System.IO;
using System.Text;
using Melmeto.Data.Converters;

namespace Melmeto.Data.DOM.Rtf
{
    internal class CountingWriter<TWriter> : TextWriter where TWriter : BaseTextWriter, new()
    {
        public CountingWriter(TextWriter writer)
        {
            m_writer = new TWriter();
            m_writer.BaseWriter = writer;
            UpdatePositionData = true;
        }

        public override Encoding Encoding
        {
            get { return m_curEncoding; }
        }

        public Encoding SetEncoding
        {
            set { m_curEncoding = value; }
        }

        public int NumWritten
        {
            get { return m_numWritten; }
            internal set { m_numWritten = value; }
        }

        public override void Write(string value)
        {
            // Counts UTF-16 code units, not bytes, so a surrogate pair adds 2.
            NumWritten += value.Length;
            m_writer.BaseWriter.Write(value);
        }

        public override void Write(char c)
        {
            NumWritten += 1;
            m_writer.BaseWriter.Write(c);
        }

        public override void Flush()
        {
            // Flush goes through the TWriter, while the writes above bypass it and go to its
            // BaseWriter.
            m_writer.Flush();
        }

        public bool UpdatePositionData { get; set;}

        private TWriter m_writer;
        private int m_numWritten;
        private Encoding m_curEncoding = Encoding.GetEncoding(1252);
    }
}
