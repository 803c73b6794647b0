using System;
using System.Collections.Generic;
using System.Globalization;
using Melmeto.Common;
using Melmeto.Data.Converters;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// The character style of one field in a compiled template: Render opens it on the writer,
    /// Unrender closes it (HTML: a SPAN, RTF: a group; plain text has no style).
    /// </summary>
    [Serializable]
    public class FragmentStyle
    {
        private ColorInfo _foregroundColorInfo = new ColorInfo();
        private ColorInfo _backgroundColorInfo = new ColorInfo();

        public string FontFace { get; set; }

        /// <summary>Size in points.</summary>
        public int? FontSize { get; set; }

        public bool? Bold { get; set; }

        public bool? Italic { get; set; }

        public bool? Underline { get; set; }

        public ColorInfo ForegroundColorInfo
        {
            get { return _foregroundColorInfo; }
            set { _foregroundColorInfo = value; }
        }

        public ColorInfo BackgroundColorInfo
        {
            get { return _backgroundColorInfo; }
            set { _backgroundColorInfo = value; }
        }

        /// <summary>Entry of the document's RTF colour table for the text (0 = auto).</summary>
        public int RtfForegroundColorIndex { get; set; }

        /// <summary>Entry of the document's RTF colour table for the background (0 = none).</summary>
        public int RtfBackgroundColorIndex { get; set; }

        /// <summary>Entry of the document's RTF font table.</summary>
        public int RtfFontIndex { get; set; }

        public void Render(HtmlTextWriter output)
        {
            List<string> style = new List<string>();
            if (!string.IsNullOrEmpty(FontFace))
                style.Add("font-family: " + FontFace);
            if (FontSize.HasValue)
                style.Add(string.Format(CultureInfo.InvariantCulture, "font-size: {0}pt", FontSize.Value));
            if (Bold.HasValue)
                style.Add(Bold.Value ? "font-weight: bold" : "font-weight: normal");
            if (Italic.HasValue)
                style.Add(Italic.Value ? "font-style: italic" : "font-style: normal");
            if (Underline.HasValue)
                style.Add(Underline.Value ? "text-decoration: underline" : "text-decoration: none");
            if (!string.IsNullOrEmpty(ForegroundColorInfo.Color))
                style.Add("color: " + ForegroundColorInfo.Color);
            if (!string.IsNullOrEmpty(BackgroundColorInfo.Color))
                style.Add("background-color: " + BackgroundColorInfo.Color);
            output.BaseWriter.Write("<SPAN style=\"" + string.Join("; ", style.ToArray()) + "\">");
        }

        public void Unrender(HtmlTextWriter output)
        {
            output.BaseWriter.Write("</SPAN>");
        }

        public void Render(RtfTextWriter output)
        {
            output.BaseWriter.Write("{");
            output.BaseWriter.Write(string.Format(CultureInfo.InvariantCulture, "\\f{0}", RtfFontIndex));
            if (FontSize.HasValue)
                output.BaseWriter.Write(string.Format(CultureInfo.InvariantCulture, "\\fs{0}", FontSize.Value * 2));
            if (Bold.HasValue)
                output.BaseWriter.Write(Bold.Value ? "\\b" : "\\b0");
            if (Italic.HasValue)
                output.BaseWriter.Write(Italic.Value ? "\\i" : "\\i0");
            if (Underline.HasValue)
                output.BaseWriter.Write(Underline.Value ? "\\ul" : "\\ulnone");
            output.BaseWriter.Write(string.Format(CultureInfo.InvariantCulture, "\\cf{0}", RtfForegroundColorIndex));
            if (RtfBackgroundColorIndex != 0)
                output.BaseWriter.Write(string.Format(CultureInfo.InvariantCulture, "\\highlight{0}", RtfBackgroundColorIndex));
            output.BaseWriter.Write(" ");
        }

        public void Unrender(RtfTextWriter output)
        {
            output.BaseWriter.Write("}");
        }

        public void Render(PlainTextWriter output)
        {
        }

        public void Unrender(PlainTextWriter output)
        {
        }
    }
}
