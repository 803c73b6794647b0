/*
 * Turns RTF control words and control symbols from a token stream into typed node objects, and
 * writes those nodes back out as plain text, HTML or RTF. Parse consumes the backslash, then
 * either letters or a single symbol character, then an optional signed number. It looks the name
 * up in a shared static table that maps names to node classes and builds the node through
 * Activator, falling back to a plain RtfControlWord when no entry matches. The table is filled
 * once, under a lock, on the first Parse call. Subclasses override Write to emit characters and
 * record their positions, or update a Formatting record. FormatBase subclasses also report through
 * CanNormalize whether their formatting change can be dropped from a range.
 */
namespace Melmeto.Data.DOM.Rtf
{
  using System;
  using System.Text;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  using System.Security;

  using Melmeto.Data.Converters;
  using Melmeto.Data.DOM.Rtf.ControlWords;
  using FormatBase = Melmeto.Data.DOM.Rtf.ControlWords.FormatBase;
  using Object = Melmeto.Data.DOM.Rtf.ControlWords.Object;

  /// <summary>
  /// Base node for any control word: it holds the word text and optional numeric parameter,
  /// contributes no characters to plain text or HTML, and writes only its own source form to RTF.
  /// </summary>
  internal class RtfControlWord : RtfBase
  {
    private string m_word;
    private Nullable<int> m_parms;
    /// <summary>
    /// Maps each word or symbol name to the node type built for it; several names share one type,
    /// and a name absent here produces a plain RtfControlWord. It is shared by all parses and
    /// filled on first use.
    /// </summary>
    private static Dictionary<string, Type> m_colControlWords = new Dictionary<string, Type>();

    /// <summary>
    /// Every type registered in the table needs a constructor with exactly this (string, int?,
    /// RtfGroup) signature, because Parse builds nodes through Activator.CreateInstance with these
    /// three arguments.
    /// </summary>
    public RtfControlWord(string word, Nullable<int> parms, RtfGroup parentGroup) : base(parentGroup)
    {
      this.m_word = word;
      this.m_parms = parms;
    }

    public string ControlWord
    {
      get { return m_word; }
      // Writable inside the assembly so EightBitChar can append its two hex digits, which makes
      // ToString reproduce the full symbol.
      internal set { m_word = value; }
    }

    public Nullable<int> Parms
    {
      get { return m_parms; }
      // Writable inside the assembly so ColorBase.ReplaceColor can renumber a colour index in
      // place.
      internal set { m_parms = value; }
    }

    /// <summary>
    /// A toggle word with no parameter, such as \b, counts as on. With a parameter it is on only
    /// for a positive value, so \b1 gives true, while \b0 and any negative value give false.
    /// </summary>
    public bool SwitchedOn
    {
      get
      {
        if (Parms.HasValue)
        {
          if (Parms.HasValue)
          {
            return (Parms.Value > 0);
          }
          else
          {
            return false;
          }
        }
        else
          return true;
      }
    }

    #region Write methods
    /// <summary>
    /// Writes no characters, but sets TextPos and TextEnd to the current count so the node has an
    /// empty text span at this point; CaretPosToRtfPos uses that span to map a caret sitting here.
    /// </summary>
    internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
    {
      TextPos = writer.NumWritten;
      TextEnd = writer.NumWritten;
      return;
    }
    /// <summary>
    /// Nor does it write HTML; the words that switch HTML output off override this.
    /// </summary>
    internal override void Write(UnicodeSkipWriter<HtmlTextWriter> writer)
    {
    }
    /// <summary>
    /// Emits the source form from ToString, for example "\fs24", and sets NeedsSpace so the writer
    /// separates it from following letters or digits that would otherwise merge into the word.
    /// RtfPos and RtfEnd bracket that text only when the writer tracks positions.
    /// </summary>
    internal override void Write(WhitespaceSkipWriter<RtfTextWriter> writer)
    {
      if (writer.UpdatePositionData) RtfPos = writer.NumWritten;

      String s = this.ToString();
      writer.Write(s);
      writer.NeedsSpace = true;

      if (writer.UpdatePositionData) RtfEnd = writer.NumWritten;

      return;
    }
    #endregion // Write methods

