/*
 * Wraps plain text read from one stream in a minimal HTML document written to another stream.
 * Convert opens a reader and a writer over wrappers of both streams, then writes the opening html,
 * body and div tags, the text copied through an HtmlTextWriter, and the matching closing tags, in
 * that order. When ApplyFont is set, the div gets an inline style that combines family and size,
 * and one nested font element is opened for each of those values that is set. The closing step
 * writes a closing tag under the same two conditions, so opened and closed tags stay balanced.
 */
using System;
using System.IO;
using System.Text;
using Melmeto.Common;
using Melmeto.IO;
using Melmeto.Messaging;

namespace Melmeto.Data.Converters.Content
{
    public sealed class PlainTextToHtmlConverter : MessageContentConverter
    {
        public PlainTextToHtmlConverter(Encoding encoding)
            : base(encoding)
        { }

        public PlainTextToHtmlConverter(Encoding sourceEncoding, Encoding targetEncoding)
            : base(sourceEncoding, targetEncoding)
        { }

        public override void Convert(Stream sourceStream, Stream destinationStream,
            IConvertibleMessageOptions options)
        {
            if (sourceStream == null) { throw new ArgumentNullException("sourceStream"); }
            if (destinationStream == null) { throw new ArgumentNullException("destinationStream"); }
            // Reading from and writing to the same stream would mix input with output, so one
            // stream passed for both is rejected.
            if (sourceStream == destinationStream) { throw new ArgumentException("The same stream cannot be supplied to both the source and the destination"); }

            // Default options let the write helpers read ApplyFont, FontFamily and FontSize
            // without null checks.
            options = options ?? new ConvertibleMessageOptions();

            using (var textReader = new StreamReader(new NonClosingStreamWrapper(sourceStream), SourceEncoding))
            using (var textWriter = new StreamWriter(new NonClosingStreamWrapper(destinationStream), new NoBOMEncoding(TargetEncoding)))
            {
                // Order matters: the pre-content step opens the tags that the post-content step
                // closes, and the writer is flushed by its disposal only after all three steps.
                WritePreContent(textWriter, options);
                WriteContent(textWriter, textReader);
                WritePostContent(textWriter, options);
            }
        }

        private static void WritePostContent(TextWriter writer, IConvertibleMessageOptions options)
        {
            WriteCloseContentWrapper(writer, options);
            writer.Write("</body></html>");
        }

        private static void WriteCloseContentWrapper(TextWriter writer, IConvertibleMessageOptions options)
        {
            // Mirrors WriteOpenContentWrapperFonts: one closing font tag for a set family and one
            // for a positive size, then the div.
            if (options.ApplyFont)
            {
                if (String.IsNullOrEmpty(options.FontFamily) == false) { writer.Write("</font>"); }
                if (options.FontSize > 0) { writer.Write("</font>"); }
            }
            writer.Write("</div>");
        }

        /// <summary>
        /// Reads the source in chunks of 1024 characters into a StringWriter-backed HtmlTextWriter
        /// and writes the buffered string at once, so the whole text is held in memory before
        /// output.
        /// </summary>
        private static void WriteContent(TextWriter writer, TextReader reader)
        {
            var readBuffer = new char[1024];

            using (var stringWriter = new StringWriter())
            using (var htmlTextWriter = new HtmlTextWriter(stringWriter))
            {
                int charsRead;
                while ((charsRead = reader.Read(readBuffer, 0, readBuffer.Length)) > 0)
                {
                    htmlTextWriter.Write(readBuffer, 0, charsRead);
                }

                // Pushes any output still held by the HtmlTextWriter into the StringWriter before
                // that is read.
                htmlTextWriter.Flush();
                writer.Write(stringWriter.ToString());
            }
        }

        private static void WritePreContent(TextWriter writer, IConvertibleMessageOptions options)
        {
            writer.Write("<html><body>");
            WriteOpenContentWrapper(writer, options);
        }

        /// <summary>
        /// With ApplyFont set, FontFamily "Arial" and FontSize 10, this writes &lt;div
        /// style="font-family:Arial;font-size:10pt"&gt; followed by two font elements; with
        /// ApplyFont set but neither value set, it writes style="" and no font elements; without
        /// ApplyFont it writes a plain &lt;div&gt;.
        /// </summary>
        private static void WriteOpenContentWrapper(TextWriter writer, IConvertibleMessageOptions options)
        {
            writer.Write("<div");
            if (options.ApplyFont)
            {
                var fontStyleVal = BuildFontStyle(options);
                writer.Write(' ');
                writer.Write("style=\"");
                writer.Write(fontStyleVal);
                writer.Write('"');
                writer.Write('>');

                WriteOpenContentWrapperFonts(writer, options);
            }
            else
            {
                writer.Write('>');
            }
        }

        private static void WriteOpenContentWrapperFonts(TextWriter writer, IConvertibleMessageOptions options)
        {
            if (String.IsNullOrEmpty(options.FontFamily) == false)
            {
                writer.Write("<font style=\"{0}\">", RenderStyle(options, BuildFontFamilyStyle));
            }

            if (options.FontSize > 0)
            {
                writer.Write("<font style=\"{0}\">", RenderStyle(options, BuildFontSizeStyle));
            }
        }

        /// <summary>
        /// Runs one style builder and drops the trailing semicolon that each builder appends; a
        /// builder that adds nothing gives an empty string.
        /// </summary>
        private static string RenderStyle(IConvertibleMessageOptions options, Action<StringBuilder, IConvertibleMessageOptions> renderAction)
        {
            var styles = new StringBuilder();
            renderAction(styles, options);
            return styles.Length > 0 ? styles.ToString(0, styles.Length - 1) : String.Empty;
        }

        /// <summary>
        /// Joins both declarations and trims only the final semicolon, so the one separating them
        /// stays, e.g. "font-family:Arial;font-size:10pt".
        /// </summary>
        private static string BuildFontStyle(IConvertibleMessageOptions options)
        {
            var result = new StringBuilder(32);

            BuildFontFamilyStyle(result, options);
            BuildFontSizeStyle(result, options);

            return result.Length > 0 ? result.ToString(0, result.Length - 1) : String.Empty;
        }

        private static void BuildFontSizeStyle(StringBuilder builder, IConvertibleMessageOptions options)
        {
            if (options.FontSize > 0)
            {
                builder.AppendFormat("font-size:{0}pt;", options.FontSize);
            }
        }

        private static void BuildFontFamilyStyle(StringBuilder builder, IConvertibleMessageOptions options)
        {
            if (String.IsNullOrEmpty(options.FontFamily) == false)
            {
                builder.AppendFormat("font-family:{0};", options.FontFamily);
            }
        }
    }
}
