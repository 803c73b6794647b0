using System;
using System.Collections.Generic;
using Melmeto.Data.DOM.Rtf.ControlWords;
using Melmeto.Common;

namespace Melmeto.Data.DOM.Rtf
{
	/// <summary>
	/// Represents a brand new font in a font table
	/// </summary>
	public class RtfFont : IEquatable<RtfFont>
	{
		#region data members
		private string m_face;
		private string m_family;
		private int m_charset;
		private int? m_pitch;
		private int? m_number;
		#endregion

		#region constructor
		/// <summary>
		/// Takes a font group in an RTF file and contains its data
		/// </summary>
		/// <param name="fontGroup"></param>
		internal RtfFont(RtfGroup fontGroup)
		{
			// Font and FontFamily are used below without null checks, so the group must hold a
			// font number word, a family word and a text block.
			Font fontWord = fontGroup.FindWord(typeof(Font)) as Font;
			RtfTextBlock textBlock = fontGroup.FirstText;
			FontFamily fontFamily = fontGroup.FindWord(typeof(FontFamily)) as FontFamily;
			FontCharset fontCharset = fontGroup.FindWord(typeof(FontCharset)) as FontCharset;
			FontPitch fontPitch = fontGroup.FindWord(typeof(FontPitch)) as FontPitch;

			m_number = fontWord.Parms.Value;
			// A trailing semicolon ends each font entry in the table, so it is stripped here;
			// "Arial;" gives the face "Arial".
			m_face = (textBlock.Text.EndsWith(";")) 
				? textBlock.Text.Substring(0, textBlock.Text.Length - 1)
				: textBlock.Text;
			// The first character of the family control word is dropped; IndexFromParms puts an
			// "f" back in front when it writes a new entry.
			m_family = fontFamily.ControlWord.Substring(1);
			// Charset defaults to 0 when absent, while pitch stays null, so Equals can tell a
			// missing pitch from an explicit one.
			m_charset = (fontCharset == null) ? 0 : fontCharset.Parms.Value;
			if (fontPitch != null)
			{
				m_pitch = fontPitch.Parms.Value;
			}
		}

		/// <summary>
		/// Constructor using parameters, mostly for testing
		/// </summary>
		/// <param name="face"></param>
		/// <param name="charset"></param>
		/// <param name="family"></param>
		/// <param name="pitch"></param>
		public RtfFont(string face, int charset, string family, int? pitch)
		{
			this.Face = face;
			this.Family = family;
			this.Charset = charset;
			this.Pitch = pitch;
		}
		#endregion

		/// <summary>
		/// Call back function to use for EnumFont in pinvoke
		/// </summary>
		/// <param name="f"></param>
		/// <param name="lpntme"></param>
		/// <param name="FontType"></param>
		/// <param name="lParam"></param>
		/// <returns></returns>
		public int FontEnumProc(Melmeto.Common.Win32.NativeMethods.ENUMLOGFONTEX f, int lpntme, int FontType, int lParam)
		{
			// Only the high four bits of lfPitchAndFamily carry the family; the low bits hold the
			// pitch and are masked off.
			switch (f.elfLogFont.lfPitchAndFamily & 0xF0)
			{
				case 80:	//FF_DECORATIVE
					this.Family = "decor"; break;
				case 48:	//FF_MODERN
					this.Family = "modern"; break;
				case 16:	//FF_ROMAN
					this.Family = "roman"; break;
				case 64:	//FF_SCRIPT
					this.Family = "script"; break;
				case 32:	//FF_SWISS
					this.Family = "swiss"; break;
				case 0:	//FF_DONTCARE
				default:
					this.Family = "nil"; break;
			}
			// A charset that is already set is kept; only 0 is replaced by the enumerated charset.
			if (this.Charset == 0)
			{
				this.Charset = f.elfLogFont.lfCharSet;
			}
			this.Face = f.elfLogFont.lfFaceName;
			// Returning 0 stops the enumeration after the first callback, so the first reported
			// font decides family, charset and face.
			return 0;
		}