    /// <summary>
    /// The count check runs inside the lock, so only the first caller fills the table and later
    /// calls return at once. Dictionary.Add throws on a duplicate key, so each name may be
    /// registered only once below.
    /// </summary>
    private static void InitializeControlWordCollectionIfRequired()
    {
      lock (m_colControlWords)
      {
        if (m_colControlWords.Count > 0) return;

        // Common document structure (and misc.) tag handling
        m_colControlWords.Add("pard", typeof(Pard));              // Start default paragraph
        m_colControlWords.Add("plain", typeof(Plain));            // Reset character formatting

        // Common character formatting tags
        m_colControlWords.Add("deff", typeof(DefaultFont));     // Set default font
        m_colControlWords.Add("b", typeof(Bold));               // Bold
        m_colControlWords.Add("i", typeof(Italic));             // Italic
        m_colControlWords.Add("ul", typeof(Underline));         // Single underline
        m_colControlWords.Add("strike", typeof(Strike));        // Single strikethrough
        m_colControlWords.Add("ulnone", typeof(UnderlineNone));         // No underline
        m_colControlWords.Add("cf", typeof(FontColor));         // Foreground color
        m_colControlWords.Add("lang", typeof(Language));        // Set language

        m_colControlWords.Add("highlight", typeof(Highlight));  // text highlight color

        // Paragraph handling
        m_colControlWords.Add("ql", typeof(AlignLeft));   // Left aligned
        m_colControlWords.Add("qc", typeof(AlignCenter)); // Centered
        m_colControlWords.Add("qr", typeof(AlignRight));  // Right aligned
        m_colControlWords.Add("qj", typeof(AlignJustify));// Justified
        m_colControlWords.Add("par", typeof(Par));      // New paragraph line

        m_colControlWords.Add("line", typeof(Line));    // Line break
        m_colControlWords.Add("tab", typeof(Tab));      // Tab character

        //misc symbols
        m_colControlWords.Add("bullet", typeof(Bullet));        // bullet character
        m_colControlWords.Add("emdash", typeof(EmDash));        // em dash
        m_colControlWords.Add("endash", typeof(EnDash));        // en dash
        m_colControlWords.Add("emspace", typeof(EmSpace));      // em space
        m_colControlWords.Add("enspace", typeof(EnSpace));      // en space

        m_colControlWords.Add("lquote", typeof(LeftQuote));       // left single quotation mark
        m_colControlWords.Add("rquote", typeof(RightQuote));      // right single quotation mark
        m_colControlWords.Add("ldblquote", typeof(LeftDoubleQuote));  // left dboule quotation mark
        m_colControlWords.Add("rdblquote", typeof(RightDoubleQuote)); // right double quotation mark

        // Table handling
        m_colControlWords.Add("cell", typeof(Cell));    // Table cell
        m_colControlWords.Add("nestcell", typeof(Cell));// Table cell in nested table
        m_colControlWords.Add("row", typeof(Row));      // Table row
        m_colControlWords.Add("nestrow", typeof(Row));  // Table row in nested table

        // Image handling
        m_colControlWords.Add("pict", typeof(Pict));    // Picture
        m_colControlWords.Add("object", typeof(Object));// OLE object
        m_colControlWords.Add("objattph", typeof(ObjectPlaceholder)); // OLE object placeholder

        // Escaped literals
        m_colControlWords.Add("{", typeof(EscapedControlSymbol));
        m_colControlWords.Add("}", typeof(EscapedControlSymbol));
        m_colControlWords.Add("\\", typeof(EscapedControlSymbol));

        // Common document structure handling
        m_colControlWords.Add("ansicpg", typeof(AnsiCodePage));
        m_colControlWords.Add("fonttbl", typeof(FontTable));      // Font table
        m_colControlWords.Add("f", typeof(Font));                 // Font number

        // Common character formatting tags
        m_colControlWords.Add("fs", typeof(FontSize));            // Font size

        // Font family tags  
        m_colControlWords.Add("fnil", typeof(FontFamily));
        m_colControlWords.Add("froman", typeof(FontFamily));
        m_colControlWords.Add("fswiss", typeof(FontFamily));
        m_colControlWords.Add("fmodern", typeof(FontFamily));
        m_colControlWords.Add("fscript", typeof(FontFamily));
        m_colControlWords.Add("fdecor", typeof(FontFamily));
        m_colControlWords.Add("ftech", typeof(FontFamily));
        m_colControlWords.Add("fbidi", typeof(FontFamily));

        m_colControlWords.Add("fcharset", typeof(FontCharset));
        m_colControlWords.Add("fprq", typeof(FontPitch));

        m_colControlWords.Add("colortbl", typeof(ColorTable));    // Color table
        m_colControlWords.Add("stylesheet", typeof(MarkUnknown));   // Style sheet
        m_colControlWords.Add("author", typeof(MarkUnknown));       // Author (in info science)
        m_colControlWords.Add("buptim", typeof(MarkUnknown));       // Backup time (in info section)
        m_colControlWords.Add("comment", typeof(MarkUnknown));      // Comment (in info section)
        m_colControlWords.Add("creatim", typeof(MarkUnknown));      // Creation time (in info section)
        m_colControlWords.Add("doccomm", typeof(MarkUnknown));      // Document comment (in info section)
        m_colControlWords.Add("footer", typeof(MarkUnknown));       // Footer
        m_colControlWords.Add("footerf", typeof(MarkUnknown));      // First page footer
        m_colControlWords.Add("footerl", typeof(MarkUnknown));      // Left page footer
        m_colControlWords.Add("footerr", typeof(MarkUnknown));      // Right page footer
        m_colControlWords.Add("footnote", typeof(MarkUnknown));     // Footnote
        m_colControlWords.Add("ftncn", typeof(MarkUnknown));        // Footnote continuation notice
        m_colControlWords.Add("ftnsep", typeof(MarkUnknown));       // Footnote separator
        m_colControlWords.Add("ftnsepc", typeof(MarkUnknown));      // Fotnote continuation separator
        m_colControlWords.Add("header", typeof(MarkUnknown));       // Header
        m_colControlWords.Add("headerf", typeof(MarkUnknown));      // First page header
        m_colControlWords.Add("headerl", typeof(MarkUnknown));      // Left page header
        m_colControlWords.Add("headerr", typeof(MarkUnknown));      // Right page header
        m_colControlWords.Add("info", typeof(MarkUnknown));         // Info science group
        m_colControlWords.Add("keywords", typeof(MarkUnknown));     // Keywords (in info group)
        m_colControlWords.Add("operator", typeof(MarkUnknown));     // Operator (in info group)
        m_colControlWords.Add("printim", typeof(MarkUnknown));      // Print time (in info group)
        m_colControlWords.Add("private1", typeof(MarkUnknown));     // Reserved for private use
        m_colControlWords.Add("revtim", typeof(MarkUnknown));       // Revision time
        m_colControlWords.Add("rxe", typeof(MarkUnknown));          // Index entry reference
        m_colControlWords.Add("subject", typeof(MarkUnknown));      // Subject (in info group)
        m_colControlWords.Add("tc", typeof(MarkUnknown));           // Table of contents entry
        m_colControlWords.Add("title", typeof(MarkUnknown));        // Title (in info group)
        m_colControlWords.Add("txe", typeof(MarkUnknown));          // XE group
        m_colControlWords.Add("xe", typeof(MarkUnknown));           // Index entry reference

        // Misc. symbol handling
        m_colControlWords.Add("~", typeof(NonBreakingSpace));
        m_colControlWords.Add("-", typeof(OptionalHyphen));
        m_colControlWords.Add("_", typeof(NonBreakingHyphen));

        // The \* destination marker maps to the same type as the unread groups above.
        m_colControlWords.Add("*", typeof(MarkUnknown));            // Destination control symbol

        // 8-bit characters
        m_colControlWords.Add("'", typeof(EightBitChar));           // Hex value of character

        // Text attributes
        m_colControlWords.Add("v", typeof(HiddenText));             // Hidden text

        // Document protection level handling
        m_colControlWords.Add("protect", typeof(Protected));        // Protection

        // Unicode characters
        m_colControlWords.Add("uc", typeof(UnicodeWidth));          // skip width
        m_colControlWords.Add("u", typeof(UnicodeChar));            // character

        // Paragraph numbering handling (skip all paragraph numbering)
        m_colControlWords.Add("pntext", typeof(PnText));            // pn text string

        //Unsupported control words
        m_colControlWords.Add("listtext", typeof(MarkOpaque));          // Unsupported control word
        m_colControlWords.Add("field", typeof(MarkOpaque));            // Field specified in Word 97 through 2003 only (not supported in Word 6.0)
        m_colControlWords.Add("shppict", typeof(MarkOpaque));
        m_colControlWords.Add("nonshppict", typeof(MarkUnknown));

        // Hightlight character and paragraph Background
        m_colControlWords.Add("cb", typeof(BackgroundColor));
        m_colControlWords.Add("chshdng", typeof(CharacterShading));
        m_colControlWords.Add("chcfpat", typeof(ForegroundPatternColor));
        m_colControlWords.Add("chcbpat", typeof(BackgroundPatternColor));

        m_colControlWords.Add("bin", typeof(Bin));
      }
    }

