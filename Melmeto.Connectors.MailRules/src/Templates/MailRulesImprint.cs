/*
 * Gives a mail-rule template the values it can fill in from one message: details of the message
 * taken from Envelope, directory values of the chosen sender, facts about the server host, and a
 * per-user sequence number. Setting Envelope also sets the inherited Message, and every message
 * and sender field reads through it, so an envelope has to be assigned before those fields are
 * read. In preview, setting PreviewMimeType builds a sample envelope instead. Sender fields pick
 * one user through FromOrSender and read that user's cached values from Categorizer by attribute
 * key, as strings or images. Manager fields make their own directory lookup, and country names
 * come from a static code table shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Extensions;

using Melmeto.Connectors.MailRules.Transport;

using Melmeto.Data.Templates;

using Melmeto.Diagnostics;

using Melmeto.DirectoryServices;

using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration;
using Melmeto.Connectors.MailRules.Features.TestPolicy;

using Message = Melmeto.Connectors.MailRules.Features.TestPolicy.Message;
using Envelope = Melmeto.Connectors.MailRules.Features.TestPolicy.Envelope;
using Melmeto.Connectors.MailRules.Resources;

using TemplateIcons = Melmeto.Data.Templates.Resources.Icons;
using ConnectorIcons = Melmeto.Connectors.MailRules.Resources.Icons;

namespace Melmeto.Connectors.MailRules.Templates
{
    /// <summary>
    /// Contain all the properties common to all templates
    /// </summary>
    public abstract class MailRulesImprint : MessageBodyImprint
    {
        #region Fields

        /// <summary>
        /// Changed only through the UserSequential property.
        /// </summary>
        private int _userSequential;
        /// <summary>
        /// Backing field for Envelope. It is written only through the property setter, which keeps
        /// the inherited Message in step with it. It stays null until a caller or the preview path
        /// assigns an envelope.
        /// </summary>
        private IEnvelope _envelope;
        /// <summary>
        /// Shared by all instances; it stays null until the first country name is looked up.
        /// </summary>
        private static Dictionary<string, string> _colISO3166;

        #endregion

        #region Properties

        /// <summary>
        /// Message envelope
        /// </summary>
        public IEnvelope Envelope
        {
            // Returns null before any envelope is assigned, and again after preview mode has been
            // switched off.
            get { return _envelope; }
            set
            {
                // The field is stored before Message is updated, so the next line reads the new
                // envelope and not the previous one.
                _envelope = value;
                // Keeps the base Message in step with the envelope; assigning null clears both.
                Message = _envelope != null ? _envelope.Message : null;
            }
        }

        /// <summary>
        /// Gets or sets the categorizer.
        /// </summary>
        public Categorizer Categorizer { get; set; }

        /// <summary>
        /// Gets or sets the diagnostics operation.
        /// </summary>
        public Operation Operation { get; set; }

        /// <summary>
        /// Only the setter is overridden; reading still comes from the base class.
        /// </summary>
        public override bool PreviewMode
        {
            // Switching preview on adds nothing to what the base setter does. Only switching it
            // off has an extra step, and that step runs first.
            set
            {
                if (!value)
                {
                    // Leaving preview drops any sample envelope, so it does not outlive the
                    // preview. Through the Envelope setter this also clears Message. It happens
                    // before the base setter runs.
                    Envelope = null;
                }
                // The base class stays the owner of the mode. No getter is overridden, so reading
                // PreviewMode returns whatever the base stored.
                base.PreviewMode = value;
            }
        }

        /// <summary>
        /// Setting this builds a sample envelope for previews; the value is not stored here.
        /// </summary>
        public override string PreviewMimeType
        {
            // Works together with PreviewMode. Switching preview off makes Envelope null again, so
            // the next assignment here builds a fresh sample instead of keeping the old one.
            set
            {
                // An envelope that is already set, real or sample, is kept as it is. A sample is
                // built only when none exists, so setting the type again never replaces it.
                if (Envelope != null)
                {
                    // Because this returns before the switch, an unsupported type is not rejected
                    // while an envelope already exists; the check only happens when a sample would
                    // be built.
                    return;
                }

                // Each accepted case assigns this variable and the default case leaves by
                // throwing, so it always holds a message by the time it is used below.
                IMessage message;
                // All three supported types build the same kind of sample message. Any other type
                // throws InvalidOperationException and no envelope is built.
                switch (value)
                {
                    // Matching is exact and case-sensitive, as in any C# string switch.
                    // "Text/HTML" therefore falls to the default case and throws.
                    case "text/plain":
                    case "text/rtf":
                    case "text/html":
                        // This is the Message type from the TestPolicy alias at the top of the
                        // file, not the Messaging interface type it is stored as.
                        message = new Message();
                        break;
                    default:
                        // The text carries the rejected value, for example "Unhandled preview type
                        // image/png".
                        throw new InvalidOperationException(string.Format("Unhandled preview type {0}", value));
                }

                // The sample's From is a fixed placeholder address. Sender fields in a preview
                // therefore resolve to that user, and its directory fields show whatever the
                // categorizer has cached for it, which is empty text when nothing is cached.
                message.From = MailUser.Create(SmtpMailAddress.Create("test@preview.example"));
                // Assigning through the property, not the field, also sets the inherited Message
                // to the sample message. That is what lets MessageSubject and the other message
                // fields read it.
                Envelope = new Envelope(message);
                // The sample's envelope sender equals its From, so FromOrSender gives the same
                // user whichever way UseSenderAsFrom is set.
                Envelope.Sender = message.From;
                // The recipients mirror whatever To and Cc the new sample message holds.
                Envelope.Recipients.AddRange(message.To);
                // Cc is added after To, the same order MessageRecipients uses when it appends the
                // message's users.
                Envelope.Recipients.AddRange(message.Cc);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads a property of the user from the categorizer's cache only; no directory query is
        /// made here.
        /// </summary>
        private object GetObjectFromUser(MailUser mailUser, string key)
        {
            if (Categorizer != null)
            {
                // The user and key are passed on unchanged. The key is a directory attribute name
                // such as "givenName" or "thumbnailPhoto", as the callers in this class pass it.
                object value = Categorizer.GetCachedProperty(mailUser, key);
                // Only null counts as missing here. An empty string or an empty byte array stored
                // in the cache is returned as it is.
                if (value != null)
                {
                    return value;
                }
            }
            // This never returns null. A missing Categorizer and an uncached property both give
            // string.Empty, which callers take to mean "no value".
            return string.Empty;
        }

        /// <summary>
        /// Shared by every text field of the sender. For example, GetStringValue(FromOrSender,
        /// "sn") gives the cached surname, or string.Empty when none is cached.
        /// </summary>
        protected string GetStringValue(MailUser mailUser, string key)
        {
            // FromOrSender is null when neither address is usable. This check is what lets the
            // sender fields return empty text in that case instead of passing null on.
            if (mailUser == null)
            {
                return string.Empty;
            }
            // A null user gives an empty string. A cached value that is not a string, such as a
            // byte array, comes back as null rather than empty.
            return GetObjectFromUser(mailUser, key) as string;
        }

        /// <summary>
        /// Used by the picture fields. Unlike the string helper, it gives null rather than an empty
        /// string for a null user, and also when nothing usable is cached.
        /// </summary>
        protected Image GetImageValue(MailUser mailUser, string key)
        {
            if (mailUser == null)
            {
                return null;
            }

            object value = GetObjectFromUser(mailUser, key);
            if (value == null)
            {
                return null;
            }

            // The cached value is tried as raw bytes first and then as an Image. A string matches
            // neither test, so it ends as null.
            byte[] bytes = value as byte[];
            if (bytes != null)
            {
                // Image.FromStream needs its stream to stay open for as long as the returned image
                // is in use. The stream is therefore handed over with the image and not closed
                // here.
                MemoryStream stream = new MemoryStream();
                stream.Write(bytes, 0, bytes.Length);
                // Writing leaves the position at the end of the buffer. Without rewinding,
                // FromStream would start reading where there is no data left.
                stream.Position = 0;
                // Each read decodes a new Image from the bytes, so two reads give two separate
                // objects. Bytes that are not a valid image make Image.FromStream throw
                // ArgumentException, which is not caught here and reaches the caller of the field.
                return Image.FromStream(stream);
            }
            // A cached Image is returned as it is. Any other type gives null, including the
            // string.Empty that GetObjectFromUser returns for "no value", so a missing photo reads
            // as null.
            return value as Image;
        }

        /// <summary>
        /// Turns the sender's "manager" value (a directory path) into an entry that loads only
        /// display name and mail. It returns null when there is no manager value or when anything
        /// in the lookup throws, so the manager fields read as empty and the template does not
        /// fail.
        /// </summary>
        public LocalDirectoryEntry GetManager(MailUser mailUser)
        {
            // The try also covers the cache read, so an exception from the categorizer gives null
            // here just as a failed directory call does.
            try
            {
                // A null user gives an empty path through GetStringValue, so the method returns
                // null without contacting the directory.
                string managerPath = GetStringValue(mailUser, "manager");
                // Only display name and mail are requested, and those are the only two values
                // ManagerDisplayName and ManagerEmail read from the result.
                StringCollection attributes = new StringCollection();
                attributes.Add(DirectoryAttributes.DisplayName);
                attributes.Add(DirectoryAttributes.Mail);
                if (string.IsNullOrEmpty(managerPath))
                {
                    return null;
                }
                // Each call goes to the directory. ManagerDisplayName and ManagerEmail each make
                // their own lookup.
                return LocalDirectoryEntry.Create(managerPath, attributes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Message

        /// <summary>
        /// Unlike the directory fields, this gives the chosen user's own text form through
        /// MailUser.ToString, not a value from the categorizer cache.
        /// </summary>
        [DisplayName("Message Sender")]
        [Category("Message")]
        [Description("Sender of the original message")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("000")]
        public string MessageSender
        {
            get
            {
                MailUser sender = FromOrSender;
                // A null user, which happens when neither address is usable, gives an empty string
                // instead of throwing.
                return sender != null ? sender.ToString() : string.Empty;
            }
        }

        [DisplayName("Message Subject")]
        [Category("Message")]
        [Description("Subject of the original message")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("000")]
        public string MessageSubject
        {
            // The message fields read Envelope directly, so Envelope must be set before a template
            // is filled.
            get { return Envelope.Message.Subject; }
        }

        /// <summary>
        /// This is the only recipient field that starts from the envelope's recipients and then
        /// adds the To and Cc users from the message headers.
        /// </summary>
        [DisplayName("Message Recipients")]
        [Category("Message")]
        [Description("Message recipients of the original message")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("000")]
        [LineBreakReplacementDefault(", ")]
        public string MessageRecipients
        {
            get
            {
                // The list starts from the envelope, and the message's To and Cc users are then
                // added to it.
                MailUserList list = MailUserList.Create(Envelope);
                Envelope.Message.To.ForEach(mailUser => list.Add(mailUser));
                Envelope.Message.Cc.ForEach(mailUser => list.Add(mailUser));
                // One recipient per line. The attribute on this property gives ", " as the default
                // replacement for the line breaks.
                return list.ToString(Environment.NewLine);
            }
        }

        /// <summary>
        /// Reads only the message's To list. Recipients that exist only in the envelope do not
        /// appear here, whereas MessageRecipients includes them.
        /// </summary>
        [DisplayName("Message To Recipients")]
        [Category("Message")]
        [Description("Message to recipients of the message")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("000")]
        [LineBreakReplacementDefault(", ")]
        public string MessageToRecipients
        {
            // One To recipient per line, with the same ", " default replacement as the other
            // recipient fields.
            get { return Envelope.Message.To.ToString(Environment.NewLine); }
        }

        /// <summary>
        /// Works like MessageToRecipients but for the Cc list, one user per line.
        /// </summary>
        [DisplayName("Message CC Recipients")]
        [Category("Message")]
        [Description("Message CC recipients of the original message")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("000")]
        [LineBreakReplacementDefault(", ")]
        public string MessageCCRecipients
        {
            get { return Envelope.Message.Cc.ToString(Environment.NewLine); }
        }

        /// <summary>
        /// The only message field typed as DateTime and not string, so formatting the date is left
        /// to whatever renders the value.
        /// </summary>
        [DisplayName("Message Date")]
        [Category("Message")]
        [Description("Date stamp of the original message")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("000")]
        public DateTime MessageDate
        {
            // The sent date as the message holds it; no time zone conversion is done here.
            get { return Envelope.Message.SentDate; }
        }

        [DisplayName("Message Headers")]
        [Category("Message")]
        [Description("Internet Headers of the original message")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("000")]
        public string MessageHeaders
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // Keys come in the order the header collection enumerates them. Each value is
                // fetched by key, so a header name with several values shows whatever the indexer
                // returns for that name.
                foreach (string key in Envelope.Message.Headers.Keys)
                {
                    // One "Name: value" pair per line, for example "Subject: Hello", with no
                    // trailing line break.
                    if (builder.Length > 0)
                    {
                        builder.Append(Environment.NewLine);
                    }
                    // string.Format turns a null value into empty text, so a header with no value
                    // comes out as "Name: ".
                    builder.Append(string.Format("{0}: {1}", key, Envelope.Message.Headers[key]));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Counts every attachment the message lists, whatever its size or whether it can be read.
        /// It can therefore be larger than the number of attachments MessageAttachmentSize manages
        /// to sum.
        /// </summary>
        [DisplayName("Message Attachment Count")]
        [Category("Message")]
        [Description("Number of attachments on the original message")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("000")]
        public string MessageAttachmentCount
        {
            // The count is returned as text, for example "3".
            get { return Envelope.Message.Attachments.Count.ToString(); }
        }

        [DisplayName("Message Attachment Size")]
        [Category("Message")]
        [Description("Size of all attachments on the original message in bytes")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("000")]
        public string MessageAttachmentSize
        {
            get
            {
                // A long holds totals above int.MaxValue, about 2 GB, so large attachments do not
                // overflow the sum.
                long size = 0;
                try
                {
                    // If enumerating the attachments itself throws, the total keeps whatever was
                    // summed so far, which is 0 if nothing was summed.
                    foreach (IAttachment attachment in Envelope.Message.Attachments)
                    {
                        try
                        {
                            // An attachment whose content cannot be read is skipped instead of
                            // failing the whole field. Example: two readable attachments of 1000
                            // and 2500 bytes plus one unreadable one give 3500, which is then
                            // passed to FormatSize.
                            size += attachment.ContentReadStream.GetReadOnly().Length;
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
                // A total of 0, from no attachments or none readable, is still passed to
                // FormatSize rather than being returned as an empty string.
                return size.FormatSize();
            }
        }

        /// <summary>
        /// The names are joined here with line breaks. The semicolon separation the description
        /// speaks of comes from the "; " line-break replacement default on this property.
        /// </summary>
        [DisplayName("Message Attachment Name(s)")]
        [Category("Message")]
        [Description("The names of all attachments on the original message, separated by ;")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("000")]
        [LineBreakReplacementDefault("; ")]
        public string MessageAttachmentNames
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                try
                {
                    // As in the size field, an exception from the enumeration itself keeps the
                    // names gathered so far.
                    foreach (IAttachment attachment in Envelope.Message.Attachments)
                    {
                        try
                        {
                            // The separator goes only between names, so there is no leading or
                            // trailing line break.
                            string fileName = Path.GetFileName(attachment.Filename);
                            // Path.GetFileName runs before the separator is appended. An
                            // attachment whose name makes it throw therefore adds nothing, not
                            // even a separator.
                            if (builder.Length > 0)
                            {
                                builder.Append(Environment.NewLine);
                            }
                            // Path.GetFileName drops any directory part, so "docs\report.pdf"
                            // becomes "report.pdf".
                            builder.Append(fileName);
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
                return builder.ToString();
            }
        }

        #endregion

        #region Sender - General

        /// <summary>
        /// In every sender field, the ADFieldName value matches the key the getter passes to
        /// GetStringValue, here "givenName". Keep the two equal when adding or changing a field.
        /// </summary>
        [DisplayName("First name")]
        [Category("Message Sender.General")]
        [Description("The First name from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0010")]
        [ADFieldName("givenName")]
        public string FirstName
        {
            // All sender directory fields read the cached value for FromOrSender. They are empty
            // when there is no Categorizer, no usable sender address, or no cached value.
            get { return GetStringValue(FromOrSender, "givenName"); }
        }

        /// <summary>
        /// The sender or the from address of the message, depending on <see cref="UseSenderAsFrom"/>.
        /// </summary>
        public MailUser FromOrSender
        {
            // Blank, empty and postmaster addresses count as absent, so each address falls back to
            // the other. For example, if the envelope sender is a postmaster address and From
            // holds a person, the person is returned whatever UseSenderAsFrom says. If both are
            // absent the result is null, and every directory field then reads as empty.
            get
            {
                // Envelope and its Message are read without a null check, so FromOrSender, and
                // with it every sender field, needs an envelope to be set first.
                MailUser sender = MailUser.NullIfBlankEmptyOrPostmaster(Envelope.Sender);
                MailUser from = MailUser.NullIfBlankEmptyOrPostmaster(Envelope.Message.From);
                // Traced through: with sender null and from set, senderFirst and fromFirst both
                // become from, so the flag makes no difference. With both set, senderFirst is
                // sender and fromFirst is from.
                MailUser senderFirst = sender ?? from;
                MailUser fromFirst = from ?? sender;
                // UseSenderAsFrom only decides which address wins when both are usable.
                if (UseSenderAsFrom)
                {
                    return senderFirst;
                }
                return fromFirst;
            }
        }

        /// <summary>
        /// When true, the envelope sender is preferred over the message's From. When false, From is
        /// preferred.
        /// </summary>
        public bool UseSenderAsFrom { get; set; }

        [DisplayName("Initials")]
        [Category("Message Sender.General")]
        [Description("The Initials from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0020")]
        [ADFieldName("initials")]
        public string Initials
        {
            get { return GetStringValue(FromOrSender, "initials"); }
        }

        [DisplayName("Last name")]
        [Category("Message Sender.General")]
        [Description("The Last name from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0030")]
        [ADFieldName("sn")]
        public string LastName
        {
            get { return GetStringValue(FromOrSender, "sn"); }
        }

        /// <summary>
        /// The sender's directory display name. It can differ from MessageSender, which uses
        /// MailUser.ToString and not the cache.
        /// </summary>
        [DisplayName("Display name")]
        [Category("Message Sender.General")]
        [Description("The Display name from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0040")]
        [ADFieldName("displayName")]
        public string DisplayName
        {
            get { return GetStringValue(FromOrSender, "displayName"); }
        }

        /// <summary>
        /// The property has the same name as the System.ComponentModel Description attribute used
        /// on it. Inside the attribute list, [Description(...)] still resolves to the attribute
        /// class, not to this property.
        /// </summary>
        [DisplayName("Description")]
        [Category("Message Sender.General")]
        [Description("The Description from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0050")]
        [ADFieldName("description")]
        public string Description
        {
            get { return GetStringValue(FromOrSender, "description"); }
        }

        [DisplayName("Office")]
        [Category("Message Sender.General")]
        [Description("The Office from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0060")]
        [ADFieldName("physicalDeliveryOfficeName")]
        public string Office
        {
            get { return GetStringValue(FromOrSender, "physicalDeliveryOfficeName"); }
        }

        [DisplayName("Telephone number")]
        [Category("Message Sender.General")]
        [Description("The Telephone number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0070")]
        [ADFieldName("telephoneNumber")]
        public string Telephone
        {
            get { return GetStringValue(FromOrSender, "telephoneNumber"); }
        }

        /// <summary>
        /// Only a value cached as a single string comes back. If the categorizer holds this
        /// attribute in any other form, the cast in GetStringValue turns it into null.
        /// </summary>
        [DisplayName("Other Telephone number")]
        [Category("Message Sender.General")]
        [Description("The Other Telephone number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0075")]
        [ADFieldName("otherTelephone")]
        public string OtherTelephone
        {
            get { return GetStringValue(FromOrSender, "otherTelephone"); }
        }

        /// <summary>
        /// This is the cached mail attribute, not the address on the message. With nothing cached
        /// it is empty even though FromOrSender has an address.
        /// </summary>
        [DisplayName("E-mail")]
        [Category("Message Sender.General")]
        [Description("The E-mail from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0080")]
        [ADFieldName("mail")]
        public string EmailAddress
        {
            get { return GetStringValue(FromOrSender, "mail"); }
        }

        [DisplayName("Web page")]
        [Category("Message Sender.General")]
        [Description("The Web page from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0090")]
        [ADFieldName("wWWHomePage")]
        public string WebPage
        {
            get { return GetStringValue(FromOrSender, "wWWHomePage"); }
        }

        [DisplayName("Other Web page")]
        [Category("Message Sender.General")]
        [Description("The Other Web page(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("001")]
        [Sort("0096")]
        [ADFieldName("url")]
        public string OtherWebPage
        {
            get { return GetStringValue(FromOrSender, "url"); }
        }

        #endregion

        #region Sender - Address

        [DisplayName("Street")]
        [Category("Message Sender.Address")]
        [Description("The Street from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("002")]
        [Sort("0010")]
        [ADFieldName("streetAddress")]
        public string StreetAddress
        {
            get { return GetStringValue(FromOrSender, "streetAddress"); }
        }

        [DisplayName("P.O. Box")]
        [Category("Message Sender.Address")]
        [Description("The P.O. Box from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("002")]
        [Sort("0020")]
        [ADFieldName("postOfficeBox")]
        public string POBox
        {
            get { return GetStringValue(FromOrSender, "postOfficeBox"); }
        }

        /// <summary>
        /// The key "l" is the directory's locality attribute, which holds the city. It is passed to
        /// the cache exactly as written.
        /// </summary>
        [DisplayName("City")]
        [Category("Message Sender.Address")]
        [Description("The City from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("002")]
        [Sort("0030")]
        [ADFieldName("l")]
        public string City
        {
            get { return GetStringValue(FromOrSender, "l"); }
        }

        /// <summary>
        /// The key "st" is the directory's state or province attribute.
        /// </summary>
        [DisplayName("State/province")]
        [Category("Message Sender.Address")]
        [Description("The State/province from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("002")]
        [Sort("0040")]
        [ADFieldName("st")]
        public string State
        {
            get { return GetStringValue(FromOrSender, "st"); }
        }

        [DisplayName("ZIP/Postal Code")]
        [Category("Message Sender.Address")]
        [Description("The ZIP/Postal Code from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("002")]
        [Sort("0050")]
        [ADFieldName("postalCode")]
        public string Zip
        {
            get { return GetStringValue(FromOrSender, "postalCode"); }
        }

        /// <summary>
        /// Fills the lookup of ISO 3166 country codes to country names on first use.
        /// </summary>
        private void InitISO3166()
        {
            // The field is static, so the table is filled once and then reused by every instance.
            if (_colISO3166 != null)
            {
                return;
            }

            // The collection initializer adds every entry before the dictionary is assigned to the
            // field. A later call that finds the field non-null therefore always sees the complete
            // table.
            _colISO3166 = new Dictionary<string, string>
            {
                { "AD", "Andorra" },
                { "AE", "United Arab Emirates" },
                { "AF", "Afghanistan" },
                { "AG", "Antigua and Barbuda" },
                { "AI", "Anguilla" },
                { "AL", "Albania" },
                { "AM", "Armenia" },
                { "AN", "Netherlands Antilles" },
                { "AO", "Angola" },
                { "AQ", "Antarctica" },
                { "AR", "Argentina" },
                { "AS", "American Samoa" },
                { "AT", "Austria" },
                { "AU", "Australia" },
                { "AW", "Aruba" },
                { "AX", "Aland Islands Еland Islands" },
                { "AZ", "Azerbaijan" },
                { "BA", "Bosnia and Herzegovina" },
                { "BB", "Barbados" },
                { "BD", "Bangladesh" },
                { "BE", "Belgium" },
                { "BF", "Burkina Faso" },
                { "BG", "Bulgaria" },
                { "BH", "Bahrain" },
                { "BI", "Burundi" },
                { "BJ", "Benin" },
                { "BL", "Saint Barthйlemy " },
                { "BM", "Bermuda" },
                { "BN", "Brunei Darussalam" },
                { "BO", "Bolivia" },
                { "BR", "Brazil" },
                { "BS", "Bahamas" },
                { "BT", "Bhutan" },
                { "BV", "Bouvet Island" },
                { "BW", "Botswana" },
                { "BY", "Belarus" },
                { "BZ", "Belize" },
                { "CA", "Canada" },
                { "CC", "Cocos (Keeling) Islands" },
                { "CD", "Congo, the Democratic Republic of the" },
                { "CF", "Central African Republic" },
                { "CG", "Congo" },
                { "CH", "Switzerland" },
                { "CI", "Cфte d'Ivoire" },
                { "CK", "Cook Islands" },
                { "CL", "Chile" },
                { "CM", "Cameroon" },
                { "CN", "China" },
                { "CO", "Colombia" },
                { "CR", "Costa Rica" },
                { "CU", "Cuba" },
                { "CV", "Cape Verde" },
                { "CX", "Christmas Island" },
                { "CY", "Cyprus" },
                { "CZ", "Czech Republic" },
                { "DE", "Germany" },
                { "DJ", "Djibouti" },
                { "DK", "Denmark" },
                { "DM", "Dominica" },
                { "DO", "Dominican Republic" },
                { "DZ", "Algeria" },
                { "EC", "Ecuador" },
                { "EE", "Estonia" },
                { "EG", "Egypt" },
                { "EH", "Western Sahara" },
                { "ER", "Eritrea" },
                { "ES", "Spain" },
                { "ET", "Ethiopia" },
                { "FI", "Finland" },
                { "FJ", "Fiji" },
                { "FK", "Falkland Islands (Malvinas)" },
                { "FM", "Micronesia, Federated States of" },
                { "FO", "Faroe Islands" },
                { "FR", "France" },
                { "GA", "Gabon" },
                { "GB", "United Kingdom" },
                { "GD", "Grenada" },
                { "GE", "Georgia" },
                { "GF", "French Guiana" },
                { "GG", "Guernsey" },
                { "GH", "Ghana" },
                { "GI", "Gibraltar" },
                { "GL", "Greenland" },
                { "GM", "Gambia" },
                { "GN", "Guinea" },
                { "GP", "Guadeloupe" },
                { "GQ", "Equatorial Guinea" },
                { "GR", "Greece" },
                { "GS", "South Georgia and the South Sandwich Islands" },
                { "GT", "Guatemala" },
                { "GU", "Guam" },
                { "GW", "Guinea-Bissau" },
                { "GY", "Guyana" },
                { "HK", "Hong Kong" },
                { "HM", "Heard Island and McDonald Islands" },
                { "HN", "Honduras" },
                { "HR", "Croatia" },
                { "HT", "Haiti" },
                { "HU", "Hungary" },
                { "ID", "Indonesia" },
                { "IE", "Ireland" },
                { "IL", "Israel" },
                { "IM", "Isle of Man" },
                { "IN", "India" },
                { "IO", "British Indian Ocean Territory" },
                { "IQ", "Iraq" },
                { "IR", "Iran, Islamic Republic of" },
                { "IS", "Iceland" },
                { "IT", "Italy" },
                { "JE", "Jersey" },
                { "JM", "Jamaica" },
                { "JO", "Jordan" },
                { "JP", "Japan" },
                { "KE", "Kenya" },
                { "KG", "Kyrgyzstan" },
                { "KH", "Cambodia" },
                { "KI", "Kiribati" },
                { "KM", "Comoros" },
                { "KN", "Saint Kitts and Nevis" },
                { "KP", "Korea, Democratic People's Republic of" },
                { "KR", "Korea, Republic of" },
                { "KW", "Kuwait" },
                { "KY", "Cayman Islands" },
                { "KZ", "Kazakhstan" },
                { "LA", "Lao People's Democratic Republic" },
                { "LB", "Lebanon" },
                { "LC", "Saint Lucia" },
                { "LI", "Liechtenstein" },
                { "LK", "Sri Lanka" },
                { "LR", "Liberia" },
                { "LS", "Lesotho" },
                { "LT", "Lithuania" },
                { "LU", "Luxembourg" },
                { "LV", "Latvia" },
                { "LY", "Libyan Arab Jamahiriya" },
                { "MA", "Morocco" },
                { "MC", "Monaco" },
                { "MD", "Moldova" },
                { "ME", "Montenegro" },
                { "MF", "Saint Martin (French part)" },
                { "MG", "Madagascar" },
                { "MH", "Marshall Islands" },
                { "MK", "Macedonia, the former Yugoslav Republic of" },
                { "ML", "Mali" },
                { "MM", "Myanmar" },
                { "MN", "Mongolia" },
                { "MO", "Macao" },
                { "MP", "Northern Mariana Islands" },
                { "MQ", "Martinique" },
                { "MR", "Mauritania" },
                { "MS", "Montserrat" },
                { "MT", "Malta" },
                { "MU", "Mauritius" },
                { "MV", "Maldives" },
                { "MW", "Malawi" },
                { "MX", "Mexico" },
                { "MY", "Malaysia" },
                { "MZ", "Mozambique" },
                { "NA", "Namibia" },
                { "NC", "New Caledonia" },
                { "NE", "Niger" },
                { "NF", "Norfolk Island" },
                { "NG", "Nigeria" },
                { "NI", "Nicaragua" },
                { "NL", "Netherlands" },
                { "NO", "Norway" },
                { "NP", "Nepal" },
                { "NR", "Nauru" },
                { "NU", "Niue" },
                { "NZ", "New Zealand" },
                { "OM", "Oman" },
                { "PA", "Panama" },
                { "PE", "Peru" },
                { "PF", "French Polynesia" },
                { "PG", "Papua New Guinea" },
                { "PH", "Philippines" },
                { "PK", "Pakistan" },
                { "PL", "Poland" },
                { "PM", "Saint Pierre and Miquelon" },
                { "PN", "Pitcairn" },
                { "PR", "Puerto Rico" },
                { "PS", "Palestinian Territory, Occupied" },
                { "PT", "Portugal" },
                { "PW", "Palau" },
                { "PY", "Paraguay" },
                { "QA", "Qatar" },
                { "RE", "Rйunion" },
                { "RO", "Romania" },
                { "RS", "Serbia" },
                { "RU", "Russian Federation" },
                { "RW", "Rwanda" },
                { "SA", "Saudi Arabia" },
                { "SB", "Solomon Islands" },
                { "SC", "Seychelles" },
                { "SD", "Sudan" },
                { "SE", "Sweden" },
                { "SG", "Singapore" },
                { "SH", "Saint Helena" },
                { "SI", "Slovenia" },
                { "SJ", "Svalbard and Jan Mayen" },
                { "SK", "Slovakia" },
                { "SL", "Sierra Leone" },
                { "SM", "San Marino" },
                { "SN", "Senegal" },
                { "SO", "Somalia" },
                { "SR", "Suriname" },
                { "ST", "Sao Tome and Principe" },
                { "SV", "El Salvador" },
                { "SY", "Syrian Arab Republic" },
                { "SZ", "Swaziland" },
                { "TC", "Turks and Caicos Islands" },
                { "TD", "Chad" },
                { "TF", "French Southern Territories" },
                { "TG", "Togo" },
                { "TH", "Thailand" },
                { "TJ", "Tajikistan" },
                { "TK", "Tokelau" },
                { "TL", "Timor-Leste" },
                { "TM", "Turkmenistan" },
                { "TN", "Tunisia" },
                { "TO", "Tonga" },
                { "TR", "Turkey" },
                { "TT", "Trinidad and Tobago" },
                { "TV", "Tuvalu" },
                { "TW", "Taiwan, Province of China" },
                { "TZ", "Tanzania, United Republic of" },
                { "UA", "Ukraine" },
                { "UG", "Uganda" },
                { "UM", "United States Minor Outlying Islands" },
                { "US", "United States" },
                { "UY", "Uruguay" },
                { "UZ", "Uzbekistan" },
                { "VA", "Holy See (Vatican City State)" },
                { "VC", "Saint Vincent and the Grenadines" },
                { "VE", "Venezuela" },
                { "VG", "Virgin Islands, British" },
                { "VI", "Virgin Islands, U.S." },
                { "VN", "Viet Nam" },
                { "VU", "Vanuatu" },
                { "WF", "Wallis and Futuna" },
                { "WS", "Samoa" },
                { "YE", "Yemen" },
                { "YT", "Mayotte" },
                { "ZA", "South Africa" },
                { "ZM", "Zambia" },
                { "ZW", "Zimbabwe" }
            };
        }

        /// <summary>
        /// Both country fields carry ADFieldName "c". This one reads the code through CountryCode
        /// and translates it with the table.
        /// </summary>
        [DisplayName("Country/region")]
        [Category("Message Sender.Address")]
        [Description("The Country/region from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("002")]
        [Sort("0060")]
        [ADFieldName("c")]
        public string CountryString
        {
            get
            {
                // A missing code, or one that is not in the table, gives an empty string.
                string code = CountryCode;
                if (string.IsNullOrEmpty(code))
                {
                    return string.Empty;
                }

                // The table is built on the first country lookup.
                InitISO3166();
                // The dictionary uses the default comparer, so the lookup is case-sensitive. "US"
                // gives "United States", but "us" gives an empty string.
                if (_colISO3166.ContainsKey(code))
                {
                    // For example, a cached "c" of "DE" gives "Germany".
                    return _colISO3166[code];
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The code is returned as cached. Any lower case or extra spaces in the directory value
        /// pass through here and also make the CountryString lookup miss.
        /// </summary>
        [DisplayName("Country/region (2 letters)")]
        [Category("Message Sender.Address")]
        [Description("The Country/region code (2 letters) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("002")]
        [Sort("0070")]
        [ADFieldName("c")]
        public string CountryCode
        {
            // The two-letter code also drives CountryString.
            get { return GetStringValue(FromOrSender, "c"); }
        }

        #endregion

        #region Sender - Telephones

        [DisplayName("Home")]
        [Category("Message Sender.Telephones")]
        [Description("The Home telephone number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0010")]
        [ADFieldName("homePhone")]
        public string HomePhone
        {
            get { return GetStringValue(FromOrSender, "homePhone"); }
        }

        /// <summary>
        /// As with OtherTelephone, only a value cached as a plain string is returned; any other
        /// form reads as null.
        /// </summary>
        [DisplayName("Other Home")]
        [Category("Message Sender.Telephones")]
        [Description("The Other Home telephone number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0015")]
        [ADFieldName("otherHomePhone")]
        public string OtherHomePhone
        {
            get { return GetStringValue(FromOrSender, "otherHomePhone"); }
        }

        [DisplayName("Pager")]
        [Category("Message Sender.Telephones")]
        [Description("The Pager telephone number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0020")]
        [ADFieldName("pager")]
        public string Pager
        {
            get { return GetStringValue(FromOrSender, "pager"); }
        }

        [DisplayName("Other Pager")]
        [Category("Message Sender.Telephones")]
        [Description("The Other Pager telephone number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0025")]
        [ADFieldName("otherPager")]
        public string OtherPager
        {
            get { return GetStringValue(FromOrSender, "otherPager"); }
        }

        [DisplayName("Mobile")]
        [Category("Message Sender.Telephones")]
        [Description("The Mobile telephone number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0030")]
        [ADFieldName("mobile")]
        public string Mobile
        {
            get { return GetStringValue(FromOrSender, "mobile"); }
        }

        [DisplayName("Other Mobile")]
        [Category("Message Sender.Telephones")]
        [Description("The Other Mobile telephone number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0035")]
        [ADFieldName("otherMobile")]
        public string OtherMobile
        {
            get { return GetStringValue(FromOrSender, "otherMobile"); }
        }

        [DisplayName("Fax")]
        [Category("Message Sender.Telephones")]
        [Description("The Fax number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0040")]
        [ADFieldName("facsimileTelephoneNumber")]
        public string Fax
        {
            get { return GetStringValue(FromOrSender, "facsimileTelephoneNumber"); }
        }

        [DisplayName("Other Fax")]
        [Category("Message Sender.Telephones")]
        [Description("The Other Fax number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0045")]
        [ADFieldName("otherFacsimileTelephoneNumber")]
        public string OtherFax
        {
            get { return GetStringValue(FromOrSender, "otherFacsimileTelephoneNumber"); }
        }

        [DisplayName("IP phone")]
        [Category("Message Sender.Telephones")]
        [Description("The IP phone number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0050")]
        [ADFieldName("ipPhone")]
        public string IpPhone
        {
            get { return GetStringValue(FromOrSender, "ipPhone"); }
        }

        [DisplayName("Other IP phone")]
        [Category("Message Sender.Telephones")]
        [Description("The Other IP phone number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0055")]
        [ADFieldName("otherIpPhone")]
        public string OtherIpPhone
        {
            get { return GetStringValue(FromOrSender, "otherIpPhone"); }
        }

        /// <summary>
        /// This field reads the "info" attribute but is placed in the Telephones category. The
        /// Category string alone decides where it is grouped.
        /// </summary>
        [DisplayName("Notes")]
        [Category("Message Sender.Telephones")]
        [Description("The Notes field from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("003")]
        [Sort("0060")]
        [ADFieldName("info")]
        public string Notes
        {
            get { return GetStringValue(FromOrSender, "info"); }
        }

        #endregion

        #region Sender - Organization

        /// <summary>
        /// The property is named JobTitle but reads the "title" key and is shown as "Title".
        /// </summary>
        [DisplayName("Title")]
        [Category("Message Sender.Organization")]
        [Description("The Title from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("004")]
        [Sort("0010")]
        [ADFieldName("title")]
        public string JobTitle
        {
            get { return GetStringValue(FromOrSender, "title"); }
        }

        [DisplayName("Department")]
        [Category("Message Sender.Organization")]
        [Description("The Department from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("004")]
        [Sort("0020")]
        [ADFieldName("department")]
        public string Department
        {
            get { return GetStringValue(FromOrSender, "department"); }
        }

        [DisplayName("Company")]
        [Category("Message Sender.Organization")]
        [Description("The Company from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("004")]
        [Sort("0030")]
        [ADFieldName("company")]
        public string CompanyName
        {
            get { return GetStringValue(FromOrSender, "company"); }
        }

        /// <summary>
        /// Unlike the other sender fields, this one reaches the directory through GetManager. Only
        /// the manager's path comes from the categorizer cache.
        /// </summary>
        [DisplayName("Manager Display name")]
        [Category("Message Sender.Organization")]
        [Description("The Manager's Display name from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("004")]
        [Sort("0040")]
        [ADFieldName("manager")]
        public string ManagerDisplayName
        {
            get
            {
                // FromOrSender is evaluated again here, so the manager follows the same sender
                // choice as every other field.
                LocalDirectoryEntry manager = GetManager(FromOrSender);
                // The attribute can hold several values; only the first is used. A missing manager
                // or an empty attribute gives an empty string.
                if (manager != null && manager.PropertyValues[DirectoryAttributes.DisplayName].Count > 0)
                {
                    // The value lists hold objects, so the first entry is turned into text with
                    // ToString.
                    return manager.PropertyValues[DirectoryAttributes.DisplayName][0].ToString();
                }
                return string.Empty;
            }
        }

        [DisplayName("Manager E-mail")]
        [Category("Message Sender.Organization")]
        [Description("The Manager's E-mail from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("004")]
        [Sort("0045")]
        [ADFieldName("manager")]
        public string ManagerEmail
        {
            get
            {
                LocalDirectoryEntry manager = GetManager(FromOrSender);
                // Same rule as the display name: only the first mail value is used, and the result
                // is empty when there is none.
                if (manager != null && manager.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                {
                    return manager.PropertyValues[DirectoryAttributes.Mail][0].ToString();
                }
                return string.Empty;
            }
        }

        #endregion

        #region Sender - Exchange Advanced

        /// <summary>
        /// The fifteen extension attribute fields differ only in their number. It appears in
        /// DisplayName, Description, Sort and the key, and Sort uses two digits, "01" to "15".
        /// </summary>
        [DisplayName("Extension Attribute 1")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #1 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("01")]
        [ADFieldName("extensionAttribute1")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute1
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute1"); }
        }

        [DisplayName("Extension Attribute 2")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #2 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("02")]
        [ADFieldName("extensionAttribute2")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute2
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute2"); }
        }

        [DisplayName("Extension Attribute 3")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #3 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("03")]
        [ADFieldName("extensionAttribute3")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute3
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute3"); }
        }

        [DisplayName("Extension Attribute 4")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #4 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("04")]
        [ADFieldName("extensionAttribute4")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute4
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute4"); }
        }

        [DisplayName("Extension Attribute 5")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #5 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("05")]
        [ADFieldName("extensionAttribute5")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute5
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute5"); }
        }

        [DisplayName("Extension Attribute 6")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #6 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("06")]
        [ADFieldName("extensionAttribute6")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute6
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute6"); }
        }

        [DisplayName("Extension Attribute 7")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #7 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("07")]
        [ADFieldName("extensionAttribute7")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute7
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute7"); }
        }

        [DisplayName("Extension Attribute 8")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #8 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("08")]
        [ADFieldName("extensionAttribute8")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute8
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute8"); }
        }

        [DisplayName("Extension Attribute 9")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #9 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("09")]
        [ADFieldName("extensionAttribute9")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute9
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute9"); }
        }

        [DisplayName("Extension Attribute 10")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #10 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("10")]
        [ADFieldName("extensionAttribute10")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute10
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute10"); }
        }

        [DisplayName("Extension Attribute 11")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #11 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("11")]
        [ADFieldName("extensionAttribute11")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute11
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute11"); }
        }

        [DisplayName("Extension Attribute 12")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #12 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("12")]
        [ADFieldName("extensionAttribute12")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute12
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute12"); }
        }

        [DisplayName("Extension Attribute 13")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #13 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("13")]
        [ADFieldName("extensionAttribute13")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute13
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute13"); }
        }

        [DisplayName("Extension Attribute 14")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #14 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("14")]
        [ADFieldName("extensionAttribute14")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute14
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute14"); }
        }

        [DisplayName("Extension Attribute 15")]
        [Category("Message Sender.Exchange Advanced")]
        [Description("Exchange extension attribute #15 from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("005")]
        [Sort("15")]
        [ADFieldName("extensionAttribute15")]
        [TypeConverter(typeof(Int32Converter))]
        public string ExtensionAttribute15
        {
            get { return GetStringValue(FromOrSender, "extensionAttribute15"); }
        }

        #endregion

        #region Sender - Other AD Fields

        /// <summary>
        /// The three fields in this group carry no Sort attribute, unlike the sender groups above
        /// them.
        /// </summary>
        [DisplayName("Postal Address")]
        [Category("Message Sender.Other AD Fields")]
        [Description("The Postal Address from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("008")]
        [ADFieldName("postalAddress")]
        public string PostalAddress
        {
            get { return GetStringValue(FromOrSender, "postalAddress"); }
        }

        [DisplayName("Personal Title")]
        [Category("Message Sender.Other AD Fields")]
        [Description("The Personal Title from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("008")]
        [ADFieldName("personalTitle")]
        public string PersonalTitle
        {
            get { return GetStringValue(FromOrSender, "personalTitle"); }
        }

        /// <summary>
        /// The property is named PersonalAddress but reads the "homePostalAddress" key.
        /// </summary>
        [DisplayName("Home Address")]
        [Category("Message Sender.Other AD Fields")]
        [Description("The Personal Home Address from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("008")]
        [ADFieldName("homePostalAddress")]
        public string PersonalAddress
        {
            get { return GetStringValue(FromOrSender, "homePostalAddress"); }
        }

        #endregion

        #region Sender - AD Pictures

        /// <summary>
        /// The picture fields use the connector's own icon resource (the ConnectorIcons alias),
        /// while the text fields use the template icons.
        /// </summary>
        [DisplayName("Thumbnail Photo")]
        [Category("Message Sender.AD Pictures")]
        [Description("The Thumbnail Photo from the AD (can be populated by Melmeto AD Pictures)")]
        [IconResource(typeof(ConnectorIcons), "Photo")]
        [CategorySort("007")]
        [ADFieldName("thumbnailPhoto")]
        public Image ThumbnailPhoto
        {
            // Photo fields decode a cached byte array into an image and read as null when nothing
            // is cached.
            get { return GetImageValue(FromOrSender, "thumbnailPhoto"); }
        }

        [DisplayName("Photo")]
        [Category("Message Sender.AD Pictures")]
        [Description("The Photo from the AD (can be populated by Melmeto AD Pictures)")]
        [IconResource(typeof(ConnectorIcons), "Photo")]
        [CategorySort("007")]
        [ADFieldName("photo")]
        public Image Photo
        {
            get { return GetImageValue(FromOrSender, "photo"); }
        }

        [DisplayName("JPEG Photo")]
        [Category("Message Sender.AD Pictures")]
        [Description("The JPEG Photo from the AD (can be populated by Melmeto AD Pictures)")]
        [IconResource(typeof(ConnectorIcons), "Photo")]
        [CategorySort("007")]
        [ADFieldName("jpegPhoto")]
        public Image JPEGPhoto
        {
            get { return GetImageValue(FromOrSender, "jpegPhoto"); }
        }

        /// <summary>
        /// Read the same way as the photos. An uncached logo gives null, and undecodable bytes
        /// throw from the decoder.
        /// </summary>
        [DisplayName("Thumbnail Logo")]
        [Category("Message Sender.AD Pictures")]
        [Description("The Thumbnail Logo from the AD (can be populated by Melmeto AD Pictures)")]
        [IconResource(typeof(ConnectorIcons), "Photo")]
        [CategorySort("007")]
        [ADFieldName("thumbnailLogo")]
        public Image ThumbnailLogo
        {
            get { return GetImageValue(FromOrSender, "thumbnailLogo"); }
        }

        #endregion

        #region Server

        /// <summary>
        /// Does not depend on the message or the envelope, so it can be read even when Envelope is
        /// null.
        /// </summary>
        [DisplayName("Server IP Address")]
        [Category("Server")]
        [Description("Server IP address. In case of multiple address - all will be returned")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("010")]
        public string IPAddress
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // The host's addresses are resolved again on every read.
                foreach (System.Net.IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    // Skips the wildcard, "none" and loopback addresses for both IPv4 and IPv6.
                    // Every other address, such as an IPv6 link-local one, is listed.
                    if (address.Equals(System.Net.IPAddress.IPv6Any)
                        || address.Equals(System.Net.IPAddress.IPv6Loopback)
                        || address.Equals(System.Net.IPAddress.IPv6None)
                        || address.Equals(System.Net.IPAddress.Any)
                        || address.Equals(System.Net.IPAddress.Loopback)
                        || address.Equals(System.Net.IPAddress.None)
                        || System.Net.IPAddress.IsLoopback(address))
                    {
                        continue;
                    }

                    // One address per line, in the order DNS returns them, with no trailing line
                    // break.
                    if (builder.Length > 0)
                    {
                        builder.Append(Environment.NewLine);
                    }
                    // Uses the standard text form: dotted decimal for IPv4 and colon notation for
                    // IPv6.
                    builder.Append(address.ToString());
                }
                // If the host has only loopback or wildcard addresses, the result is an empty
                // string.
                return builder.ToString();
            }
        }

        /// <summary>
        /// Does not depend on the envelope. Dns.GetHostName gives the local computer name, which
        /// need not be the fully qualified name that ServerQualifiedDomainName returns.
        /// </summary>
        [DisplayName("Server NETBIOS Name")]
        [Category("Server")]
        [Description("NETBIOS name of the server computer")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("010")]
        public string ServerName
        {
            // This is the local host name as reported by Dns.GetHostName.
            get { return Dns.GetHostName(); }
        }

        /// <summary>
        /// Reads from LocalDirectoryEntry.ThisComputer, not through the categorizer, so it needs no
        /// sender or envelope.
        /// </summary>
        [DisplayName("Server Distinguished Name")]
        [Category("Server")]
        [Description("AD Distinguished Name of the server computer")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("010")]
        public string ServerDistinguishedName
        {
            get
            {
                // Only the first distinguished name value of this computer is used; an empty list
                // gives an empty string.
                List<object> values = LocalDirectoryEntry.ThisComputer.PropertyValues[DirectoryAttributes.DistinguishedName];
                if (values.Count > 0)
                {
                    return values[0].ToString();
                }
                return string.Empty;
            }
        }

        [DisplayName("Server Qualified Domain Name")]
        [Category("Server")]
        [Description("Qualified Domain Name of the server computer")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("010")]
        public string ServerQualifiedDomainName
        {
            get
            {
                // DNS is queried on every read. Dns.GetHostEntry throws a SocketException when the
                // host name cannot be resolved.
                IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
                // This is the host name carried in the resolved DNS entry, which can be fully
                // qualified where ServerName is not.
                return hostEntry.HostName;
            }
        }

        [DisplayName("Server Locale")]
        [Category("Server")]
        [Description("Locale information of the server computer")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("010")]
        public string ServerLocale
        {
            // This is the culture of the calling thread, for example "en-US", which can differ
            // from the machine's default.
            get { return Thread.CurrentThread.CurrentCulture.Name; }
        }

        #endregion

        #region Sequencers

        /// <summary>
        /// Reads 0, the default for int, until a caller assigns a value.
        /// </summary>
        [DisplayName("User Sequential Number")]
        [Category("Sequencers")]
        [Description("A sequential number, for the user. Used to index collection components such as RssFeed, Rotating Banner Ad, Component Collection etc.")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [CategorySort("011")]
        public int UserSequential
        {
            // The number is only stored here; this class never changes it, so callers must set it.
            get { return _userSequential; }
            // Any int is accepted as given, negatives included; no range check is made.
            set { _userSequential = value; }
        }

        #endregion
    }
}