		/// <summary>
		/// Constructor that only is given a font name
		/// </summary>
		/// <param name="face"></param>
		public RtfFont(string face)
		{
			this.Face = face;

			// The family stays "nil" when the enumeration reports no font for this face.
			this.Family = "nil";

			// The screen device context is released in finally, even if the enumeration throws.
			IntPtr hdc = Melmeto.Common.Win32.NativeMethods.GetDC(IntPtr.Zero);
			try
			{
				Melmeto.Common.Win32.NativeMethods.LogFont fnt = new Melmeto.Common.Win32.NativeMethods.LogFont();
				// DEFAULT_CHARSET lets the enumeration report the face in any charset.
				fnt.lfCharSet = (byte)Common.Win32.NativeMethods.dCharSet.DEFAULT_CHARSET;
				fnt.lfFaceName = face;
				Melmeto.Common.Win32.NativeMethods.EnumFontFamiliesEx(hdc, fnt,
					new Melmeto.Common.Win32.NativeMethods.FONTENUMPROC(this.FontEnumProc),
					0, 0);
			}
			finally
			{
				Melmeto.Common.Win32.NativeMethods.ReleaseDC(IntPtr.Zero, hdc);
			}
		}

		#region accessors

		public string Face
		{
			get { return m_face; }
			set { m_face = value; }
		}

		public int? Number
		{
			get { return m_number; }
			set { m_number = value; }
		}

		public string Family
		{
			get { return m_family; }
			set { m_family = value; }
		}

		public int Charset
		{
			get { return m_charset; }
			set { m_charset = value; }
		}

		public int? Pitch
		{
			get { return m_pitch; }
			set { m_pitch = value; }
		}
		#endregion

		#region IEquatable<RtfFont> Members
		/// <summary>
		/// Face and family compare case-insensitively. Number is not compared, so entries with
		/// different numbers but equal properties match. other, Face and Family must be non-null.
		/// </summary>
		public bool Equals(RtfFont other)
		{
			if (!this.Face.Equals(other.Face, StringComparison.InvariantCultureIgnoreCase))
			{
				return false;
			}
			if (!this.Family.Equals(other.Family, StringComparison.InvariantCultureIgnoreCase)){
				return false;
			}
			if (this.Charset != other.Charset)
			{
				return false;
			}
			if (this.Pitch != other.Pitch)
			{
				return false;
			}

			return true;
		}
		#endregion
	}

	/// <summary>
	/// Holds all the fonts and uniques them
	/// </summary>
	public class RtfFontTable
	{
		/// <summary>
		/// Root font group of an RTF file
		/// </summary>
		private RtfGroup m_group;
		/// <summary>
		/// Keeps track of the numbers used for the fonts, so they can be unique
		/// </summary>
		Dictionary<int, int> m_colUsedNumbers = new Dictionary<int, int>();
		/// <summary>
		/// Collection of fonts retrieved from the .rtf
		/// </summary>
		List<RtfFont> m_colFonts = new List<RtfFont>();

		internal RtfFontTable(RtfGroup parentGroup)
		{
			m_group = parentGroup;
		}

		/// <summary>
		/// Given all the parameters for the Rtf control word for a font, this will return an index into that font group.
		/// If one doesn't exist it adds a new font to the font table in the RTF file.
		/// </summary>
		/// <param name="faceName"></param>
		/// <param name="charSet"></param>
		/// <param name="family"></param>
		/// <param name="pitch"></param>
		/// <returns></returns>
		public int IndexFromParms(string faceName, int charSet, string family, int? pitch)
		{
			// Looks the font up by its properties first, so a matching font is reused instead of
			// added twice.
			RtfFont font = this.FindFont(faceName, charSet, family, pitch);
			if (font == null)
			{
				//add it to the font table
				RtfFont addFont = new RtfFont(faceName, charSet, family, pitch);
				// AddFont assigns Number here, before the group is built, because the \f control
				// word below needs it.
				this.AddFont(addFont);
				//add it to the Rtf file group
				RtfGroup groupStart = new RtfGroup(m_group);
				// The new group must share the table group's document, because the constructor
				// alone does not copy it.
				groupStart.OwnerDocument = m_group.OwnerDocument;
				Melmeto.Data.DOM.Rtf.ControlWords.Font control = new Font("f", addFont.Number, groupStart);
				groupStart.FirstWord = control;
				groupStart.Children.Add(control);
				//Note FontFamily is supposed to start with an 'f' which isn't in our font object
				groupStart.Children.Add(new FontFamily("f" + addFont.Family, null, groupStart));
				groupStart.Children.Add(new FontCharset("fcharset", addFont.Charset, groupStart));
				// A pitch word is written only for a pitch that is set and nonzero.
				if (addFont.Pitch != null && addFont.Pitch != 0 && addFont.Pitch != null)
				{
					groupStart.Children.Add(new FontPitch("fprq", addFont.Pitch, groupStart));
				}
				// The face is written with a trailing ";" to match the stripping done when the
				// entry is read back.
				groupStart.Children.Add(new RtfTextBlock(addFont.Face + ";", groupStart));
				m_group.Children.Add(groupStart);
			}

			// Searched again so the index returned comes from the entry that is actually stored in
			// the table.
			font = FindFont(faceName, charSet, family, pitch);
			if (font == null)
			{
				throw new ArgumentNullException("Failed to add new font to the font table with the following properties "
					+ faceName + ", " + charSet + ", " + family + ", " + pitch);
			}
			// Returns the position in Fonts, not the font number; with numbers 0 and 5 stored,
			// number 5 gives index 1.
			return m_colUsedNumbers[font.Number.Value];
		}

