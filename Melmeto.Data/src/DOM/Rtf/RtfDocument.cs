using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.Converters.Extractors;
using Melmeto.Data.DOM.Rtf.ControlWords;
using Melmeto.IO;

namespace Melmeto.Data.DOM.Rtf
{
    /// <summary>
    /// This class captures an entire RTF document. It is composed of a collection of sub-documents,
    /// helper classes, and it implements auxiliary services useful for DOM processing. The primary
    /// approach of document analysis is to work within a tree hierarchy of RtfGroup instances and
    /// RtfControlWord instances. RtfGroup objects can contain their own groups or RtfControlWord
    /// objects and are enclosed in braces '{'  '}'.  RtfControlWord objects, in addition to the
    /// control word string, may specify a set of integer parameters specifying how the control
    /// word is qualified.
    /// ControlWords come in three flavours: string valued, integer valued, and toggle(i.e. working
    /// as boolean flags). The text of an RTF document is found "inline" within the tree, however
    /// the tree also supports the ability to find the associated RTF position for any given text
    /// position.
    /// The RtfDocument also provides the raw underlying markup (RtfText) as well as document content
    /// conversion into plain UNICODE text(Text).
    /// </summary>
    public class RtfDocument : IMelmetoDOM, IFormatWriter, ICloneable, IStreamParser
    {
        #region member variables

        RtfGroup m_rootGroup;
        RtfColorTable m_colorTable;
        RtfFontTable m_fontTable;
        bool m_fOutputVersionNumber;
        CompatibilityMode _compatibilityMode;
        static IConvertRtfToHtml _rtfToHtmlConverter;

        #endregion member variables

        #region constructors

        public RtfDocument()
        {
        }

        public RtfDocument(string rtfText)
        {
            RtfText = rtfText;
        }

        /// <summary>
        /// Takes the contents of a stream and populates the RtfDocument with it. The Encoding parameter
        /// defines the encoding used to read the stream
        /// </summary>
        public RtfDocument(Stream stm, Encoding enc, bool autoComplete)
        {
            Load(stm, enc, autoComplete);
        }

        public RtfDocument(RtfTextWriter writer, out string sCompletionMarkup)
        {
            // Appends one '}' per unmatched '{' so a partially written document parses. For
            // example, "{\rtf1{\b x" gets "}}", which is also returned in sCompletionMarkup. More
            // '}' than '{' gives a negative count, which makes PadLeft throw.
            StringBuilder sb = new StringBuilder(writer.BaseWriter.ToString());
            int unmatchedBraces = 0;
            for (int i = 0; i < sb.Length; ++i)
            {
                if (sb[i] == '\\')
                    ++i;
                else if (sb[i] == '{')
                    ++unmatchedBraces;
                else if (sb[i] == '}')
                    --unmatchedBraces;
            }
            sCompletionMarkup = string.Empty.PadLeft(unmatchedBraces, '}');
            sb.Append(sCompletionMarkup);
            RtfText = sb.ToString();
        }

        public RtfDocument(IFormatWriter writer)
        {
            // Only another RtfDocument supplies a tree; the root group is shared, not copied, and
            // other writers leave this document empty.
            RtfDocument rtfDoc = writer as RtfDocument;
            if (rtfDoc != null)
            {
                RootGroup = rtfDoc.RootGroup;
            }
        }

        /// <summary>
        /// Takes a filename string and loads an RtfDocument from it
        /// </summary>
        public static RtfDocument FromFile(string filename)
        {
            RtfDocument rtfDoc = new RtfDocument();
            using (FileStream fs = File.OpenRead(filename))
            {
                // Code page 1252 is single-byte, so each file byte maps to one character, as RTF
                // markup expects.
                rtfDoc.Load(fs, Encoding.GetEncoding(1252), false);
            }
            return rtfDoc;
        }

        public static RtfDocument FromUri(string uri)
        {
            return FromUri(new Uri(uri));
        }

        public static RtfDocument FromUri(Uri uri)
        {
            RtfDocument rtfDoc = new RtfDocument();

            using (Stream stm = StreamLoader.FromUri(uri))
            {
                rtfDoc.Load(stm, Encoding.GetEncoding(1252), false);
            }
            return rtfDoc;
        }

        #endregion constructors

        #region public accessors

        public RtfGroup RootGroup
        {
            get { return m_rootGroup; }
            internal set { m_rootGroup = value; }
        }

        /// <summary>
        /// An RTF document may have an associated color document (an ordered list of colors used).
        /// If one has not been defined, a default table will be created for basic colors.
        /// </summary>
        public RtfColorTable ColorTable
        {
            get
            {
                if (m_colorTable == null)
                {
                    CreateColorTable();
                }

                return m_colorTable;
            }
            internal set { m_colorTable = value; }
        }

        public bool HasColorTable
        {
            get { return (m_colorTable != null); }
        }