    /// <summary>
    /// A non-letter after the backslash forms a one-character symbol and sets fIsSymbol. Otherwise
    /// letters are gathered until the first non-letter or the end of data, so "\fs24" yields "fs"
    /// and leaves the reader on '2'.
    /// </summary>
    private static string ParseControlWord(TokenReader reader, out bool fIsSymbol)
    {
      string sWord = "";
      StringBuilder sb = new StringBuilder();

      if (!Char.IsLetter(reader.FirstChar))
      {
        fIsSymbol = true;
        sb.Append(reader.FirstChar);
        reader.Advance();
      }
      else
      {
        fIsSymbol = false;
        while (reader.DataRemains)
        {
          if (Char.IsLetter(reader.FirstChar))
          {
            sb.Append(reader.FirstChar);
            reader.Advance();
          }
          else
          {
            break;
          }
        }
      }
      sWord = sb.ToString();

      return sWord;
    }

    /// <summary>
    /// Returns null and leaves the reader untouched when the next character is neither a digit nor
    /// a minus. Otherwise it reads an optional minus, then digits: "-12" sets negParm, val goes 0,
    /// 1, 12, and -12 is returned. A lone "-" before a non-digit consumes the minus and returns 0.
    /// </summary>
    internal static Nullable<int> ParseParms(TokenReader reader)
    {
      if ((!Char.IsDigit(reader.FirstChar)) && (reader.FirstChar != '-')) return null;
      if (!reader.DataRemains) return null;

      bool negParm = false;
      if (reader.FirstChar == '-')
      {
        negParm = true;
        reader.Advance();
      }

      int val = 0;
      while (reader.DataRemains && Char.IsDigit(reader.FirstChar))
      {
        val *= 10;
        val += (reader.FirstChar - '0');
        reader.Advance();
      }

      if (negParm) val = -val;
      return val;
    }

