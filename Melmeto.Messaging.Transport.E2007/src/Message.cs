/*
 * Wraps a Microsoft Exchange transport EmailMessage behind the IMessage interface, translating
 * addresses, recipients, attachments, headers and enumerations between the library types and the
 * Melmeto messaging types. Recipient lists, attachments, body and headers are exposed through
 * wrapper objects built on first access, whose change events are replayed onto the underlying
 * message, while From and DispositionNotificationTo are cached in fields. Some changes also need
 * the TNEF part rewritten; they are tracked by flags on this message, its body and its attachments
 * and are applied only by Complete, which must therefore run before WriteTo or Clone. Messages are
 * created empty for a body format, parsed from a stream, wrapped around an existing EmailMessage,
 * or copied from another IMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Mime.Decoders;
using System.IO;
using System.Globalization;
using Microsoft.Exchange.Data.ContentTypes.Tnef;
using Microsoft.Exchange.Data.Globalization;
using System.Collections.Specialized;
using System.Collections;
using CollectionChangedEventArgs = Melmeto.Common.Collections.CollectionChangedEventArgs<Melmeto.Messaging.MailUser>;
using EmailAttachments = Microsoft.Exchange.Data.Transport.Email.Attachment;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.IO;

namespace Melmeto.Messaging.Transport.E2007
{
    /// <summary>
    /// Every member reads or writes the single EmailMessage held in emailMessage; the wrapper adds
    /// the cached From and DispositionNotificationTo values, lazily built list, body and header
    /// wrappers, and the TNEF rewrite flags consumed by Complete.
    /// </summary>
    public class Message : IMessage, ICloneable
    {
        /// <summary>
        /// Assigned exactly once by whichever constructor runs, either to a newly created
        /// EmailMessage or to the one passed in, so two wrappers built over the same EmailMessage
        /// share all of its state.
        /// </summary>
        readonly private EmailMessage emailMessage;

        /// <summary>
        /// Handlers are kept in an EventRaiser rather than a plain delegate field and are invoked
        /// through OnFromChanged, which the From setter calls only when the value changes.
        /// </summary>
        public event EventHandler<EventArgs> FromChanged { add { m_FromChanged.AddHandler(value); } remove { m_FromChanged.RemoveHandler(value); } }
        Common.EventRaiser<EventArgs> m_FromChanged = Common.EventRaiser<EventArgs>.Create();

        /// <summary>
        /// Raised after both _from and the underlying EmailMessage.From have been updated, so
        /// handlers observe the new sender.
        /// </summary>
        protected virtual void OnFromChanged(EventArgs e)
        {
            this.m_FromChanged.Raise(this, e);
        }

        /// <summary>
        /// Exposes the wrapped object itself, not a copy; edits made through it bypass the cached
        /// From and DispositionNotificationTo values and the change flags of this wrapper.
        /// </summary>
        public EmailMessage EmailMessage
        {
            get { return emailMessage; }
        }

        
        /// <summary>
        /// Creates an EmailMessage with the library's default settings; _from and
        /// _dispositionNotificationTo stay null.
        /// </summary>
        public Message()
        {
            this.emailMessage = EmailMessage.Create();
        }

        /// <summary>
        /// Adds an empty body part. It is required because when creating an EmailMessage from a stream via .Create,
        /// an email with no body at all does not have the tnef part. See http://support.microsoft.com/kb/824566
        /// So Add the Body to a new tnef part if one is found within the passed in stream.
        /// </summary>
        private void AddBody()
        {
            // Without a TNEF part nothing is written, so a MIME-only message with no body is left
            // as it is.
            if (this.emailMessage.TnefPart != null)
            {
                // The TNEF part is read and rewritten attribute by attribute; the writer reuses
                // the reader's AttachmentKey so the rewritten stream carries the same key as the
                // original.
                using (var tnefReader = new TnefReader(this.emailMessage.TnefPart.GetContentReadStream()))
                using (var tnefWriter = new TnefWriter(this.emailMessage.TnefPart.GetContentWriteStream(this.emailMessage.TnefPart.ContentTransferEncoding), tnefReader.AttachmentKey, 0, TnefWriterFlags.NoStandardAttributes))
                {
                    // Attributes are copied in their original order; only the message-level
                    // property attribute is altered.
                    while (tnefReader.ReadNextAttribute())
                    {
                        if (tnefReader.AttributeTag == TnefAttributeTag.MessageProps)
                        {
                            //We need to write content to this attribute before any of the properties are written.
                            tnefWriter.StartAttribute(TnefAttributeTag.MessageProps, TnefAttributeLevel.Message);
                            // Every existing message property is copied unchanged before the HTML
                            // body property is appended at the end of the attribute.
                            while (tnefReader.PropertyReader.ReadNextProperty())
                            {
                                tnefWriter.WriteProperty(tnefReader.PropertyReader);
                            }

                            // Appends an empty HTML document as the HTML body property; the
                            // constructor calls this only when the body format is None, so a body
                            // is supplied where there was none.
                            tnefWriter.WriteProperty(TnefPropertyTag.BodyHtmlW, "<HTML><BODY></BODY></HTML>");
                        }
                        else
                        {
                            // Every other attribute, such as attachment attributes, is written
                            // through verbatim.
                            tnefWriter.WriteAttribute(tnefReader);
                        }
                    }
                }
            }
        }
        
        /// <summary>Initializes a new instance of the <see cref="Message"/> class.</summary>
        /// <param name="message">The underlying Exchange 2007 <see cref="Microsoft.Exchange.Data.Transport.Email.EmailMessage"/> object.</param>
        protected internal Message(EmailMessage message)
        {
            // The given EmailMessage is adopted, not copied, and may be modified below when it has
            // no body.
            this.emailMessage = message;

            // Only a message whose body format is None gets the empty HTML body; a message that
            // already has a body is left untouched.
            if (message.Body.BodyFormat == Microsoft.Exchange.Data.Transport.Email.BodyFormat.None)
            {
                AddBody();
            }
            
            // From and DispositionNotificationTo are read once here and afterwards served from
            // these fields, so their getters reflect the underlying message as it was at
            // construction or as later set through this wrapper.
            _from = ToMailUser(this.emailMessage.From);
            _dispositionNotificationTo = ToMailUser(this.emailMessage.DispositionNotificationTo);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Message" /> class.
        /// </summary>
        /// <param name="bodyFormat"></param>
        internal Message(BodyFormat bodyFormat)
        {
            // Maps the Melmeto BodyFormat to the library's enumeration; a value outside the four
            // handled ones throws InvalidOperationException before emailMessage is assigned.
            switch (bodyFormat)
            {
                case BodyFormat.None:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.None);
                    break;
                case BodyFormat.Html:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Html);
                    break;
                case BodyFormat.Rtf:
                    // Rtf is built from the bundled template returned by GenerateEmptyRtfMessage
                    // rather than by EmailMessage.Create; the overloads taking createAlternative
                    // do use EmailMessage.Create for Rtf.
                    this.emailMessage = GenerateEmptyRtfMessage();
                    break;
                case BodyFormat.Text:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Text);
                    break;
                default:
                    throw new InvalidOperationException("Unrecognized body format specified");
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Message" /> class.
        /// </summary>
        /// <param name="bodyFormat"></param>
        /// <param name="createAlternative"></param>
        internal Message(BodyFormat bodyFormat, bool createAlternative)
        {
            // Same mapping as the single-argument constructor, passing createAlternative through
            // to EmailMessage.Create for every format, Rtf included.
            switch (bodyFormat)
            {
                case BodyFormat.None:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.None, createAlternative);
                    break;
                case BodyFormat.Html:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Html, createAlternative);
                    break;
                case BodyFormat.Rtf:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Rtf, createAlternative);
                    break;
                case BodyFormat.Text:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Text, createAlternative);
                    break;
                default:
                    throw new InvalidOperationException("Unrecognized body format specified");
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Message" /> class.
        /// </summary>
        /// <param name="bodyFormat"></param>
        /// <param name="createAlternative"></param>
        /// <param name="charsetName"></param>
        internal Message(BodyFormat bodyFormat, bool createAlternative, string charsetName)
        {
            // As above, with charsetName also passed straight to EmailMessage.Create; the name is
            // not checked here.
            switch (bodyFormat)
            {
                case BodyFormat.None:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.None, createAlternative, charsetName);
                    break;
                case BodyFormat.Html:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Html, createAlternative, charsetName);
                    break;
                case BodyFormat.Rtf:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Rtf, createAlternative, charsetName);
                    break;
                case BodyFormat.Text:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Text, createAlternative, charsetName);
                    break;
                default:
                    throw new InvalidOperationException("Unrecognized body format specified");
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Message" /> class.
        /// </summary>
        /// <param name="message"></param>
        internal Message(IMessage message)
        {
            // Builds an independent copy of any IMessage: a fresh EmailMessage in the source's
            // body format and character set without an alternative body, then body content,
            // attachments, recipients, headers and scalar properties copied across in that order.
            var body = message.Body;

            switch (body.BodyFormat)
            {
                case BodyFormat.None:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.None, false, body.CharsetName);
                    break;
                case BodyFormat.Html:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Html, false, body.CharsetName);
                    break;
                case BodyFormat.Rtf:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Rtf, false, body.CharsetName);
                    break;
                case BodyFormat.Text:
                    this.emailMessage = EmailMessage.Create(Microsoft.Exchange.Data.Transport.Email.BodyFormat.Text, false, body.CharsetName);
                    break;
                default:
                    throw new InvalidOperationException("Unrecognized body format specified");
            }

            // The source body is copied through a read-only view of its content stream into the
            // new body's write stream; both streams are disposed when the copy ends, also when it
            // throws.
            using (var src = body.ContentReadStream.GetReadOnly())
            using(var dst = this.Body.GetContentWriteStream())
            {
                src.CopyTo(dst);
            }

            // Each source attachment is wrapped with Attachment.Create(this, attachment) and added
            // to this message's attachment list.
            foreach (var attachment in message.Attachments)
            {
                this.Attachments.Add(Attachment.Create(this, attachment));
            }

            // Recipients are added through the wrapper lists, which the To, Cc, Bcc and ReplyTo
            // getters create on first access.
            this.Bcc.AddRange(message.Bcc);
            this.Cc.AddRange(message.Cc);
            this.ReplyTo.AddRange(message.ReplyTo);
            this.To.AddRange(message.To);
            // _from is still null here, so a non-null source sender is written to the EmailMessage
            // and raises FromChanged, while a null source sender changes nothing.
            this.From = message.From;
            // These go through the Headers collection, so each one whose name is not already
            // present is appended to the MIME root headers by Headers_CollectionChanged.
            var missingHeaders = new NameValueCollection();
            // Only header names not already present on the new message are copied, so headers
            // written by EmailMessage.Create are not duplicated.
            foreach (string key in message.Headers)
            {
                if (this.Headers.GetValues(key) == null)
                {
                    string[] values = message.Headers.GetValues(key);
                    // A name with no values is still carried over with a null value, so the header
                    // name itself is kept.
                    if (values == null)
                    {
                        missingHeaders.Add(key, null);
                    }
                    else
                    {
                        foreach (string value in values)
                        {
                            missingHeaders.Add(key, value);
                        }
                    }
                }
            }
            // All missing headers are added in one batch after the scan, so the presence checks
            // above see only the headers the new message started with.
            this.Headers.Add(missingHeaders);

            // Scalar properties are copied last through this class's setters, which map the
            // enumerations onto the library's values.
            this.Importance = message.Importance;
            this.MessageId = message.MessageId;
            this.Priority = message.Priority;
            this.ReplyBy = message.ReplyBy;
            this.Sensitivity = message.Sensitivity;
            this.SentDate = message.SentDate;
            this.Subject = message.Subject;

        }
        
        /// <summary>
        /// Loads the bundled RTF template from resource bytes and blanks the fields it carries so
        /// the result looks newly created: the date becomes the local current time, and the sender,
        /// message id, subject and To list are cleared.
        /// </summary>
        internal EmailMessage GenerateEmptyRtfMessage()
        {
            EmailMessage message = EmailMessage.Create(new MemoryStream(Resources.Strings.EmptyRTFMessage));
            message.Date = DateTime.Now;
            //clear the from, messageid, sender and subject of the template message.
            message.From = null;
            // MessageId and Subject are set to empty strings rather than null.
            message.MessageId = string.Empty;
            message.Sender = null;
            message.Subject = string.Empty;
            //Clear the To list so that recipients are not duplicated.
            message.To.Clear();

            return message;
        }

        /// <summary>
        /// Replays edits of the Headers collection onto the root MIME part's headers; it is
        /// attached in CreateHeaders after the collection has been filled, so the initial load is
        /// not echoed back. Changed items are expected to be KeyValuePair&lt;string, string&gt;
        /// entries.
        /// </summary>
        private void Headers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var root = this.emailMessage.MimeDocument.RootPart;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (KeyValuePair<string, string> pair in e.NewItems)
                    {
                        // Each added pair becomes a new header appended after the existing ones,
                        // even when a header of that name is already present.
                        root.Headers.AppendChild(CreateHeader(pair.Key, pair.Value));
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (KeyValuePair<string, string> pair in e.OldItems)
                    {
                        // RemoveAll drops every header with the removed key, not only the one
                        // value removed from the collection.
                        root.Headers.RemoveAll(pair.Key);
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                    // Old and new items are paired by position and the loop stops at the end of
                    // the shorter list, so unpaired items on either side are ignored. Example: one
                    // replaced pair removes every header named by the old key, then appends one
                    // header with the new key and value.
                    IEnumerator oldItemEnumerator = e.OldItems.GetEnumerator();
                    // Non-generic enumerators need not implement IDisposable, so the as-cast
                    // disposes them only when they do; a null in a using statement is skipped.
                    using (oldItemEnumerator as IDisposable)
                    {
                        IEnumerator newItemEnumerator = e.NewItems.GetEnumerator();
                        using (newItemEnumerator as IDisposable)
                        {
                            while (oldItemEnumerator.MoveNext() && newItemEnumerator.MoveNext())
                            {
                                var oldItem = (KeyValuePair<string, string>)oldItemEnumerator.Current;
                                var newItem = (KeyValuePair<string, string>)newItemEnumerator.Current;

                                root.Headers.RemoveAll(oldItem.Key);
                                root.Headers.AppendChild(CreateHeader(newItem.Key, newItem.Value));
                            }
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Reset clears every header of the root part; actions not listed here, such as
                    // Move, leave the MIME headers unchanged.
                    root.Headers.RemoveAll();
                    break;
            }
        }

        /// <summary>
        /// Creates a header with the given name and assigns its value; used by both the Add and
        /// Replace branches.
        /// </summary>
        private static Header CreateHeader(string name, string value)
        {
            Header header = Header.Create(name);
            header.Value = value;
            return header;
        }

        #region IMessage Members

        /// <summary>
        /// Gets a value indicating whether the message contains TNEF content. 
        /// </summary>
        /// <value></value>
        public MailFormat Format
        {
            get
            {
                // The presence of a TNEF part alone decides the format; every other message
                // reports Mime.
                return this.emailMessage.TnefPart != null ? MailFormat.Tnef : MailFormat.Mime;
            }
        }

        /// <summary>
        /// Cache behind From, seeded only by the constructor that wraps an existing EmailMessage
        /// and otherwise set through the setter.
        /// </summary>
        MailUser _from = null;
        public MailUser From
        {
            get { return _from; }
            set
            {
                // Uses MailUser's inequality; an unchanged value neither touches the EmailMessage
                // nor raises FromChanged.
                if (_from != value)
                {
                    _from = value;
                    // A null user clears the sender; otherwise a new EmailRecipient is built from
                    // the display name and address.
                    this.emailMessage.From = (value == null) ?
                                        null :
                                        new EmailRecipient(value.MailAddress.DisplayName, value.MailAddress.Address);
                    this.OnFromChanged(EventArgs.Empty);
                }
            }
        }

        public MailUser Sender
        {
            get
            {
                // Not cached: every read builds a MailUser from the current EmailMessage.Sender,
                // so changes made directly on the underlying message are visible here, unlike
                // From.
                MailUser user = null;
                if (this.emailMessage.Sender != null)
                {
                    var sender = (Microsoft.Exchange.Data.Transport.Email.EmailRecipient)this.emailMessage.Sender;
                    user = MailUser.Create(SmtpMailAddress.Create(sender.SmtpAddress, sender.DisplayName));
                }
                return user;
            }
            set
            {
                // Writes straight to the EmailMessage with no change check and no event.
                this.emailMessage.Sender = (value == null) ? null : new Microsoft.Exchange.Data.Transport.Email.EmailRecipient(value.MailAddress.DisplayName, value.MailAddress.Address);
            }
        }

        /// <summary>
        /// Keeps a MailUserList and one of the EmailMessage's recipient collections in step by
        /// replaying additions and removals on the list onto the recipient collection; changes made
        /// directly on the recipient collection after construction do not reach the list.
        /// </summary>
        class MailUserListHelper
        {
            public MailUserList UserList { get; private set; }
            EmailRecipientCollection Recipients { get; set; }


            internal MailUserListHelper(IMessage message, EmailRecipientCollection recipientCollection)
            {
                this.Recipients = recipientCollection;

                // The list is filled from the existing recipients before the handlers are
                // attached, so this initial fill is not written back as duplicate recipients.
                this.UserList = MailUserList.Create(message);

                foreach (EmailRecipient recipient in this.Recipients)
                {
                    this.UserList.Add(ToMailUser(recipient));
                }

                this.UserList.ElementAdded += new EventHandler<CollectionChangedEventArgs>(ToList_ElementAdded);
                this.UserList.ElementRemoved += new EventHandler<CollectionChangedEventArgs>(ToList_ElementRemoved);
            }

            void ToList_ElementRemoved(object sender, CollectionChangedEventArgs e)
            {
                EmailRecipient itemToRemove = null;

                // Finds the first recipient whose SMTP address matches the removed user's address
                // and whose display name, or SMTP address when the display name is null, matches
                // the user's display name, both ignoring case. A recipient without a display name
                // therefore matches a user whose display name equals that address. At most one
                // recipient is removed; with no match the collection is unchanged.
                foreach (EmailRecipient recipient in this.Recipients)
                {
                    if (String.Equals(recipient.SmtpAddress, e.ChangedElement.MailAddress.Address, StringComparison.OrdinalIgnoreCase))
                    {
                        if (String.Equals(recipient.DisplayName ?? recipient.SmtpAddress, e.ChangedElement.MailAddress.DisplayName, StringComparison.OrdinalIgnoreCase))
                        {
                            itemToRemove = recipient;
                            break;
                        }
                    }
                }

                if (itemToRemove != null)
                {
                    this.Recipients.Remove(itemToRemove);
                }
            }

            void ToList_ElementAdded(object sender, CollectionChangedEventArgs e)
            {
                // Each added user becomes a new EmailRecipient appended to the collection, with no
                // check for an equal recipient already there.
                this.Recipients.Add(ToEmailRecipient(e.ChangedElement));
            }
        }

        /// <summary>
        /// Each helper is created on first access by the matching property and then kept, so the
        /// property returns the same list instance for the life of the message.
        /// </summary>
        MailUserListHelper toList;
        MailUserListHelper ccList;
        MailUserListHelper bccList;

        public MailUserList To
        {
            get
            {
                if (toList == null)
                {
                    toList = new MailUserListHelper(this, this.emailMessage.To);
                }
                return toList.UserList;
            }
        }

        public MailUserList Cc
        {
            get
            {
                if (ccList == null)
                {
                    ccList = new MailUserListHelper(this, this.emailMessage.Cc);
                }
                return ccList.UserList;
            }
        }

        public MailUserList Bcc
        {
            get
            {
                if (bccList == null)
                {
                    bccList = new MailUserListHelper(this, this.emailMessage.Bcc);
                }
                return bccList.UserList;
            }
        }

        /// <summary>
        /// Pairs an AttachmentList with the EmailMessage's attachment collection; removals from the
        /// list are replayed onto the underlying collection.
        /// </summary>
        class AttachmentsListHelper
        {
            public AttachmentList Attachments { get; private set; }
            AttachmentCollection EmailAttachments { get; set; }

            internal AttachmentsListHelper(IMessage message, AttachmentCollection attachments)
            {
                this.EmailAttachments = attachments;

                // Filled before the handlers are attached, so wrapping the existing attachments
                // causes no handler work.
                this.Attachments = AttachmentList.Create(message);

                foreach (var attachment in this.EmailAttachments)
                {
                    this.Attachments.Add(Message.ToAttachment(attachment));
                }

                this.Attachments.ElementAdded += Attachments_ElementAdded;
                this.Attachments.ElementRemoved += Attachments_ElementRemoved;
            }

            void Attachments_ElementRemoved(object sender, Melmeto.Common.Collections.CollectionChangedEventArgs<IAttachment> e)
            {
                EmailAttachments itemToRemove = null;

                // The removed element is expected to be this assembly's Attachment; its
                // InternalAttachment is matched with Equals and only the first match is removed.
                foreach (var attachment in EmailAttachments)
                {
                    if (attachment.Equals((e.ChangedElement as Attachment).InternalAttachment))
                    {
                        itemToRemove = attachment;
                        break;
                    }
                }

                if (itemToRemove != null)
                {
                    EmailAttachments.Remove(itemToRemove);
                }
            }

            void Attachments_ElementAdded(object sender, Melmeto.Common.Collections.CollectionChangedEventArgs<IAttachment> e)
            {
            }
        }

        /// <summary>
        /// Built on first access and dropped by ResetContent, after which the next access wraps the
        /// underlying attachments afresh.
        /// </summary>
        AttachmentsListHelper attachmentsList;
        public AttachmentList Attachments
        {
            get
            {
                if (attachmentsList == null)
                {
                    attachmentsList = new AttachmentsListHelper(this, this.emailMessage.Attachments);
                }
                return attachmentsList.Attachments;
            }
        }

        //NOTE - we could have different implementations for Exchange 2003 & 2007 Body classes,
        //but it won't be any different than override the natural behavior of Exchage 2007.
        public IBody Body
        {
            get { return InternalBody; }
        }

        Body body;

        /// <summary>
        /// Wraps EmailMessage.Body once on first use; ResetContent clears it so the next access
        /// wraps the current underlying body. Its UpdateTnefCharsetRequired flag drives part of the
        /// TNEF rewrite.
        /// </summary>
        private Body InternalBody
        {
            get
            {
                if (this.body == null)
                {
                    this.body = new Body(this, this.emailMessage.Body);
                }
                return this.body;
            }
        }

        public string MessageClass 
        {
            // Read-only; taken from the underlying message's MAPI message class.
            get { return this.EmailMessage.MapiMessageClass; } 
        }

        public DateTime SentDate
        {
            get
            {
                // SentDate is the message Date, passed through with no time zone conversion in
                // this wrapper.
                return this.emailMessage.Date;
            }
            set
            {
                this.emailMessage.Date = value;
            }
        }

        private MailUser _dispositionNotificationTo = null;
        /// <summary>
        /// Set when DispositionNotificationTo changes on a message that has a TNEF part; it makes
        /// Complete rewrite the ReadReceiptRequested property and is cleared afterwards.
        /// </summary>
        private bool _updateTnefDispositionNotificationTo;

        public MailUser DispositionNotificationTo
        {
            get { return _dispositionNotificationTo; }
            set
            {
                // Compares with the cached value, so setting the same user again does nothing; a
                // null value clears the underlying DispositionNotificationTo.
                if (this.DispositionNotificationTo != value)
                {
                    this.emailMessage.DispositionNotificationTo = ToEmailRecipient(value);
                    _dispositionNotificationTo = value;
                    // The flag is assigned rather than combined with its old value, so on a
                    // message without a TNEF part it becomes false.
                    _updateTnefDispositionNotificationTo = this.emailMessage.TnefPart != null;
                }
            }
        }

        public DateTime Expires
        {
            get { return this.emailMessage.Expires; }
            set { this.emailMessage.Expires = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating how important a message is.
        /// </summary>
        /// <value>The importance.</value>
        public Importance Importance
        {
            get 
            {
                // Any library importance other than High or Low reads as Normal, and the setter
                // likewise writes Normal for every other value.
                switch (this.emailMessage.Importance)
                {
                    case Microsoft.Exchange.Data.Transport.Email.Importance.High:
                        return Importance.High;

                    case Microsoft.Exchange.Data.Transport.Email.Importance.Low:
                        return Importance.Low;

                    default:
                        return Importance.Normal;
                }
            }
            set 
            {
                switch (value)
                {
                    case Importance.High:
                        this.emailMessage.Importance = Microsoft.Exchange.Data.Transport.Email.Importance.High;
                        break;

                    case Importance.Low:
                        this.emailMessage.Importance = Microsoft.Exchange.Data.Transport.Email.Importance.Low;
                        break;

                    default:
                        this.emailMessage.Importance = Microsoft.Exchange.Data.Transport.Email.Importance.Normal;
                        break;
                }
            }
        }

        public bool IsInterpersonalMessage 
        {
            get { return this.emailMessage.IsInterpersonalMessage; } 
        }

        public bool IsOpaqueMessage 
        {
            get { return this.emailMessage.IsOpaqueMessage; } 
        }

        public bool IsSystemMessage 
        {
            get { return this.emailMessage.IsSystemMessage; } 
        }

        /// <summary>
        /// Gets or sets the identifier for a message.
        /// </summary>
        /// <value>The message identifier.</value>
        public string MessageId
        {
            get
            {
                return this.emailMessage.MessageId;
            }
            set
            {
                this.emailMessage.MessageId = value;
            }
        }

        /// <summary>
        /// Gets the security settings for a message.
        /// </summary>
        /// <value>The type of the security.</value>
        public SecurityType SecurityType
        {
            get
            {
                // Read-only mapping; any security type other than the three listed reads as
                // SecurityType.None.
                switch (this.emailMessage.MessageSecurityType)
                {
                    case Microsoft.Exchange.Data.Transport.Email.MessageSecurityType.Encrypted:
                        return SecurityType.Encrypt;

                    case Microsoft.Exchange.Data.Transport.Email.MessageSecurityType.EncryptedSigned:
                        return SecurityType.EncryptedSign;

                    case Microsoft.Exchange.Data.Transport.Email.MessageSecurityType.Signed :
                        return SecurityType.Sign;

                    default :
                        return SecurityType.None;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how urgent a message is.
        /// </summary>
        /// <value>The priority.</value>
        public Priority Priority
        {
            get
            {
                // NonUrgent corresponds to Low and Urgent to High in both directions; everything
                // else is Normal.
                switch (this.emailMessage.Priority)
                {
                    case Microsoft.Exchange.Data.Transport.Email.Priority.NonUrgent:
                        return Priority.Low;

                    case Microsoft.Exchange.Data.Transport.Email.Priority.Urgent:
                        return Priority.High;

                    default:
                        return Priority.Normal;
                }
            }
            set
            {
                switch (value)
                {
                    case Priority.Low:
                        this.emailMessage.Priority = Microsoft.Exchange.Data.Transport.Email.Priority.NonUrgent;
                        break;

                    case Priority.High:
                        this.emailMessage.Priority = Microsoft.Exchange.Data.Transport.Email.Priority.Urgent;
                        break;

                    default:
                        this.emailMessage.Priority = Microsoft.Exchange.Data.Transport.Email.Priority.Normal;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the date the receipient must reply by.
        /// </summary>
        /// <value>The reply by.</value>
        public DateTime ReplyBy
        {
            get
            {
                return this.emailMessage.ReplyBy;
            }
            set
            {
                this.emailMessage.ReplyBy = value;
            }
        }

        /// <summary>
        /// Created on first access like the To, Cc and Bcc helpers.
        /// </summary>
        MailUserListHelper replyToList;

        /// <summary>
        /// All of the reply-to addresses in the message.
        /// </summary>
        public MailUserList ReplyTo
        {
            get
            {
                if (replyToList == null)
                {
                    replyToList = new MailUserListHelper(this, this.emailMessage.ReplyTo);
                }
                return replyToList.UserList;
            }
        }

        /// <summary>
        /// Gets or sets the sensitivity of a message.
        /// </summary>
        /// <value>The sensitivity.</value>
        public Sensitivity Sensitivity
        {
            get
            {
                // CompanyConfidential corresponds to Confidential; any value not listed reads or
                // writes as None.
                switch (this.emailMessage.Sensitivity)
                {
                    case Microsoft.Exchange.Data.Transport.Email.Sensitivity.Personal:
                        return Sensitivity.Personal;

                    case Microsoft.Exchange.Data.Transport.Email.Sensitivity.Private:
                        return Sensitivity.Private;

                    case Microsoft.Exchange.Data.Transport.Email.Sensitivity.CompanyConfidential:
                        return Sensitivity.Confidential;

                    default:
                        return Sensitivity.None;
                }
            }
            set
            {
                switch (value)
                {
                    case Sensitivity.Personal:
                        this.emailMessage.Sensitivity = Microsoft.Exchange.Data.Transport.Email.Sensitivity.Personal;
                        break;

                    case Sensitivity.Private:
                        this.emailMessage.Sensitivity = Microsoft.Exchange.Data.Transport.Email.Sensitivity.Private;
                        break;

                    case Sensitivity.Confidential:
                        this.emailMessage.Sensitivity = Microsoft.Exchange.Data.Transport.Email.Sensitivity.CompanyConfidential;
                        break;

                    default:
                        this.emailMessage.Sensitivity = Microsoft.Exchange.Data.Transport.Email.Sensitivity.None;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the message subject.
        /// </summary>
        /// <value>The subject.</value>
        public string Subject
        {
            get
            {
                return this.emailMessage.Subject;
            }
            set
            {
                this.emailMessage.Subject = value;
            }
        }

        /// <summary>
        /// Created on first access by CreateHeaders; it stays null, and creation is retried on
        /// every access, while the message has no MIME root headers.
        /// </summary>
        ObservableNameValueCollection _Headers;

        /// <summary>
        /// Gets a reference of the headers for a IMessage object.
        /// </summary>
        /// <value></value>
        public NameValueCollection Headers
        {
            get
            {
                if (_Headers == null)
                {
                    _Headers = CreateHeaders();
                }

                return _Headers;
            }
        }


        /// <summary>
        /// Creates a new message atatchment entry in the specified maessage, with the specified attachment name, content-type and attachemnt stream. 
        /// </summary>
        /// <param name="fileName">The attachment name.</param>
        /// <param name="contentType">The attachment content type.</param>
        /// <param name="contentStream">A readable stream containing the attachment data.</param>
        /// <returns>The newly created attachment.</returns>
        public IAttachment CreateAttachment(string fileName, string contentType, ContentStream contentStream)
        {
            // Every CreateAttachment overload hands the work to Attachment.Create with this
            // message as owner.
            return Attachment.Create(this, fileName, contentType, contentStream);
        }

        /// <summary>
        /// Creates a new message atatchment entry in the specified maessage, with the specified attachment name and content-type. 
        /// </summary>
        /// <param name="fileName">The attachment name.</param>
        /// <param name="contentType">The attachment content type.</param>
        /// <returns>The newly created attachment.</returns>
        public IAttachment CreateAttachment(string fileName, string contentType)
        {
            return Attachment.Create(this, fileName, contentType);
        }

        /// <summary>
        /// Creates a new message atatchment entry in the specified maessage, with the specified attachment name. 
        /// </summary>
        /// <param name="fileName">The attachment name.</param>
        /// <returns>The newly created attachment.</returns>
        public IAttachment CreateAttachment(string fileName)
        {
            return Attachment.Create(this, fileName);
        }

        public IAttachment AddRelatedPart(Stream content, Uri uri, string mimeType, string cid, string contentTransferEncoding)
        {
            // The attachment name is the URI's local path cut at the first '@', so a path of
            // logo.png@part1 gives logo.png; a path without '@' is used whole.
            string filename = uri.LocalPath;
            int findAt = filename.IndexOf('@');

            if (findAt > -1)
            {
                filename = filename.Substring(0, findAt);
            }

            Attachment relatedAttachment = Attachment.Create(this, filename, mimeType);
            // Content ID and transfer encoding are set before any content is written.
            relatedAttachment.ContentID = cid;
            relatedAttachment.ContentTransferEncoding = contentTransferEncoding;

            Stream writeStream = relatedAttachment.ContentWriteStream;
            try
            {
                // The content stream is rewound first, so it must be seekable and is always copied
                // from its start regardless of its current position.
                content.Position = 0;
                content.CopyTo(writeStream);
                writeStream.Flush();
            }
            finally
            {
                // The write stream is closed in finally whether or not the copy succeeds;
                // UpdateUnderlyingContentId runs only after a successful copy, once the stream is
                // closed.
                writeStream.Close();
            }
            relatedAttachment.UpdateUnderlyingContentId();
            return relatedAttachment;
        }

        #endregion

        /// <summary>
        /// Drops the body and attachment wrappers, after the underlying message was given new content.
        /// </summary>
        internal void ResetContent()
        {
            // Only the body and attachment wrappers are dropped; recipient lists, headers, the
            // cached From and the message's own TNEF flag remain.
            this.body = null;
            this.attachmentsList = null;
        }

        public IMessageFactory Factory
        {
            // Returns the shared MessageFactory instance rather than one tied to this message.
            get { return MessageFactory.Instance; }
        }

        #region " - static helpers - "

        public static Message Create(Stream stream)
        {
            //Read the current position - this allows the user to use a stream which isn't at position 0.
            long? position = null;

            // For seekable streams the caller's position is saved and the stream rewound so
            // parsing always starts at the beginning; a non-seekable stream is parsed from
            // wherever it is.
            if (stream.CanSeek)
            {
                position = stream.Position;
                stream.Position = 0;
            }

            //EmailMessage doesn't throw an exception if it doesn't recognize the format
            EmailMessage streamMessage = EmailMessage.Create(stream);
            // A parsed message without a From address is rejected with ArgumentException, since
            // parsing unrecognised data does not fail on its own.
            if (!IsValid(streamMessage))
            {
                throw new ArgumentException("Invalid stream", "stream");
            }

            // The wrapping constructor adds an empty HTML body when the parsed message has none
            // and caches From and DispositionNotificationTo.
            Message newMessage = new Message(streamMessage);

            if (position.HasValue)
            {
                // Returns the stream to the caller's original position once the message has been
                // built.
                stream.Position = position.Value;
            }

            return newMessage;
        }
        
        private static bool IsValid(EmailMessage streamMessage)
        {
            // A message counts as valid only when it exists and has a From address.
            return streamMessage != null && streamMessage.From != null;
        }

        internal static Message Create(EmailMessage emailMessage)
        {
            // Wraps the given object without copying it, so the new wrapper and the EmailMessage
            // share state.
            return new Message(emailMessage);
        }

        /// <summary>
        /// Creates a message.
        /// </summary>
        public static Message Create(BodyFormat bodyFormat)
        {
            return new Message(bodyFormat);
        }

        /// <summary>
        /// Creates a message with or without an alternate body.
        /// </summary>
        public static Message Create(BodyFormat bodyFormat, bool createAlternative)
        {
            return new Message(bodyFormat, createAlternative);
        }

        /// <summary>
        /// Creates a message with the specified character set and body type, optionally with an alternative body.
        /// </summary>
        public static Message Create(BodyFormat bodyFormat, bool createAlternative, string charsetName)
        {
            return new Message(bodyFormat, createAlternative, charsetName);
        }

        public static Message Create(IMessage message)
        {
            if(message == null)
            {
                throw new ArgumentNullException("message");
            }

            // A message already of this type is re-wrapped around the same EmailMessage, so both
            // wrappers change one underlying message while holding separate caches; any other
            // IMessage is copied field by field.
            var exMsg = message as Melmeto.Messaging.Transport.E2007.Message;

            return exMsg != null
                    ? Create(exMsg.EmailMessage)
                    : new Message(message);
        }
        
        #endregion

        public void WriteTo(Stream stream)
        {
            // Serialises the MIME document with UTF-8 and the current culture name as encoding
            // options. Pending TNEF changes are not applied here, so Complete must be called
            // first.
            this.emailMessage.MimeDocument.WriteTo(stream, new EncodingOptions(Encoding.UTF8.WebName, CultureInfo.CurrentCulture.Name, EncodingFlags.None), null);
        }

        #region " - TNEF rewrite - "

        private Attachment FindAttachment(string filename)
        {
            // Returns the first attachment whose filename matches, ignoring case under the current
            // culture, or null when none does; reading Attachments may create the attachment
            // wrapper.
            foreach (Attachment attachment in this.Attachments)
            {
                //Match is case insensitive so we use compare rather than equality operator.
                if (String.Compare(attachment.Filename, filename, true) == 0)
                {
                    return attachment;
                }
            }

            return null;
        }

        private bool AreAllAttachmentsRelated()
        {
            // True when every attachment has TnefRequiresWriting set, and also when there are no
            // attachments at all.
            foreach (Attachment attachment in this.Attachments)
            {
                if (!attachment.TnefRequiresWriting)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rewrites the TNEF part in one pass, copying each attribute and changing only the message
        /// properties for code page and read receipt plus the attachment attributes whose wrappers
        /// need writing; without a TNEF part it does nothing.
        /// </summary>
        private void RewriteTnef()
        {
            Guid dispositionNotificationSetGuid = new Guid("00062008-0000-0000-C000-000000000046");
            const int dispositionNotificationId = 34068;

            if (this.emailMessage.TnefPart != null)
            {
                // Defaults to the UTF-8 code page, 65001; a body flagged for a charset update
                // replaces it with its charset's code page, but only when Charset.TryGetCharset
                // recognises the name, otherwise UTF-8 is kept.
                int encoding = Encoding.UTF8.CodePage;
               

                if (this.InternalBody.UpdateTnefCharsetRequired)
                {
                    Charset iCharset;
                    if (Charset.TryGetCharset(this.Body.CharsetName, out iCharset))
                    {
                        encoding = iCharset.CodePage;
                    }
                }

                // Computed once before the pass; it decides whether the named property identified
                // by dispositionNotificationSetGuid and dispositionNotificationId is looked for
                // and, if absent, appended.
                bool allAttachmentsAreRelated = AreAllAttachmentsRelated();

                using (TnefReader tnefReader = new TnefReader(this.emailMessage.TnefPart.GetContentReadStream()))
                using (TnefWriter tnefWriter = new TnefWriter(this.emailMessage.TnefPart.GetContentWriteStream(this.emailMessage.TnefPart.ContentTransferEncoding), tnefReader.AttachmentKey, 0, TnefWriterFlags.NoStandardAttributes))
                {

                    while (tnefReader.ReadNextAttribute())
                    {
                        if (tnefReader.AttributeTag == TnefAttributeTag.MessageProps)
                        {
                            //describes whether to replace the dispositionNotification property (missing for no good reason with non-related attachemnts).
                            bool updateIDNotification = allAttachmentsAreRelated;
                            // Both flags start true when their property may need appending and
                            // turn false once an existing property is found, so each is appended
                            // at most once and only when the attribute lacked it.
                            bool updateCodePage = this.InternalBody.UpdateTnefCharsetRequired;

                            //We need to write content to this attribute before any of the properties are written.
                            tnefWriter.StartAttribute(TnefAttributeTag.MessageProps, TnefAttributeLevel.Message);
                            while (tnefReader.PropertyReader.ReadNextProperty())
                            {
                                // Example: with no attachments allAttachmentsAreRelated is true;
                                // if the message properties already hold the named property it is
                                // copied and nothing is appended, otherwise one is appended after
                                // the loop with the value true.
                                if (allAttachmentsAreRelated && tnefReader.PropertyReader.IsNamedProperty && tnefReader.PropertyReader.PropertyNameId.Id == dispositionNotificationId && tnefReader.PropertyReader.PropertyNameId.PropertySetGuid == dispositionNotificationSetGuid)
                                {
                                    updateIDNotification = false;
                                }

                                switch (tnefReader.PropertyReader.PropertyTag.Id)
                                {
                                    // An existing InternetCPID is overwritten with the computed
                                    // code page when the body asks for it, and otherwise copied
                                    // unchanged.
                                    case TnefPropertyId.InternetCPID:
                                        if (this.InternalBody.UpdateTnefCharsetRequired)
                                        {
                                            updateCodePage = false;
                                            tnefWriter.WriteProperty(tnefReader.PropertyReader.PropertyTag, encoding);
                                        }
                                        else
                                        {
                                            tnefWriter.WriteProperty(tnefReader.PropertyReader);
                                        }
                                        break;
                                    case TnefPropertyId.ReadReceiptRequested:
                                        //if the disposition notification to has changed, write whether a receipt is requested, otherwise keep the existing value.
                                        if (_updateTnefDispositionNotificationTo)
                                        {
                                            // Writes true when a DispositionNotificationTo user is
                                            // set and false when it was cleared.
                                            tnefWriter.WriteProperty(tnefReader.PropertyReader.PropertyTag, this.DispositionNotificationTo != null);
                                        }
                                        else
                                        {
                                            tnefWriter.WriteProperty(tnefReader.PropertyReader);
                                        }
                                        break;
                                    default:
                                        tnefWriter.WriteProperty(tnefReader.PropertyReader);
                                        break;

                                }
                            }

                            // Appended using the tag held in readReceiptRequestedPropertyId, under
                            // the same property set and id as the check above, with the value
                            // true.
                            if (updateIDNotification)
                            {
                                const int readReceiptRequestedPropertyId = unchecked(-2114322421);
                                tnefWriter.StartProperty(new TnefPropertyTag(readReceiptRequestedPropertyId), dispositionNotificationSetGuid, dispositionNotificationId);
                                tnefWriter.WritePropertyValue(true);
                            }

                            // Appended as a Long InternetCPID only when the body asked for an
                            // update and the attribute had no such property to overwrite.
                            if (updateCodePage)
                            {
                                tnefWriter.StartProperty(new Microsoft.Exchange.Data.ContentTypes.Tnef.TnefPropertyTag(TnefPropertyId.InternetCPID, TnefPropertyType.Long));
                                tnefWriter.WritePropertyValue(encoding);
                            }
                        }
                        else if (tnefReader.AttributeTag == TnefAttributeTag.Attachment)
                        {
                            // Attachment attributes are rebuilt property by property so the
                            // matching wrapper can be found by its long filename.
                            tnefWriter.StartAttribute(TnefAttributeTag.Attachment, TnefAttributeLevel.Attachment);


                            Attachment attachment = null;
                            while (tnefReader.PropertyReader.ReadNextProperty())
                            {
                                if (tnefReader.PropertyReader.PropertyTag.Id == TnefPropertyId.AttachLongFilename)
                                {
                                    //Filename, get the name.
                                    string filename = tnefReader.PropertyReader.ReadValueAsString();
                                    // The filename picks the wrapper through FindAttachment and is
                                    // then written back unchanged; if an attribute holds several
                                    // long filenames, the last one decides.
                                    attachment = this.FindAttachment(filename);

                                    //Write the start property.
                                    tnefWriter.StartProperty(tnefReader.PropertyReader.PropertyTag);
                                    //Write the value.
                                    tnefWriter.WritePropertyValue(filename);
                                }
                                else
                                {
                                    tnefWriter.WriteProperty(tnefReader.PropertyReader);
                                }
                            }

                            // Only a wrapper that was found and is still flagged adds its own TNEF
                            // data, after all of the attribute's original properties.
                            if (attachment != null && attachment.TnefRequiresWriting)
                            {
                                attachment.WriteTnef(tnefWriter);
                            }
                        }
                        else
                        {
                            tnefWriter.WriteAttribute(tnefReader);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies pending TNEF changes and then clears the flags, so a second call without new
        /// changes does nothing; it must run before WriteTo or Clone for those changes to reach the
        /// output.
        /// </summary>
        public void Complete()
        {
            if (this.IsTnefRewriteRequired())
            {
                this.RewriteTnef();

                this.ResetTnefRewriteRequired();
            }
        }

        private void ResetTnefRewriteRequired()
        {
            _updateTnefDispositionNotificationTo = false;
            // Clears the flags on the message, its body and every attachment, also when
            // RewriteTnef wrote nothing because there was no TNEF part.
            this.InternalBody.UpdateTnefCharsetRequired = false;

            foreach (Attachment attachment in this.Attachments)
            {
                attachment.TnefRequiresWriting = false;
            }
        }

        private bool IsTnefRewriteRequired()
        {
            // The message and body flags make a rewrite due even without a TNEF part; attachment
            // flags are consulted only when a TNEF part exists.
            bool result = _updateTnefDispositionNotificationTo || this.InternalBody.UpdateTnefCharsetRequired;

            if (!result && this.emailMessage.TnefPart != null)
            {
                foreach (Attachment attachment in this.Attachments)
                {
                    if (attachment.TnefRequiresWriting)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        #endregion

        #region Local Helpers

        private static MailUser ToMailUser(EmailRecipient email)
        {
            // Null in, null out; otherwise the SMTP address and display name are copied into a new
            // MailUser.
            if (email != null)
            {
                return MailUser.Create(SmtpMailAddress.Create(email.SmtpAddress, email.DisplayName));
            }

            return null;
        }

        private static EmailRecipient ToEmailRecipient(MailUser user)
        {
            // The reverse of ToMailUser with the same null handling; used for
            // DispositionNotificationTo and for recipients added to the lists.
            return (user == null ?
                                    null : 
                                            new EmailRecipient(user.MailAddress.DisplayName, user.MailAddress.Address));
        }

        private static IAttachment ToAttachment(EmailAttachments attachment)
        {
            // Wraps a library attachment with Attachment.Create, passing null through.
            if (attachment != null)
            {
                return Attachment.Create(attachment);
            }

            return null;
        }

        private static EmailAttachments ToAttachment(Attachment attachment)
        {
            // Returns the library attachment behind a wrapper, or null for a null wrapper.
            if (attachment != null)
            {
                return attachment.InternalAttachment;
            }

            return null;
        }

        ObservableNameValueCollection CreateHeaders()
        {
            ObservableNameValueCollection headers = null;

            // Each level is checked and null is returned when any is missing, which is why Headers
            // can be null.
            if (this.emailMessage.MimeDocument != null && this.emailMessage.MimeDocument.RootPart != null && this.emailMessage.MimeDocument.RootPart.Headers != null)
            {
                headers = new ObservableNameValueCollection();

                foreach (Header header in this.emailMessage.MimeDocument.RootPart.Headers)
                {
                    // Every root header is added in document order, so repeated names become
                    // several values under one key; the change handler is attached only after this
                    // fill.
                    headers.Add(header.Name, header.Value);
                }

                //Set up a change handler
                HookHeaders(headers, true);
            }

            return headers;
        }

        void HookHeaders(ObservableNameValueCollection headers, bool attachEvent)
        {
            // Attaches or detaches Headers_CollectionChanged; attaching it twice would make every
            // change be written to the MIME headers twice.
            if (attachEvent)
            {
                headers.CollectionChanged += Headers_CollectionChanged;
            }
            else
            {
                headers.CollectionChanged -= Headers_CollectionChanged;
            }
        }

        public static explicit operator EmailMessage(Message message)
        {
            // Yields the wrapped EmailMessage itself, and null for a null wrapper instead of
            // throwing.
            if (message == null)
            {
                return null;
            }
            return message.EmailMessage;
        }

        #endregion

        #region " - ICloneable - "

        /// <summary>
        /// Copies the message by serialising it with WriteTo into a file-backed memory stream and
        /// parsing it back into a new EmailMessage, so the clone shares no objects with the
        /// original. Pending TNEF flags are not carried over, so Complete should run first; unlike
        /// Create(Stream), no From check is made.
        /// </summary>
        public object Clone()
        {
            using (FileBackedMemoryStream fbms = new FileBackedMemoryStream())
            {
                this.WriteTo(fbms);
                fbms.Position = 0;
                // The parsed copy goes through the wrapping constructor, so an empty HTML body is
                // added if the serialised message had none.
                return Message.Create(EmailMessage.Create(fbms));
            }
        }

        #endregion
    }
}
