/*
 * Turns PDF syntax into a list of values. Integers, doubles, booleans and nulls are stored as
 * such; names and strings become plain strings and arrays become object[]. Dictionaries, streams,
 * indirect references and whole indirect objects become their own objects. Tokenize gathers
 * regular characters into a token and passes it to HandleToken at each delimiter, and delimiters
 * that open a structure call an Extract method. Arrays, dictionaries and object bodies are parsed
 * by a nested parser on the same reader, so the outer parser resumes where the inner one stopped.
 * Consumers then take values off either end with PopObject or DequeueObject.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Melmeto.IO;
using SysConvert = System.Convert;

namespace Melmeto.Data.Converters.Extractors.PDF
{
    internal class PDFParser
    {
        public PDFParser(PDFDocument document)
        {
            this.Document = document;
            this.Objects = new List<object>();
        }

        /// <summary>
        /// After tokenizing, stm is moved to the reader's position, so the caller's stream reflects
        /// how much input was consumed.
        /// </summary>
        public PDFParser(PDFDocument document, Stream stm)
            : this(document)
        {
            this.Reader = new PDFCountingReader(stm);
            this.Tokenize();
            stm.Position = this.Reader.Position;
        }

        /// <summary>
        /// Shares other's reader instead of creating a new one. The nested tokenization therefore
        /// advances the same reader, and the outer parse continues after the closing delimiter.
        /// </summary>
        public PDFParser(PDFParser other)
            : this(other.Document)
        {
            this.Reader = other.Reader;
            this.Tokenize();
        }

        /// <summary>
        /// Parses text. The string and StringBuilder overloads below route here, and the document
        /// may be null.
        /// </summary>
        public PDFParser(PDFDocument document, TextReader textReader)
            : this(document)
        {
            this.Reader = new PDFCountingReader(textReader);
            this.Tokenize();
        }

        public PDFParser(PDFDocument document, string aLine)
            : this(document, new StringReader(aLine))
        { }

        public PDFParser(PDFDocument document, StringBuilder sb)
            : this(document, sb.ToString())
        { }

        internal PDFParser(string aLine)
            : this(null, aLine)
        { }

        /// <summary>
        /// Takes the last value only when it is non-null and assignable to T. Otherwise the list is
        /// left unchanged and default(T) is returned, so a missing int comes back as 0.
        /// </summary>
        public T PopObject<T>()
        {
            T theObject = default(T);
            if ((this.Objects.Count > 0) && (this.Objects[this.Objects.Count - 1] != null))
            {
                if (typeof(T).IsAssignableFrom(this.Objects[this.Objects.Count - 1].GetType()))
                {
                    theObject = (T)this.Objects[this.Objects.Count - 1];
                    this.Objects.RemoveAt(this.Objects.Count - 1);
                }
            }

            return theObject;
        }

        /// <summary>
        /// Follows the same rule as PopObject but works at the front of the list. This is how
        /// object bodies take their leading dictionary and stream.
        /// </summary>
        public T DequeueObject<T>()
        {
            T theObject = default(T);
            if ((this.Objects.Count > 0) && (this.Objects[0] != null))
            {
                if (typeof(T).IsAssignableFrom(this.Objects[0].GetType()))
                {
                    theObject = (T)this.Objects[0];
                    this.Objects.RemoveAt(0);
                }
            }

            return theObject;
        }

        public PDFDocument Document { get; set; }
        public List<object> Objects { get; set; }
        public PDFCountingReader Reader { get; private set; }

        /// <summary>
        /// strOut collects the current token. Each delimiter first flushes it through HandleToken,
        /// and a false result stops the loop before the delimiter is acted on.
        /// </summary>
        private void Tokenize()
        {
            StringBuilder strOut = new StringBuilder();
            bool processing = true;
            while (this.Reader.DataRemains && (processing != false))
            {
                switch ((char)this.Reader.CurrentChar)
                {
                case '\0':
                case '\t':
                case '\n':
                case '\r':
                case ' ':
                    // Whitespace and NUL only separate tokens and are skipped.
                    if (processing = this.HandleToken(ref strOut))
                    {
                        this.Reader.Advance();
                    }
                    break;
                case '%':
                    if (processing = this.HandleToken(ref strOut))
                    {
                        this.ExtractComment();
                    }
                    break;
                case '/':
                    if (processing = this.HandleToken(ref strOut))
                    {
                        this.ExtractName();
                    }
                    break;
                case '(':
                    if (processing = this.HandleToken(ref strOut))
                    {
                        this.ExtractLiteralString();
                    }
                    break;
                // After the first '<', a second '<' opens a dictionary and any other character
                // starts a hex string. Both extractors leave the reader on a closing '>', which
                // the Advance below skips.
                case '<':
                    processing = this.HandleToken(ref strOut);
                    if (processing)
                    {
                        this.Reader.Advance();
                        if (this.Reader.CurrentChar == (byte)'<')
                        {
                            this.ExtractDictionary();
                        }
                        else
                        {
                            this.ExtractHexadecimalString();
                        }
                        this.Reader.Advance();
                    }
                    break;
                // A closing delimiter ends this nested parse without being consumed, so the parent
                // parser sees it: ExtractArray steps past ']' and ExtractDictionary past '>>'.
                case '>':
                    this.HandleToken(ref strOut);
                    processing = false;
                    break;
                case '[':
                    if (processing = this.HandleToken(ref strOut))
                    {
                        this.ExtractArray();
                    }
                    break;
                case ']':
                    this.HandleToken(ref strOut);
                    processing = false;
                    break;
                // Characters with no case of their own, including ')', '{' and '}', become part of
                // the current token.
                default:
                    strOut.Append((char)this.Reader.CurrentChar);
                    this.Reader.Advance();
                    break;
                }
            }
            // A token still pending when input runs out is flushed, unless a terminator had
            // already stopped parsing.
            if (processing)
            {
                this.HandleToken(ref strOut);
            }
        }

        /// <summary>
        /// An empty token adds nothing. For "1 0 obj", 1 and 0 are pushed as ints, and obj then
        /// builds a PDFObject that pops them back.
        /// </summary>
        private bool HandleToken(ref StringBuilder currentToken)
        {
            if (currentToken.Length > 0)
            {
                string token = currentToken.ToString();

                // These keywords only stop parsing; they add no value to the list.
                if (token.Equals("xref"))
                {
                    // End look for tokens
                    return false;
                }

                if (token.Equals("startxref"))
                {
                    // End look for tokens
                    return false;
                }

                if (token.Equals("endobj"))
                {
                    // End look for tokens
                    return false;
                }

                if (token.Equals("true"))
                {
                    this.Objects.Add(true);
                }
                else if (token.Equals("false"))
                {
                    this.Objects.Add(false);
                }
                else if (token.Equals("null"))
                {
                    this.Objects.Add(null);
                }
                else if (token.Equals("obj"))
                {
                    // The PDFObject constructor pops the two numbers just pushed and consumes the
                    // body through the shared reader, so this parser stops after one object.
                    this.Objects.Add(new PDFObject(this.Document, this));
                    // End look for tokens
                    return false;
                }
                else if (token.Equals("R"))
                {
                    // Pops the generation and object number that were pushed before R.
                    this.Objects.Add(new PDFIndirectReference(this.Document, this));
                }
                else if (token.Equals("stream"))
                {
                    // Reads the stream data and everything up to endobj, so the enclosing object
                    // is complete when this returns.
                    this.ExtractStream();
                    // End look for tokens
                    return false;
                }
                else if (token.Contains("."))
                {
                    // A token containing a dot is read as a double with the invariant culture.
                    // Every other token, including unknown keywords, must parse as an Int32 with
                    // the current culture, or Convert throws FormatException.
                    this.Objects.Add(SysConvert.ToDouble(token, CultureInfo.InvariantCulture));
                }
                else
                {
                    this.Objects.Add(SysConvert.ToInt32(token));
                }
            }
            currentToken = new StringBuilder();
            return true;
        }

        /// <summary>
        /// Leaves the reader on the CR or LF, so Tokenize treats it as whitespace.
        /// </summary>
        private void ExtractComment()
        {
            while (this.Reader.DataRemains)
            {
                if ((this.Reader.CurrentChar == 10) ||
                    (this.Reader.CurrentChar == 13))
                {
                    break;
                }
                else
                {
                    this.Reader.Advance();
                }
            }
        }

        /// <summary>
        /// The leading slash is dropped, so names end up as plain strings that cannot be told apart
        /// from string values; callers compare them against text such as "DeviceGray". The
        /// delimiter that ends the name is left for Tokenize.
        /// </summary>
        private void ExtractName()
        {
            this.Reader.Advance();

            StringBuilder strOut = new StringBuilder();

            bool processing = true;
            while (this.Reader.DataRemains && processing != false)
            {
                switch ((char)this.Reader.CurrentChar)
                {
                case '\0':
                case '\t':
                case '\n':
                case '\r':
                case ' ':
                case '%':
                case '(':
                case ')':
                case '/':
                case '<':
                case '>':
                case '[':
                case ']':
                case '{':
                case '}':
                    processing = false;
                    break;
                // The two hex digits after '#' give one character: "/A#20B" yields "A B".
                case '#':
                    this.Reader.Advance();
                    StringBuilder hexChars = new StringBuilder();
                    hexChars.Append((char)this.Reader.CurrentChar);
                    this.Reader.Advance();
                    hexChars.Append((char)this.Reader.CurrentChar);
                    this.Reader.Advance();
                    strOut.Append((char)(byte)SysConvert.ToInt16(hexChars.ToString(), 16));
                    break;
                case '=':
                case '\\':
                case '|':
                default:
                    strOut.Append((char)this.Reader.CurrentChar);
                    this.Reader.Advance();
                    break;
                }
            }
            this.Objects.Add(strOut.ToString());
        }

        /// <summary>
        /// Unescaped parentheses must balance: "(a(b)c)" yields "a(b)c". Only the final ')' ends
        /// the string, and it is consumed.
        /// </summary>
        private void ExtractLiteralString()
        {
            this.Reader.Advance();

            StringBuilder strOut = new StringBuilder();

            bool processing = true;
            int lparenCount = 1;
            while (this.Reader.DataRemains && processing != false)
            {
                switch ((char)this.Reader.CurrentChar)
                {
                case ')':
                    lparenCount--;
                    if (lparenCount == 0)
                    {
                        processing = false;
                    }
                    else
                    {
                        strOut.Append(')');
                    }
                    this.Reader.Advance();
                    break;
                case '(':
                    lparenCount++;
                    strOut.Append('(');
                    this.Reader.Advance();
                    break;
                case '\n':
                    strOut.Append((char)this.Reader.CurrentChar);
                    this.Reader.Advance();
                    break;
                // A lone CR becomes '\n'. In a CR LF pair the CR is dropped and the LF case adds
                // the '\n', so either line ending yields one '\n'.
                case '\r':
                    this.Reader.Advance();
                    if (this.Reader.CurrentChar != '\n')
                    {
                        strOut.Append('\n');
                    }
                    break;
                case '\\':
                    this.Reader.Advance();
                    // A backslash before an end of line continues the string: up to two
                    // end-of-line characters are skipped and nothing is added.
                    if ((this.Reader.CurrentChar == 13) ||
                        (this.Reader.CurrentChar == 10))
                    {
                        this.Reader.Advance();
                        if ((this.Reader.CurrentChar == 13) ||
                            (this.Reader.CurrentChar == 10))
                        {
                            this.Reader.Advance();
                        }
                        continue;
                    }
                    switch ((char)this.Reader.CurrentChar)
                    {
                    case '\\':
                        strOut.Append('\\');
                        this.Reader.Advance();
                        break;
                    case '(':
                        strOut.Append('(');
                        this.Reader.Advance();
                        break;
                    case ')':
                        strOut.Append(')');
                        this.Reader.Advance();
                        break;
                    case 'n':
                        strOut.Append('\n');
                        this.Reader.Advance();
                        break;
                    case 'r':
                        strOut.Append('\r');
                        this.Reader.Advance();
                        break;
                    case 't':
                        strOut.Append('\t');
                        this.Reader.Advance();
                        break;
                    case 'b':
                        strOut.Append('\b');
                        this.Reader.Advance();
                        break;
                    case 'f':
                        strOut.Append('\f');
                        this.Reader.Advance();
                        break;
                    // Up to three octal digits give one character: "\101" yields 'A'. Values above
                    // 255 keep only their low byte.
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                        StringBuilder digits = new StringBuilder();
                        while ((this.Reader.CurrentChar >= (byte)'0') && (this.Reader.CurrentChar <= (byte)'7'))
                        {
                            digits.Append((char)this.Reader.CurrentChar);
                            this.Reader.Advance();
                            if (digits.Length == 3)
                            {
                                break;
                            }
                        }
                        strOut.Append((char)(byte)SysConvert.ToInt16(digits.ToString(), 8));
                        break;
                    // An unknown escape drops only the backslash. The following character is not
                    // consumed here and is read normally on the next pass.
                    default:
                        break;
                    }
                    break;
                default:
                    strOut.Append((char)this.Reader.CurrentChar);
                    this.Reader.Advance();
                    break;
                }
            }
            this.Objects.Add(strOut.ToString());
        }

        /// <summary>
        /// Whitespace inside the brackets is ignored, and each pair of hex digits becomes one
        /// character. The closing '&gt;' is left for Tokenize, and any other character throws
        /// InvalidDataException.
        /// </summary>
        private void ExtractHexadecimalString()
        {
            StringBuilder strOut = new StringBuilder();
            StringBuilder hexSeq = new StringBuilder();

            bool processing = true;

            while (this.Reader.DataRemains && processing != false)
            {
                switch ((char)this.Reader.CurrentChar)
                {
                case '\0':
                case '\t':
                case '\n':
                case '\r':
                case ' ':
                    this.Reader.Advance();
                    break;
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'E':
                case 'F':
                case 'a':
                case 'b':
                case 'c':
                case 'd':
                case 'e':
                case 'f':
                    hexSeq.Append((char)this.Reader.CurrentChar);
                    if (hexSeq.Length == 2)
                    {
                        strOut.Append((char)(byte)SysConvert.ToInt16(hexSeq.ToString(), 16));
                        hexSeq = new StringBuilder();
                    }
                    this.Reader.Advance();
                    break;
                case '>':
                    processing = false;
                    break;
                default:
                    throw new InvalidDataException($"Illegal hex character {(char)this.Reader.CurrentChar} found in hexadecimal string at {this.Reader.Position}");
                }
            }
            // An odd final digit is completed with 0, so "<414>" yields the characters 0x41 and
            // 0x40.
            if (hexSeq.Length == 1)
            {
                hexSeq.Append('0');
                strOut.Append((char)(byte)SysConvert.ToInt16(hexSeq.ToString(), 16));
            }

            this.Objects.Add(strOut.ToString());
        }

        /// <summary>
        /// Steps past '[', lets a nested parser on the shared reader collect values up to ']',
        /// stores them as one object[] and then steps past ']'.
        /// </summary>
        private void ExtractArray()
        {
            this.Reader.Advance();
            PDFParser parser = new PDFParser(this);
            this.Objects.Add(parser.Objects.ToArray());
            this.Reader.Advance();
        }

        /// <summary>
        /// The nested parse stops on the first '&gt;'. The reader then moves to the next character,
        /// which must be the second '&gt;' and is left for Tokenize to skip.
        /// </summary>
        private void ExtractDictionary()
        {
            this.Reader.Advance();
            PDFParser parser = new PDFParser(this);
            this.Reader.Advance();
            if (this.Reader.CurrentChar != (byte)'>')
            {
                throw new InvalidDataException($"Expected dictionary to terminate with >>, but it actually terminated with >{(char)this.Reader.CurrentChar}");
            }
            this.Objects.Add(new PDFDictionary(parser));
        }

        /// <summary>
        /// Requires the stream dictionary to be the last value, because its Length entry gives the
        /// size of the data. After the data is captured, the reader is moved past endstream, endobj
        /// and any line breaks that follow.
        /// </summary>
        private void ExtractStream()
        {
            PDFDictionary dict = this.Objects[this.Objects.Count - 1] as PDFDictionary;
            if (dict == null)
            {
                throw new InvalidDataException($"Expected dictionary to have been parsed before 'stream' was encountered");
            }

            int length = dict.GetValue<int>("Length");
            Stream backingStream = this.Reader.BackingStream;

            // A single LF at this point is consumed as the keyword's line ending; any other byte
            // is put back.
            backingStream.Position = this.Reader.Position;
            int b = backingStream.ReadByte();
            if (b == -1)
            {
                throw new EndOfStreamException($"Read past end of backing stream when trying to get indirect stream at pos {backingStream.Position}");
            }
            else if (b != 10)
            {
                backingStream.Position = backingStream.Position - 1;
            }
            // Covers the Length bytes that start at the first data byte.
            Stream theStream = new SubStream(backingStream, backingStream.Position, backingStream.Position + length);

            backingStream.Position = backingStream.Position + length;
            long pos = backingStream.Position;

            // The token reader decodes the rest of the backing stream as ASCII, one character per
            // byte. Its character position added to pos therefore gives the byte position below.
            TokenReader tokenReader = new TokenReader(
                new StreamReader(new NonClosingStreamWrapper(backingStream), Encoding.ASCII));

            while (tokenReader.DataRemains && !tokenReader.CompareTo("endstream"))
            {
                tokenReader.Advance();
            }
            
            while (tokenReader.DataRemains && !tokenReader.CompareTo("endobj"))
            {
                tokenReader.Advance();
            }

            // Skips the six characters of "endobj" itself, then any CR or LF after it.
            tokenReader.Advance(6);
            while (tokenReader.DataRemains && ((tokenReader.FirstChar == '\n') || (tokenReader.FirstChar == '\r')))
            {
                tokenReader.Advance();
            }

            backingStream.Position = pos + tokenReader.Position;

            this.Objects.Add(theStream);

            // Syncs the reader with the backing stream, so the caller, which stops after stream,
            // resumes after endobj.
            this.Reader.Position = backingStream.Position;

        }
    }
}
