/*
 * Renders one hyperlink for plain text, RTF and HTML output. Plain text gets only the link target;
 * RTF gets a HYPERLINK field whose instruction holds the quoted link and whose result holds the
 * text; HTML gets an anchor with href, title and target. Fixed markup goes straight to BaseWriter,
 * while the link, text, title and target pass through the target writer's own Write method.
 */
namespace Melmeto.Data.Converters.FormatWriters
{
    public class HyperlinkWriter : IFormatWriter
    {
        private readonly string _text;
        private readonly string _link;
        private readonly string _target;
        private readonly string _title;
        private readonly string _style;

        public HyperlinkWriter(string text, string link, string target, string title)
        {
            _text = text;
            _link = link;
            _target = target;
            _title = title;
        }

        /// <summary>
        /// Style is set only through this overload; left null, it suppresses every span in the HTML
        /// output.
        /// </summary>
        public HyperlinkWriter(string text, string link, string target, string title, string style)
            : this(text, link, target, title)
        {
            _style = style;
        }

        public string Text
        {
            get { return _text; }
        }

        public string Link
        {
            get { return _link; }
        }

        public string Target
        {
            get { return _target; }
        }

        public string Title
        {
            get { return _title; }
        }

        public string Style
        {
            get { return _style; }
        }

        /// <summary>
        /// Text, title and target are dropped; the reader sees only the link.
        /// </summary>
        public void Render(PlainTextWriter textWriter)
        {
            textWriter.Write(Link);
        }

        public void Render(RtfTextWriter rtfWriter)
        {
            // The field group opens here and the final "}}}" closes the result, its group and the
            // field, so the two writes must stay in step.
            rtfWriter.BaseWriter.Write("{\\field{\\*\\fldinst{HYPERLINK ");
            rtfWriter.BaseWriter.Write("\"");
            rtfWriter.Write(Link);
            rtfWriter.BaseWriter.Write("\"");
            rtfWriter.BaseWriter.Write(" }}{\\fldrslt{");
            rtfWriter.Write(Text);
            rtfWriter.BaseWriter.Write("}}}");
        }

        public void Render(HtmlTextWriter htmlWriter)
        {
            // A non-empty style is written twice: once in a span around the whole anchor and once
            // in a span around the text inside it; the closing tags below mirror that order.
            if (!string.IsNullOrEmpty(Style))
            {
                htmlWriter.BaseWriter.Write("<span style='");
                htmlWriter.BaseWriter.Write(Style);
                htmlWriter.BaseWriter.Write("'>");
            }

            htmlWriter.BaseWriter.Write("<a href='");
            htmlWriter.Write(Link);
            htmlWriter.BaseWriter.Write("' title='");
            htmlWriter.Write(Title);
            htmlWriter.BaseWriter.Write("' target='");
            htmlWriter.Write(Target);
            htmlWriter.BaseWriter.Write("'");

            htmlWriter.BaseWriter.Write('>');

            if (!string.IsNullOrEmpty(Style))
            {
                htmlWriter.BaseWriter.Write("<span style='");
                htmlWriter.BaseWriter.Write(Style);
                htmlWriter.BaseWriter.Write("'>");
            }

            htmlWriter.Write(Text);

            if (!string.IsNullOrEmpty(Style))
            {
                htmlWriter.BaseWriter.Write("</span>");
            }
            htmlWriter.BaseWriter.Write("</a>");

            if (!string.IsNullOrEmpty(Style))
            {
                htmlWriter.BaseWriter.Write("</span>");
            }
        }
    }
}
