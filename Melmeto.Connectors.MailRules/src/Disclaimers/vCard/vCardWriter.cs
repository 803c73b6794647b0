/*
 * Serializes a vCard as text onto a TextWriter through a small state machine, in which the caller
 * writes each property name, its parameters and its values in order. WriteHeader opens the card
 * with BEGIN and VERSION. WriteProperty, SetValueWriteMode, SetValueEncoding and WriteValue or
 * WriteBinaryValue then add lines, and WriteFooter appends REV and END and locks the writer.
 * Values can be written plain, as quoted-printable with soft line breaks within 76 characters, or
 * as base64 folded into 73-character lines. Byte counts that are not multiples of three carry over
 * between calls in a small remainder buffer. The value mode and charset apply to one property only
 * and are reset when the next property begins.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Melmeto.IO;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    /// <summary>
    /// Owns the wrapped TextWriter: Dispose disposes it, and all output goes through it in call
    /// order.
    /// </summary>
    public sealed class vCardWriter : IDisposable
    {
        #region State machine

        /// <summary>
        /// None comes before the header; Property follows a name or parameter with no value yet;
        /// Value follows ':' or a value; Complete follows the footer and blocks further writes;
        /// Disposed follows Dispose.
        /// </summary>
        private enum WriterState
        {
            None,
            Property,
            Value,
            Complete,
            Disposed
        }

        #endregion

        #region Constants

        /// <summary>
        /// Separates parameters after a property name and components within a value; it is escaped
        /// with a backslash in names and in Multiple-mode values.
        /// </summary>
        private const string standardSeparator = ";";
        private const string escapeCharacter = @"\";
        private const string propertyValueSeparator = ":";
        /// <summary>
        /// Prefix of each =XX hex escape and of the soft line break in quoted-printable output.
        /// </summary>
        private const char quotedDelimiter = '=';
        /// <summary>
        /// Upper bound for a quoted-printable line, including the trailing '=' of a soft break.
        /// </summary>
        private const int maxValueLength = 76;
        /// <summary>
        /// Base64 characters per folded line; each such line is preceded by a line break and one
        /// space.
        /// </summary>
        private const int maxBinaryValueLength = 73;
        /// <summary>
        /// Combined with ToUniversalTime, gives a compact UTC stamp: four-digit year, month, day, a
        /// literal T, hours, minutes, seconds and a literal Z.
        /// </summary>
        private const string formatDateTime = "yyyyMMddTHHmmssZ";
        /// <summary>
        /// Base64 maps each 3 input bytes to 4 characters, so only whole groups are encoded
        /// mid-value; the rest waits in m_BinaryRemainder.
        /// </summary>
        private const int base64GroupSize = 3;

        #endregion

        #region Fields
        private readonly TextWriter m_Writer;
        private WriterState m_WriterState;

        private vCardVersion m_Version;
        /// <summary>
        /// Flag set for the current property only; RevertValueSettings resets it to Normal when the
        /// next property starts.
        /// </summary>
        private vCardWriterValueWriteMode m_ValueWriteMode;
        /// <summary>
        /// Characters on the current output line of the value, used to decide where to fold; reset
        /// at each soft break, at each full base64 line and at each new property.
        /// </summary>
        private int m_CurrentValueLength;
        /// <summary>
        /// Charset the stream switches to once ':' is written; non-null only when the writer is a
        /// DynamicEncodingStreamWriter.
        /// </summary>
        private Encoding m_ValueEncoding;

        /// <summary>
        /// Count of bytes waiting in m_BinaryRemainder because they did not fill a base64 group; 0
        /// to 2 between calls.
        /// </summary>
        private int m_BinaryRemainderLength;
        private byte[] m_BinaryRemainder = new byte[base64GroupSize];

        #endregion
        
        /// <summary>
        /// Version is set through the property so the same validation applies; any TextWriter
        /// works, but per-value charsets need a DynamicEncodingStreamWriter.
        /// </summary>
        public vCardWriter(TextWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            m_Writer = writer;
            Version = vCardVersion.V21;
        }

        /// <summary>
        /// A null encoding leaves the default to DynamicEncodingStreamWriter; wrapping the stream
        /// in that type lets SetValueEncoding switch charsets per value.
        /// </summary>
        public vCardWriter(Stream stream, Encoding encoding)
            :this(encoding == null ? new DynamicEncodingStreamWriter(stream) : new DynamicEncodingStreamWriter(stream, encoding))
        {
        }

        #region Private methods

        /// <summary>
        /// Routes a text value: in base64 mode it becomes bytes and is handled as binary; otherwise
        /// it is written as the first value (after ':') or as a further component (after ';').
        /// </summary>
        private void InternalWriteValue(string value)
        {
            if (!WriteValueBase64)
            {
                // The first value closes the name and parameters with ':' and only then applies
                // the charset, so the name and separator stay in the writer's base encoding.
                if (m_WriterState == WriterState.Property)
                {
                    InternalWritePropertySeparator();
                    InternalSetValueEncoding();
                }
                else
                {
                    InternalWriteValueSeparator();
                }

                if (WriteValueQuotedPrintable)
                {
                    InternalWriteQuotedPrintable(value);
                }
                else
                {
                    InternalWriteValueImpl(value);
                }

                // From here on, further WriteValue calls add ';'-separated components, and the
                // next property starts a new line.
                m_WriterState = WriterState.Value;
            }
            else
            {
                // Empty text adds nothing in base64 mode and leaves the state unchanged, so a
                // property still in Property state gets no ':' from this call.
                if (!string.IsNullOrEmpty(value))
                {
                    // Bytes come from the per-value charset when one is set, otherwise from the
                    // writer's encoding.
                    byte[] temp = (m_ValueEncoding ?? m_Writer.Encoding).GetBytes(value);
                    InternalWriteBinaryValue(temp, 0, temp.Length);
                }
            }
        }

        /// <summary>
        /// Opens the value with ':' on the first write and records the state; grouping and folding
        /// are done in InternalWriteBinaryValueImpl.
        /// </summary>
        private void InternalWriteBinaryValue(byte[] buffer, int offset, int count)
        {
            if (m_WriterState == WriterState.Property)
            {
                InternalWritePropertySeparator();
                InternalSetValueEncoding();
            }
            
            InternalWriteBinaryValueImpl(buffer, offset, count);

            m_WriterState = WriterState.Value;
        }

        /// <summary>
        /// Order matters: first a pending partial group is filled from the front of the buffer,
        /// then the tail that is not a multiple of three is held back, so the middle encodes
        /// without '=' padding. Example: with 2 bytes pending and 8 new, 1 byte completes the group
        /// (4 chars), 6 bytes encode to 8 chars and the last byte is kept.
        /// </summary>
        private void InternalWriteBinaryValueImpl(byte[] buffer, int offset, int count)
        {
            InternalCompletePreviousBinaryValue(buffer, ref offset, ref count);
            InternalNormalizeBase64BinaryValue(buffer, offset, ref count);

            string base64Encoded = Convert.ToBase64String(buffer, offset, count);

            // The first chunk only fills what is left of the current line; later chunks are full
            // 73-character lines or the shorter tail.
            int maxLength = Math.Min(maxBinaryValueLength - m_CurrentValueLength, base64Encoded.Length);
            int start = 0;
            while (start < base64Encoded.Length)
            {
                // Example: 132 characters on a fresh line are written as 73 and then 59, each
                // after a line break and a space.
                InternalWriteBase64Value(base64Encoded.Substring(start, maxLength));

                start += maxLength;
                maxLength = Math.Min(maxBinaryValueLength, base64Encoded.Length - start);
            }
        }

        /// <summary>
        /// Flushes the pending 1 or 2 bytes with base64 padding when a value ends; with count 0 no
        /// new bytes are taken, so 1 pending byte becomes two characters plus '=='.
        /// </summary>
        private void InternalCompletePreviousBinaryValue()
        {
            int offset = 0, count = 0;
            InternalCompletePreviousBinaryValue(null, ref offset, ref count);
        }

        private void InternalCompletePreviousBinaryValue(byte[] buffer, ref int offset, ref int count)
        {
            // With no bytes pending, offset and count pass through unchanged.
            if (m_BinaryRemainderLength > 0)
            {
                int availableSpace = base64GroupSize - m_BinaryRemainderLength;
                int requiredBytes = Math.Min(availableSpace, count);

                if (buffer != null)
                {
                    Array.Copy(buffer, offset, m_BinaryRemainder, m_BinaryRemainderLength, requiredBytes);

                    // Still short of a full group: the whole input is absorbed into the remainder,
                    // leaving count at 0.
                    if (m_BinaryRemainderLength + requiredBytes < base64GroupSize)
                    {
                        m_BinaryRemainderLength += requiredBytes;
                        offset += requiredBytes;
                        count -= requiredBytes;
                        return;
                    }
                }

                // A full group gives 4 characters and a flushed partial group gives 4 with
                // padding; the string may straddle the end of the line, hence the split.
                string base64Encoded = Convert.ToBase64String(m_BinaryRemainder, 0, m_BinaryRemainderLength + requiredBytes);
                int split = Math.Min(maxBinaryValueLength - m_CurrentValueLength, base64Encoded.Length);
                InternalWriteBase64Value(base64Encoded.Substring(0, split));
                if (split < base64Encoded.Length)
                {
                    InternalWriteBase64Value(base64Encoded.Substring(split));
                }

                // Cleared before InternalNormalizeBase64BinaryValue runs, since that method
                // overwrites the remainder from index 0.
                m_BinaryRemainderLength = 0;

                offset += requiredBytes;
                count -= requiredBytes;
            }
        }

        /// <summary>
        /// Moves the trailing count % 3 bytes into the remainder and shortens count; for example,
        /// 10 bytes leave 9 to encode and 1 pending.
        /// </summary>
        private void InternalNormalizeBase64BinaryValue(byte[] buffer, int offset, ref int count)
        {
            int requiredLength = count % base64GroupSize;

            if (requiredLength > 0)
            {
                Array.Copy(buffer, offset + count - requiredLength, m_BinaryRemainder, 0, requiredLength);

                m_BinaryRemainderLength = requiredLength;
                count -= requiredLength;
            }
        }

        /// <summary>
        /// A zero line length means a new folded line, so the break is written before the text,
        /// including before the first chunk right after ':'.
        /// </summary>
        private void InternalWriteBase64Value(string base64Value)
        {  
            if (m_CurrentValueLength == 0)
            {
                InternalWriteBinaryValueBreak();
            }

            m_Writer.Write(base64Value);
            m_CurrentValueLength += base64Value.Length;

            // Exact equality suffices because callers never pass more than the space left on the
            // line.
            if (m_CurrentValueLength == maxBinaryValueLength)
            {
                m_CurrentValueLength = 0;
            }
        }

        /// <summary>
        /// A line break followed by one space continues the value on the next line.
        /// </summary>
        private void InternalWriteBinaryValueBreak()
        {
            m_Writer.WriteLine();
            m_Writer.Write(' ');
        }

        /// <summary>
        /// Only reached with a non-null m_ValueEncoding, which SetValueEncoding stores only for a
        /// DynamicEncodingStreamWriter, so the cast holds.
        /// </summary>
        private void InternalSetValueEncoding()
        {
            if (m_ValueEncoding != null)
            {
                DynamicEncodingStreamWriter writer = (DynamicEncodingStreamWriter) m_Writer;
                writer.ApplyEncoding(m_ValueEncoding);
            }
        }

        private void InternalWritePropertySeparator()
        {
            m_Writer.Write(propertyValueSeparator);
        }

        /// <summary>
        /// Separators between components are never escaped, unlike the component text in Multiple
        /// mode.
        /// </summary>
        private void InternalWriteValueSeparator()
        {
            if (WriteValueQuotedPrintable)
            {
                InternalWriteQuotedPrintable(standardSeparator, false);
            }
            else
            {
                InternalWriteValueImpl(standardSeparator, false);
            }
        }

        /// <summary>
        /// Escaping is applied only when the mode carries the Multiple flag, so that a literal ';'
        /// inside one component is not read as a separator.
        /// </summary>
        private void InternalWriteValueImpl(string value)
        {
            bool escapeValue = ((m_ValueWriteMode & vCardWriterValueWriteMode.Multiple) != vCardWriterValueWriteMode.Normal);
            InternalWriteValueImpl(value, escapeValue);
        }

        /// <summary>
        /// Plain values are written without folding, whatever their length.
        /// </summary>
        private void InternalWriteValueImpl(string value, bool escapeValue)
        {
            string vCardValue = value;

            if (escapeValue)
            {
                vCardValue = Escape(vCardValue);
            }

            m_Writer.Write(vCardValue);
            m_CurrentValueLength += vCardValue.Length;
        }

        private void InternalWriteQuotedPrintable(string value)
        {
            bool escapeValue = ((m_ValueWriteMode & vCardWriterValueWriteMode.Multiple) != vCardWriterValueWriteMode.Normal);
            InternalWriteQuotedPrintable(value, escapeValue);
        }

        /// <remarks>
        /// Lots of special cases here
        /// All vCard parsers support =OD=0A decoding of linear white space
        /// A few supported decoding a value spanning several lines without using =OD=0A
        /// 
        /// We handle soft breaks by checking to see whether we have less than three characters (the most we can write in one go)
        /// left in the current line
        /// </remarks>
        private void InternalWriteQuotedPrintable(string value, bool escapeValue)
        {
            if (escapeValue)
            {
                value = Escape(value);
            }

            // Non-printable characters are converted to bytes with the writer's encoding, one char
            // at a time.
            Encoding valueEncoding = m_Writer.Encoding;
            // The first buffer only gets the room left on the current line, and its capacity caps
            // it; later buffers from WriteBufferContents get the full 76.
            int lineSpace = maxValueLength - m_CurrentValueLength;
            char? lastChar = null;
            StringBuilder quotedBuffer = new StringBuilder(lineSpace, lineSpace);
            char[] buffer = new char[1];
            int maxBytes = valueEncoding.GetMaxByteCount(1);
            byte[] byteBuffer = new byte[maxBytes];

            for (int charIndex = 0; charIndex < value.Length; charIndex++)
            {
                bool writeQuoted = true;
                char currentChar = value[charIndex];
                int byteLength = 0;

                // Characters 33 to 126, other than '=', are written as they are.
                if (IsPrintable(currentChar))
                {
                    writeQuoted = false;
                }
                else if (IsSpecialQuotedPrintableChar(currentChar) && !IsAtEndOfLine(value, charIndex))
                {
                    // Space and tab stay literal unless CR LF follows; in that case they are
                    // encoded, so the whitespace before the line end is not lost.
                    writeQuoted = false;
                }
                else
                {
                    // Everything else, including CR, LF and '=', is encoded as one =XX per byte; a
                    // multi-byte character gives several triplets.
                    buffer[0] = currentChar;
                    byteLength = valueEncoding.GetBytes(buffer, 0, 1, byteBuffer, 0);
                }

                // Breaks before the character when the line lacks room: 3 slots for a triplet or 1
                // for a literal, keeping space for the soft break's '='. Example: on a fresh
                // 76-capacity line, a literal forces a break once 75 are used.
                if (IsSoftBreakRequired(writeQuoted, quotedBuffer))
                {
                    quotedBuffer = WriteBufferContents(quotedBuffer);
                }

                if (writeQuoted)
                {
                    for (int current = 0; current < byteLength; current++)
                    {
                        quotedBuffer.AppendFormat("{0}{1:X2}", quotedDelimiter, byteBuffer[current]);
                        m_CurrentValueLength += 3;

                        // Checked after each triplet as well, since one character can add several
                        // triplets and overrun the line.
                        if (IsSoftBreakRequired(true, quotedBuffer))
                        {
                            quotedBuffer = WriteBufferContents(quotedBuffer); 
                        }
                    }
                }
                else
                {
                    quotedBuffer.Append(currentChar);
                    m_CurrentValueLength++;
                }

                // After an encoded CR LF pair (=0D=0A), the line ends with a soft break, so output
                // lines follow the text's own lines.
                if (IsAtEndOfLine(lastChar, currentChar))
                {
                    quotedBuffer = WriteBufferContents(quotedBuffer);
                }

                lastChar = currentChar;
            }

            // The tail is written without a soft break, so the next component continues on this
            // line; m_CurrentValueLength already holds its length.
            if (quotedBuffer.Length > 0)
            {
                m_Writer.Write(quotedBuffer.ToString());
            }
        }

        /// <summary>
        /// Writes the pending text, ends the line with '=' and a line break, and starts a new
        /// buffer capped at 76 characters.
        /// </summary>
        private StringBuilder WriteBufferContents(StringBuilder buffer)
        {
            m_Writer.Write(buffer.ToString());
            InternalWriteSoftBreak();
            m_CurrentValueLength = 0;

            return new StringBuilder(maxValueLength, maxValueLength);
        }

        private static bool IsAtEndOfLine(char? lastChar, char currentChar)
        {
            return (lastChar == '\r' && currentChar == '\n');
        }

        /// <summary>
        /// True when the room left in the capped buffer is at most 3 for a triplet or 1 for a
        /// literal character.
        /// </summary>
        private static bool IsSoftBreakRequired(bool writeQuoted, StringBuilder buffer)
        {
            int softBreakOffset = (writeQuoted ? 3 : 1);
            return (buffer.MaxCapacity - buffer.Length <= softBreakOffset);
        }

        /// <summary>
        /// Looks two characters ahead, so a space or tab in either of the last two positions of the
        /// value never counts as at end of line.
        /// </summary>
        private static bool IsAtEndOfLine(string value, int charIndex)
        {
            return charIndex + 2 < value.Length && (value[charIndex + 1] == '\r' && value[charIndex + 2] == '\n');
        }

        private static bool IsSpecialQuotedPrintableChar(char currentChar)
        {
            return (currentChar == ' ' || currentChar == '\t');
        }

        private void InternalWriteSoftBreak()
        {
            m_Writer.WriteLine(quotedDelimiter);
        }

        /// <summary>
        /// '=' is excluded because it introduces escapes; space (32) and control characters fall
        /// below the range.
        /// </summary>
        private bool IsPrintable(char currentChar)
        {
            return currentChar != '=' && currentChar >= 33 && currentChar <= 126;
        }

        /// <summary>
        /// Serves both new properties and parameters: from Value it ends the line first, from
        /// Property it adds ';' so the text becomes a parameter, and from None it writes straight
        /// away.
        /// </summary>
        private void InternalWriteProperty(string property)
        {
            if (m_WriterState != WriterState.None)
            {
                if (m_WriterState == WriterState.Value)
                {
                    // A base64 value ends by flushing any pending bytes with padding and then a
                    // break, which with the WriteLine below leaves a line holding one space before
                    // the next property.
                    if (WriteValueBase64)
                    {
                        InternalCompletePreviousBinaryValue();
                        InternalWriteBinaryValueBreak();
                    }
                    
                    m_Writer.WriteLine();
                    // Mode, charset and line count apply only to the value just finished.
                    RevertValueSettings();
                }
                else
                {
                    m_Writer.Write(standardSeparator);
                }
            }
            
            // Names and parameters are escaped, although WriteProperty already refuses ';'.
            m_Writer.Write(Escape(property));
            m_WriterState = WriterState.Property;
        }

        /// <summary>
        /// The stream switches back after the value's line end, so the next name goes out in the
        /// writer's base encoding.
        /// </summary>
        private void RevertValueSettings()
        {
            m_CurrentValueLength = 0;
            
            DynamicEncodingStreamWriter streamWriter = m_Writer as DynamicEncodingStreamWriter;
            if (streamWriter != null)
            {
                streamWriter.RevertEncoding();   
            }

            m_ValueEncoding = null;
            m_ValueWriteMode = vCardWriterValueWriteMode.Normal;
        }

        /// <summary>
        /// Both require WriteHeader first and refuse everything after WriteFooter.
        /// </summary>
        private bool CanWriteProperty()
        {
            return m_WriterState == WriterState.Property ||
                   m_WriterState == WriterState.Value;
        }

        private bool CanWriteValue()
        {
            return m_WriterState == WriterState.Property ||
                   m_WriterState == WriterState.Value;
        }

        /// <summary>
        /// Binary writes also need the property in Base64 mode, which SetValueWriteMode sets.
        /// </summary>
        private bool CanWriteBinaryValue()
        {
            return CanWriteValue() && WriteValueBase64;
        }

        /// <summary>
        /// Backslashes are doubled before ';' is escaped, so the added backslashes are not doubled
        /// again: a;b\c becomes a\;b\\c. Null is written as empty text.
        /// </summary>
        private static string Escape(string value)
        {
            if (value == null)
                value = string.Empty;

            value = value.Replace(@"\", @"\\");
            return value.Replace(standardSeparator, @"\" + standardSeparator);
        }

        private string GetvCardString(DateTime dateTime)
        {
            return dateTime.ToUniversalTime().ToString(formatDateTime, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only version 2.1 has a textual form; any other value throws.
        /// </summary>
        private string GetvCardString(vCardVersion version)
        {
            string vString;

            switch (version)
            {
                case vCardVersion.V21:
                    vString = "2.1";
                    break;
                default:
                    throw new ArgumentException(string.Format("Unexpected version", version), "version");
            }

            return vString;
        }

        private void CheckDisposed()
        {
            if (m_WriterState == WriterState.Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// The mode can be set once per property, before its first value; RevertValueSettings
        /// clears it for the next property.
        /// </summary>
        private bool CanChangeValueWriteMode()
        {
            return m_WriterState == WriterState.Property && m_ValueWriteMode == vCardWriterValueWriteMode.Normal;
        }

        /// <summary>
        /// The charset is also set once per property and before any value; an ASCII request leaves
        /// m_ValueEncoding null, so another call may follow it.
        /// </summary>
        private bool CanChangeValueEncoding()
        {
            return m_WriterState == WriterState.Property && m_ValueEncoding == null;
        }

        private bool WriterSupportsMuitipleEncodings
        {
            get
            {
                return (m_Writer is DynamicEncodingStreamWriter);
            }
        }

        private bool WriteValueQuotedPrintable
        {
            get
            {
                return (m_ValueWriteMode & vCardWriterValueWriteMode.QuotedPrintable) != vCardWriterValueWriteMode.Normal;
            }
        }

        private bool WriteValueBase64
        {
            get
            {
                return (m_ValueWriteMode & vCardWriterValueWriteMode.Base64) != vCardWriterValueWriteMode.Normal;
            }
        }

        #endregion

        #region Public methods

         /// <summary>
         /// Allowed only as the first call on a fresh writer; it leaves the state at Value, which
         /// WriteProperty and WriteFooter need.
         /// </summary>
         public void WriteHeader()
        {
            CheckDisposed();

            if (m_WriterState != WriterState.None)
            {
                throw new InvalidOperationException(
                    "WriteHeader must be the first method called and can only be called once");
            }

            InternalWriteProperty("BEGIN");
            InternalWriteValue("VCARD");

            InternalWriteProperty("VERSION");
            InternalWriteValue(GetvCardString(m_Version));
        }

        /// <summary>
        /// Requires a finished value, so a property left without one, or a call before WriteHeader,
        /// fails. REV gets the current UTC time, no line end follows END:VCARD, and Complete blocks
        /// later writes.
        /// </summary>
        public void WriteFooter()
        {
            CheckDisposed();

            if (m_WriterState != WriterState.Value)
            {
                throw new InvalidOperationException("Writefooter must be the last method called and can only be called once");
            }

            InternalWriteProperty("REV");
            InternalWriteValue(GetvCardString(DateTime.UtcNow));

            InternalWriteProperty("END");
            InternalWriteValue("VCARD");

            m_WriterState = WriterState.Complete;
        }

        /// <summary>
        /// In Property state, the text becomes a parameter of the current property, so TEL then
        /// WORK gives TEL;WORK; from Value it starts a new line.
        /// </summary>
        public void WriteProperty(string value)
        {
            CheckDisposed();

            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            if (!CanWriteProperty())
            {
                throw new InvalidOperationException(string.Format(
                    "Unable to write property {0} in state {1}", 
                    value, m_WriterState));
            }

            // ';' would split the name into parameters, so it is refused here.
            if (value.Contains(standardSeparator))
            {
                throw new ArgumentException(
                    string.Format("Property '{0}' is not allowed)", value),
                                  "value");
            }

            InternalWriteProperty(value);
        }

        /// <summary>
        /// The first call closes the name with ':', and later calls add ';'-separated components to
        /// the same value.
        /// </summary>
        public void WriteValue(string value)
        {
            CheckDisposed();

            if (!CanWriteValue())
            {
                throw new InvalidOperationException(string.Format(
                    "Unable to write value {0} in state {1}",
                    value, m_WriterState));
            }

            InternalWriteValue(value);
        }

        /// <summary>
        /// Accepts an empty array; as a property's first value, it writes only ':'.
        /// </summary>
        public void WriteBinaryValue(byte[] buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            CheckDisposed();

            if (!CanWriteBinaryValue())
            {
                throw new InvalidOperationException(
                    string.Format("Unable to write binary value in state {0}", m_WriterState));
            }

            InternalWriteBinaryValue(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Takes the rest of the buffer from offset; a null buffer reaches the three-argument
        /// overload, which throws ArgumentNullException.
        /// </summary>
        public void WriteBinaryValue(byte[] buffer, int offset)
        {
            WriteBinaryValue(buffer, offset, buffer == null ? 0 : buffer.Length - offset);
        }

        /// <summary>
        /// The checks need offset inside the buffer, so an empty array always fails here, unlike in
        /// the one-argument overload.
        /// </summary>
        public void WriteBinaryValue(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            if (offset < 0 || offset >= buffer.Length)
            {
                throw new ArgumentOutOfRangeException(
                    "offset", offset,
                    "Offset is outside the range of the supplied buffer");
            }

            if (buffer.Length - offset < count)
            {
                throw new ArgumentOutOfRangeException(
                    "The specified region is outside the supplied buffer");
            }

            CheckDisposed();

            if (!CanWriteBinaryValue())
            {
                throw new InvalidOperationException(
                    string.Format("Unable to write binary value in state {0}", m_WriterState));
            }

            InternalWriteBinaryValue(buffer, offset, count);
        }

        public void Flush()
        {
            CheckDisposed();

            m_Writer.Flush();
        }

        /// <summary>
        /// The value must lie within the combined flags and may not ask for quoted-printable and
        /// base64 together; the ENCODING parameter follows the checks.
        /// </summary>
        public void SetValueWriteMode(vCardWriterValueWriteMode valueWriteMode)
        {
            if (valueWriteMode < vCardWriterValueWriteMode.Normal ||
                valueWriteMode > (vCardWriterValueWriteMode.QuotedPrintable | vCardWriterValueWriteMode.Base64 | vCardWriterValueWriteMode.Multiple))
            {
                throw new ArgumentOutOfRangeException("valueWriteMode");
            }

            vCardWriterValueWriteMode encoding =
                vCardWriterValueWriteMode.QuotedPrintable |
                vCardWriterValueWriteMode.Base64;

            // Example: QuotedPrintable|Multiple passes, while QuotedPrintable|Base64 throws.
            if ((valueWriteMode & encoding) == encoding)
            {
                throw new ArgumentException(
                    string.Format("The combination of flags is illegal: {0}", valueWriteMode),
                    "valueWriteMode");
            }

            if (!CanChangeValueWriteMode())
            {
                throw new InvalidOperationException(string.Format(
                    "Unable to set value write mode to {0}",
                    valueWriteMode));
            }

            m_ValueWriteMode = valueWriteMode;

            // The parameter goes through InternalWriteProperty, so this must run while the
            // property has no value yet; after a value, CanChangeValueWriteMode refuses the call,
            // as InternalWriteProperty would start a new line and reset the mode just set.
            if (WriteValueQuotedPrintable)
            {
                InternalWriteProperty("ENCODING=QUOTED-PRINTABLE");
            }
            else if (WriteValueBase64)
            {
                InternalWriteProperty("ENCODING=BASE64");
            }
        }

        /// <summary>
        /// Must be called after the name and before the first value; the CHARSET parameter is
        /// appended to the current property.
        /// </summary>
        public void SetValueEncoding(Encoding valueEncoding)
        {
            if (valueEncoding == null)
            {
                throw new ArgumentNullException("valueEncoding");
            }

            if (!CanChangeValueEncoding())
            {
                throw new InvalidOperationException(string.Format(
                    "Unable to set value encoding to {0}",
                    valueEncoding.EncodingName));
            }

            // ASCII writes no parameter and changes nothing.
            if (!Equals(valueEncoding, Encoding.ASCII))
            {
                string webName;

                if (WriterSupportsMuitipleEncodings)
                {
                    webName = valueEncoding.WebName;
                    m_ValueEncoding = valueEncoding;
                }
                else
                {
                    // A plain TextWriter cannot switch encodings, so the parameter names the
                    // writer's own encoding and values keep it.
                    webName = m_Writer.Encoding.WebName;
                    m_ValueEncoding = null;
                }

                InternalWriteProperty(string.Format("CHARSET={0}", webName));
            }
        }

        /// <summary>
        /// Mirrors the quoted-printable rule: true once any character is outside 33–126, so a
        /// space, tab or line end gives true while '=' does not; null and empty give false.
        /// </summary>
        public bool IsQuotedPrintableRequired(string value)
        {
            if (string.IsNullOrEmpty(value)) return false;

            foreach (char currentChar in value)
            {
                if (IsPrintable(currentChar) || currentChar == quotedDelimiter)
                {
                    continue;
                }

                return true;
            }

            return false;
        }

        #endregion

        #region Properties

        public Encoding Encoding
        {
            get { return m_Writer.Encoding; }
        }

        /// <summary>
        /// Can change only before WriteHeader; setting the current value again is accepted at any
        /// time.
        /// </summary>
        public vCardVersion Version
        {
            get { return m_Version; }
            set
            {
                if (m_Version != value)
                {
                    if (m_WriterState != WriterState.None)
                    {
                        throw new InvalidOperationException(
                            "Unable to change version once writer in use");
                    }

                    // Zero and undefined numbers are rejected, even when cast into the enum type.
                    if (value == 0 || !Enum.IsDefined(typeof(vCardVersion), value))
                    {
                        throw new ArgumentException(
                            string.Format("Value {0} is not a valid value for Version",
                            value));
                    }

                    m_Version = value;
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the wrapped writer too; later public calls that check disposal throw
        /// ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            m_Writer.Dispose();
            m_WriterState = WriterState.Disposed;
        }

        #endregion
    }
}
