/*
 * Holds a set of RTF character and paragraph attributes and writes them out as RTF control words.
 * Each attribute is a nullable field in which null means not specified. The public getters fill in
 * a fallback such as false, 0 or one of the default fields, and any setter marks the attribute as
 * specified. Only specified attributes are emitted by Format, counted by HasEffect and compared by
 * Equals. Plain and Pard reset attributes to defaults without unsetting them, so the reset is
 * still written out. CopyFrom and the copy constructor duplicate the whole state, defaults
 * included.
 */
using System;
using System.Linq;
using System.Text;

namespace Melmeto.Data.DOM.Rtf
{
	public class Formatting : IEquatable<Formatting>
	{
		/// <summary>
		/// Format maps these to \ql, \qc, \qr and \qj; an unset alignment reads as Left.
		/// </summary>
		public enum ParagraphAlignment
		{
			Left,
			Center,
			Right,
			Justify
		}

		/// <summary>
		/// Font index that Plain restores; the Font getter falls back to 0, not to this value.
		/// </summary>
		private int m_DefaultFont;

		/// <summary>
		/// Value in RTF half-points, so 24 is 12 point; it is the FontSize fallback and the size
		/// Plain restores.
		/// </summary>
		private int m_DefaultSize = 24;

		private int m_DefaultLang = 1033; // English, US

		private int m_DefaultTab = 360;

		/// <summary>
		/// Null means not specified; the same holds for every nullable field below.
		/// </summary>
		private bool? m_fBold;

		private bool? m_fItalic;

		private bool? m_fUnderline;

		private bool? m_fStrikeout;

		private int? m_Font;

		private int? m_FontSize;

		private int? m_FontColor;

		private int? m_Highlight;

		private bool? m_fProtected;

		private bool? m_fHidden;

		private int? m_Language;

		private ParagraphAlignment? m_ParagraphAlignment;

		private int? m_UnicodeWidth;

		private int? m_BackgroundColor;

		private int? m_CharacterShading;

		private int? m_ForegroundPatternColor;

		private int? m_BackgroundPatternColor;

		public Formatting()
		{
		}

		public Formatting(Formatting other)
		{
			CopyFrom(other);
		}

		public int DefaultFont
		{
			get { return m_DefaultFont; }
			set { m_DefaultFont = value; }
		}

		public int DefaultLanguage
		{
			get { return m_DefaultLang; }
			set { m_DefaultLang = value; }
		}

		/// <summary>
		/// Reads false when unset; assigning false still marks the attribute as specified, so
		/// Format then emits \b0.
		/// </summary>
		public bool Bold
		{
			get { return m_fBold ?? false; }
			set { m_fBold = value; }
		}

		public bool Italic
		{
			get { return m_fItalic ?? false; }
			set { m_fItalic = value; }
		}

		public bool Underline
		{
			get { return m_fUnderline ?? false; }
			set { m_fUnderline = value; }
		}

		public bool Strikeout
		{
			get { return m_fStrikeout ?? false; }
			set { m_fStrikeout = value; }
		}

		/// <summary>
		/// Reads m_DefaultSize when unset, so a fresh instance reports 24 without emitting \fs.
		/// </summary>
		public int FontSize
		{
			get { return m_FontSize ?? m_DefaultSize; }
			set { m_FontSize = value; }
		}

		public int Font
		{
			get { return m_Font ?? 0; }
			set { m_Font = value; }
		}

		public int FontColor
		{
			get { return m_FontColor ?? 0; }
			set { m_FontColor = value; }
		}

		public int Highlight
		{
			get { return m_Highlight ?? 0; }
			set { m_Highlight = value; }
		}

		public ParagraphAlignment ParagraphAlign
		{
			get { return m_ParagraphAlignment ?? ParagraphAlignment.Left; }
			set { m_ParagraphAlignment = value; }
		}

		public int Language
		{
			get { return m_Language ?? m_DefaultLang; }
			set { m_Language = value; }
		}

		public int UnicodeWidth
		{
			get { return m_UnicodeWidth ?? 1; }
			set { m_UnicodeWidth = value; }
		}

		public bool Hidden
		{
			get { return m_fHidden ?? false; }
			set { m_fHidden = value; }
		}

		public bool Protected
		{
			get { return m_fProtected ?? false; }
			set { m_fProtected = value; }
		}

		public int BackgroundColor
		{
			get { return m_BackgroundColor ?? 0; }
			set { m_BackgroundColor = value; }
		}

		public int CharacterShading
		{
			get { return m_CharacterShading ?? 0; }
			set { m_CharacterShading = value; }
		}

		public int ForegroundPatternColor
		{
			get { return m_ForegroundPatternColor ?? 0; }
			set { m_ForegroundPatternColor = value; }
		}

		public int BackgroundPatternColor
		{
			get { return m_BackgroundPatternColor ?? 0; }
			set { m_BackgroundPatternColor = value; }
		}