        /// <summary>
        /// An RTF document may have an associated font table.
        /// If one has not been defined, an empty table will be created.
        /// </summary>
        public RtfFontTable FontTable
        {
            get
            {
                if (m_fontTable == null)
                {
                    CreateFontTable();
                }

                return m_fontTable;
            }
            internal set { m_fontTable = value; }
        }

        public bool HasFontTable
        {
            get { return (m_fontTable != null); }
        }

        /// <summary>
        /// Indicates that the document version number be emitted into the rtf, helps when comparing rtf output
        /// </summary>
        public bool OutputVersionNumber
        {
            get { return m_fOutputVersionNumber; }
            set { m_fOutputVersionNumber = value; }
        }

        /// <summary>
        /// This property is the raw document RTF markup, including the outer encapsulating
        /// curly braces {}. When setting the property, the input string MUST start with an
        /// open '{'. Failure to comply will cause an ArgumentException to be thrown.
        /// </summary>
        public string RtfText
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (RootGroup != null)
                {
                    StringWriter sw = new StringWriter(sb);
                    WhitespaceSkipWriter<RtfTextWriter> ws = new WhitespaceSkipWriter<RtfTextWriter>(sw);
                    RootGroup.Write(ws);
                    ws.Flush();
                }

                return sb.ToString();
            }