    /// <summary>
    /// Expects the reader on the backslash. The table must be filled before the lookup, and only
    /// letter words get a numeric parameter, because symbols such as \' carry their own syntax. For
    /// "\b0 text" this yields word "b" and parameter 0, swallows the space, and returns a Bold node
    /// with the reader on 't'.
    /// </summary>
    internal static RtfControlWord Parse(TokenReader reader, RtfGroup parentGroup)
    {
      InitializeControlWordCollectionIfRequired();

      // Each control word starts with a backslash, so this should always be true.
      if (reader.FirstChar != '\\')
      {
        throw new ArgumentException(String.Format("An RtfControlWord starts with '\\', but the parser discovered '{0}'", reader.FirstChar));
      }
      reader.Advance();
      bool fIsSymbol = false;
      string sWord = ParseControlWord(reader, out fIsSymbol);

      int? nParms = null;
      if (!fIsSymbol)
      {
        nParms = ParseParms(reader);
        // If there's a space character directly after the parm, is should be swallowed,
        // as it is just a sentinel between the parameter and the next character
        if (reader.FirstChar == ' ') reader.Advance();
      }

      RtfControlWord oWord = null;
      if (m_colControlWords.ContainsKey(sWord))
      {
        // The mapped type's constructor runs here, so side effects such as AnsiCodePage setting
        // the group encoding or ColorTable registering a handler happen during parsing.
        oWord = Activator.CreateInstance(m_colControlWords[sWord],
                                          sWord, nParms, parentGroup) as RtfControlWord;
      }

      if (oWord == null)
      {
        oWord = new RtfControlWord(sWord, nParms, parentGroup);
      }

      // Custom parameter parsing runs only for symbols, and only when the node built is a
      // ControlSymbol that asks for it. EightBitChar does this to read its hex digits.
      if(fIsSymbol)
      {
        ControlSymbol sym = oWord as ControlSymbol;
        if ((sym != null) && (sym.HasCustomParms))
        {
          sym.ParseCustomParms(reader);
        }
      }

      return oWord;
    }

