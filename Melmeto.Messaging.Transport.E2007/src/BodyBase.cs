/*
 * Supplies the shared base for message bodies: derived classes provide the format, charset name
 * and content streams, while the base turns the charset name into an Encoding and uses it to count
 * the body's characters. The encoding is worked out again on every request, so a change to
 * CharsetName shows up in the next read or count.
 */
using Microsoft.Exchange.Data.Globalization;
using System.Text;

namespace Melmeto.Messaging.Transport.E2007
{
    using System;
    using System.IO;

    /// <summary>
    /// Represents a base object providing a common interface for message body objects.
    /// </summary>
    public abstract class BodyBase: IBody
    {
        #region Methods

        /// <summary>
        /// Gets the length of the body text in chars, reading the text in chunks of 4086 chars.
        /// </summary>
        internal int GetTextLength()
        {
            // Counts decoded chars, not bytes, so the result can differ from the stream's byte
            // length; an empty stream returns 0.
            var length = 0;
            var charArray = new Char[4086];

            var encoding = GetEncoding();
            using (var stream = ContentReadStream.GetReadOnly())
            {
                // Disposing the reader also disposes the stream under it; the outer using only
                // matters if the reader constructor throws.
                using (var reader = new StreamReader(stream, encoding))
                {
                    int count;
                    while ((count = reader.Read(charArray, 0, charArray.Length)) > 0)
                    {
                        length += count;
                    }
                }
            }

            return length;
        }

        protected Encoding GetEncoding()
        {
            Encoding encoding;
            // An unrecognised charset name falls back to code page 1252 for RTF bodies and to
            // UTF-8 for every other format.
            if (!Charset.TryGetEncoding(this.CharsetName, out encoding))
                encoding = this.BodyFormat == BodyFormat.Rtf ? Encoding.GetEncoding(1252) : Encoding.UTF8;
            return encoding;
        }

        public Encoding Encoding
        {
            get
            {
                return GetEncoding();
            }
        }

        public abstract BodyFormat BodyFormat { get; }

        public abstract string CharsetName { get; set; }

        public abstract ContentStream ContentReadStream { get; }

        public abstract Stream GetContentWriteStream();

        public abstract Stream GetContentWriteStream(string charsetName);

        public abstract void ReleaseContentReadStream();

        #endregion

        /// <summary>
        /// These TNEF update hooks report false and do nothing here; derived bodies may override
        /// them.
        /// </summary>
        internal virtual bool UpdateTnefCharsetRequired => false;
        internal virtual bool UpdateTnefAttachmentPositionRequired => false;
        internal virtual bool UpdateTnefRequired => false;
        internal virtual void ResetTnefUpdateFlags() { }
    }
}
