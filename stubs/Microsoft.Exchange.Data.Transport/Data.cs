// Stands in for Exchange's data helpers: ExchangeDataException, the Globalization charsets and code page detector
// (over System.Text.Encoding) and the TextConverters (HTML/RTF/text conversions: HTML read with MimeKit's
// tokenizer, RTF read through RtfPipe).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Exchange.Data
{
    /// <summary>A domain name of an SMTP address or a sender list entry.</summary>
    public class SmtpDomain
    {
        public SmtpDomain(string domain)
        {
            Domain = domain;
        }

        public string Domain { get; private set; }

        public static bool TryParse(string text, out SmtpDomain domain)
        {
            domain = null;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            var value = text.Trim();
            int at = value.LastIndexOf('@');
            if (at >= 0)
            {
                value = value.Substring(at + 1);
            }
            if (value.Length == 0 || value.Any(c => !(char.IsLetterOrDigit(c) || c == '-' || c == '.')))
            {
                return false;
            }
            domain = new SmtpDomain(value);
            return true;
        }

        public override string ToString()
        {
            return Domain;
        }
    }

    /// <summary>A domain with all its subdomains: "*.example.com" or "example.com".</summary>
    public class SmtpDomainWithSubdomains
    {
        public SmtpDomainWithSubdomains(SmtpDomain domain, bool includeSubdomains)
        {
            SmtpDomain = domain;
            IncludeSubDomains = includeSubdomains;
        }

        public SmtpDomain SmtpDomain { get; private set; }

        public bool IncludeSubDomains { get; private set; }

        public static bool TryParse(string text, out SmtpDomainWithSubdomains result)
        {
            result = null;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            string value = text.Trim();
            bool subdomains = value.StartsWith("*.", StringComparison.Ordinal);
            SmtpDomain domain;
            if (value.IndexOf('@') >= 0 || !SmtpDomain.TryParse(subdomains ? value.Substring(2) : value, out domain))
            {
                return false;
            }
            result = new SmtpDomainWithSubdomains(domain, subdomains);
            return true;
        }

        public override string ToString()
        {
            return (IncludeSubDomains ? "*." : string.Empty) + SmtpDomain;
        }
    }

    /// <summary>An SMTP address (local part @ domain).</summary>
    public struct SmtpAddress
    {
        private readonly string local;
        private readonly string domain;

        public SmtpAddress(string local, string domain)
        {
            this.local = local;
            this.domain = domain;
        }

        public string Local { get { return local; } }

        public string Domain { get { return domain; } }

        public static bool IsValidSmtpAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            int at = address.LastIndexOf('@');
            if (at <= 0 || at == address.Length - 1)
            {
                return false;
            }
            string localPart = address.Substring(0, at);
            return localPart.All(c => c > ' ' && c < 127 && "()<>,;:\\\"[]@".IndexOf(c) < 0) && IsValidDomain(address.Substring(at + 1));
        }

        /// <summary>A dot-separated host name: letters, digits and hyphens, no empty label.</summary>
        public static bool IsValidDomain(string domain)
        {
            if (string.IsNullOrEmpty(domain))
            {
                return false;
            }
            foreach (string label in domain.Split('.'))
            {
                if (label.Length == 0 || label.Length > 63 || label[0] == '-' || label[label.Length - 1] == '-' || label.Any(c => !(char.IsLetterOrDigit(c) || c == '-')))
                {
                    return false;
                }
            }
            return true;
        }

        public static SmtpAddress Parse(string address)
        {
            if (!IsValidSmtpAddress(address))
            {
                throw new FormatException("Not a valid SMTP address: " + address);
            }
            int at = address.LastIndexOf('@');
            return new SmtpAddress(address.Substring(0, at), address.Substring(at + 1));
        }

        public override string ToString()
        {
            return local + "@" + domain;
        }
    }

    public class ExchangeDataException : Exception
    {
        public ExchangeDataException(string message)
            : base(message)
        {
        }

        public ExchangeDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

namespace Microsoft.Exchange.Data.Common
{
    /// <summary>Thrown for a charset that isn't available.</summary>
    public class InvalidCharsetException : ExchangeDataException
    {
        public InvalidCharsetException(string message)
            : base(message)
        {
        }
    }
}

namespace Microsoft.Exchange.Data.Common.ContentFilter
{
    /// <summary>Spam confidence levels of the content filter.</summary>
    public static class SclLevel
    {
        public const int Minimum = -1;
        public const int Maximum = 9;
    }
}

namespace Microsoft.Exchange.Data.Globalization
{
    /// <summary>A charset known by name and code page, one instance per code page.</summary>
    public sealed class Charset
    {
        static readonly Dictionary<int, Charset> s_ByCodePage = new Dictionary<int, Charset>();
        static readonly object s_Lock = new object();

        readonly Encoding encoding;

        Charset(Encoding encoding)
        {
            this.encoding = encoding;
        }

        public static Charset ASCII
        {
            get { Charset charset; TryGetCharset(20127, out charset); return charset; }
        }

        public int CodePage
        {
            get { return encoding.CodePage; }
        }

        public string Name
        {
            get { return encoding.WebName; }
        }

        public Encoding GetEncoding()
        {
            return encoding;
        }

        public static bool TryGetCharset(int codePage, out Charset charset)
        {
            Encoding encoding;
            charset = null;
            if (!TryGetEncoding(codePage, out encoding))
            {
                return false;
            }
            charset = FromEncoding(encoding);
            return true;
        }

        public static bool TryGetCharset(string name, out Charset charset)
        {
            Encoding encoding;
            charset = null;
            if (!TryGetEncoding(name, out encoding))
            {
                return false;
            }
            charset = FromEncoding(encoding);
            return true;
        }

        public static Charset GetCharset(string name)
        {
            Charset charset;
            if (!TryGetCharset(name, out charset))
            {
                throw new Microsoft.Exchange.Data.Common.InvalidCharsetException("Unknown charset " + name);
            }
            return charset;
        }

        public static bool TryGetEncoding(int codePage, out Encoding encoding)
        {
            encoding = null;
            if (codePage <= 0)
            {
                return false;
            }
            try
            {
                encoding = Encoding.GetEncoding(codePage);
                return true;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
        }

        public static bool TryGetEncoding(string name, out Encoding encoding)
        {
            encoding = null;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            try
            {
                encoding = Encoding.GetEncoding(name.Trim());
                return true;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException)
            {
                return false;
            }
        }

        static Charset FromEncoding(Encoding encoding)
        {
            lock (s_Lock)
            {
                Charset charset;
                if (!s_ByCodePage.TryGetValue(encoding.CodePage, out charset))
                {
                    charset = new Charset(encoding);
                    s_ByCodePage.Add(encoding.CodePage, charset);
                }
                return charset;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>Picks the narrowest code page that can carry the text added to it.</summary>
    public class OutboundCodePageDetector
    {
        readonly StringBuilder text = new StringBuilder();

        public void AddText(string value)
        {
            text.Append(value);
        }

        public int GetCodePage()
        {
            return GetCodePage(null, true);
        }

        /// <summary>
        /// Only four results are possible here: 20127, the preferred charset's code page, 1252 or
        /// 65001, where Exchange's detector weighs many more code pages. Traced: "café" with no
        /// preferred charset is not all ASCII and 1252 can encode é, so it gives 1252. "Жук" cannot
        /// be encoded in 1252 and gives 65001. Plain "abc" gives 20127, or, with allowUsAscii
        /// false, the preferred code page, else 1252.
        /// </summary>
        public int GetCodePage(Charset preferredCharset, bool allowUsAscii)
        {
            var value = text.ToString();
            if (value.All(c => c < 128))
            {
                if (allowUsAscii)
                {
                    return 20127;
                }
                return preferredCharset != null ? preferredCharset.CodePage : 1252;
            }
            if (preferredCharset != null && preferredCharset.CodePage != 20127 && CanEncode(preferredCharset.GetEncoding(), value))
            {
                return preferredCharset.CodePage;
            }
            return CanEncode(Encoding.GetEncoding(1252), value) ? 1252 : 65001;
        }

        static bool CanEncode(Encoding encoding, string value)
        {
            var strict = Encoding.GetEncoding(encoding.CodePage, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);
            try
            {
                strict.GetBytes(value);
                return true;
            }
            catch (EncoderFallbackException)
            {
                return false;
            }
        }
    }
}

namespace Microsoft.Exchange.Data.TextConverters
{
    public enum TextExtractionMode
    {
        NormalConversion,
        ExtractText
    }

    public enum TextToTextConversionMode
    {
        Normal,
        ConvertCodePageOnly
    }

    /// <summary>Converts text read from a stream or reader into another format.</summary>
    public abstract class TextConverter
    {
        public Encoding InputEncoding { get; set; }
        public Encoding OutputEncoding { get; set; }

        protected virtual Encoding DefaultInputEncoding
        {
            get { return Encoding.UTF8; }
        }

        internal abstract string Transform(string input);

        /// <summary>
        /// The whole input is read into one string before converting, unlike Exchange's converters,
        /// which work as streams. Without an OutputEncoding, the bytes are written as UTF-8 with no
        /// byte order mark.
        /// </summary>
        public void Convert(Stream sourceStream, Stream destinationStream)
        {
            var output = Transform(Read(sourceStream));
            var bytes = (OutputEncoding ?? new UTF8Encoding(false)).GetBytes(output);
            destinationStream.Write(bytes, 0, bytes.Length);
        }

        public void Convert(Stream sourceStream, TextWriter destinationWriter)
        {
            destinationWriter.Write(Transform(Read(sourceStream)));
        }

        public void Convert(TextReader sourceReader, TextWriter destinationWriter)
        {
            destinationWriter.Write(Transform(sourceReader.ReadToEnd()));
        }

        public void Convert(TextReader sourceReader, Stream destinationStream)
        {
            var bytes = (OutputEncoding ?? new UTF8Encoding(false)).GetBytes(Transform(sourceReader.ReadToEnd()));
            destinationStream.Write(bytes, 0, bytes.Length);
        }

        string Read(Stream stream)
        {
            using (var reader = new StreamReader(stream, InputEncoding ?? DefaultInputEncoding, true, 4096, true))
            {
                return reader.ReadToEnd();
            }
        }
    }

    public class HtmlToText : TextConverter
    {
        public HtmlToText()
        {
        }

        /// <summary>
        /// The mode is ignored, so ExtractText converts just as NormalConversion does.
        /// </summary>
        public HtmlToText(TextExtractionMode mode)
        {
        }

        /// <summary>
        /// Only text and line breaks are kept. End tags of block elements and every br or hr start
        /// a new CRLF line, runs of white space become one space, and text inside script, style,
        /// head and title is dropped. So "&lt;p&gt;a  b&lt;/p&gt;&lt;p&gt;c&lt;/p&gt;" gives "a
        /// b\r\nc\r\n".
        /// </summary>
        internal override string Transform(string input)
        {
            return Html.ToText(input);
        }
    }

    public class RtfToText : TextConverter
    {
        public RtfToText()
        {
        }

        /// <summary>
        /// The mode is ignored here as well; both constructors convert alike.
        /// </summary>
        public RtfToText(TextExtractionMode mode)
        {
        }

        protected override Encoding DefaultInputEncoding
        {
            get { return Encoding.GetEncoding(28591); }
        }

        internal override string Transform(string input)
        {
            return Html.ToText(Rtf.ToHtml(input));
        }
    }

    public class TextToText : TextConverter
    {
        public TextToText()
        {
        }

        /// <summary>
        /// The mode is ignored and the text passes through unchanged, so the only change is from
        /// InputEncoding to OutputEncoding. That is what ConvertCodePageOnly asks for, and Normal
        /// behaves the same.
        /// </summary>
        public TextToText(TextToTextConversionMode mode)
        {
        }

        internal override string Transform(string input)
        {
            return input;
        }
    }

    public class RtfToHtml : TextConverter
    {
        /// <summary>
        /// The flag is stored but never read: Transform sends every RTF body through RtfPipe
        /// whether it is set or not.
        /// </summary>
        public bool EnableHtmlDeencapsulation { get; set; }

        protected override Encoding DefaultInputEncoding
        {
            get { return Encoding.GetEncoding(28591); }
        }

        internal override string Transform(string input)
        {
            return Rtf.ToHtml(input);
        }
    }

    public class HtmlToRtf : TextConverter
    {
        /// <summary>
        /// Formatting is lost: the HTML is first reduced to plain text, then written as RTF
        /// paragraphs in one Arial font, unlike Exchange's HtmlToRtf, which carries the markup's
        /// formatting over.
        /// </summary>
        internal override string Transform(string input)
        {
            return Rtf.FromText(Html.ToText(input));
        }
    }

    /// <summary>HTML read with MimeKit's tokenizer.</summary>
    internal static class Html
    {
        static readonly HashSet<string> s_Blocks = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "p", "div", "br", "tr", "li", "h1", "h2", "h3", "h4", "h5", "h6", "table", "ul", "ol", "blockquote", "pre", "hr", "title"
        };

        static readonly HashSet<string> s_Hidden = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "script", "style", "head", "title"
        };

        internal static string ToText(string html)
        {
            var builder = new StringBuilder();
            int hidden = 0;
            var tokenizer = new MimeKit.Text.HtmlTokenizer(new StringReader(html ?? string.Empty));
            MimeKit.Text.HtmlToken token;
            while (tokenizer.ReadNextToken(out token))
            {
                var tag = token as MimeKit.Text.HtmlTagToken;
                var data = token as MimeKit.Text.HtmlDataToken;
                if (tag != null)
                {
                    if (s_Hidden.Contains(tag.Name) && !tag.IsEmptyElement)
                    {
                        hidden = Math.Max(0, hidden + (tag.IsEndTag ? -1 : 1));
                    }
                    if (s_Blocks.Contains(tag.Name) && (tag.IsEndTag || tag.Name == "br" || tag.Name == "hr") && builder.Length > 0 && builder[builder.Length - 1] != '\n')
                    {
                        builder.Append("\r\n");
                    }
                }
                else if (data != null && hidden == 0)
                {
                    var text = System.Text.RegularExpressions.Regex.Replace(data.Data, @"\s+", " ");
                    if (builder.Length == 0 || builder[builder.Length - 1] == '\n')
                    {
                        text = text.TrimStart();
                    }
                    builder.Append(text);
                }
            }
            return builder.ToString();
        }
    }

    /// <summary>RTF read through RtfPipe, and plain text written as RTF.</summary>
    internal static class Rtf
    {
        internal static string ToHtml(string rtf)
        {
            return RtfPipe.Rtf.ToHtml(new RtfPipe.RtfSource(new StringReader(rtf ?? string.Empty)));
        }

        internal static string FromText(string text)
        {
            var builder = new StringBuilder(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fswiss Arial;}}\f0\fs20 ");
            foreach (var c in (text ?? string.Empty).Replace("\r\n", "\n"))
            {
                switch (c)
                {
                    case '\\': builder.Append(@"\\"); break;
                    case '{': builder.Append(@"\{"); break;
                    case '}': builder.Append(@"\}"); break;
                    case '\n': builder.Append(@"\par "); break;
                    default:
                        if (c > 127)
                        {
                            builder.Append(@"\u").Append((int)(short)c).Append('?');
                        }
                        else
                        {
                            builder.Append(c);
                        }
                        break;
                }
            }
            return builder.Append('}').ToString();
        }
    }
}