    #region Implementation of IRtfOutputSkip
    /// <summary>
    /// A node with an empty text span matches only a caret exactly at its TextEnd, and maps it to
    /// RtfEnd, the point after the word in the RTF. For a non-empty span, the pos_mask bits of
    /// findPos choose RtfPos (before) or RtfEnd (after). Any other masked value leaves foundPos
    /// unchanged but still reports found.
    /// </summary>
    internal override RtfDocument.CaretFindState CaretPosToRtfPos(int caretPos, RtfDocument.CaretFindPosition findPos, ref int foundPos)
    {
      if (!this.IntersectsTextPos(caretPos, (this.TextLen > 0))) return RtfDocument.CaretFindState.notfound;
      if (this.TextLen == 0)
      {
        if (caretPos == this.TextEnd.Value)
        {
          foundPos = this.RtfEnd.Value;
          return RtfDocument.CaretFindState.found;
        }
        else
          return RtfDocument.CaretFindState.notfound;
      }

      switch (findPos & RtfDocument.CaretFindPosition.pos_mask)
      {
        case RtfDocument.CaretFindPosition.before:
          foundPos = this.RtfPos.Value;
          break;
        case RtfDocument.CaretFindPosition.after:
          foundPos = this.RtfEnd.Value;
          break;
      }
      return RtfDocument.CaretFindState.found;
    }

    /// <summary>
    /// The word is written when it must appear standalone or its RTF span falls inside the range.
    /// Otherwise a formatting word still updates currentFormat, so text in the fragment keeps the
    /// formatting in effect at its start. For example, a \b lying before the range is not written
    /// but still sets Bold.
    /// </summary>
    internal override void Fragment(int rtfStart, int rtfEnd, WhitespaceSkipWriter<RtfTextWriter> writer, Formatting currentFormat)
    {
      bool fFormatEmitRequired = false;

      if (this.OutputForStandalone(writer)) fFormatEmitRequired = true;
      if (this.IntersectsRtfPos(rtfStart, rtfEnd)) fFormatEmitRequired = true;

      if (fFormatEmitRequired)
      {
        this.Write(writer);
      }
      else
      {
        // We need to do this because the FormatBase limits the formatting
        // change if 'this' control word has no effect in the current format.
        if (this is FormatBase)
        {
          FormatBase fb = this as FormatBase;
          fb.UpdateFormatting(currentFormat);
        }
      }
    }
    #endregion

    /// <summary>
    /// Rebuilds the source form: a backslash, the word, then the parameter if present, for example
    /// "\fs24" or "\b-1". For \' the word already holds the two appended hex digits.
    /// </summary>
    public override string ToString()
    {
      StringBuilder sb = new StringBuilder("\\");
      sb.Append(ControlWord);
      if (Parms != null)
      {
        sb.Append(Parms.Value);
      }

      return sb.ToString();
    }
  }
}

namespace Melmeto.Data.DOM.Rtf.ControlWords
{
  using System;
  using System.Text;
  using System.Runtime.InteropServices;
  using System.Security;

  using Melmeto.Data.Converters;

  /// <summary>
  /// UpdateFormatting applies the word's effect to a Formatting record. CanNormalize, as
  /// implemented by the value-based subclasses, is false only when start lacks the word's value and
  /// end has it, meaning the word itself makes the change across the range.
  /// </summary>
  internal abstract class FormatBase : RtfControlWord
  {
    public FormatBase(string word, Nullable<int> parms, RtfGroup parentGroup) : base (word, parms, parentGroup) { }

    internal abstract void UpdateFormatting(Formatting formatting);
    internal abstract bool CanNormalize(Formatting start, Formatting end);
  }

  internal class AlignCenter : FormatBase
  {
    public AlignCenter(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) {}

    internal override void UpdateFormatting(Formatting formatting)
    {
      formatting.ParagraphAlign = Formatting.ParagraphAlignment.Center;
      return;
    }

