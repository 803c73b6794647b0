// Stands in for Exchange's e-mail object model (Microsoft.Exchange.Data.Transport.Email): EmailMessage, its body,
// attachments and recipients, all read from and written into the message's MIME document (see Mime.cs); a TNEF
// body is read and rewritten through the TNEF reader and writer (see Tnef.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Exchange.Data.ContentTypes.Tnef;
using Microsoft.Exchange.Data.Mime;

namespace Microsoft.Exchange.Data.Transport.Email
{
    public enum BodyFormat
    {
        None,
        Text,
        Rtf,
        Html
    }

    public enum Importance
    {
        Normal,
        High,
        Low
    }

    public enum Priority
    {
        Normal,
        Urgent,
        NonUrgent
    }

    public enum Sensitivity
    {
        None,
        Personal,
        Private,
        CompanyConfidential
    }

    public enum MessageSecurityType
    {
        None,
        Signed,
        Encrypted,
        EncryptedSigned,
        ClearSigned
    }

    public enum AttachmentType
    {
        Regular,
        EmbeddedMessage,
        Ole
    }

    /// <summary>A recipient as an address header holds it; edits are written back into that header.</summary>
    public class EmailRecipient
    {
        string displayName;
        string smtpAddress;
        internal Action Changed;

        public EmailRecipient(string displayName, string smtpAddress)
        {
            this.displayName = displayName;
            this.smtpAddress = smtpAddress;
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; OnChanged(); }
        }

        public string SmtpAddress
        {
            get { return smtpAddress; }
            set { smtpAddress = value; OnChanged(); }
        }

        void OnChanged()
        {
            if (Changed != null)
            {
                Changed();
            }
        }