            set
            {
                // Null or empty input goes through the Text setter, which still builds a minimal
                // valid document.
                if (string.IsNullOrEmpty(value))
                {
                    Text = value;
                    return;
                }
                if (value[0] != '{')
                {
                    throw new ArgumentException(String.Format("An Rtf document starts with '{{', but the parser found '{0}'", value[0]));
                }
                Load(new StringReader(value), false);
            }
        }

        /// <summary>
        /// This property is the raw document text. When setting the property, an RTF header table
        /// will be added prior to processing.
        /// </summary>
        public string Text
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                if (RootGroup != null)
                {
                    StringWriter sw = new StringWriter(sb);
                    UnicodeSkipWriter<PlainTextWriter> us = new UnicodeSkipWriter<PlainTextWriter>(sw);
                    RootGroup.Write(us);
                    us.Flush();
                }

                return sb.ToString();
            }

            set
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(@"{\rtf1\ansi\ansicpg1252\fromtext").
                    Append(@"\deff0{\fonttbl{\f0\fswiss\fcharset0 Arial;}}").
                    Append(@"{\colortbl ;}").
                    Append(@"{\*\generator ExRTF ");

                // The version is omitted by default so generated markup compares equal across
                // builds.
                if (OutputVersionNumber)
                {
                    sb.Append("1.0.0.0 ");
                }

                sb.Append(@";}\viewkind4\uc1\pard\lang2057\f0\fs20 ");

                RtfTextWriter rw = new RtfTextWriter(new StringWriter(sb));
                rw.Write(value);

                sb.Append("}");

                Load(new StringReader(sb.ToString()), false);
            }
        }

        public string HtmlText
        {
            get { throw new NotImplementedException("The method or operation is not implemented."); }
            set { throw new NotImplementedException("The method or operation is not implemented."); }
        }

        public bool HasEmbeddedHTML
        {
            get { throw new NotImplementedException(); }
        }

        public bool HasEmbeddedText
        {
            get { throw new NotImplementedException(); }
        }

        public CompatibilityMode Compatibility
        {
            get
            {
                return _compatibilityMode;
            }
            set
            {
                _compatibilityMode = value;
            }
        }

        public string Markup
        {
            get { return RtfText; }
            set { RtfText = value; }
        }

        #endregion public accessors

        #region public methods

        public void Load(Stream input, Encoding encoding, bool autoComplete)
        {
            try
            {
                Load(new StreamReader(input, encoding), autoComplete);
            }
            catch (TargetInvocationException ex)
            {
                if (ex.InnerException is ControlWords.BinTagNotImplementedException)
                {
                    input.Position = 0;
                    using (Stream stmFixedUp = FixBinTags(input))
                    {
                        Load(new StreamReader(stmFixedUp, encoding), false);
                    }
                }
                else
                {
                    throw;
                }
            }
        }

        public void Load(TextReader reader, bool autoComplete)
        {
            // Clears the old tree before parsing; the new root is linked to this document so table
            // lookups during parsing resolve here.
            RootGroup = null;
            RootGroup = new RtfGroup(null);
            RootGroup.OwnerDocument = this;
            RootGroup.Parse(reader, autoComplete);
        }

        public void Load(string rtfText)
        {
            using (StringReader sr = new StringReader(rtfText))
            {
                Load(sr, false);
            }
        }

        public void Load()
        {
            // A single space yields a complete document with header, font and colour tables.
            Text = " "; // Create a default document
        }

        public void Save(Stream output)
        {
            StreamWriter sw = new StreamWriter(output);
            Save(sw);
            sw.Flush();
        }

        public void Save(TextWriter writer)
        {
            Save(new RtfTextWriter(writer));
        }

        public void Save(RtfTextWriter rtfWriter)
        {
            if (RootGroup != null)
            {
                WhitespaceSkipWriter<RtfTextWriter> ws = new WhitespaceSkipWriter<RtfTextWriter>(rtfWriter.BaseWriter);
                RootGroup.Write(ws);
            }
        }

        public void Save(PlainTextWriter plainWriter)
        {
            if (RootGroup != null)
            {
                UnicodeSkipWriter<PlainTextWriter> ws = new UnicodeSkipWriter<PlainTextWriter>(plainWriter);
                RootGroup.Write(ws);
            }
        }

        public void Save(HtmlTextWriter htmlWriter)
        {
            if (RootGroup != null)
            {
                UnicodeSkipWriter<HtmlTextWriter> ws = new UnicodeSkipWriter<HtmlTextWriter>(htmlWriter);
                RootGroup.Write(ws);
            }
        }

        private static readonly byte[] _hexConvert =
            new byte[] {(byte) '0', (byte) '1', (byte) '2', (byte) '3', (byte) '4', (byte) '5',
                        (byte) '6', (byte) '7', (byte) '8', (byte) '9', (byte) 'A', (byte) 'B',
                        (byte) 'C', (byte) 'D', (byte) 'E', (byte) 'F'};

        /// <summary>
        /// Writes each byte as two uppercase hex digits and adds CRLF after every 80 bytes (160
        /// characters). For example, 0x3C becomes "3C". It stops early if the input ends before
        /// binTagLength bytes.
        /// </summary>
        private void WriteHexBlock(Stream outputStream, Stream inputStream, int binTagLength)
        {
            int currentLineWritten = 0;
            while (binTagLength > 0 && inputStream.Position < inputStream.Length)
            {
                byte b = inputStream.ReadOneByte();
                outputStream.WriteByte(_hexConvert[(b / 16)]);
                outputStream.WriteByte(_hexConvert[(b % 16)]);
                --binTagLength;
                ++currentLineWritten;
                if (currentLineWritten % 80 == 0)
                {
                    outputStream.WriteByte((byte) '\r');
                    outputStream.WriteByte((byte) '\n');
                }
            }
        }

        /// <summary>
        /// Rewrites every "\binN " tag and its N raw bytes as N*2 hex characters, so the parser no
        /// longer meets binary data. The returned stream is owned by the caller.
        /// </summary>
        private Stream FixBinTags(Stream stmIn)
        {
            FileBackedMemoryStream fbmsOut = new FileBackedMemoryStream();

            using (Stream bufferedIn = new BufferedStream(new NonClosingStreamWrapper(stmIn)))
            {
                ByteQueue q = new ByteQueue();

                using (Stream bufferedOut = new BufferedStream(new NonClosingStreamWrapper(fbmsOut)))
                {
                    while (bufferedIn.Position < bufferedIn.Length)
                    {
                        q.Enqueue(bufferedIn.ReadOneByte());
                        int binLength = PendingBinTag(q);
                        if (binLength > 0)
                        {
                            while (q.Count > 0)
                            {
                                bufferedOut.WriteByte(q.Dequeue());
                            }
                            WriteHexBlock(bufferedOut, bufferedIn, binLength);
                        }
                        else
                        {
                            // Keeps up to the last 40 bytes in the queue so a whole "\binN " tag,
                            // digits included, can still be recognised. Older bytes cannot start a
                            // tag and are flushed. This also keeps the queue far below its
                            // 4096-byte limit.
                            if (q.Count > 40)
                                bufferedOut.WriteByte(q.Dequeue());
                        }
                    }
                    // Bytes still queued at end of input may end in a tag; the hex block after it
                    // will then be empty or short because the input is exhausted.
                    if (q.Count > 0)
                    {
                        int binLength = PendingBinTag(q);
                        if (binLength > 0)
                        {
                            while (q.Count > 0)
                            {
                                bufferedOut.WriteByte(q.Dequeue());
                            }
                            WriteHexBlock(bufferedOut, bufferedIn, binLength);
                        }
                        else
                        {
                            while (q.Count > 0)
                            {
                                bufferedOut.WriteByte(q.Dequeue());
                            }
                        }
                    }
                }
            }

            fbmsOut.Position = 0;
            return fbmsOut; // Must be closed by the caller
        }

        /// <summary>
        /// The ByteQueue is a fast read-write queue that is smarter than a System.Collections.Generic.Queue.
        /// The Queue is compacted regularly as its filled, but there's no need to compact when the objects
        /// are backed by Arrays, which are immutable by the Queue. This class allows a byteQueue to be
        /// built up that is reasonably immutable, apart from some reorganization that happens every 
        /// 4096 characters or so.
        /// There is also a facility to scan the byteQueue, and to extract serialized integers from it,
        /// which is the minimum requirement for the class.
        /// </summary>
        class ByteQueue
        {
            /// <summary>
            /// The capacity is fixed: Reorganize only slides the live bytes to the front and never
            /// grows the array, so 4096 bytes can be held at once at most.
            /// </summary>
            private static readonly int _bufferSize = 4096;
            private byte[] _theBytes = null;
            private int _firstByte = 0;
            private int _length = 0;

            public ByteQueue()
            {
                this._theBytes = new byte[_bufferSize];
                this._firstByte = 0;
                this._length = 0;
            }

            public byte this[int idx]
            {
                get
                {
                    if (idx < 0 || idx >= _length)
                        throw new ArgumentOutOfRangeException("idx");
                    return this._theBytes[this._firstByte + idx];
                }
            }

            public int Count
            {
                get { return this._length; }
            }

            public void Enqueue(byte b)
            {
                // When the tail reaches the end of the array, space freed by Dequeue is reclaimed
                // first. The queue throws only if it is truly full.
                if (this._firstByte + this._length >= _theBytes.Length)
                {
                    this.Reorganize();
                    if (this._firstByte + this._length >= this._theBytes.Length)
                    {
                        throw new InvalidOperationException(string.Format(
                            "ByteQueue class cannot contain more than {0} bytes", _bufferSize));
                    }
                }

                this._theBytes[this._firstByte + this._length++] = b;
            }

            public byte Dequeue()
            {
                if (this._length == 0)
                {
                    throw new InvalidOperationException("Cannot dequeue an item from an empty queue");
                }
                byte b = this._theBytes[this._firstByte];
                if (this._length > 0)
                {
                    this._firstByte++;
                    this._length--;
                }
                return b;
            }

            private void Reorganize()
            {
                if (this._firstByte > 0)
                {
                    byte[] tmp = new byte[_bufferSize];
                    Array.Copy(this._theBytes, this._firstByte, tmp, 0, this._length);
                    this._theBytes = tmp;
                    this._firstByte = 0;
                }
            }

            public void CopyTo(int sourceIndex, byte[] destination, int destIndex, int count)
            {
                Array.Copy(this._theBytes, this._firstByte + sourceIndex, destination, destIndex, count);
            }

            /// <summary>
            /// Indexes are relative to the queue head, as with the indexer and CopyTo.
            /// </summary>
            public void Remove(int startIndex, int length)
            {
                Array.Copy(this._theBytes, this._firstByte + startIndex + length,
                    this._theBytes, this._firstByte + startIndex, this._length - startIndex - length);
                this._length -= length;
            }
        }

        /// <summary>
        /// Checks whether the queue ends in a complete "\binN " tag. If so, it strips "\binN" from
        /// the queue, keeps the trailing space, and returns N. Otherwise it returns 0 and leaves
        /// the queue untouched. For example, a queue ending "...\bin4 " loses "\bin4", keeps " ",
        /// and returns 4.
        /// </summary>
        private int PendingBinTag(ByteQueue byteQueue)
        {
            int idx = byteQueue.Count - 1;
            // A tag is only complete once its delimiting space has arrived, so only the last byte
            // needs checking on each call.
            if (byteQueue[idx] != (byte)' ') // Not a tag, therefore no pending binTag
                return 0;
            idx--;
            int idxNum = idx;
            // Walks backwards over the digits; idxNum is the last digit and idx stops on the first
            // non-digit.
            for (; idx > 0 && byteQueue[idx] >= '0' && byteQueue[idx] <= '9'; --idx) { }
            int idxStartNum = idx;
            // "\bin " with no digits has no length, so it is passed through as ordinary text.
            if (idxStartNum == idxNum) // Not a number - must be a number at least
                return 0;
            idxStartNum++;
            if (idx > 0 && byteQueue[idx] != 'n')
                return 0;
            idx--;
            if (idx > 0 && byteQueue[idx] != 'i')
                return 0;
            idx--;
            if (idx > 0 && byteQueue[idx] != 'b')
                return 0;
            idx--;
            if (idx > 0 && byteQueue[idx] != '\\')
                return 0;
            idx--;
            // A preceding backslash means the backslash before "bin" is itself escaped, so this is
            // literal text.
            if (idx > 0 && byteQueue[idx] == '\\')
                return 0; // Its really a \\bin not a \bin

            int digitCount = idxNum - idxStartNum + 1;
            byte[] text = new byte[digitCount];
            byteQueue.CopyTo(idxStartNum, text, 0, digitCount);

            int binLength;
            if (!int.TryParse(Encoding.ASCII.GetString(text), out binLength) || binLength < 0)
                return 0;

            // Removes digitCount + 4 bytes starting at the backslash, which is "\bin" plus the
            // digits. For "\bin12 " that is 6 bytes, leaving only the space.
            byteQueue.Remove(idx+1, (idxNum - idxStartNum + 5));
            return binLength;
        }

        /// <summary>
        /// Returns the semi-formatted RTF markup from the root group. It skips any
        /// text that is outside of the range given. Its useful if you want to
        /// export a semi-formatted segment, but otherwise not useful for driving
        /// the UI. The implementation is long-winded because there are special cases
        /// involved.
        /// </summary>
        /// <param name="textStart">The index of the first character to return in the fragment string</param>
        /// <param name="textEnd">The index of the last character to return in the fragment string</param>
        /// <param name="fStandalone">A boolean giving empty versions of some words to reduce the side 'effects' of the output</param>
        /// <param name="rangeInclusive">A boolean indicating that text at exact ranges is included in the target fragment</param>
        /// <returns>A string containing markup for the text between textStart & textEnd but not specifying the RtfDocument header</returns>
        public string Fragment(int textStart, int textEnd, bool fStandalone, bool rangeInclusive)
        {
            if (RootGroup == null)
                throw new ArgumentException("No root group, so fragment is unavailable. Load a document first.");

            StringBuilder sb = new StringBuilder();
            // Position data is not updated while writing a fragment, so cached text and markup
            // positions of the whole document stay valid.
            WhitespaceSkipWriter<RtfTextWriter> rtfw = new WhitespaceSkipWriter<RtfTextWriter>(new StringWriter(sb));
            rtfw.Standalone = fStandalone;
            rtfw.UpdatePositionData = false;

            // The whole of a markup that is not a full document
            if (!RootGroup.FirstWord.ControlWord.Equals("rtf", StringComparison.InvariantCultureIgnoreCase) &&
                textStart == 0 && textEnd == -1)
            {
                RootGroup.Write(rtfw);
                rtfw.Flush();
                return sb.ToString();
            }

            int iStart, iEnd;
            // With rangeInclusive the end position is taken after the last character, so the
            // character at textEnd is included. Otherwise both ends use the position before the
            // character.
            if (rangeInclusive)
            {
                if (!TextRangeToRtfRange(textStart, textEnd, out iStart, out iEnd))
                    throw new ArgumentException(string.Format("Unable to find rtf range corresponding to text range {0}-{1}",
                                                              textStart, textEnd));
            }
            else
            {
                iStart = CaretPosToRtfPos(textStart, CaretFindPosition.before);
                iEnd = CaretPosToRtfPos(textEnd, CaretFindPosition.before);
            }

            // Set up the starting formatting
            Formatting formatting = new Formatting();
            // Outside standalone mode the fragment is wrapped in its own group that resets
            // paragraph and character formatting and reselects the default font. This stops it
            // inheriting formatting from where it is inserted.
            if (!fStandalone)
            {
                sb.Append(@"{\pard\plain");
                DefaultFont defFont = RootGroup.FindWord(typeof(DefaultFont)) as DefaultFont;
                if (defFont != null)
                {
                    sb.AppendFormat(@"\f{0}", defFont.Parms.Value);
                }
            }

            RootGroup.Fragment(iStart, iEnd, rtfw, formatting);

            if (!fStandalone)
                sb.Append("}");

            rtfw.Flush();
            return sb.ToString();
        }

        public void ReplaceFragment(string replacement, int textStart, int textEnd)
        {
            if (RootGroup == null)
                Load();

            // Edits work on the serialised markup and then reparse it, so the tree and all cached
            // positions are rebuilt.
            string old = RtfText;

            int rtfStart, rtfEnd;
            if (!TextRangeToRtfRange(textStart, textEnd, out rtfStart, out rtfEnd))
                throw new ArgumentException(string.Format("Unable to find rtf range corresponding to text range {0}-{1}",
                                                          textStart, textEnd));

            StringBuilder rtf = new StringBuilder(old.Substring(0, rtfStart));
            rtf.Append(@"\uc1 ");
            rtf.Append(replacement);
            rtf.Append(old.Substring(rtfEnd));

            Load(rtf.ToString());
        }

        public void InsertFragment(string fragment, int caretPos)
        {
            if (RootGroup == null)
                Load();

            string old = RtfText;

            int rtfPos = CaretPosToRtfPos(caretPos, CaretFindPosition.after);

            // -1 means no markup position matched the caret position.
            if (rtfPos == -1)
                throw new ArgumentException(string.Format("Unable to find rtf position corresponding to caretPos {0}",
                                                          caretPos));

            StringBuilder rtf = new StringBuilder(old.Substring(0, rtfPos));
            rtf.Append(@"\uc1 ");
            rtf.Append(fragment);
            rtf.Append(old.Substring(rtfPos));

            Load(rtf.ToString());
        }

        #endregion public methods

        #region methods to find locations and formatting

        public int CaretPosToRtfPos(int caretPos, CaretFindPosition findPos)
        {
            int foundPos = 0;
            switch (CaretPosToRtfPos(caretPos, findPos, ref foundPos))
            {
                // Both an exact match and the nearest position after it count as success; any
                // other state maps to -1.
                case CaretFindState.found: // Fall through
                case CaretFindState.foundafter:
                    return foundPos;
                default:
                    return -1;
            }
        }
        public CaretFindState CaretPosToRtfPos(int caretPos, CaretFindPosition findPos, ref int foundPos)
        {
            if (RootGroup == null)
                throw new ArgumentException("No root group, so positional data is unavailable. Load a document first");

            int? iTextPos = RootGroup.TextPos;

            // Positions are computed lazily by writing. Writing the tree to a null stream fills
            // TextPos and, below, RtfPos before the lookup.
            if (!iTextPos.HasValue)
            {
                RootGroup.Write(new UnicodeSkipWriter<PlainTextWriter>(new StreamWriter(new NullStream())));
            }

            if (!RootGroup.RtfPos.HasValue)
            {
                RootGroup.Write(new WhitespaceSkipWriter<RtfTextWriter>(new StreamWriter(new NullStream())));
            }

            return RootGroup.CaretPosToRtfPos(caretPos, findPos, ref foundPos);
        }

        public bool TextRangeToRtfRange(int textStart, int textEnd, out int rtfStart, out int rtfEnd)
        {
            if (RootGroup == null)
                throw new ArgumentException("No root group, so positional data is unavailable. Load a document first");

            rtfStart = CaretPosToRtfPos(textStart, CaretFindPosition.before);
            rtfEnd = CaretPosToRtfPos(textEnd, CaretFindPosition.after);
            // Both ends must resolve; -1 from either lookup means failure and leaves out values of
            // -1.
            if (rtfStart == -1 || rtfEnd == -1)
                return false;
            return true;
        }

        public string FormattingAt(int rtfPos)
        {
            if (RootGroup == null)
                throw new ArgumentException("No root group, so formatting data is unavailable. Load a document first.");

            StringBuilder sb = new StringBuilder(@"\pard\plain");
            Formatting formatting = new Formatting();
            RootGroup.FormattingAt(rtfPos, formatting);
            formatting.Format(sb);
            return sb.ToString();
        }

        public int FindFormatting(Formatting formatToFind)
        {
            return FindFormatting(formatToFind, 0, CaretFindPosition.before);
        }
        public int FindFormatting(Formatting formatToFind, CaretFindPosition findPos)
        {
            return FindFormatting(formatToFind, 0, findPos);
        }
        public int FindFormatting(Formatting formatToFind, int iStartPos)
        {
            return FindFormatting(formatToFind, iStartPos, CaretFindPosition.before);
        }
        public int FindFormatting(Formatting formatToFind, int iStartPos, CaretFindPosition findPos)
        {
            if (RootGroup == null)
                throw new ArgumentException("No root group, so formatting data is unavailable. Load a document first.");
            Formatting formattingAtStart = new Formatting();
            // The search needs the formatting in effect at the start position so differences are
            // judged from that state.
            RootGroup.FormattingAt(iStartPos, formattingAtStart);
            return RootGroup.FindFormatting(formatToFind, iStartPos, formattingAtStart, findPos);
        }

        public void NormalizeFormatting()
        {
            if (RootGroup == null)
                throw new ArgumentException("No root group, so formatting data is unavailable. Load a document first.");

            Formatting formattingAtStart = new Formatting();
            RootGroup.NormalizeFormatting(formattingAtStart);
        }

        public void MergeColorTable(RtfDocument other)
        {
            if (ColorTable == null || other.ColorTable == null)
                return;

            // Change local color references out of the way by replacing with negative indicies
            // The 0'th color is always transparent, so can be ignored
            for (int i = 1; i < ColorTable.Count; ++i)
            {
                RootGroup.ReplaceColor(i, -i);
            }

            // Replace with positive, highest-priority color indicies
            for (int i = 1; i < ColorTable.Count; ++i)
            {
                int hisDex = other.ColorTable.FindIndex(ColorTable[i]);
                // Each local colour is replaced by its index in the other document's table.
                RootGroup.ReplaceColor(-i, hisDex);
            }
            // Changed indexes change the markup length, so cached positions are discarded.
            RootGroup.RtfPosReset();
            RootGroup.TextPosReset();
        }

        public void MergeFontTable(RtfDocument other)
        {
            if (FontTable == null || other.FontTable == null)
                return;

            // Change local font references out of the way by replacing with negative complemental indexes 
            for (int i = 0; i < FontTable.Fonts.Count; ++i)
            {
                int iIdx = FontTable.Fonts[i].Number.Value;
                // Bitwise complement is used because font 0 is valid and -0 would equal 0. For
                // example, 0 becomes -1 and 3 becomes -4, and ~~x restores x.
                RootGroup.ReplaceFont(iIdx, ~iIdx); // ~x = -x-1
            }

            // Replace with positive, highest priority font indicies
            for (int i = 0; i < FontTable.Fonts.Count; ++i)
            {
                // IndexFromFont gives a list position in the other table; its font number, not the
                // position, is written into the markup.
                int ourDex = other.FontTable.IndexFromFont(FontTable.Fonts[i]);
                int hisIdx = other.FontTable.Fonts[ourDex].Number.Value;
                int ourIdx = FontTable.Fonts[i].Number.Value;
                RootGroup.ReplaceFont(~ourIdx, hisIdx);
            }

            // We should now have a list of fonts which includes the second set, so we can remap the default font to his set
            DefaultFont defFont = RootGroup.FindWord(typeof(DefaultFont)) as DefaultFont;
            if (defFont != null)
            {
                // The default font number is only remapped when a font of this table has it; it
                // becomes the number of the same font in his table.
                RtfFont ourDefault = FontTable.Fonts.Find(font => font.Number == defFont.Parms);
                if (ourDefault != null)
                {
                    defFont.Parms = other.FontTable.Fonts[other.FontTable.IndexFromFont(ourDefault)].Number;
                }
            }

            // Can't add fonts to the font table wihout going through the whole merge again
            // for the fonts just added
            FontTable.InitFontCollection();
            RootGroup.RtfPosReset();
            RootGroup.TextPosReset();
        }

        public void Merge(RtfDocument other, int textPos)
        {
            // Note:
            // We are treating first document as first, and newest.
            // Unfortunately signatures treat the earlier stuff as more privileged.
            // As we need to merge bottom-to-top, we will change the signature to merge
            // the newest between this and the 2nd rtf
            RtfDocument repackedOther = other.Clone() as RtfDocument;

            // get rid of colors from 2nd doc
            repackedOther.MergeColorTable(this);

            // get rid of fonts from 2nd doc
            repackedOther.MergeFontTable(this);

            // Now just add the new markup wherever
            string markup = repackedOther.Fragment(0, -1, false, true);
            InsertFragment(markup, textPos);
        }

        public static RtfDocument operator +(RtfDocument a, RtfDocument b)
        {
            // Merges b into a and returns a itself; a is changed in place.
            a.Merge(b, -1);
            return a;
        }

        #endregion methods to find locations and formatting

        #region IMelmetoDOM Members & IFormatWriter members & IStreamParser members

        #region IFormatWriter members

        public void Render(PlainTextWriter textWriter)
        {
            textWriter.Write(Text);
        }

        public void Render(RtfTextWriter rtfWriter)
        {
            throw new NotImplementedException("Call the Write method on the rtfWriter instead");
        }

        public void Render(HtmlTextWriter textWriter)
        {
            if (_rtfToHtmlConverter == null)
            {
                throw new InvalidOperationException("No conversion from RTF to HTML exists.");
            }
            // The document is serialised as code page 1252 markup into a temporary stream, then
            // handed to the registered converter.
            FileBackedMemoryStream rtfMarkup = new FileBackedMemoryStream();
            using (StreamWriter rtfStreamWriter = new StreamWriter(new NonClosingStreamWrapper(rtfMarkup), Encoding.GetEncoding(1252)))
            {
                Save(rtfStreamWriter);
            }
            rtfMarkup.Position = 0;
            _rtfToHtmlConverter.Convert(rtfMarkup, textWriter.BaseWriter, textWriter.Encoding);
        }

        #endregion

        public object Clone()
        {
            // Cloning by reparsing the serialised markup gives an independent tree.
            return new RtfDocument(this.RtfText);
        }

        private void CreateFontTable()
        {
            if (RootGroup == null)
                throw new ArgumentException("No root group, cannot create font table. Load a document first.");
            // Tables are only created for a full document that starts with \rtf; otherwise the
            // field stays null.
            if (!RootGroup.FirstWord.ControlWord.Equals("rtf"))
                return;
            RtfGroup grp = new RtfGroup(RootGroup);
            grp.OwnerDocument = this;
            ControlWords.FontTable tableDef = new ControlWords.FontTable("fonttbl", null, grp);
            grp.Children.Add(tableDef);
            // The new table group goes before the first child that is not one of the header words
            // \rtf, \ansi, \ansicpg or \deff, which keeps those words first.
            foreach (RtfBase bas in RootGroup.Children)
            {
                RtfControlWord word = bas as RtfControlWord;
                if (word != null)
                {
                    if (word.ControlWord.Equals("rtf") || word.ControlWord.Equals("ansi") ||
                        word.ControlWord.Equals("ansicpg") || word.ControlWord.Equals("deff"))
                        continue;
                    RootGroup.Children.Insert(RootGroup.Children.IndexOf(bas), grp);
                }
                else
                {
                    RootGroup.Children.Insert(RootGroup.Children.IndexOf(bas), grp);
                }
                break; // Done it
            }
            RootGroup.RtfPosReset();
            RootGroup.TextPosReset();

            return;
        }
        private void CreateColorTable()
        {
            if (RootGroup == null)
                throw new ArgumentException("No root group, cannot create color table. Load a document first.");
            if (!RootGroup.FirstWord.ControlWord.Equals("rtf"))
                return;
            RtfGroup grp = new RtfGroup(RootGroup);
            grp.OwnerDocument = this;
            ControlWords.ColorTable tableDef = new ControlWords.ColorTable("colortbl", null, grp);
            grp.Children.Add(tableDef);
            foreach (RtfBase bas in RootGroup.Children)
            {
                RtfControlWord word = bas as RtfControlWord;
                if (word != null)
                {
                    if (word.ControlWord.Equals("rtf") || word.ControlWord.Equals("ansi") ||
                        word.ControlWord.Equals("ansicpg") || word.ControlWord.Equals("deff"))
                        continue;
                    RootGroup.Children.Insert(RootGroup.Children.IndexOf(bas), grp);
                }
                else
                {
                    RootGroup.Children.Insert(RootGroup.Children.IndexOf(bas), grp);
                }
                break; // Done it
            }
            // Reading ColorTable here goes through the getter, so the table is looked up again
            // after the group is inserted.
            ColorTable.FindIndex(System.Drawing.Color.Transparent);
            RootGroup.RtfPosReset();
            RootGroup.TextPosReset();

            return;
        }

        public DOMType domType
        {
            get { return DOMType.Rtf; }
        }

        public bool Split(DOMSplitter domSplitter, out IMelmetoDOM domBefore, out IMelmetoDOM domAfter, bool includeSplitInAfterDom)
        {
            RtfDocument docBefore = this;
            // docBefore stays this document and docAfter stays empty unless a regex split matches;
            // without useRegEx the method always returns false.
            RtfDocument docAfter = new RtfDocument();
            bool fValueMatched = false;

            if (domSplitter.useRegEx)
            {
                string before, value, after;
                if ((fValueMatched = domSplitter.Match(Text, out before, out value, out after)))
                {
                    if (includeSplitInAfterDom == true)
                    {
                        // The before part ends at the character before the match. The after part
                        // starts at the match, or just past it when includeSplitInAfterDom is
                        // false.
                        string rtfBefore = Fragment(0, before.Length - 1, true, true);
                        string rtfAfter = Fragment(before.Length, -1, !domSplitter.Fragment, true);
                        docBefore = new RtfDocument(rtfBefore);
                        docAfter = new RtfDocument(rtfAfter);
                    }
                    else
                    {
                        string rtfBefore = Fragment(0, before.Length - 1, true, true);
                        string rtfAfter = Fragment(before.Length + value.Length, -1, !domSplitter.Fragment, true);
                        docBefore = new RtfDocument(rtfBefore);
                        docAfter = new RtfDocument(rtfAfter);
                    }
                }
            }
            domBefore = docBefore;
            domAfter = docAfter;
            return fValueMatched;
        }

        /// <summary>
        /// Lists each "\binN" block of an RTF stream as an embedded image substream. The result is
        /// null when the stream does not start with "{\rtf1".
        /// </summary>
        public List<StreamDescriptor> TryParse(StreamExtractorState state)
        {
            List<StreamDescriptor> descendants = null;
            Stream s = state.Stream;
            // Code page 1252 is single-byte, so reader positions line up with byte offsets in the
            // stream used for the substreams.
            TokenReader tr = new TokenReader(new StreamReader(s, Encoding.GetEncoding(1252)));
            if (tr.CompareTo(@"{\rtf1"))
            {
                descendants = new List<StreamDescriptor>();
                // Skips "{\rtf" only; the following character is then scanned like any other.
                tr.Advance(5);
                int nEmbedded = 1;
                while (tr.DataRemains)
                {
                    if (tr.CompareTo(@"\bin"))
                    {
                        tr.Advance(4);
                        int? binTagLength = RtfControlWord.ParseParms(tr);
                        if (tr.FirstChar == ' ')
                            tr.Advance();
                        // A missing or negative length, or a block that runs past the end of a
                        // seekable stream, ends the scan and keeps the images already found.
                        if (!binTagLength.HasValue || binTagLength.Value < 0)
                            break;
                        if (s.CanSeek && tr.Position + (long)binTagLength.Value > s.Length)
                            break;
                        descendants.Add(new StreamDescriptor(new SubStream(s, tr.Position, tr.Position + binTagLength.Value),
                                                             String.Format("Image {0} in Rtf document in {1}", nEmbedded, state.ParentLocation)));
                        tr.Advance(binTagLength.Value);
                        ++nEmbedded;
                        continue;
                    }
                    tr.Advance();
                }
            }
            return descendants;
        }

        #endregion IMelmetoDOM Members & IFormatWriter members & IStreamParser members

        public interface IConvertRtfToHtml
        {
            void Convert(Stream inputRtf, TextWriter output, Encoding outputEncoding);
        }

        /// <summary>
        /// One converter serves all documents; until one is registered, HTML rendering throws.
        /// </summary>
        public static void RegisterRtfToHtmlConverter(IConvertRtfToHtml converter)
        {
            _rtfToHtmlConverter = converter;
        }

        /// <summary>
        /// before and after select the search side within pos_mask; root_flag sits outside that
        /// mask.
        /// </summary>
        [Flags]
        public enum CaretFindPosition
        {
            before = 0x1,
            after = 0x2,
            root_flag = 0x10,
            pos_mask = 0x0F
        }
        public enum CaretFindState
        {
            notfound = 0,
            found = 1,
            foundafter = 2
        }
        public enum CompatibilityMode
        {
            UnmanagedDLL,
            RichEdit20W
        }
    }
}
