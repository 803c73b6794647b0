// Stand-in for TX Text Control's Selection: the RichTextBox selection with TX's units (font size and
// indents in twips), its character and paragraph formats and RTF load/save of the selected range.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TXTextControl
{
    public class Selection
    {
        private const int TwipsPerPixel = 15;
        private readonly TextControl owner;
        private readonly ListFormat listFormat;
        private readonly ParagraphFormat paragraphFormat;

        public enum Attribute { BackColor, Bold, FontName, FontSize, ForeColor, Italic, Underline, Strikeout, Baseline }

        internal Selection(TextControl owner)
        {
            this.owner = owner;
            listFormat = new ListFormat(owner);
            paragraphFormat = new ParagraphFormat(owner);
        }

        public int Start
        {
            get { return owner.SelectionStart; }
            set { owner.SelectionStart = value; }
        }

        public int Length
        {
            get { return owner.SelectionLength; }
            set { owner.SelectionLength = value; }
        }

        /// <summary>The selected text; setting it replaces the selection (and the fields inside it).</summary>
        public string Text
        {
            get { return owner.SelectedText; }
            set { owner.ReplaceSelection(value); }
        }

        public ListFormat ListFormat { get { return listFormat; } }
        public ParagraphFormat ParagraphFormat { get { return paragraphFormat; } }

        private Font CurrentFont
        {
            get { return owner.SelectionFont ?? owner.Font; }
        }

        private void SetStyle(FontStyle style, bool on)
        {
            Font font = CurrentFont;
            FontStyle newStyle = on ? font.Style | style : font.Style & ~style;
            owner.SelectionFont = new Font(font, newStyle);
        }

        public bool Bold
        {
            get { return CurrentFont.Bold; }
            set { SetStyle(FontStyle.Bold, value); }
        }

        public bool Italic
        {
            get { return CurrentFont.Italic; }
            set { SetStyle(FontStyle.Italic, value); }
        }

        public bool Strikeout
        {
            get { return CurrentFont.Strikeout; }
            set { SetStyle(FontStyle.Strikeout, value); }
        }

        public FontUnderlineStyle Underline
        {
            get { return CurrentFont.Underline ? FontUnderlineStyle.Single : FontUnderlineStyle.None; }
            // Every style other than None is shown and read back as Single. TX keeps each
            // underline style that was set.
            set { SetStyle(FontStyle.Underline, value != FontUnderlineStyle.None); }
        }

        public string FontName
        {
            get { return CurrentFont.Name; }
            set { owner.SelectionFont = new Font(value, CurrentFont.Size, CurrentFont.Style); }
        }

        /// <summary>Font size in twips (20 per point).</summary>
        public int FontSize
        {
            get { return (int)Math.Round(CurrentFont.SizeInPoints * 20); }
            set { owner.SelectionFont = new Font(CurrentFont.FontFamily, Math.Max(1, value) / 20f, CurrentFont.Style, GraphicsUnit.Point); }
        }

        /// <summary>Baseline shift in twips (raised above zero, lowered below).</summary>
        public int Baseline
        {
            // Twips are stored as whole pixels at 15 each, so 100 twips becomes 6 and reads back
            // as 90. TX gives back the twip value that was set.
            get { return owner.SelectionCharOffset * TwipsPerPixel; }
            set { owner.SelectionCharOffset = value / TwipsPerPixel; }
        }

        public Color ForeColor
        {
            get { return owner.SelectionColor; }
            set { owner.SelectionColor = value; }
        }

        public Color TextBackColor
        {
            get { return owner.SelectionBackColor; }
            set { owner.SelectionBackColor = value; }
        }

        /// <summary>Whether the whole selection shares one value of the attribute.</summary>
        public bool IsCommonValueSelected(Attribute attribute)
        {
            switch (attribute)
            {
                // BackColor and Baseline always count as common here, whatever is selected. TX
                // reports whether the whole selection shares the value.
                case Attribute.ForeColor:
                    return !owner.SelectionColor.IsEmpty;
                case Attribute.BackColor:
                case Attribute.Baseline:
                    return true;
                default:
                    return owner.SelectionFont != null;
            }
        }

        public void Save(out string text, StringStreamType type)
        {
            text = type == StringStreamType.RichTextFormat ? owner.SaveRtf(Start, Length) : owner.SelectedText;
        }

        /// <summary>Replaces the selection by the loaded text and fields.</summary>
        public void Load(string text, StringStreamType type, LoadSettings settings)
        {
            if (type != StringStreamType.RichTextFormat)
            {
                Text = text;
                return;
            }
            List<ApplicationField> fields;
            string rtf = TextControl.ExtractFields(text, out fields);
            int start = Start;
            owner.ReplaceSelection(string.Empty);
            int before = owner.TextLength;
            owner.BeginInternalChange();
            try
            {
                owner.SelectedRtf = rtf;
            }
            finally { owner.EndInternalChange(); }
            owner.ShiftFieldsAfterLoad(start, owner.TextLength - before);
            owner.AttachFields(fields, start);
        }
    }

    public class ListFormat
    {
        private readonly TextControl owner;
        /// <summary>
        /// One value for the whole control, not per paragraph: once Numbered is set, every
        /// non-bulleted paragraph reads back as Numbered. TX keeps list formatting per paragraph.
        /// </summary>
        private ListType numberedOrNone = ListType.None;

        internal ListFormat(TextControl owner) { this.owner = owner; }

        /// <summary>Bullets are shown by the RichTextBox; a numbered list is kept as the list type only.</summary>
        public ListType Type
        {
            get { return owner.SelectionBullet ? ListType.Bulleted : numberedOrNone; }
            set
            {
                owner.SelectionBullet = value == ListType.Bulleted;
                numberedOrNone = value == ListType.Numbered ? ListType.Numbered : ListType.None;
            }
        }
    }

    public class ParagraphFormat
    {
        private const int TwipsPerPixel = 15;
        private readonly TextControl owner;
        /// <summary>
        /// One flag for the whole control: after Justify is set, every left-aligned paragraph reads
        /// back as Justify, unlike TX, which keeps alignment per paragraph.
        /// </summary>
        private bool justify;

        internal ParagraphFormat(TextControl owner) { this.owner = owner; }

        /// <summary>Justified paragraphs are shown left-aligned by the RichTextBox.</summary>
        public HorizontalAlignment Alignment
        {
            get
            {
                switch (owner.SelectionAlignment)
                {
                    case System.Windows.Forms.HorizontalAlignment.Center: return HorizontalAlignment.Center;
                    case System.Windows.Forms.HorizontalAlignment.Right: return HorizontalAlignment.Right;
                    default: return justify ? HorizontalAlignment.Justify : HorizontalAlignment.Left;
                }
            }
            set
            {
                justify = value == HorizontalAlignment.Justify;
                owner.SelectionAlignment = value == HorizontalAlignment.Center ? System.Windows.Forms.HorizontalAlignment.Center
                    : value == HorizontalAlignment.Right ? System.Windows.Forms.HorizontalAlignment.Right : System.Windows.Forms.HorizontalAlignment.Left;
            }
        }

        /// <summary>Left indent in twips.</summary>
        public int LeftIndent
        {
            get { return owner.SelectionIndent * TwipsPerPixel; }
            set { owner.SelectionIndent = Math.Max(0, value / TwipsPerPixel); }
        }
    }
}