    /// <summary>
    /// With start Left and end Center, the result is false because this word makes the change; with
    /// start already Center, or end not Center, the result is true.
    /// </summary>
    internal override bool CanNormalize(Formatting start, Formatting end)
    {
      if (end.ParagraphAlign != Formatting.ParagraphAlignment.Center) return true;
      if (start.ParagraphAlign == Formatting.ParagraphAlignment.Center) return true;
      return false;
    }
  }

  internal class AlignJustify : FormatBase
  {
    public AlignJustify(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void UpdateFormatting(Formatting formatting)
    {
      formatting.ParagraphAlign = Formatting.ParagraphAlignment.Justify;
      return;
    }

    internal override bool CanNormalize(Formatting start, Formatting end)
    {

      if (end.ParagraphAlign != Formatting.ParagraphAlignment.Justify) return true;
      if (start.ParagraphAlign == Formatting.ParagraphAlignment.Justify) return true;
      return false;
    }
  }

  internal class AlignLeft : FormatBase
  {
    public AlignLeft(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void UpdateFormatting(Formatting formatting)
    {
      formatting.ParagraphAlign = Formatting.ParagraphAlignment.Left;
      return;
    }
    internal override bool CanNormalize(Formatting start, Formatting end)
    {
      if (end.ParagraphAlign != Formatting.ParagraphAlignment.Left) return true;
      if (start.ParagraphAlign == Formatting.ParagraphAlignment.Left) return true;
      return false;
    }
  }

  internal class AlignRight : FormatBase
  {
    public AlignRight(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void UpdateFormatting(Formatting formatting)
    {
      formatting.ParagraphAlign = Formatting.ParagraphAlignment.Right;
      return;
    }

    internal override bool CanNormalize(Formatting start, Formatting end)
    {
      if (end.ParagraphAlign != Formatting.ParagraphAlignment.Right) return true;
      if (start.ParagraphAlign == Formatting.ParagraphAlignment.Right) return true;
      return false;
    }
  }

  /// <summary>
  /// The constructor sets the parent group's Encoding from the parameter, so \ansicpg1252 selects
  /// code page 1252. A parameter is required, because Parms.Value is read.
  /// </summary>
  internal class AnsiCodePage : RtfControlWord
  {
    public AnsiCodePage(string word, Nullable<int> parms, RtfGroup parentGroup)
      : base(word, parms, parentGroup)
    {
      // This is one of the few cases when we can modify our parents data.
      parentGroup.Encoding = System.Text.Encoding.GetEncoding(this.Parms.Value);
    }
  }

  /// <summary>
  /// ReplaceColor renumbers a colour index word: for \cf3, ReplaceColor(3, 5) makes it \cf5, and
  /// ToString reflects the change. Words with no parameter or a different index are left alone.
  /// </summary>
  internal abstract class ColorBase : FormatBase
  {
    public ColorBase(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal void ReplaceColor(int from, int to)
    {
      if (Parms == from && Parms != null)
      {
        Parms = to;
      }
    }
  }

  /// <summary>
  /// UpdateFormatting and CanNormalize read Parms.Value, so this word needs a parameter (the colour
  /// index).
  /// </summary>
  internal class BackgroundColor : ColorBase
  {
    public BackgroundColor(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void UpdateFormatting(Formatting formatting)
    {
      formatting.BackgroundColor = this.Parms.Value;
      return;
    }

    internal override bool CanNormalize(Formatting start, Formatting end)
    {
      if (end.BackgroundColor != this.Parms.Value) return true;
      if (start.BackgroundColor == this.Parms.Value) return true;
      return false;
    }
  }

  internal class BackgroundPatternColor : ColorBase
  {
    public BackgroundPatternColor(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void UpdateFormatting(Formatting formatting)
    {
      formatting.BackgroundPatternColor = this.Parms.Value;
      return;
    }

    internal override bool CanNormalize(Formatting start, Formatting end)
    {
      if (end.BackgroundPatternColor != this.Parms.Value) return true;
      if (start.BackgroundPatternColor == this.Parms.Value) return true;
      return false;
    }
  }

  /// <summary>
  /// Raised by the Bin constructor whenever a \bin word is parsed.
  /// </summary>
  public class BinTagNotImplementedException : Exception
  {
    public BinTagNotImplementedException() : base()
    {

    }
  }

