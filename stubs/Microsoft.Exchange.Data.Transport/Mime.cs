// Stands in for the Exchange MIME document model (Microsoft.Exchange.Data.Mime): a node tree of parts, headers and
// parameters, read through MimeKit's parser and written back as MIME text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Exchange.Data.Mime
{
    public enum ContentTransferEncoding
    {
        Unknown,
        SevenBit,
        EightBit,
        Binary,
        QuotedPrintable,
        Base64,
        UUEncode,
        BinHex
    }

    public enum HeaderId
    {
        Unknown,
        ContentType,
        ContentDisposition,
        ContentTransferEncoding,
        ContentId,
        ContentDescription,
        ContentLocation,
        ContentClass,
        From,
        Sender,
        To,
        Cc,
        Bcc,
        ReplyTo,
        Subject,
        Date,
        MessageId,
        MimeVersion,
        Importance,
        Priority,
        XPriority,
        Sensitivity,
        DispositionNotificationTo,
        Expires,
        ExpiryDate,
        ReplyBy,
        InReplyTo,
        References,
        ReturnPath,
        Received
    }

    [Flags]
    public enum EncodingFlags
    {
        None = 0
    }

    /// <summary>How headers are encoded when a document is written.</summary>
    public sealed class EncodingOptions
    {
        public EncodingOptions(string charsetName, string cultureName, EncodingFlags encodingFlags)
        {
            CharsetName = charsetName;
            CultureName = cultureName;
            EncodingFlags = encodingFlags;
        }

        public string CharsetName { get; private set; }
        public string CultureName { get; private set; }
        public EncodingFlags EncodingFlags { get; private set; }
    }

    /// <summary>Filters a document while it is written; none is applied here.</summary>
    public abstract class MimeOutputFilter
    {
    }

    /// <summary>A node of the document tree: parts hold parts, header lists hold headers, complex headers hold parameters.</summary>
    public abstract class MimeNode
    {
        internal MimeNode parent, firstChild, lastChild, nextSibling, previousSibling;

        public MimeNode Parent { get { return parent; } }
        public MimeNode FirstChild { get { return firstChild; } }
        public MimeNode LastChild { get { return lastChild; } }
        public MimeNode NextSibling { get { return nextSibling; } }
        public MimeNode PreviousSibling { get { return previousSibling; } }
        public bool HasChildren { get { return firstChild != null; } }

        internal IEnumerable<MimeNode> Children
        {
            get
            {
                for (var node = firstChild; node != null; node = node.nextSibling)
                {
                    yield return node;
                }
            }
        }

        protected virtual void CheckChild(MimeNode child)
        {
        }

        public MimeNode AppendChild(MimeNode newChild)
        {
            return InsertAfter(newChild, lastChild);
        }

        public MimeNode PrependChild(MimeNode newChild)
        {
            return InsertAfter(newChild, null);
        }

        /// <summary>Inserts newChild after refChild; a null refChild inserts it first.</summary>
        public MimeNode InsertAfter(MimeNode newChild, MimeNode refChild)
        {
            if (newChild == null)
            {
                throw new ArgumentNullException("newChild");
            }
            if (refChild != null && refChild.parent != this)
            {
                throw new ArgumentException("The reference node is not a child of this node.", "refChild");
            }
            CheckChild(newChild);
            if (newChild.parent != null)
            {
                newChild.parent.RemoveChild(newChild);
            }

            newChild.parent = this;
            newChild.previousSibling = refChild;
            newChild.nextSibling = refChild == null ? firstChild : refChild.nextSibling;
            if (newChild.nextSibling != null)
            {
                newChild.nextSibling.previousSibling = newChild;
            }
            else
            {
                lastChild = newChild;
            }
            if (refChild != null)
            {
                refChild.nextSibling = newChild;
            }
            else
            {
                firstChild = newChild;
            }
            return newChild;
        }

        public MimeNode RemoveChild(MimeNode oldChild)
        {
            if (oldChild == null || oldChild.parent != this)
            {
                throw new ArgumentException("The node is not a child of this node.", "oldChild");
            }
            if (oldChild.previousSibling != null)
            {
                oldChild.previousSibling.nextSibling = oldChild.nextSibling;
            }
            else
            {
                firstChild = oldChild.nextSibling;
            }
            if (oldChild.nextSibling != null)
            {
                oldChild.nextSibling.previousSibling = oldChild.previousSibling;
            }
            else
            {
                lastChild = oldChild.previousSibling;
            }
            oldChild.parent = oldChild.nextSibling = oldChild.previousSibling = null;
            return oldChild;
        }

        public void RemoveAll()
        {
            while (firstChild != null)
            {
                RemoveChild(firstChild);
            }
        }

        public abstract MimeNode Clone();

        internal void CopyChildrenTo(MimeNode target)
        {
            foreach (var child in Children)
            {
                target.AppendChild(child.Clone());
            }
        }
    }

    /// <summary>A named parameter of a complex header (for example charset=utf-8).</summary>
    public sealed class MimeParameter : MimeNode
    {
        public MimeParameter(string name)
            : this(name, string.Empty)
        {
        }

        public MimeParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public string Value { get; set; }

        protected override void CheckChild(MimeNode child)
        {
            throw new InvalidOperationException("A parameter has no children.");
        }

        public override MimeNode Clone()
        {
            return new MimeParameter(Name, Value);
        }
    }

    public abstract class Header : MimeNode
    {
        static readonly Dictionary<string, HeaderId> s_Ids = new Dictionary<string, HeaderId>(StringComparer.OrdinalIgnoreCase)
        {
            { "Content-Type", HeaderId.ContentType },
            { "Content-Disposition", HeaderId.ContentDisposition },
            { "Content-Transfer-Encoding", HeaderId.ContentTransferEncoding },
            { "Content-ID", HeaderId.ContentId },
            { "Content-Description", HeaderId.ContentDescription },
            { "Content-Location", HeaderId.ContentLocation },
            { "Content-Class", HeaderId.ContentClass },
            { "From", HeaderId.From },
            { "Sender", HeaderId.Sender },
            { "To", HeaderId.To },
            { "Cc", HeaderId.Cc },
            { "Bcc", HeaderId.Bcc },
            { "Reply-To", HeaderId.ReplyTo },
            { "Subject", HeaderId.Subject },
            { "Date", HeaderId.Date },
            { "Message-ID", HeaderId.MessageId },
            { "MIME-Version", HeaderId.MimeVersion },
            { "Importance", HeaderId.Importance },
            { "Priority", HeaderId.Priority },
            { "X-Priority", HeaderId.XPriority },
            { "Sensitivity", HeaderId.Sensitivity },
            { "Disposition-Notification-To", HeaderId.DispositionNotificationTo },
            { "Expires", HeaderId.Expires },
            { "Expiry-Date", HeaderId.ExpiryDate },
            { "Reply-By", HeaderId.ReplyBy },
            { "In-Reply-To", HeaderId.InReplyTo },
            { "References", HeaderId.References },
            { "Return-Path", HeaderId.ReturnPath },
            { "Received", HeaderId.Received },
        };

        protected Header(string name, HeaderId headerId)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
            HeaderId = headerId;
        }

        public string Name { get; private set; }
        public HeaderId HeaderId { get; private set; }

        /// <summary>The decoded value.</summary>
        public abstract string Value { get; set; }

        /// <summary>The value as written in the document (encoded words, parameters).</summary>
        internal abstract string RawValue { get; set; }

        internal static HeaderId GetHeaderId(string name)
        {
            HeaderId id;
            return s_Ids.TryGetValue(name, out id) ? id : HeaderId.Unknown;
        }

        internal static string GetHeaderName(HeaderId headerId)
        {
            foreach (var pair in s_Ids)
            {
                if (pair.Value == headerId)
                {
                    return pair.Key;
                }
            }
            throw new ArgumentException("Unknown header id", "headerId");
        }

        public static Header Create(string name)
        {
            var id = GetHeaderId(name);
            return id == HeaderId.Unknown ? new TextHeader(name, string.Empty) : Create(name, id);
        }

        public static Header Create(HeaderId headerId)
        {
            return Create(GetHeaderName(headerId), headerId);
        }

        static Header Create(string name, HeaderId id)
        {
            switch (id)
            {
                case HeaderId.ContentType:
                    return ContentTypeHeader.Named(name);
                case HeaderId.ContentDisposition:
                    return new ContentDispositionHeader(name, string.Empty);
                case HeaderId.From:
                case HeaderId.Sender:
                case HeaderId.To:
                case HeaderId.Cc:
                case HeaderId.Bcc:
                case HeaderId.ReplyTo:
                case HeaderId.DispositionNotificationTo:
                    return new AddressHeader(name);
                case HeaderId.Date:
                case HeaderId.Expires:
                case HeaderId.ExpiryDate:
                case HeaderId.ReplyBy:
                    return new DateHeader(name, id);
                default:
                    return new TextHeader(name, id);
            }
        }

        internal static Header Parse(string name, string rawValue)
        {
            var header = Create(name);
            header.RawValue = rawValue;
            return header;
        }

        public override string ToString()
        {
            return Name + ": " + RawValue;
        }
    }

    /// <summary>An unstructured header; non-ASCII values are written as encoded words.</summary>
    public class TextHeader : Header
    {
        string raw = string.Empty;

        public TextHeader(string name, string value)
            : base(name, GetHeaderId(name))
        {
            Value = value;
        }

        internal TextHeader(string name, HeaderId id)
            : base(name, id)
        {
        }

        public override string Value
        {
            get { return MimeKit.Utils.Rfc2047.DecodeText(Encoding.UTF8.GetBytes(raw)); }
            set
            {
                value = value ?? string.Empty;
                raw = value.Any(c => c > 127)
                    ? Encoding.ASCII.GetString(MimeKit.Utils.Rfc2047.EncodeText(Encoding.UTF8, value))
                    : value;
            }
        }

        internal override string RawValue
        {
            get { return raw; }
            set { raw = value ?? string.Empty; }
        }

        protected override void CheckChild(MimeNode child)
        {
            throw new InvalidOperationException("A text header has no children.");
        }

        public override MimeNode Clone()
        {
            return new TextHeader(Name, HeaderId) { RawValue = raw };
        }
    }

    /// <summary>An address list header (From, To, ...).</summary>
    public class AddressHeader : TextHeader
    {
        public AddressHeader(string name)
            : base(name, GetHeaderId(name))
        {
        }

        public override MimeNode Clone()
        {
            return new AddressHeader(Name) { RawValue = RawValue };
        }
    }

    public class DateHeader : TextHeader
    {
        public DateHeader(string name, DateTime dateTime)
            : base(name, GetHeaderId(name))
        {
            DateTime = dateTime;
        }

        internal DateHeader(string name, HeaderId id)
            : base(name, id)
        {
        }

        /// <summary>The local time of the header; MinValue when it can't be read.</summary>
        public DateTime DateTime
        {
            get
            {
                DateTimeOffset date;
                return MimeKit.Utils.DateUtils.TryParse(RawValue, out date) ? date.LocalDateTime : DateTime.MinValue;
            }
            set { RawValue = MimeKit.Utils.DateUtils.FormatDate(new DateTimeOffset(value)); }
        }

        public override MimeNode Clone()
        {
            return new DateHeader(Name, HeaderId) { RawValue = RawValue };
        }
    }

    /// <summary>A header with a value and parameters (Content-Type, Content-Disposition).</summary>
    public class ComplexHeader : Header, IEnumerable<MimeParameter>
    {
        string value = string.Empty;

        public ComplexHeader(string name)
            : base(name, GetHeaderId(name))
        {
        }

        public override string Value
        {
            get { return value; }
            set { this.value = value ?? string.Empty; }
        }

        /// <summary>The first parameter with that name (any case), or null.</summary>
        public MimeParameter this[string name]
        {
            get { return this.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        protected override void CheckChild(MimeNode child)
        {
            if (!(child is MimeParameter))
            {
                throw new ArgumentException("A complex header holds only parameters.");
            }
        }

        internal override string RawValue
        {
            get
            {
                var builder = new StringBuilder(value);
                foreach (var parameter in this)
                {
                    builder.Append("; ").Append(parameter.Name).Append('=');
                    var text = parameter.Value ?? string.Empty;
                    if (text.Any(c => c > 127))
                    {
                        text = Encoding.ASCII.GetString(MimeKit.Utils.Rfc2047.EncodeText(Encoding.UTF8, text));
                    }
                    builder.Append('"').Append(text.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
                }
                return builder.ToString();
            }
            set
            {
                RemoveAll();
                var text = value ?? string.Empty;
                MimeKit.ParameterList parameters = null;
                MimeKit.ContentType contentType;
                MimeKit.ContentDisposition disposition;
                if (HeaderId == HeaderId.ContentType && MimeKit.ContentType.TryParse(text, out contentType))
                {
                    this.value = contentType.MimeType;
                    parameters = contentType.Parameters;
                }
                else if (HeaderId == HeaderId.ContentDisposition && MimeKit.ContentDisposition.TryParse(text, out disposition))
                {
                    this.value = disposition.Disposition;
                    parameters = disposition.Parameters;
                }
                else
                {
                    int semicolon = text.IndexOf(';');
                    this.value = (semicolon < 0 ? text : text.Substring(0, semicolon)).Trim();
                }
                if (parameters != null)
                {
                    foreach (var parameter in parameters)
                    {
                        AppendChild(new MimeParameter(parameter.Name, parameter.Value));
                    }
                }
            }
        }

        public IEnumerator<MimeParameter> GetEnumerator()
        {
            return Children.Cast<MimeParameter>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override MimeNode Clone()
        {
            var clone = (ComplexHeader)CreateEmpty();
            clone.value = value;
            CopyChildrenTo(clone);
            return clone;
        }

        protected virtual ComplexHeader CreateEmpty()
        {
            return new ComplexHeader(Name);
        }
    }

    public class ContentTypeHeader : ComplexHeader
    {
        public ContentTypeHeader()
            : this("Content-Type", true)
        {
        }

        public ContentTypeHeader(string value)
            : this("Content-Type", true)
        {
            Value = value;
        }

        /// <summary>Made with no value, the header states the default type of a part, text/plain.</summary>
        ContentTypeHeader(string name, bool unused)
            : base(name)
        {
            Value = "text/plain";
        }

        internal static ContentTypeHeader Named(string name)
        {
            return new ContentTypeHeader(name, true);
        }

        public string MediaType
        {
            get { int slash = Value.IndexOf('/'); return slash < 0 ? Value : Value.Substring(0, slash); }
        }

        public string SubType
        {
            get { int slash = Value.IndexOf('/'); return slash < 0 ? string.Empty : Value.Substring(slash + 1); }
        }

        protected override ComplexHeader CreateEmpty()
        {
            return Named(Name);
        }
    }

    public class ContentDispositionHeader : ComplexHeader
    {
        public ContentDispositionHeader()
            : this("Content-Disposition", string.Empty)
        {
        }

        public ContentDispositionHeader(string value)
            : this("Content-Disposition", value)
        {
        }

        internal ContentDispositionHeader(string name, string value)
            : base(name)
        {
            Value = value;
        }

        protected override ComplexHeader CreateEmpty()
        {
            return new ContentDispositionHeader(Name, string.Empty);
        }
    }

    /// <summary>The headers of one part, in document order.</summary>
    public class HeaderList : MimeNode, IEnumerable<Header>
    {
        protected override void CheckChild(MimeNode child)
        {
            if (!(child is Header))
            {
                throw new ArgumentException("A header list holds only headers.");
            }
        }

        public Header FindFirst(string name)
        {
            return this.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public Header FindFirst(HeaderId headerId)
        {
            return this.FirstOrDefault(h => h.HeaderId == headerId);
        }

        public Header[] FindAll(string name)
        {
            return this.Where(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public Header[] FindAll(HeaderId headerId)
        {
            return this.Where(h => h.HeaderId == headerId).ToArray();
        }

        public void RemoveAll(string name)
        {
            foreach (var header in FindAll(name))
            {
                RemoveChild(header);
            }
        }

        public void RemoveAll(HeaderId headerId)
        {
            foreach (var header in FindAll(headerId))
            {
                RemoveChild(header);
            }
        }

        public IEnumerator<Header> GetEnumerator()
        {
            return Children.Cast<Header>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override MimeNode Clone()
        {
            var clone = new HeaderList();
            CopyChildrenTo(clone);
            return clone;
        }

        // Helpers of the stand-in for the header values it reads and writes itself.
        internal string GetRaw(string name)
        {
            var header = FindFirst(name);
            return header == null ? null : header.RawValue;
        }

        internal void SetRaw(string name, string rawValue)
        {
            var header = FindFirst(name);
            if (rawValue == null)
            {
                RemoveAll(name);
            }
            else if (header != null)
            {
                header.RawValue = rawValue;
            }
            else
            {
                AppendChild(Header.Parse(name, rawValue));
            }
        }
    }

    /// <summary>One MIME entity: its headers, and either decoded content or child parts.</summary>
    public class MimePart : MimeNode, IEnumerable<MimePart>
    {
        readonly HeaderList headers = new HeaderList();
        byte[] content = new byte[0];

        public MimePart()
        {
        }

        public MimePart(string contentType)
        {
            headers.AppendChild(new ContentTypeHeader(contentType));
        }

        public HeaderList Headers
        {
            get { return headers; }
        }

        protected override void CheckChild(MimeNode child)
        {
            if (!(child is MimePart))
            {
                throw new ArgumentException("A part holds only parts.");
            }
        }

        /// <summary>The media type in lower case; text/plain when absent (message/rfc822 inside a digest).</summary>
        public string ContentType
        {
            get
            {
                var header = headers.FindFirst(HeaderId.ContentType);
                if (header != null && header.Value.Contains("/"))
                {
                    return header.Value.ToLowerInvariant();
                }
                var parentPart = parent as MimePart;
                return parentPart != null && parentPart.ContentType == "multipart/digest" ? "message/rfc822" : "text/plain";
            }
        }

        public bool IsMultipart
        {
            get { return ContentType.StartsWith("multipart/", StringComparison.Ordinal); }
        }

        public bool IsEmbeddedMessage
        {
            get { return ContentType == "message/rfc822"; }
        }

        public ContentTransferEncoding ContentTransferEncoding
        {
            get
            {
                var header = headers.FindFirst(HeaderId.ContentTransferEncoding);
                switch (header == null ? string.Empty : header.Value.Trim().ToLowerInvariant())
                {
                    case "7bit": return ContentTransferEncoding.SevenBit;
                    case "8bit": return ContentTransferEncoding.EightBit;
                    case "binary": return ContentTransferEncoding.Binary;
                    case "quoted-printable": return ContentTransferEncoding.QuotedPrintable;
                    case "base64": return ContentTransferEncoding.Base64;
                    case "x-uuencode":
                    case "uuencode": return ContentTransferEncoding.UUEncode;
                    case "": return ContentTransferEncoding.SevenBit;
                    default: return ContentTransferEncoding.Unknown;
                }
            }
        }

        internal byte[] Content
        {
            get { return content; }
            set { content = value ?? new byte[0]; }
        }

        /// <summary>A snapshot of the decoded content.</summary>
        public Stream GetContentReadStream()
        {
            return new MemoryStream(content, false);
        }

        /// <summary>
        /// Replaces the content when the returned stream is closed, and sets the transfer encoding it will be written
        /// with; 7bit content that isn't plain ASCII is written as quoted-printable.
        /// </summary>
        public Stream GetContentWriteStream(ContentTransferEncoding transferEncoding)
        {
            return new ClosingStream(bytes =>
            {
                var encoding = transferEncoding;
                if ((encoding == ContentTransferEncoding.SevenBit || encoding == ContentTransferEncoding.Unknown) && bytes.Any(b => b > 127))
                {
                    encoding = ContentTransferEncoding.QuotedPrintable;
                }
                SetTransferEncoding(encoding);
                content = bytes;
            });
        }

        internal void SetTransferEncoding(ContentTransferEncoding encoding)
        {
            string name;
            switch (encoding)
            {
                case ContentTransferEncoding.EightBit: name = "8bit"; break;
                case ContentTransferEncoding.Binary: name = "binary"; break;
                case ContentTransferEncoding.QuotedPrintable: name = "quoted-printable"; break;
                case ContentTransferEncoding.Base64: name = "base64"; break;
                case ContentTransferEncoding.UUEncode: name = "x-uuencode"; break;
                default: name = "7bit"; break;
            }
            headers.SetRaw("Content-Transfer-Encoding", name);
        }

        public IEnumerator<MimePart> GetEnumerator()
        {
            return Children.Cast<MimePart>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override MimeNode Clone()
        {
            var clone = new MimePart();
            headers.CopyChildrenTo(clone.headers);
            clone.content = (byte[])content.Clone();
            CopyChildrenTo(clone);
            return clone;
        }

        public void WriteTo(Stream stream)
        {
            MimeWriter.WritePart(this, stream);
        }

        // Parameter helpers of the stand-in.
        internal string GetParameter(HeaderId headerId, string name)
        {
            var header = headers.FindFirst(headerId) as ComplexHeader;
            var parameter = header == null ? null : header[name];
            return parameter == null ? null : parameter.Value;
        }

        internal void SetParameter(HeaderId headerId, string name, string value)
        {
            var header = headers.FindFirst(headerId) as ComplexHeader;
            if (header == null)
            {
                header = (ComplexHeader)Header.Create(headerId);
                headers.AppendChild(header);
            }
            var parameter = header[name];
            if (parameter != null)
            {
                parameter.Value = value;
            }
            else
            {
                header.AppendChild(new MimeParameter(name, value));
            }
        }

        internal IEnumerable<MimePart> Descendants()
        {
            yield return this;
            foreach (var child in this)
            {
                foreach (var part in child.Descendants())
                {
                    yield return part;
                }
            }
        }
    }

    /// <summary>A whole message: its root part, read from and written to MIME text.</summary>
    public class MimeDocument
    {
        MimePart rootPart;

        public MimeDocument()
        {
        }

        internal MimeDocument(MimePart rootPart)
        {
            this.rootPart = rootPart;
        }

        public MimePart RootPart
        {
            get { return rootPart; }
            internal set { rootPart = value; }
        }

        /// <summary>Reads a document; content that MimeKit can't read gives a document with an empty root part.</summary>
        public void Load(Stream stream)
        {
            try
            {
                var entity = MimeKit.MimeEntity.Load(stream);
                rootPart = MimeReader.FromEntity(entity);
            }
            catch (FormatException)
            {
                rootPart = new MimePart();
            }
        }

        public void WriteTo(Stream stream)
        {
            if (rootPart != null)
            {
                MimeWriter.WritePart(rootPart, stream);
            }
        }

        public void WriteTo(Stream stream, EncodingOptions encodingOptions, MimeOutputFilter filter)
        {
            // Both encodingOptions and filter are ignored in this stub, which writes exactly as
            // WriteTo(stream) does; in Exchange the options decide how header values are encoded
            // and the filter is consulted while the document is written.
            WriteTo(stream);
        }
    }

    /// <summary>Builds the node tree from MimeKit's entities.</summary>
    internal static class MimeReader
    {
        internal static MimePart FromEntity(MimeKit.MimeEntity entity)
        {
            var part = new MimePart();
            foreach (var header in entity.Headers)
            {
                var raw = Unfold(Decode(header.RawValue));
                part.Headers.AppendChild(Header.Parse(header.Field, raw));
            }

            var multipart = entity as MimeKit.Multipart;
            var messagePart = entity as MimeKit.MessagePart;
            var leaf = entity as MimeKit.MimePart;
            if (multipart != null)
            {
                foreach (var child in multipart)
                {
                    part.AppendChild(FromEntity(child));
                }
            }
            else if (messagePart != null && messagePart.Message != null)
            {
                using (var buffer = new MemoryStream())
                {
                    messagePart.Message.WriteTo(buffer);
                    buffer.Position = 0;
                    part.AppendChild(FromEntity(MimeKit.MimeEntity.Load(buffer)));
                }
            }
            else if (leaf != null && leaf.Content != null)
            {
                using (var buffer = new MemoryStream())
                {
                    leaf.Content.DecodeTo(buffer);
                    part.Content = buffer.ToArray();
                }
            }
            return part;
        }

        static string Decode(byte[] bytes)
        {
            try
            {
                return new UTF8Encoding(false, true).GetString(bytes);
            }
            catch (ArgumentException)
            {
                return Encoding.GetEncoding(28591).GetString(bytes);
            }
        }

        static string Unfold(string raw)
        {
            return raw.Replace("\r\n", string.Empty).Replace("\n", string.Empty).Trim();
        }
    }

    /// <summary>Writes the node tree as MIME text.</summary>
    internal static class MimeWriter
    {
        internal static void WritePart(MimePart part, Stream stream)
        {
            if (part.IsMultipart && part.GetParameter(HeaderId.ContentType, "boundary") == null)
            {
                part.SetParameter(HeaderId.ContentType, "boundary", "----=_Part_" + Guid.NewGuid().ToString("N"));
            }

            foreach (var header in part.Headers)
            {
                Write(stream, header.Name + ": " + header.RawValue + "\r\n");
            }
            Write(stream, "\r\n");

            if (part.IsMultipart)
            {
                var boundary = part.GetParameter(HeaderId.ContentType, "boundary");
                foreach (var child in part)
                {
                    Write(stream, "--" + boundary + "\r\n");
                    WritePart(child, stream);
                    Write(stream, "\r\n");
                }
                Write(stream, "--" + boundary + "--\r\n");
            }
            else if (part.IsEmbeddedMessage && part.HasChildren)
            {
                WritePart((MimePart)part.FirstChild, stream);
            }
            else
            {
                var content = part.Content;
                byte[] encoded;
                switch (part.ContentTransferEncoding)
                {
                    case ContentTransferEncoding.Base64:
                        encoded = Encoding.ASCII.GetBytes(Convert.ToBase64String(content, Base64FormattingOptions.InsertLineBreaks) + "\r\n");
                        break;
                    case ContentTransferEncoding.QuotedPrintable:
                        var encoder = new MimeKit.Encodings.QuotedPrintableEncoder();
                        encoded = new byte[encoder.EstimateOutputLength(content.Length)];
                        encoded = encoded.Take(encoder.Flush(content, 0, content.Length, encoded)).ToArray();
                        break;
                    default:
                        encoded = content;
                        break;
                }
                stream.Write(encoded, 0, encoded.Length);
            }
        }

        static void Write(Stream stream, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>A memory stream that hands its bytes on when it is closed.</summary>
    internal sealed class ClosingStream : MemoryStream
    {
        Action<byte[]> onClose;

        internal ClosingStream(Action<byte[]> onClose)
        {
            this.onClose = onClose;
        }

        protected override void Dispose(bool disposing)
        {
            var action = onClose;
            onClose = null;
            if (action != null)
            {
                action(ToArray());
            }
            base.Dispose(disposing);
        }
    }
}

namespace Microsoft.Exchange.Data.Mime.Decoders
{
    /// <summary>Decodes base64 content.</summary>
    public sealed class Base64Decoder
    {
        public byte[] Decode(string text)
        {
            return Convert.FromBase64String(text);
        }
    }
}
