/*
 * Adapts the Exchange text converter library's HtmlToRtf to the HTML document's converter
 * interface, reading HTML from one stream and writing RTF to the other.
 */
using System;
using System.Text;
using Melmeto.Data.DOM.Html;
using System.IO;

namespace Melmeto.Connectors.MailRules
{
    public class HtmlToRtfConverter : HtmlDocument.IConvertHtmlToRtf
    {
        public void Convert(Stream inputHtml, Stream output)
        {
            Microsoft.Exchange.Data.TextConverters.TextConverter converter = new Microsoft.Exchange.Data.TextConverters.HtmlToRtf();
            // Input bytes are decoded as UTF-16 little-endian.
            converter.InputEncoding = Encoding.Unicode;
            converter.Convert(inputHtml, output);
        }
    }
}