  /// <summary>
  /// Building this node always throws. Because Parse creates nodes through
  /// Activator.CreateInstance, the exception reaches the caller of Parse wrapped in a
  /// TargetInvocationException.
  /// </summary>
  internal class Bin : RtfControlWord
  {
    public Bin(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup)
    {
      throw new BinTagNotImplementedException();
    }
  }

  /// <summary>
  /// Uses SwitchedOn, so \b sets Bold to true and \b0 sets it to false.
  /// </summary>
  internal class Bold : FormatBase
  {
    public Bold(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void UpdateFormatting(Formatting formatting)
    {
      formatting.Bold = this.SwitchedOn;
      return;
    }

    internal override bool CanNormalize(Formatting start, Formatting end)
    {
      if (end.Bold != this.SwitchedOn) return true;
      if (start.Bold == this.SwitchedOn) return true;
      return false;
    }
  }

  internal class Bullet : RtfControlWord
  {
    public Bullet(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    /// <summary>
    /// Writes one character only while the writer is producing text, recording its span. Otherwise
    /// it writes nothing and leaves TextPos and TextEnd as they were.
    /// </summary>
    internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
    {
      if (!writer.OutputInText) return;
      TextPos = writer.NumWritten;
      writer.Write('\u2022');
      TextEnd = writer.NumWritten;
    }
  }

  /// <summary>
  /// A table cell or nested cell boundary becomes a single space in plain text.
  /// </summary>
  internal class Cell : RtfControlWord
  {
    public Cell(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
    {
      if (!writer.OutputInText) return;
      TextPos = writer.NumWritten;
      writer.Write(' ');
      TextEnd = writer.NumWritten;
    }
  }

  /// <summary>
  /// Stores the shading parameter in the formatting, so a parameter is required.
  /// </summary>
  internal class CharacterShading : FormatBase
  {
    public CharacterShading(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void UpdateFormatting(Formatting formatting)
    {
      formatting.CharacterShading = this.Parms.Value;
      return;
    }

    internal override bool CanNormalize(Formatting start, Formatting end)
    {
      if (end.CharacterShading != this.Parms.Value) return true;
      if (start.CharacterShading == this.Parms.Value) return true;
      return false;
    }
  }

  /// <summary>
  /// Marks the parent group as not contributing text and as starting on a new line. It then
  /// installs a new RtfColorTable on the document and subscribes it to the group's parse-complete
  /// event, because the colour entries follow this word and exist only once the whole group has
  /// been parsed.
  /// </summary>
  internal class ColorTable : RtfControlWord
  {
    public ColorTable(string word, Nullable<int> parms, RtfGroup parentGroup)
      : base(word, parms, parentGroup)
    {
      this.ParentGroup.OutputLineBeforeGroup = true;
      this.ParentGroup.ContributesToTextRendering = false;

      RtfColorTable coltbl = new RtfColorTable(parentGroup);
      this.ParentGroup.OwnerDocument.ColorTable = coltbl;
      this.ParentGroup.OnGroupParseComplete += new RtfGroup.GroupParseCompleteHandler(coltbl.OnGroupParseComplete);
    }
  }

  /// <summary>
  /// Clears NeedsSpace after writing, because a symbol such as "\~" ends by itself, and a following
  /// space would be read as document text.
  /// </summary>
  internal class ControlSymbol : RtfControlWord
  {
    public ControlSymbol(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void Write(WhitespaceSkipWriter<RtfTextWriter> writer)
    {
      base.Write(writer);
      writer.NeedsSpace = false;
      return;
    }


    /// <summary>
    /// False by default, so Parse calls ParseCustomParms only for subclasses that override this.
    /// </summary>
    internal virtual bool HasCustomParms
    {
      get { return false; }
    }

    internal virtual void ParseCustomParms(TokenReader reader)
    { }
  }

  /// <summary>
  /// Always false from CanNormalize, so a default-font word is never treated as droppable.
  /// </summary>
  internal class DefaultFont : FormatBase
  {
    public DefaultFont(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void UpdateFormatting(Formatting formatting)
    {
      formatting.DefaultFont = this.Parms.Value;
      return;
    }

    internal override bool CanNormalize(Formatting start, Formatting end)
    {
      return false;
    }
  }

  /// <summary>
  /// Holds the byte given by a "\'hh" symbol and writes it through the writer's code page, queuing
  /// lead bytes of double-byte code pages.
  /// </summary>
  internal class EightBitChar : ControlSymbol
  {
    private byte m_byte;