		/// <summary>
		/// True when any attribute has been assigned, whatever its value; the default fields do not
		/// count, so a fresh instance yields false.
		/// </summary>
		public bool HasEffect
		{
			get
			{
				return m_fBold.HasValue
						|| m_fItalic.HasValue
						|| m_fUnderline.HasValue
						|| m_fStrikeout.HasValue
						|| m_Font.HasValue
						|| m_FontSize.HasValue
						|| m_Highlight.HasValue
						|| m_Language.HasValue
						|| m_fHidden.HasValue
						|| m_fProtected.HasValue
						|| m_ParagraphAlignment.HasValue
						|| m_FontColor.HasValue
						|| m_UnicodeWidth.HasValue
						|| m_BackgroundColor.HasValue
						|| m_CharacterShading.HasValue
						|| m_ForegroundPatternColor.HasValue
						|| m_BackgroundPatternColor.HasValue;
			}
		}

		/// <summary>
		/// Resets alignment to Left only if one was set, and leaves it specified so \ql is still
		/// written; other attributes are untouched.
		/// </summary>
		public void Pard()
		{
			if (m_ParagraphAlignment.HasValue)
				ParagraphAlign = ParagraphAlignment.Left;
		}

		/// <summary>
		/// Resets each specified character attribute to its default but keeps it specified, so
		/// Format afterwards writes explicit values such as \b0 or \fs24. Unset attributes stay
		/// unset, and alignment and UnicodeWidth are not touched.
		/// </summary>
		public void Plain()
		{
			if (m_fBold.HasValue)
				Bold = false;
			if (m_fItalic.HasValue)
				Italic = false;
			if (m_fUnderline.HasValue)
				Underline = false;
			if (m_fStrikeout.HasValue)
				Strikeout = false;
			// Uses m_DefaultFont rather than the getter's fallback of 0.
			if (m_Font.HasValue)
				Font = m_DefaultFont;
			if (m_FontSize.HasValue)
				FontSize = m_DefaultSize;
			if (m_FontColor.HasValue)
				FontColor = 0;
			if (m_Highlight.HasValue)
				m_Highlight = 0;

			if (m_fHidden.HasValue)
				m_fHidden = false;
			if (m_fProtected.HasValue)
				m_fProtected = false;
			if (m_Language.HasValue)
				m_Language = m_DefaultLang;
			if (m_BackgroundColor.HasValue)
				m_BackgroundColor = 0;
			if (m_CharacterShading.HasValue)
				m_CharacterShading = 0;
			if (m_ForegroundPatternColor.HasValue)
				m_ForegroundPatternColor = 0;
			if (m_BackgroundPatternColor.HasValue)
				m_BackgroundPatternColor = 0;
		}

		/// <summary>
		/// Copies the defaults and every attribute field, null states included, so the copy formats
		/// and compares the same as other.
		/// </summary>
		public void CopyFrom(Formatting other)
		{
			m_DefaultFont = other.m_DefaultFont;
			m_DefaultSize = other.m_DefaultSize;
			m_DefaultLang = other.m_DefaultLang;
			m_DefaultTab = other.m_DefaultTab;

			m_fBold = other.m_fBold;
			m_fItalic = other.m_fItalic;
			m_fUnderline = other.m_fUnderline;
			m_fStrikeout = other.m_fStrikeout;
			m_Font = other.m_Font;
			m_FontSize = other.m_FontSize;
			m_FontColor = other.m_FontColor;
			m_Highlight = other.m_Highlight;
			m_fProtected = other.m_fProtected;
			m_fHidden = other.m_fHidden;
			m_Language = other.m_Language;
			m_ParagraphAlignment = other.m_ParagraphAlignment;
			m_UnicodeWidth = other.m_UnicodeWidth;
			m_BackgroundColor = other.m_BackgroundColor;
			m_CharacterShading = other.m_CharacterShading;
			m_ForegroundPatternColor = other.m_ForegroundPatternColor;
			m_BackgroundPatternColor = other.m_BackgroundPatternColor;
		}