        internal MimeKit.MailboxAddress ToMailbox()
        {
            return new MimeKit.MailboxAddress(displayName ?? string.Empty, smtpAddress ?? string.Empty);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(displayName) ? smtpAddress : displayName + " <" + smtpAddress + ">";
        }
    }

    /// <summary>The recipients of one address header (To, Cc, Bcc, Reply-To).</summary>
    public class EmailRecipientCollection : IEnumerable<EmailRecipient>
    {
        readonly List<EmailRecipient> recipients;
        readonly Action<IList<EmailRecipient>> write;

        internal EmailRecipientCollection(IEnumerable<EmailRecipient> recipients, Action<IList<EmailRecipient>> write)
        {
            this.recipients = recipients.ToList();
            this.write = write;
            foreach (var recipient in this.recipients)
            {
                recipient.Changed = Save;
            }
        }

        public int Count
        {
            get { return recipients.Count; }
        }

        public EmailRecipient this[int index]
        {
            get { return recipients[index]; }
        }

        public void Add(EmailRecipient recipient)
        {
            if (recipient == null)
            {
                throw new ArgumentNullException("recipient");
            }
            recipient.Changed = Save;
            recipients.Add(recipient);
            Save();
        }

        public bool Remove(EmailRecipient recipient)
        {
            var removed = recipients.Remove(recipient);
            if (removed)
            {
                recipient.Changed = null;
                Save();
            }
            return removed;
        }

        public void Clear()
        {
            recipients.Clear();
            Save();
        }

        void Save()
        {
            write(recipients);
        }

        public IEnumerator<EmailRecipient> GetEnumerator()
        {
            return recipients.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A message over its MIME document.</summary>
    public class EmailMessage
    {
        readonly MimeDocument document;
        readonly Dictionary<string, EmailRecipientCollection> lists = new Dictionary<string, EmailRecipientCollection>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, EmailRecipient> singles = new Dictionary<string, EmailRecipient>(StringComparer.OrdinalIgnoreCase);
        readonly Body body;
        readonly AttachmentCollection attachments;

        internal EmailMessage(MimeDocument document)
        {
            this.document = document;
            body = new Body(this);
            attachments = new AttachmentCollection(this);
        }

        public static EmailMessage Create()
        {
            return Create(BodyFormat.Text);
        }

        public static EmailMessage Create(BodyFormat bodyFormat)
        {
            return Create(bodyFormat, false);
        }

        public static EmailMessage Create(BodyFormat bodyFormat, bool createAlternative)
        {
            return Create(bodyFormat, createAlternative, "utf-8");
        }

        /// <summary>A new empty message with a body of the given format.</summary>
        public static EmailMessage Create(BodyFormat bodyFormat, bool createAlternative, string charsetName)
        {
            if (string.IsNullOrEmpty(charsetName))
            {
                charsetName = "utf-8";
            }
            var root = new MimePart();
            root.Headers.AppendChild(new TextHeader("MIME-Version", "1.0"));
            root.Headers.AppendChild(new DateHeader("Date", DateTime.Now));
            switch (bodyFormat)
            {
                case BodyFormat.Html:
                    if (createAlternative)
                    {
                        root.Headers.AppendChild(new ContentTypeHeader("multipart/alternative"));
                        root.AppendChild(CreateTextPart("text/plain", charsetName));
                        root.AppendChild(CreateTextPart("text/html", charsetName));
                    }
                    else
                    {
                        AddTextHeaders(root, "text/html", charsetName);
                    }
                    break;
                case BodyFormat.Rtf:
                    root.Headers.AppendChild(new ContentTypeHeader("application/ms-tnef"));
                    root.Headers.AppendChild(new TextHeader("Content-Transfer-Encoding", "base64"));
                    root.Content = TnefBody.CreateRtfTnef(charsetName);
                    break;
                default:
                    AddTextHeaders(root, "text/plain", charsetName);
                    break;
            }
            return new EmailMessage(new MimeDocument(root));
        }

        public static EmailMessage Create(Stream source)
        {
            var document = new MimeDocument();
            document.Load(source);
            return new EmailMessage(document);
        }

        static MimePart CreateTextPart(string contentType, string charsetName)
        {
            var part = new MimePart();
            AddTextHeaders(part, contentType, charsetName);
            return part;
        }

        static void AddTextHeaders(MimePart part, string contentType, string charsetName)
        {
            var header = new ContentTypeHeader(contentType);
            header.AppendChild(new MimeParameter("charset", charsetName));
            part.Headers.AppendChild(header);
            part.Headers.AppendChild(new TextHeader("Content-Transfer-Encoding", "quoted-printable"));
        }

        public MimeDocument MimeDocument
        {
            get { return document; }
        }

        internal MimePart Root
        {
            get { return document.RootPart; }
        }

        internal HeaderList RootHeaders
        {
            get { return document.RootPart.Headers; }
        }

        public Body Body
        {
            get { return body; }
        }

        public AttachmentCollection Attachments
        {
            get { return attachments; }
        }

        /// <summary>The application/ms-tnef part, if the message carries one.</summary>
        public MimePart TnefPart
        {
            get { return Root.Descendants().FirstOrDefault(p => p.ContentType == "application/ms-tnef" && !IsInsideEmbeddedMessage(p)); }
        }

        internal bool IsInsideEmbeddedMessage(MimePart part)
        {
            for (var node = part.Parent as MimePart; node != null; node = node.Parent as MimePart)
            {
                if (node.IsEmbeddedMessage)
                {
                    return true;
                }
                if (node == Root)
                {
                    break;
                }
            }
            return false;
        }

        #region Addresses

        IList<EmailRecipient> ReadAddresses(string headerName)
        {
            var result = new List<EmailRecipient>();
            foreach (var header in RootHeaders.FindAll(headerName))
            {
                MimeKit.InternetAddressList list;
                if (MimeKit.InternetAddressList.TryParse(header.RawValue, out list))
                {
                    foreach (var mailbox in list.Mailboxes)
                    {
                        result.Add(new EmailRecipient(string.IsNullOrEmpty(mailbox.Name) ? null : mailbox.Name, mailbox.Address));
                    }
                }
            }
            return result;
        }

        void WriteAddresses(string headerName, IEnumerable<EmailRecipient> recipients)
        {
            var list = new MimeKit.InternetAddressList(recipients.Where(r => r != null).Select(r => (MimeKit.InternetAddress)r.ToMailbox()));
            // The first header of that name keeps its place; further ones go.
            foreach (var extra in RootHeaders.FindAll(headerName).Skip(1))
            {
                RootHeaders.RemoveChild(extra);
            }
            RootHeaders.SetRaw(headerName, list.Count > 0 ? list.ToString(MimeKit.FormatOptions.Default, true) : null);
        }

        EmailRecipientCollection GetList(string headerName)
        {
            EmailRecipientCollection list;
            if (!lists.TryGetValue(headerName, out list))
            {
                list = new EmailRecipientCollection(ReadAddresses(headerName), r => WriteAddresses(headerName, r));
                lists.Add(headerName, list);
            }
            return list;
        }

        EmailRecipient GetSingle(string headerName)
        {
            EmailRecipient recipient;
            if (!singles.TryGetValue(headerName, out recipient))
            {
                recipient = ReadAddresses(headerName).FirstOrDefault();
                if (recipient != null)
                {
                    recipient.Changed = () => WriteAddresses(headerName, new[] { recipient });
                }
                singles[headerName] = recipient;
            }
            return recipient;
        }

        void SetSingle(string headerName, EmailRecipient recipient)
        {
            singles[headerName] = recipient;
            if (recipient != null)
            {
                recipient.Changed = () => WriteAddresses(headerName, new[] { recipient });
            }
            WriteAddresses(headerName, new[] { recipient });
        }

        public EmailRecipient From
        {
            get { return GetSingle("From"); }
            set { SetSingle("From", value); }
        }

        public EmailRecipient Sender
        {
            get { return GetSingle("Sender"); }
            set { SetSingle("Sender", value); }
        }

        public EmailRecipient DispositionNotificationTo
        {
            get { return GetSingle("Disposition-Notification-To"); }
            set { SetSingle("Disposition-Notification-To", value); }
        }

        public EmailRecipientCollection To
        {
            get { return GetList("To"); }
        }

        public EmailRecipientCollection Cc
        {
            get { return GetList("Cc"); }
        }

        public EmailRecipientCollection Bcc
        {
            get { return GetList("Bcc"); }
        }

        public EmailRecipientCollection ReplyTo
        {
            get { return GetList("Reply-To"); }
        }

        #endregion

        #region Header properties

        public string Subject
        {
            get
            {
                var header = RootHeaders.FindFirst(HeaderId.Subject);
                return header == null ? string.Empty : header.Value;
            }
            set
            {
                var header = RootHeaders.FindFirst(HeaderId.Subject);
                if (header == null)
                {
                    header = Header.Create(HeaderId.Subject);
                    RootHeaders.AppendChild(header);
                }
                header.Value = value;
            }
        }

        public string MessageId
        {
            get { return RootHeaders.GetRaw("Message-ID") ?? string.Empty; }
            set { RootHeaders.SetRaw("Message-ID", string.IsNullOrEmpty(value) ? null : value); }
        }

        DateTime GetDate(string name)
        {
            var header = RootHeaders.FindFirst(name) as DateHeader;
            return header == null ? DateTime.MinValue : header.DateTime;
        }

        void SetDate(string name, DateTime value)
        {
            if (value == DateTime.MinValue)
            {
                RootHeaders.RemoveAll(name);
            }
            else
            {
                RootHeaders.SetRaw(name, MimeKit.Utils.DateUtils.FormatDate(new DateTimeOffset(value)));
            }
        }

        public DateTime Date
        {
            get { return GetDate("Date"); }
            set { SetDate("Date", value); }
        }

        public DateTime Expires
        {
            get { var expires = GetDate("Expires"); return expires == DateTime.MinValue ? GetDate("Expiry-Date") : expires; }
            set { RootHeaders.RemoveAll("Expiry-Date"); SetDate("Expires", value); }
        }

        public DateTime ReplyBy
        {
            get { return GetDate("Reply-By"); }
            set { SetDate("Reply-By", value); }
        }

        string GetText(string name)
        {
            return (RootHeaders.GetRaw(name) ?? string.Empty).Trim().ToLowerInvariant();
        }

        public Importance Importance
        {
            get
            {
                switch (GetText("Importance"))
                {
                    case "high": return Importance.High;
                    case "low": return Importance.Low;
                    default: return Importance.Normal;
                }
            }
            set { RootHeaders.SetRaw("Importance", value == Importance.Normal ? null : value.ToString().ToLowerInvariant()); }
        }

        public Priority Priority
        {
            get
            {
                switch (GetText("Priority"))
                {
                    case "urgent": return Priority.Urgent;
                    case "non-urgent": return Priority.NonUrgent;
                    default: return Priority.Normal;
                }
            }
            set { RootHeaders.SetRaw("Priority", value == Priority.Urgent ? "urgent" : value == Priority.NonUrgent ? "non-urgent" : null); }
        }

        public Sensitivity Sensitivity
        {
            get
            {
                switch (GetText("Sensitivity"))
                {
                    case "personal": return Sensitivity.Personal;
                    case "private": return Sensitivity.Private;
                    case "company-confidential": return Sensitivity.CompanyConfidential;
                    default: return Sensitivity.None;
                }
            }
            set
            {
                RootHeaders.SetRaw("Sensitivity",
                    value == Sensitivity.Personal ? "Personal" :
                    value == Sensitivity.Private ? "Private" :
                    value == Sensitivity.CompanyConfidential ? "Company-Confidential" : null);
            }
        }

        #endregion

        #region Message kind

        /// <summary>The MAPI class: from the TNEF part, else read from the MIME structure.</summary>
        public string MapiMessageClass
        {
            get
            {
                var tnef = TnefPart;
                if (tnef != null)
                {
                    var messageClass = TnefBody.Read(tnef.Content).MessageClass;
                    if (!string.IsNullOrEmpty(messageClass))
                    {
                        return messageClass;
                    }
                }
                var contentType = Root.ContentType;
                if (contentType == "multipart/signed")
                {
                    return "IPM.Note.SMIME.MultipartSigned";
                }
                if (contentType == "application/pkcs7-mime" || contentType == "application/x-pkcs7-mime")
                {
                    return "IPM.Note.SMIME";
                }
                if (contentType == "multipart/report")
                {
                    return "REPORT.IPM.Note.NDR";
                }
                if (Root.Descendants().Any(p => p.ContentType == "text/calendar"))
                {
                    return "IPM.Schedule.Meeting.Request";
                }
                return "IPM.Note";
            }
        }

        public bool IsInterpersonalMessage
        {
            get { return MapiMessageClass.StartsWith("IPM.", StringComparison.OrdinalIgnoreCase); }
        }

        public bool IsSystemMessage
        {
            get
            {
                var contentType = Root.ContentType;
                return contentType == "multipart/report" || contentType == "message/delivery-status" || contentType == "message/disposition-notification";
            }
        }

        public bool IsOpaqueMessage
        {
            get { return MessageSecurityType == MessageSecurityType.Encrypted || MessageSecurityType == MessageSecurityType.EncryptedSigned; }
        }

        public MessageSecurityType MessageSecurityType
        {
            get
            {
                var contentType = Root.ContentType;
                if (contentType == "multipart/signed")
                {
                    return MessageSecurityType.Signed;
                }
                if (contentType == "multipart/encrypted")
                {
                    return MessageSecurityType.Encrypted;
                }
                if (contentType == "application/pkcs7-mime" || contentType == "application/x-pkcs7-mime")
                {
                    var smimeType = (Root.GetParameter(HeaderId.ContentType, "smime-type") ?? string.Empty).ToLowerInvariant();
                    return smimeType == "signed-data" ? MessageSecurityType.Signed : MessageSecurityType.Encrypted;
                }
                return MessageSecurityType.None;
            }
        }

        #endregion

        /// <summary>Brings the body into its settled form; the body is read from the document on each use, so nothing is left to do.</summary>
        public void Normalize()
        {
        }

        /// <summary>Turns the root into multipart/mixed, moving its current content into the first child.</summary>
        internal MimePart EnsureMixedRoot()
        {
            if (Root.ContentType == "multipart/mixed")
            {
                return Root;
            }
            var content = new MimePart();
            foreach (var header in RootHeaders.Where(h => h.Name.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)).ToList())
            {
                content.Headers.AppendChild(header);
            }
            content.Content = Root.Content;
            Root.Content = new byte[0];
            foreach (var child in Root.ToList())
            {
                content.AppendChild(child);
            }
            var type = new ContentTypeHeader("multipart/mixed");
            RootHeaders.AppendChild(type);
            Root.AppendChild(content);
            return Root;
        }
    }

    /// <summary>The message body: a MIME text part, or the body properties of the TNEF part.</summary>
    public class Body
    {
        readonly EmailMessage message;

        internal Body(EmailMessage message)
        {
            this.message = message;
        }

        /// <summary>The MIME part holding the body; null for a TNEF body.</summary>
        public MimePart MimePart
        {
            get { return message.TnefPart != null ? null : FindBodyPart(message.Root); }
        }

        public BodyFormat BodyFormat
        {
            get
            {
                var tnef = message.TnefPart;
                if (tnef != null)
                {
                    return TnefBody.Read(tnef.Content).Format;
                }
                return FormatOf(FindBodyPart(message.Root));
            }
        }

        public string CharsetName
        {
            get
            {
                var tnef = message.TnefPart;
                if (tnef != null)
                {
                    return TnefBody.Read(tnef.Content).CharsetName;
                }
                var part = FindBodyPart(message.Root);
                if (part == null)
                {
                    return null;
                }
                return part.GetParameter(HeaderId.ContentType, "charset") ?? "us-ascii";
            }
        }

        public Stream GetContentReadStream()
        {
            var tnef = message.TnefPart;
            if (tnef != null)
            {
                return new MemoryStream(TnefBody.Read(tnef.Content).GetContent(), false);
            }
            var part = FindBodyPart(message.Root);
            return part == null ? new MemoryStream(new byte[0], false) : part.GetContentReadStream();
        }

        public Stream GetContentWriteStream()
        {
            return GetContentWriteStream(null);
        }

        /// <summary>Replaces the body when the stream is closed; a charset name is set on the body as well.</summary>
        public Stream GetContentWriteStream(string charsetName)
        {
            var tnef = message.TnefPart;
            if (tnef != null)
            {
                return new ClosingStream(bytes => tnef.Content = TnefBody.ReplaceBody(tnef.Content, bytes, charsetName));
            }
            var part = FindBodyPart(message.Root);
            if (part == null)
            {
                part = CreateBodyPart();
            }
            if (!string.IsNullOrEmpty(charsetName))
            {
                part.SetParameter(HeaderId.ContentType, "charset", charsetName);
            }
            return part.GetContentWriteStream(part.ContentTransferEncoding);
        }

        MimePart CreateBodyPart()
        {
            var part = new MimePart();
            part.Headers.AppendChild(new ContentTypeHeader("text/plain"));
            if (message.Root.IsMultipart)
            {
                message.Root.PrependChild(part);
                return part;
            }
            message.Root.Headers.RemoveAll(HeaderId.ContentType);
            message.Root.Headers.AppendChild(new ContentTypeHeader("text/plain"));
            return message.Root;
        }

        internal static BodyFormat FormatOf(MimePart part)
        {
            if (part == null)
            {
                return BodyFormat.None;
            }
            switch (part.ContentType)
            {
                case "text/html": return BodyFormat.Html;
                case "text/rtf":
                case "application/rtf": return BodyFormat.Rtf;
                default: return BodyFormat.Text;
            }
        }

        static bool IsAttachment(MimePart part)
        {
            var disposition = part.Headers.FindFirst(HeaderId.ContentDisposition);
            return disposition != null && string.Equals(disposition.Value, "attachment", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The first text part reached through alternative (HTML first), related, signed and mixed parts.</summary>
        internal static MimePart FindBodyPart(MimePart part)
        {
            if (part == null)
            {
                return null;
            }
            var type = part.ContentType;
            if (type == "text/plain" || type == "text/html" || type == "text/rtf" || type == "application/rtf")
            {
                return IsAttachment(part) ? null : part;
            }
            if (type == "multipart/alternative")
            {
                var children = part.ToList();
                return children.Select(FindBodyPart).Where(p => p != null)
                               .OrderBy(p => p.ContentType == "text/html" ? 0 : p.ContentType == "text/plain" ? 2 : 1)
                               .FirstOrDefault();
            }
            if (part.IsMultipart && part.HasChildren)
            {
                return FindBodyPart((MimePart)part.FirstChild);
            }
            return null;
        }
    }

    /// <summary>An attachment: a MIME part of the message that isn't its body.</summary>
    public class Attachment
    {
        readonly EmailMessage message;
        readonly MimePart part;
        EmailMessage embeddedMessage;

        internal Attachment(EmailMessage message, MimePart part)
        {
            this.message = message;
            this.part = part;
        }

        public MimePart MimePart
        {
            get { return part; }
        }

        public AttachmentType AttachmentType
        {
            // Only Regular or EmbeddedMessage can come back here, so AttachmentType.Ole is never
            // returned; Exchange returns Ole for attachments that hold an OLE object.
            get { return part.IsEmbeddedMessage ? AttachmentType.EmbeddedMessage : AttachmentType.Regular; }
        }

        public bool IsOleAttachment
        {
            // This stub always returns false, so OLE attachments are never recognized; Exchange
            // returns true for an attachment that holds an OLE object.
            get { return false; }
        }

        public string ContentType
        {
            get { return part.ContentType; }
        }

        public string FileName
        {
            get
            {
                return part.GetParameter(HeaderId.ContentDisposition, "filename")
                       ?? part.GetParameter(HeaderId.ContentType, "name");
            }
        }

        /// <summary>The attached message; setting it attaches a copy of the given message.</summary>
        public EmailMessage EmbeddedMessage
        {
            get
            {
                if (!part.IsEmbeddedMessage || !part.HasChildren)
                {
                    return null;
                }
                if (embeddedMessage == null || embeddedMessage.Root != part.FirstChild)
                {
                    embeddedMessage = new EmailMessage(new MimeDocument((MimePart)part.FirstChild));
                }
                return embeddedMessage;
            }
            set
            {
                part.RemoveAll();
                part.Headers.RemoveAll(HeaderId.ContentType);
                part.Headers.RemoveAll(HeaderId.ContentTransferEncoding);
                part.Headers.AppendChild(new ContentTypeHeader("message/rfc822"));
                part.SetTransferEncoding(ContentTransferEncoding.SevenBit);
                part.Content = new byte[0];
                embeddedMessage = null;
                if (value != null)
                {
                    part.AppendChild(value.Root.Clone());
                }
            }
        }

        public Stream GetContentReadStream()
        {
            if (part.IsEmbeddedMessage && part.HasChildren)
            {
                var buffer = new MemoryStream();
                ((MimePart)part.FirstChild).WriteTo(buffer);
                buffer.Position = 0;
                return buffer;
            }
            return part.GetContentReadStream();
        }

        public Stream GetContentWriteStream()
        {
            if (part.IsEmbeddedMessage)
            {
                return new ClosingStream(bytes =>
                {
                    var document = new MimeDocument();
                    document.Load(new MemoryStream(bytes));
                    part.RemoveAll();
                    part.AppendChild(document.RootPart);
                });
            }
            var encoding = part.ContentTransferEncoding;
            return part.GetContentWriteStream(encoding == ContentTransferEncoding.SevenBit && part.Headers.FindFirst(HeaderId.ContentTransferEncoding) == null
                ? ContentTransferEncoding.Base64 : encoding);
        }

        public override bool Equals(object obj)
        {
            var other = obj as Attachment;
            return other != null && other.part == part;
        }

        public override int GetHashCode()
        {
            return part.GetHashCode();
        }
    }

    /// <summary>The attachments of a message, read from its MIME tree on each use.</summary>
    public class AttachmentCollection : IEnumerable<Attachment>
    {
        readonly EmailMessage message;
        readonly Dictionary<MimePart, Attachment> known = new Dictionary<MimePart, Attachment>();

        internal AttachmentCollection(EmailMessage message)
        {
            this.message = message;
        }

        List<Attachment> Items
        {
            get
            {
                var body = Body.FindBodyPart(message.Root);
                var result = new List<Attachment>();
                Collect(message.Root, body, result);
                return result;
            }
        }

        void Collect(MimePart part, MimePart body, List<Attachment> result)
        {
            if (part.IsMultipart)
            {
                bool isBodyAlternative = part.ContentType == "multipart/alternative" && body != null && body.Parent == part;
                foreach (var child in part)
                {
                    if (isBodyAlternative && (child.ContentType.StartsWith("text/", StringComparison.Ordinal) || child.ContentType == "multipart/related"))
                    {
                        if (child.IsMultipart)
                        {
                            Collect(child, body, result);
                        }
                        continue;
                    }
                    Collect(child, body, result);
                }
                return;
            }
            // The application/ms-tnef part is skipped whole, so attachments carried inside a TNEF
            // body are not listed in this stub; Exchange lists TNEF attachments in the message's
            // attachment collection.
            if (part == body || part.ContentType == "application/ms-tnef" ||
                part.ContentType == "application/pkcs7-signature" || part.ContentType == "application/x-pkcs7-signature")
            {
                return;
            }
            if (part == message.Root)
            {
                return;
            }
            Attachment attachment;
            if (!known.TryGetValue(part, out attachment))
            {
                attachment = new Attachment(message, part);
                known.Add(part, attachment);
            }
            result.Add(attachment);
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public Attachment this[int index]
        {
            get { return Items[index]; }
        }

        public Attachment Add(string fileName)
        {
            return Add(fileName, "application/octet-stream");
        }

        /// <summary>Adds an empty attachment part at the end of the (multipart/mixed) root.</summary>
        public Attachment Add(string fileName, string contentType)
        {
            var root = message.EnsureMixedRoot();
            var part = new MimePart();
            var type = new ContentTypeHeader(string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType);
            if (!string.IsNullOrEmpty(fileName))
            {
                type.AppendChild(new MimeParameter("name", fileName));
            }
            part.Headers.AppendChild(type);
            var disposition = new ContentDispositionHeader("attachment");
            if (!string.IsNullOrEmpty(fileName))
            {
                disposition.AppendChild(new MimeParameter("filename", fileName));
            }
            part.Headers.AppendChild(disposition);
            if (part.IsEmbeddedMessage)
            {
                part.SetTransferEncoding(ContentTransferEncoding.SevenBit);
            }
            else
            {
                part.SetTransferEncoding(ContentTransferEncoding.Base64);
            }
            root.AppendChild(part);
            var attachment = new Attachment(message, part);
            known[part] = attachment;
            return attachment;
        }

        public bool Remove(Attachment attachment)
        {
            if (attachment == null || attachment.MimePart.Parent == null || !Items.Contains(attachment))
            {
                return false;
            }
            attachment.MimePart.Parent.RemoveChild(attachment.MimePart);
            known.Remove(attachment.MimePart);
            return true;
        }

        public void Clear()
        {
            foreach (var attachment in Items)
            {
                Remove(attachment);
            }
        }

        public IEnumerator<Attachment> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>Reads the class and body properties of a TNEF stream, and rewrites its body.</summary>
    internal sealed class TnefBody
    {
        internal string MessageClass;
        internal int? CodePage;
        internal byte[] Html;
        internal string HtmlText;
        internal byte[] Rtf;
        internal string Text;

        internal BodyFormat Format
        {
            get
            {
                if (Html != null || HtmlText != null) return BodyFormat.Html;
                if (Rtf != null) return BodyFormat.Rtf;
                if (Text != null) return BodyFormat.Text;
                return BodyFormat.None;
            }
        }

        internal Encoding Encoding
        {
            get
            {
                Encoding encoding;
                if (CodePage.HasValue && Globalization.Charset.TryGetEncoding(CodePage.Value, out encoding))
                {
                    return encoding;
                }
                return Format == BodyFormat.Rtf ? Encoding.GetEncoding(1252) : Encoding.UTF8;
            }
        }

        internal string CharsetName
        {
            get { return Encoding.WebName; }
        }

        internal byte[] GetContent()
        {
            switch (Format)
            {
                case BodyFormat.Html:
                    return Html ?? Encoding.GetBytes(HtmlText);
                case BodyFormat.Rtf:
                    return DecompressRtf(Rtf);
                case BodyFormat.Text:
                    return Encoding.GetBytes(Text);
                default:
                    return new byte[0];
            }
        }

        internal static TnefBody Read(byte[] tnef)
        {
            var body = new TnefBody();
            try
            {
                using (var reader = new TnefReader(new MemoryStream(tnef, false)))
                {
                    while (reader.ReadNextAttribute())
                    {
                        if (reader.AttributeTag == TnefAttributeTag.MessageClass)
                        {
                            body.MessageClass = reader.Inner.TnefPropertyReader.ReadValueAsString().TrimEnd('\0');
                        }
                        else if (reader.AttributeTag == TnefAttributeTag.MapiProperties)
                        {
                            var properties = reader.PropertyReader;
                            while (properties.ReadNextProperty())
                            {
                                var tag = properties.PropertyTag;
                                switch (tag.Id)
                                {
                                    case TnefPropertyId.BodyHtml:
                                        if (tag.ValueTnefType == TnefPropertyType.Binary) body.Html = properties.ReadValueAsBytes();
                                        else body.HtmlText = properties.ReadValueAsString();
                                        break;
                                    case TnefPropertyId.RtfCompressed:
                                        body.Rtf = properties.ReadValueAsBytes();
                                        break;
                                    case TnefPropertyId.Body:
                                        body.Text = properties.ReadValueAsString();
                                        break;
                                    case TnefPropertyId.InternetCPID:
                                        body.CodePage = properties.ReadValueAsInt32();
                                        break;
                                    case TnefPropertyId.MessageClass:
                                        if (body.MessageClass == null) body.MessageClass = properties.ReadValueAsString();
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is MimeKit.Tnef.TnefException || ex is IOException || ex is ArgumentException)
            {
            }
            return body;
        }

        /// <summary>Writes the new body into the property of the current body format (RTF stored uncompressed).</summary>
        internal static byte[] ReplaceBody(byte[] tnef, byte[] content, string charsetName)
        {
            var current = Read(tnef);
            var format = current.Format == BodyFormat.None ? BodyFormat.Html : current.Format;
            int? codePage = null;
            Encoding encoding;
            if (!string.IsNullOrEmpty(charsetName) && Globalization.Charset.TryGetEncoding(charsetName, out encoding))
            {
                codePage = encoding.CodePage;
            }
            var output = new MemoryStream();
            using (var reader = new TnefReader(new MemoryStream(tnef, false)))
            using (var writer = new TnefWriter(output, reader.AttachmentKey, 0, TnefWriterFlags.NoStandardAttributes))
            {
                bool seenProperties = false;
                while (reader.ReadNextAttribute())
                {
                    if (reader.AttributeTag == TnefAttributeTag.MapiProperties && !seenProperties)
                    {
                        seenProperties = true;
                        writer.StartAttribute(TnefAttributeTag.MapiProperties, TnefAttributeLevel.Message);
                        while (reader.PropertyReader.ReadNextProperty())
                        {
                            var tag = reader.PropertyReader.PropertyTag;
                            if ((format == BodyFormat.Html && tag.Id == TnefPropertyId.BodyHtml) ||
                                (format == BodyFormat.Rtf && tag.Id == TnefPropertyId.RtfCompressed) ||
                                (format == BodyFormat.Text && tag.Id == TnefPropertyId.Body) ||
                                (codePage.HasValue && tag.Id == TnefPropertyId.InternetCPID))
                            {
                                continue;
                            }
                            writer.WriteProperty(reader.PropertyReader);
                        }
                        WriteBody(writer, format, content, codePage, current.Encoding);
                    }
                    else
                    {
                        writer.WriteAttribute(reader);
                    }
                }
                if (!seenProperties)
                {
                    writer.StartAttribute(TnefAttributeTag.MapiProperties, TnefAttributeLevel.Message);
                    WriteBody(writer, format, content, codePage, current.Encoding);
                }
            }
            return output.ToArray();
        }

        static void WriteBody(TnefWriter writer, BodyFormat format, byte[] content, int? codePage, Encoding encoding)
        {
            switch (format)
            {
                case BodyFormat.Rtf:
                    writer.WriteProperty(TnefPropertyTag.RtfCompressed, CompressRtf(content));
                    break;
                case BodyFormat.Text:
                    writer.WriteProperty(TnefPropertyTag.BodyW, (codePage.HasValue ? Encoding.GetEncoding(codePage.Value) : encoding).GetString(content));
                    break;
                default:
                    writer.WriteProperty(TnefPropertyTag.BodyHtmlB, content);
                    break;
            }
            if (codePage.HasValue)
            {
                writer.WriteProperty(TnefPropertyTag.InternetCPID, codePage.Value);
            }
        }

        /// <summary>A TNEF stream holding an empty RTF body.</summary>
        internal static byte[] CreateRtfTnef(string charsetName)
        {
            Encoding encoding;
            int codePage = Globalization.Charset.TryGetEncoding(charsetName, out encoding) ? encoding.CodePage : 65001;
            var output = new MemoryStream();
            using (var writer = new TnefWriter(output, (short)new Random().Next(1, short.MaxValue), 0, TnefWriterFlags.Default))
            {
                writer.StartAttribute(TnefAttributeTag.MapiProperties, TnefAttributeLevel.Message);
                writer.WriteProperty(new TnefPropertyTag(TnefPropertyId.MessageClass, TnefPropertyType.Unicode), "IPM.Note");
                writer.WriteProperty(TnefPropertyTag.RtfCompressed, CompressRtf(Encoding.ASCII.GetBytes(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fswiss Arial;}}\f0\fs20 }")));
                writer.WriteProperty(TnefPropertyTag.RtfInSync, true);
                writer.WriteProperty(TnefPropertyTag.InternetCPID, codePage);
            }
            return output.ToArray();
        }

        /// <summary>Compressed-RTF framing of uncompressed content ("MELA").</summary>
        internal static byte[] CompressRtf(byte[] rtf)
        {
            var result = new byte[16 + rtf.Length];
            BitConverter.GetBytes(rtf.Length + 12).CopyTo(result, 0);
            BitConverter.GetBytes(rtf.Length).CopyTo(result, 4);
            BitConverter.GetBytes(0x414C454D).CopyTo(result, 8);
            rtf.CopyTo(result, 16);
            return result;
        }

        static byte[] DecompressRtf(byte[] compressed)
        {
            if (compressed == null || compressed.Length < 16)
            {
                return new byte[0];
            }
            if (BitConverter.ToInt32(compressed, 8) == 0x414C454D)
            {
                int size = Math.Min(BitConverter.ToInt32(compressed, 4), compressed.Length - 16);
                return compressed.Skip(16).Take(size).ToArray();
            }
            using (var output = new MemoryStream())
            {
                using (var filtered = new MimeKit.IO.FilteredStream(output))
                {
                    filtered.Add(new MimeKit.Tnef.RtfCompressedToRtf());
                    filtered.Write(compressed, 0, compressed.Length);
                    filtered.Flush();
                }
                return output.ToArray();
            }
        }
    }
}
