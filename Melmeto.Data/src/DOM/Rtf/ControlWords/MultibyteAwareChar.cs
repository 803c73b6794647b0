/*
 * Parses the hex character escape that follows this control symbol. When the resulting byte is a
 * double-byte lead byte for the current code page, it also parses the second escape that must
 * follow and keeps both bytes. Write passes the bytes to the plain-text writer unless a pending
 * Unicode skip count consumes them. GetBytes flattens a sequence of these characters into raw
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Melmeto.Data.Converters;
using Melmeto.Data.DOM.Rtf;

namespace Melmeto.Data.DOM.Rtf.ControlWords
{
    internal class MultibyteAwareChar : ControlSymbol
    {
        /// <summary>
        /// Windows API call that reports whether a byte begins a two-byte character in the given
        /// code page.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        [SuppressUnmanagedCodeSecurity]
        static extern bool IsDBCSLeadByteEx(int codePage, byte testChar);

        public MultibyteAwareChar(string word, int? parms, Formatting currentFormat, RtfGroup parentGroup) 
            : base(word, parms, currentFormat, parentGroup)
        {}

        internal override bool HasCustomParms
        {
            get { return true; }
        }

        /// <summary>
        /// LeadByte stays 0 for a single-byte character; Write and InternalGetBytes test for 0 to
        /// tell the two cases apart.
        /// </summary>
        internal byte LeadByte { get; set; }
        internal byte TailByte { get; set; }

        internal override void ParseCustomParms(TokenReader reader, Formatting currentFormat)
        {
            StringBuilder sbParms = new StringBuilder();

            //We have a "'" character
            sbParms.Append(reader.FirstChar);
            reader.Advance();

            //Read 2 character code describing the character
            sbParms.Append(reader.FirstChar);
            reader.Advance();

            // Parsed in base 16, and Convert.ToByte throws FormatException on non-hex text; the
            // byte is provisionally the tail and becomes the lead only if the code page says so.
            TailByte = Convert.ToByte(sbParms.ToString(), 16);
            ControlWord += sbParms.ToString();

            // The code page comes from the current formatting's encoding, so the same byte can
            // stand alone in one code page and be a lead byte in another.
            if (IsDBCSLeadByteEx(currentFormat.Encoding.CodePage, TailByte))
            {
                LeadByte = TailByte;

                //Expecting a "\" character"
                if (reader.FirstChar != '\\')
                    { throw new ArgumentException("Expected another 'xx character after DCBS lead byte"); }
                reader.Advance();

                //Expecting a "'" character
                if (reader.FirstChar != '\'')
                    { throw new ArgumentException("Expected another 'xx character after DCBS lead byte"); }
                reader.Advance();

                //Read two chars indicating next byte
                sbParms = new StringBuilder();
                sbParms.Append(reader.FirstChar);
                reader.Advance();
                sbParms.Append(reader.FirstChar);
                reader.Advance();

                TailByte = Convert.ToByte(sbParms.ToString(), 16);

                // ControlWord ends up holding both escapes, so the full text of the pair is kept.
                ControlWord += @"\'" + sbParms.ToString();
            }
        }

        internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
        {
            // Nothing is emitted while the writer is not outputting text.
            if (!writer.OutputInText)
                { return; }

            //If we're skipping, the unicode char may preceed us in the output stream and we should
            //ignore this character (and its extra byte)
            if (writer.Skip > 0)
            {
                // One skip count covers the tail byte and a second covers the lead byte if there
                // is one; e.g. Skip 2 with a lead byte consumes both, leaving Skip at 0.
                writer.Skip--;

                if (LeadByte != '\0')
                    { writer.Skip--; }

                return;
            }

            // TextPos and TextEnd bracket the span of the writer's output count taken by this
            // character.
            TextPos = writer.NumWritten;

            // The lead byte is queued only while the queue is empty, then the tail byte is
            // written.
            if (writer.MultiByteQueue.Count == 0 && LeadByte != '\0')
                { writer.MultiByteQueue.Add(LeadByte); }
            
            writer.Write(TailByte);

            TextEnd = writer.NumWritten;
        }

        internal static IEnumerable<byte> GetBytes( 
            IEnumerable<MultibyteAwareChar> multibyteChars)
        {
            // The null check sits outside the iterator so it throws at call time; inside a yield
            // method it would throw only on enumeration.
            if (multibyteChars == null)
                { throw new ArgumentNullException("multibyteChars"); }

            return InternalGetBytes(multibyteChars);
        }

        private static IEnumerable<byte> InternalGetBytes(
            IEnumerable<MultibyteAwareChar> multibyteChars)
        {
            foreach (MultibyteAwareChar multibyteChar in multibyteChars)
            {
                // The lead byte comes before the tail, so a double-byte character yields two bytes
                // in order and a single-byte character yields one.
                if (multibyteChar.LeadByte != '\0')
                    { yield return multibyteChar.LeadByte; }

                yield return multibyteChar.TailByte;
            }
        }
    }
}
