/*
 * Wraps another encoding and passes all encoding, decoding and naming on to it. The only change is
 * GetPreamble, which returns no bytes, so a writer that emits the preamble before its text, such
 * as StreamWriter, writes no byte order mark.
 */
using System;
using System.Text;

namespace Melmeto.IO
{
    /// <summary>
    /// An encoding that encodes and decodes as the one it wraps but writes no byte order mark
    /// (its preamble is empty).
    /// </summary>
    [Serializable]
    public class NoBOMEncoding : Encoding
    {
        private readonly Encoding m_encoding;

        /// <summary>
        /// The code page is read from the wrapped encoding before the constructor body runs. A null
        /// encoding therefore fails here with a NullReferenceException rather than an
        /// ArgumentNullException.
        /// </summary>
        public NoBOMEncoding(Encoding encoding)
            : base(encoding.CodePage)
        {
            m_encoding = encoding;
        }

        public override string BodyName
        {
            get { return m_encoding.BodyName; }
        }

        public override string EncodingName
        {
            get { return m_encoding.EncodingName; }
        }

        public override string HeaderName
        {
            get { return m_encoding.HeaderName; }
        }

        public override string WebName
        {
            get { return m_encoding.WebName; }
        }

        public override byte[] GetPreamble()
        {
            // Each call returns a new empty array, which is what leaves the preamble out.
            return new byte[0];
        }

        public override int GetByteCount(char[] chars, int index, int count)
        {
            return m_encoding.GetByteCount(chars, index, count);
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            return m_encoding.GetBytes(chars, charIndex, charCount, bytes, byteIndex);
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            return m_encoding.GetCharCount(bytes, index, count);
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            return m_encoding.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
        }

        public override int GetMaxByteCount(int charCount)
        {
            return m_encoding.GetMaxByteCount(charCount);
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return m_encoding.GetMaxCharCount(byteCount);
        }

        public override Decoder GetDecoder()
        {
            // The decoder and encoder come from the wrapped encoding. State kept across calls,
            // such as a character split between buffers, is therefore handled as the wrapped
            // encoding handles it.
            return m_encoding.GetDecoder();
        }

        public override Encoder GetEncoder()
        {
            return m_encoding.GetEncoder();
        }
    }
}