		/// <summary>
		/// Appends one control word per specified attribute in a fixed order. Example: with Bold
		/// true and FontSize 20 and nothing else set, it appends \b\fs20 followed by a space.
		/// </summary>
		public void Format(StringBuilder sb)
		{
			if (m_UnicodeWidth.HasValue)
				sb.AppendFormat(@"\uc{0}", UnicodeWidth);

			if (m_FontColor.HasValue)
				sb.AppendFormat(@"\cf{0}", FontColor);

			if (m_Highlight.HasValue)
				sb.AppendFormat(@"\highlight{0}", Highlight);

			if (m_Language.HasValue)
				sb.AppendFormat(@"\lang{0}", Language);

			if (m_fUnderline.HasValue)
				sb.Append(Underline ? @"\ul" : @"\ulnone");

			if (m_fBold.HasValue)
				sb.Append(Bold ? @"\b" : @"\b0");

			if (m_fItalic.HasValue)
				sb.Append(Italic ? @"\i" : @"\i0");

			if (m_fStrikeout.HasValue)
				sb.Append(Strikeout ? @"\strike" : @"\strike0");

			if (m_fProtected.HasValue)
				sb.Append(Protected ? @"\protect" : @"\protect0");

			if (m_fHidden.HasValue)
				sb.Append(Hidden ? @"\v" : @"\v0");

			if (m_Font.HasValue)
				sb.AppendFormat(@"\f{0}", Font);

			if (m_FontSize.HasValue)
				sb.AppendFormat(@"\fs{0}", FontSize);

			if (m_ParagraphAlignment.HasValue)
			{
				switch (ParagraphAlign)
				{
					case ParagraphAlignment.Left:
						sb.Append(@"\ql");
						break;
					case ParagraphAlignment.Center:
						sb.Append(@"\qc");
						break;
					case ParagraphAlignment.Right:
						sb.Append(@"\qr");
						break;
					case ParagraphAlignment.Justify:
						sb.Append(@"\qj");
						break;
					default:
						break;
				}
			}

			if (m_BackgroundColor.HasValue)
				sb.AppendFormat(@"\cb{0}", BackgroundColor);

			if (m_CharacterShading.HasValue)
				sb.AppendFormat(@"\chshdng{0}", CharacterShading);

			if (m_ForegroundPatternColor.HasValue)
				sb.AppendFormat(@"\chcfpat{0}", ForegroundPatternColor);

			if (m_BackgroundPatternColor.HasValue)
				sb.AppendFormat(@"\chcbpat{0}", BackgroundPatternColor);

			// The space ends the last control word so following text is not read as part of it;
			// the test is on the builder's whole length, so a fresh builder gets a space only if
			// something was written.
			if (sb.Length > 0)
				sb.Append(' ');
		}

		/// <summary>
		/// Uses a fresh builder so the trailing space appears only when attributes were written.
		/// </summary>
		internal void Format(WhitespaceSkipWriter<Melmeto.Data.Converters.RtfTextWriter> writer)
		{
			var sb = new StringBuilder();
			Format(sb);
			writer.Write(sb.ToString());
			
			// The emitted space already separates the control words from what follows, so
			// NeedsSpace is cleared.
			if (sb.Length > 0)
				writer.NeedsSpace = false;
		}

		/// <summary>
		/// Compares the default fields exactly, then each attribute set on this instance against
		/// other's getter, so other's unset fields resolve to their fallbacks.
		/// </summary>
		public bool Equals(Formatting other)
		{
			if (m_DefaultFont != other.m_DefaultFont)
				return false;
			if (m_DefaultSize != other.m_DefaultSize)
				return false;
			if (m_DefaultLang != other.m_DefaultLang)
				return false;
			if (m_DefaultTab != other.m_DefaultTab)
				return false;

			// If this has Bold set to false and other leaves it unset, other.Bold reads false and
			// the pair still matches; attributes left unset here are not checked.
			if (m_fBold.HasValue && Bold != other.Bold)
				return false;
			if (m_fItalic.HasValue && Italic != other.Italic)
				return false;
			if (m_fUnderline.HasValue && Underline != other.Underline)
				return false;
			if (m_fStrikeout.HasValue && Strikeout != other.Strikeout)
				return false;
			if (m_Font.HasValue && Font != other.Font)
				return false;
			if (m_FontSize.HasValue && FontSize != other.FontSize)
				return false;
			if (m_FontColor.HasValue && FontColor != other.FontColor)
				return false;
			if (m_Highlight.HasValue && Highlight != other.Highlight)
				return false;
			if (m_fHidden.HasValue && Hidden != other.Hidden)
				return false;
			if (m_fProtected.HasValue && Protected != other.Protected)
				return false;
			if (m_Language.HasValue && Language != other.Language)
				return false;
			// Alignment is compared as a nullable, so an explicit Left differs from an unset
			// alignment.
			if (m_ParagraphAlignment != other.m_ParagraphAlignment)
				return false;

			if (m_UnicodeWidth.HasValue && UnicodeWidth != other.UnicodeWidth)
				return false;
			if (m_BackgroundColor.HasValue && BackgroundColor != other.BackgroundColor)
				return false;
			if (m_CharacterShading.HasValue && CharacterShading != other.CharacterShading)
				return false;
			if (m_ForegroundPatternColor.HasValue && ForegroundPatternColor != other.ForegroundPatternColor)
				return false;
			if (m_BackgroundPatternColor.HasValue && BackgroundPatternColor != other.BackgroundPatternColor)
				return false;

			return true;
		}

		/// <summary>
		/// Returns the text Format would append to an empty builder.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();
			Format(sb);
			return sb.ToString();
		}
	}
}
