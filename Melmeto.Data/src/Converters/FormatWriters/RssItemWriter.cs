/*
 * Renders an RssItem in one of two layouts chosen at construction. Standard puts the title first
 * and the description after it; Quotation puts the description first and the title after it,
 * indented in plain text, bold in RTF and padded in HTML. RTF control words and HTML tags go
 * straight to BaseWriter, while item values pass through the target writer's own Write method.
 */
using Melmeto.Common.Rss;

namespace Melmeto.Data.Converters.FormatWriters
{
    [System.Obsolete()]
    public class RssItemWriter : IFormatWriter
    {
        public enum FeedStyle
        {
            Standard,
            Quotation
        }

        private readonly RssItem _rssItem;
        private readonly FeedStyle _feedStyle;

        public RssItemWriter(RssItem item, FeedStyle style)
        {
            _rssItem = item;
            _feedStyle = style;
        }

        private RssItem Item
        {
            get { return _rssItem; }
        }

        private FeedStyle Style
        {
            get { return _feedStyle; }
        }

        public void Render(PlainTextWriter textWriter)
        {
            // A FeedStyle value that matches neither case, for example one cast from an integer,
            // writes nothing.
            switch (Style)
            {
                case FeedStyle.Standard:
                    textWriter.Write(Item.Title);
                    textWriter.Write("\r\n");
                    textWriter.Write(Item.Description);
                    break;

                case FeedStyle.Quotation:
                    textWriter.Write(Item.Description);
                    // The four spaces after the line break indent the title under the quoted
                    // description.
                    textWriter.Write("\r\n    ");
                    textWriter.Write(Item.Title);
                    break;
            }
        }

        public void Render(RtfTextWriter rtfWriter)
        {
            switch (Style)
            {
                case FeedStyle.Standard:
                    // The trailing space ends the control word so it does not run into the title's
                    // first letters.
                    rtfWriter.BaseWriter.Write("\\b ");
                    rtfWriter.Write(Item.Title);
                    rtfWriter.BaseWriter.Write("\\b0");
                    rtfWriter.Write("\r\n");
                    rtfWriter.Write(Item.Description);
                    break;

                case FeedStyle.Quotation:
                    // In the quotation layout the description is italic and the title is bold,
                    // each switched off right after its text.
                    rtfWriter.BaseWriter.Write("\\i ");
                    rtfWriter.Write(Item.Description);
                    rtfWriter.BaseWriter.Write("\\i0");
                    rtfWriter.Write("\r\n    ");
                    rtfWriter.BaseWriter.Write("\\b ");
                    rtfWriter.Write(Item.Title);
                    rtfWriter.BaseWriter.Write("\\b0");
                    break;
            }
        }

        public void Render(HtmlTextWriter htmlWriter)
        {
            switch (Style)
            {
                case FeedStyle.Standard:
                    // The title is bold and links to the item's link; the description follows
                    // after a line break.
                    htmlWriter.BaseWriter.Write("<b><a href='");
                    htmlWriter.Write(Item.Link);
                    htmlWriter.BaseWriter.Write("'>");
                    htmlWriter.Write(Item.Title);
                    htmlWriter.BaseWriter.Write("</a></b><br/>");
                    htmlWriter.Write(Item.Description);
                    break;

                case FeedStyle.Quotation:
                    htmlWriter.BaseWriter.Write("<em>");
                    htmlWriter.Write(Item.Description);
                    htmlWriter.BaseWriter.Write("</em><br/>");
                    // The left padding of 4em stands in for the four-space indent used by the
                    // plain-text and RTF layouts.
                    htmlWriter.BaseWriter.Write("<b style='padding-left:4em'><a href='");
                    htmlWriter.Write(Item.Link);
                    htmlWriter.BaseWriter.Write("'>");
                    htmlWriter.Write(Item.Title);
                    htmlWriter.BaseWriter.Write("</a></b>");
                    break;
            }
        }
    }
}