    [DllImport("kernel32.dll", CharSet=CharSet.Auto, EntryPoint="IsDBCSLeadByteEx")]
    [SuppressUnmanagedCodeSecurity]
    private static extern bool IsDBCSLeadByteExNative(
      int codePage,
      byte testChar
    );

    /// <summary>
    /// Off Windows the code page's own decoder tells a lead byte: it waits for a second byte.
    /// </summary>
    private static bool IsDBCSLeadByteEx(int codePage, byte testChar)
    {
      // On the Windows NT platform the native call answers directly.
      if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        return IsDBCSLeadByteExNative(codePage, testChar);
      Encoding encoding = Encoding.GetEncoding(codePage);
      // A single-byte encoding has no lead bytes. For a multi-byte code page, a decoder that
      // yields zero characters from this byte alone is holding it for a following byte.
      return !encoding.IsSingleByte && encoding.GetDecoder().GetCharCount(new byte[] { testChar }, 0, 1) == 0;
    }

    public EightBitChar(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override bool HasCustomParms
    {
      get { return true; }
    }

    internal byte Byte
    {
      get { return m_byte; }
    }

    /// <summary>
    /// Reads exactly the two characters after the apostrophe and appends them to ControlWord, so
    /// ToString reproduces them. "4a" becomes byte 0x4A, which is 74. Convert.ToByte throws a
    /// FormatException when they are not hex.
    /// </summary>
    internal override void ParseCustomParms(TokenReader reader)
    {
      StringBuilder sb = new StringBuilder();

      sb.Append(reader.FirstChar);
      reader.Advance();
      sb.Append(reader.FirstChar);
      reader.Advance();

      this.ControlWord += sb.ToString();

      m_byte = Convert.ToByte(sb.ToString(), 16);
    }

    /// <summary>
    /// A pending Skip count is consumed first: each such byte counts as one of the fallback
    /// characters skipped after a Unicode character. A lead byte arriving while the queue is empty
    /// is queued so it can pair with the next byte, and gets an empty span. Any other byte,
    /// including the partner of a queued lead byte, goes to writer.Write.
    /// </summary>
    internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
    {
      if (!writer.OutputInText) return;
      if (writer.Skip > 0)
      {
        writer.Skip--;
        return;
      }
      TextPos = writer.NumWritten;
      if (writer.MultiByteQueue.Count == 0 && IsDBCSLeadByteEx(writer.Encoding.CodePage, this.Byte))
      {
        writer.MultiByteQueue.Add(this.Byte);
      }
      else
      {
        writer.Write(this.Byte);
      }
      TextEnd = writer.NumWritten;
    }
  }

  /// <summary>
  /// Writes a single em dash while the writer is producing text, recording its one-character span.
  /// </summary>
  internal class EmDash : RtfControlWord
  {
    public EmDash(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
    {
      if (!writer.OutputInText) return;
      TextPos = writer.NumWritten;
      writer.Write('\u2014');        // unicode em-dash
      TextEnd = writer.NumWritten;
    }
  }

  /// <summary>
  /// Writes an ordinary space, not a dedicated em-space character, so plain-text positions advance
  /// by one.
  /// </summary>
  internal class EmSpace : RtfControlWord
  {
    public EmSpace(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) {}

    internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
    {
      if (!writer.OutputInText) return;
      TextPos = writer.NumWritten;
      writer.Write(' ');
      TextEnd = writer.NumWritten;
    }
  }

  internal class EnDash : RtfControlWord
  {
    public EnDash(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
    {
      if (!writer.OutputInText) return;
      TextPos = writer.NumWritten;
      writer.Write('\u2013');       // unicode en-dash
      TextEnd = writer.NumWritten;
    }
  }

  /// <summary>
  /// Like EmSpace, this writes an ordinary space, so plain-text positions advance by one.
  /// </summary>
  internal class EnSpace : RtfControlWord
  {
    public EnSpace(string word, Nullable<int> parms, RtfGroup parentGroup) : base(word, parms, parentGroup) { }

    internal override void Write(UnicodeSkipWriter<PlainTextWriter> writer)
    {
      if (!writer.OutputInText) return;
      TextPos = writer.NumWritten;
      writer.Write(' ');
      TextEnd = writer.NumWritten;
    }
  }
}