		public int IndexFromFont(RtfFont font)
		{
			return this.IndexFromParms(font.Face, font.Charset, font.Family, font.Pitch);
		}

		/// <summary>
		/// search the collection, starting with the first font, for a font with equal parameters
		/// </summary>
		/// <param name="faceName"></param>
		/// <param name="charset"></param>
		/// <param name="family"></param>
		/// <param name="pitch"></param>
		/// <returns></returns>
		private RtfFont FindFont(string faceName, int charset, string family, int? pitch)
		{
			RtfFont createdFont = new RtfFont(faceName, charset, family, pitch);
			foreach (var font in Fonts)
			{
				if (font.Equals(createdFont))
				{
					return font;
				}
			}
			return null;
		}

		/// <summary>
		/// Will return an index in the font table given a real number of a font.
		/// It will return 0 if that number wasn't in the table
		/// </summary>
		/// <param name="fontNumber"></param>
		/// <returns></returns>
		internal int IndexFromNumber(int fontNumber)
		{
			// An unknown number falls back to index 0, which is the first font when the table is
			// not empty.
			if (m_colUsedNumbers.ContainsKey(fontNumber) == false)
			{
				return 0;
			}
			return m_colUsedNumbers[fontNumber];
		}

		#region accessors

		/// <summary>
		/// RtfGroup object this font table is associated with
		/// </summary>
		public RtfGroup RtfGroup
		{
			get { return m_group; }
		}

		/// <summary>
		/// font list from the group
		/// </summary>
		internal List<RtfFont> Fonts
		{
			get { return m_colFonts; }
		}
		#endregion

		#region event handles
		/// <summary>
		/// Handle the event when the parsing of the RtfGroup is done, to build the font caches
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		internal void OnGroupParseComplete(object sender, MelmetoEventArgs args)
		{
			// Unsubscribes before building, so one registration builds the cache only once.
			this.RtfGroup.OnGroupParseComplete -= new RtfGroup.GroupParseCompleteHandler(OnGroupParseComplete);
			this.InitFontCollection();
		}
		#endregion

		/// <summary>
		/// Phase to create the font cache
		/// </summary>
		internal void InitFontCollection()
		{
			// Both caches are cleared together so that font numbers and list positions stay in
			// step.
			Fonts.Clear();
			m_colUsedNumbers.Clear();
			foreach (var rtfBase in RtfGroup.Children)
			{
				// Children that are not groups arrive as null and are skipped by AddFont.
				AddFont(rtfBase as RtfGroup);
			}
		}

		internal void AddFont(RtfGroup fontGroup)
		{
			if (fontGroup == null)
			{
				return;
			}
			RtfFont font = new RtfFont(fontGroup);
			AddFont(font);
		}
		internal void AddFont(RtfFont font)
		{
			if (font.Number == null)
			{
				// The search starts at Count and steps up to the first free number; with 0, 1 and
				// 3 used, it starts at 3 and settles on 4.
				font.Number = m_colUsedNumbers.Count;
				while (m_colUsedNumbers.ContainsKey(font.Number.Value))
				{
					font.Number++;
				}
			}
			else
			{
				// With a duplicate number the first entry wins and the later one is dropped
				// without notice.
				if (m_colUsedNumbers.ContainsKey(font.Number.Value))
				{
					return;
				}
			}
			// The number is mapped to Fonts.Count before the add, so the stored value equals the
			// new entry's index.
			m_colUsedNumbers.Add(font.Number.Value, Fonts.Count);
			Fonts.Add(font);
		}

		/// <summary>
		/// Indexer interface for the fonts in the collection
		/// </summary>
		/// <param name="idx"></param>
		/// <returns></returns>
		public RtfFont this[int idx]
		{
			get { return Fonts[idx]; }
		}

		/// <summary>
		/// Returns the number of fonts in the table
		/// </summary>
		public int Count
		{
			get { return Fonts.Count; }
		}
	}
}
