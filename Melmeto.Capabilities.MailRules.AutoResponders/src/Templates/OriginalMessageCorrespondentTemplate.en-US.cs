/*
 * Turns an automatic reply's original message into merge-field values: the sender, the different
 * recipient lists, and the sender's directory attributes. Init receives a categorizer and a
 * submitted message and stores the message's envelope. Every field then reads that envelope, and
 * the directory fields go through the categorizer's cached properties. In preview, setting the
 * preview MIME type builds a test envelope with a fixed sender if none exists, and leaving preview
 * drops the envelope again. The template class supplies the icon, a shared serializer and a
 * designer, and the designer's code-behind names the imprint class as its base.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.ComponentModel;

using System.Drawing;
using System.Xml.Serialization;

using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Extensions;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Interfaces;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.Gallery;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.Connectors.MailRules.Features.TestPolicy;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    using TestMessage = Melmeto.Connectors.MailRules.Features.TestPolicy.Message;
    using TestEnvelope = Melmeto.Connectors.MailRules.Features.TestPolicy.Envelope;

    [SuppressField("Now")]
    public class OriginalMessageCorrespondentImprint : MessageBodyImprint
    {
        /// <summary>
        /// Backing store for Envelope; only the property setter writes it, so Message always
        /// follows whatever envelope is current, including null.
        /// </summary>
        private IEnvelope _envelope;

        /// <summary>
        /// Binds the imprint to one submitted message; every field getter needs this, or a preview
        /// envelope, to have happened first, since they dereference Envelope without a null check.
        /// </summary>
        public void Init(Categorizer categorizer, PipelineSubmittedMessage message)
        {
            Categorizer = categorizer;
            Operation = message.Operation;
            // Assigned through the property rather than the field so that Message is updated from
            // the same envelope.
            Envelope = message.Envelope;
        }

        public IEnvelope Envelope
        {
            get => _envelope;
            set
            {
                _envelope = value;
                // With a null envelope, Message becomes null too instead of throwing.
                Message = _envelope?.Message;
            }
        }

        /// <summary>
        /// When this is null, every directory lookup falls back to an empty string rather than
        /// failing.
        /// </summary>
        public Categorizer Categorizer { get; set; }

        public Melmeto.Diagnostics.Operation Operation { get; set; }

        public override bool PreviewMode
        {
            // Entering preview keeps any envelope already present, so a real message set by Init
            // is previewed as is.
            set
            {
                // Leaving preview discards the envelope, so a test envelope built for a preview
                // cannot leak into real processing; Init must then supply a new one.
                if (!value)
                    Envelope = null;
                base.PreviewMode = value;
                // UseOriginalBody is always the opposite of the preview flag: true for real
                // replies, false while previewing.
                this.UseOriginalBody = !value;
            }
        }

        public override string PreviewMimeType
        {
            set
            {
                // Builds a test envelope only when none exists, so setting the type a second time,
                // or after Init, keeps the existing envelope.
                if (Envelope == null)
                {
                    IMessage message;
                    const string PlainText = "text/plain";
                    // "text/plain" is the only accepted type; any other value, including null,
                    // throws InvalidOperationException before anything is built.
                    switch (value)
                    {
                        case PlainText : message = new TestMessage();
                            break;
                        default:
                            throw new InvalidOperationException(string.Format("Unhandled preview type {0}", value));
                    }

                    message.From = MailUser.Create(SmtpMailAddress.Create("test@preview.example"));

                    // Assigned through the property, so Message now points at the test message as
                    // well.
                    Envelope = new TestEnvelope(message);
                    // The envelope sender is the same MailUser as the message's From, so
                    // MessageSender and the directory fields both resolve to the fixed preview
                    // address.
                    Envelope.Sender = message.From;

                    // Envelope recipients are filled from the test message's To and Cc, so
                    // AllRecipients in preview covers the same users as MessageRecipients.
                    Envelope.Recipients.AddRange(message.To);
                    Envelope.Recipients.AddRange(message.Cc);
                }
            }
        }

        /// <summary>
        /// Gets the Object for the MailUser using the key as the search parameter
        /// </summary>
        /// <param name="mailUser">MailUser whose property is of concern</param>
        /// <param name="key">String representing the key - mapped to the AD name of the field</param>
        /// <returns>An object of the property</returns>
        protected object GetObjectFromUser(MailUser mailUser, string key)
        {
            // Without a categorizer no lookup is attempted at all.
            if (Categorizer != null)
            {
                object property;
                // A null cached property is treated the same as a missing categorizer.
                if ((property = Categorizer.GetCachedProperty(mailUser, key)) != null)
                    return property;
            }
            // Never returns null: a missing value comes back as an empty string, which callers
            // then cast to the type they expect.
            return string.Empty;
        }

        /// <summary>
        /// Gets a specific string property of the mail user retrieved from the Active Directory
        /// </summary>
        /// <param name="mailUser">MailUser whose property is of concern</param>
        /// <param name="key">String which represents the field name in the AD</param>
        /// <returns>Value related to the property key as a string</returns>
        protected string GetStringValue(MailUser mailUser, string key)
        {
            // A null user gives an empty string. A value that exists but is not a string gives
            // null, because of the "as" cast.
            if (mailUser != null)
                return GetObjectFromUser(mailUser, key) as string;

            return string.Empty;
        }

        /// <summary>
        /// Gets a specific image property of the mail user retrieved from the Active Directory
        /// </summary>
        /// <param name="mailUser">MailUser whose property is of concern</param>
        /// <param name="key">String which represents the field name in the AD</param>
        /// <returns>Value related to the property key as an Image</returns>
        protected Image GetImageValue(MailUser mailUser, string key)
        {
            // A null user gives null instead of an empty value.
            if (mailUser != null)
            {
                var value = GetObjectFromUser(mailUser, key);
                if (value == null)
                    return null;
                else if (value is byte[])
                {
                    var bytes = value as byte[];
                    // The stream is left open because Image.FromStream needs its source stream for
                    // as long as the image is used; rewinding to 0 lets decoding start at the
                    // first byte.
                    var stream = new System.IO.MemoryStream();
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Position = 0;

                    return System.Drawing.Image.FromStream(stream);
                }
                else
                    return value as System.Drawing.Image;
            }

            return null;
        }

        /// <summary>
        /// Gets the manager of the mail user from AD
        /// </summary>
        /// <param name="mailUser">MailUser whose manager is required</param>
        /// <returns>DirectoryEntry of the RequestedUser's manager</returns>
        protected LocalDirectoryEntry GetManager(MailUser mailUser)
        {
            try
            {
                // The sender's "manager" attribute is read as a string and passed to
                // LocalDirectoryEntry.Create as the entry to open.
                string managerDN = GetStringValue(mailUser, "manager");

                var attributesToLoad = new System.Collections.Specialized.StringCollection();
                // Only the display name and mail attributes are requested for the manager entry;
                // ManagerEmail reads the mail one.
                attributesToLoad.Add(DirectoryAttributes.DisplayName);
                attributesToLoad.Add(DirectoryAttributes.Mail);

                // An empty or null manager value gives null without touching the directory.
                return (!string.IsNullOrEmpty(managerDN)) ? LocalDirectoryEntry.Create(managerDN, attributesToLoad) : null;

            }
            catch (Exception ex)
            {
                // Any failure while reading or opening the entry is reported as "no manager", so
                // ManagerEmail shows an empty string instead of throwing.
                return null;
            }
        }

        #region Properties

        #region Message Sender

        [DisplayName("Message Sender")]
        [Description("Sender of the original message")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message")]
        [CategorySortAttribute("000")]
        public string MessageSender
        {
            get
            {
                // Requires Envelope and its message to be set; otherwise this throws
                // NullReferenceException.
                return Envelope.Message.From.ToString();
            }
        }

        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Message Recipients")]
        [Description("Message recipients of the original message")]
        [Category("Message")]
        [CategorySortAttribute("000")]
        [LineBreakReplacementDefault(", ")]
        public string MessageRecipients
        {
            get
            {
                // The list is created from the envelope, and the message header's To and Cc users
                // are added to it in that order.
                var allRecipients = MailUserList.Create(Envelope);
                Envelope.Message.To.ForEach((mailUser) => allRecipients.Add(mailUser));
                Envelope.Message.Cc.ForEach((mailUser) => allRecipients.Add(mailUser));
                // Users are joined with line breaks; the LineBreakReplacementDefault attribute
                // gives ", " as the default replacement for those breaks.
                return allRecipients.ToString(Environment.NewLine);
            }
        }

        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Recipients Matching Condition")]
        [Description("All recipients of the original message (Including BCC) that matched the condition")]
        [Category("Message")]
        [CategorySortAttribute("000")]
        [LineBreakReplacementDefault(", ")]
        public string AllRecipients
        {
            get
            {
                // Unlike MessageRecipients, this reads the envelope's recipient list and not the
                // message headers, so it can include addresses that never appear in To or Cc.
                var allRecipients = MailUserList.Create(Envelope);
                Envelope.Recipients.ForEach((mailUser) => allRecipients.Add(mailUser));
                return allRecipients.ToString(Environment.NewLine);
            }
        }

        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Message To Recipients")]
        [Description("Message To recipients of the message")]
        [Category("Message")]
        [CategorySortAttribute("000")]
        [LineBreakReplacementDefault(", ")]
        public string MessageToRecipients
        {
            get
            {
                // Only the header To list, one user per line.
                return Envelope.Message.To.ToString(Environment.NewLine);
            }
        }

        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Message CC Recipients")]
        [Description("Message CC recipients of the original message")]
        [Category("Message")]
        [CategorySortAttribute("000")]
        [LineBreakReplacementDefault(", ")]
        public string MessageCCRecipients
        {
            get
            {
                // Only the header Cc list, one user per line.
                return Envelope.Message.Cc.ToString(Environment.NewLine);
            }
        }
        #endregion
        #region Message Sender.General

        [ADFieldName("mail")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("E-mail")]
        [Description("The E-mail from the AD")]
        [Category("Message Sender.General")]
        [SortAttribute("0080")]
        [CategorySortAttribute("001")]
        public string EmailAddress
        {
            // The sender's "mail" attribute from the categorizer cache; with no categorizer or no
            // cached value this is an empty string.
            get { return GetStringValue(Envelope.Message.From, "mail"); }
        }

        #endregion

        #region Message Sender.Organization

        [ADFieldName("manager")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Manager E-mail")]
        [Description("The Manager's E-mail from the AD")]
        [Category("Message Sender.Organization")]
        [SortAttribute("0045")]
        [CategorySortAttribute("004")]
        public string ManagerEmail
        {
            get
            {
                // The manager is looked up anew on every read of this field; no result is cached
                // here.
                var manager = GetManager(Envelope.Message.From);

                // Takes the first mail value. A missing manager, or a manager entry with no mail
                // values, gives an empty string.
                return manager != null && manager.PropertyValues[DirectoryAttributes.Mail].Count > 0
                    ? manager.PropertyValues[DirectoryAttributes.Mail][0].ToString() : string.Empty;
            }
        }

        #endregion
        #region Message Sender.Exchange Advanced

        [ADFieldName("extensionAttribute1")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 1")]
        [Description("Exchange extension attribute #1 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("01")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute1
        {
            // Each extension attribute field reads the attribute of the same name for the message
            // sender through the same cached lookup as EmailAddress.
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute1"); }
        }

        [ADFieldName("extensionAttribute2")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 2")]
        [Description("Exchange extension attribute #2 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("02")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute2
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute2"); }
        }

        [ADFieldName("extensionAttribute3")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 3")]
        [Description("Exchange extension attribute #3 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("03")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute3
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute3"); }
        }

        [ADFieldName("extensionAttribute4")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 4")]
        [Description("Exchange extension attribute #4 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("04")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute4
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute4"); }
        }

        [ADFieldName("extensionAttribute5")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 5")]
        [Description("Exchange extension attribute #5 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("05")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute5
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute5"); }
        }

        [ADFieldName("extensionAttribute6")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 6")]
        [Description("Exchange extension attribute #6 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("06")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute6
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute6"); }
        }

        [ADFieldName("extensionAttribute7")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 7")]
        [Description("Exchange extension attribute #7 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("07")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute7
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute7"); }
        }

        [ADFieldName("extensionAttribute8")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 8")]
        [Description("Exchange extension attribute #8 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("08")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute8
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute8"); }
        }

        [ADFieldName("extensionAttribute9")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 9")]
        [Description("Exchange extension attribute #9 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("09")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute9
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute9"); }
        }

        /// <summary>
        /// Sort keys are two-digit strings, so "10" sorts after "09" and the fifteen fields keep
        /// numeric order when compared as text.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        [ADFieldName("extensionAttribute10")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 10")]
        [Description("Exchange extension attribute #10 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("10")]
        [CategorySortAttribute("005")]
        public string ExtensionAttribute10
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute10"); }
        }

        [ADFieldName("extensionAttribute11")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 11")]
        [Description("Exchange extension attribute #11 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("11")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute11
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute11"); }
        }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        [ADFieldName("extensionAttribute12")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 12")]
        [Description("Exchange extension attribute #12 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("12")]
        [CategorySortAttribute("005")]
        public string ExtensionAttribute12
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute12"); }
        }

        [ADFieldName("extensionAttribute13")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 13")]
        [Description("Exchange extension attribute #13 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("13")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute13
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute13"); }
        }

        [ADFieldName("extensionAttribute14")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 14")]
        [Description("Exchange extension attribute #14 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("14")]
        [CategorySortAttribute("005")]
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        public string ExtensionAttribute14
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute14"); }
        }

        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.Int32Converter))]
        [ADFieldName("extensionAttribute15")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [DisplayName("Extension Attribute 15")]
        [Description("Exchange extension attribute #15 from the AD")]
        [Category("Message Sender.Exchange Advanced")]
        [SortAttribute("15")]
        [CategorySortAttribute("005")]
        public string ExtensionAttribute15
        {
            // The last extension attribute; like the others, it is an empty string when the
            // categorizer has no cached value for it.
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute15"); }
        }
        #endregion
        #endregion
    }

    public class OriginalMessageCorrespondentTemplate : Template
    {
        /// <summary>
        /// Shared by every instance and returned by DefaultIcon.
        /// </summary>
        private static readonly Icon s_DefaultIcon = Melmeto.Capabilities.MailRules.AutoResponders.Resources.Icons.OriginalMessage;
        /// <summary>
        /// Created lazily by the Serializer property and then reused by every instance of the
        /// template.
        /// </summary>
        private static XmlSerializer s_Serializer;

        public OriginalMessageCorrespondentTemplate() { }

        public OriginalMessageCorrespondentTemplate(OriginalMessageCorrespondentTemplate other)
            : base(other)
        {
            // A copy starts out marked dirty, and Clone relies on this constructor, so every clone
            // is marked dirty.
            Dirty = true;
        }

        public OriginalMessageCorrespondentTemplate(ITemplateMonikerProvider provider, ItemMoniker moniker)
            : base(provider, moniker) { }

        public OriginalMessageCorrespondentTemplate(ITemplateMonikerProvider provider)
            : base(provider) { }

        #region Properties

        protected override Icon DefaultIcon { get { return s_DefaultIcon; } }

        public override TemplateDesigner Designer
        {
            // A new designer is created on each read, bound to this template.
            get { return new OriginalMessageCorrespondentTemplateDesigner(this); }
        }

        public override XmlSerializer Serializer
        {
            // ExtraTypes is only read when the serializer is first built; later instances reuse
            // that serializer whatever their own ExtraTypes return.
            get { return s_Serializer ?? (s_Serializer = new XmlSerializer(typeof(FragmentCollection<ReplaceableFragment>), ExtraTypes)); }
        }

        public override List<IInsertableObject> InsertableComponents
        {
            get
            {
                // A new, empty list is returned on each read, so callers that add to it do not
                // change the template.
                var components = new List<IInsertableObject>();
                //This template will have no insertable components
                return components;
            }
        }
        #endregion

        /// <summary>
        /// Goes through the copy constructor, so the clone is dirty and carries the base state
        /// copied there.
        /// </summary>
        public override object Clone() { return new OriginalMessageCorrespondentTemplate(this); }

        /// <summary>
        /// A template made without its designer (as TemplateHelper makes one) derives from the
        /// designer's imprint class.
        /// </summary>
        public override void PostCodeBehindDeserialize()
        {
            if (CodeBehind.Bases.Count == 0)
                CodeBehind.Bases.Add(typeof(OriginalMessageCorrespondentImprint).FullName);
            base.PostCodeBehindDeserialize();
        }
    }

    public class OriginalMessageCorrespondentTemplateDesigner : TemplateDesigner
    {
        /// <summary>
        /// Takes the concrete template type, so only this template can be passed to this designer.
        /// </summary>
        public OriginalMessageCorrespondentTemplateDesigner(OriginalMessageCorrespondentTemplate template) : base(template) { }

        #region Properties        
        protected override PlainTextPart CreatePlainTextPart() { return new PlainTextPart(); }

        protected override RtfPart CreateRtfPart() { return new RtfPart(); }

        protected override HtmlPart CreateHtmlPart() { return new HtmlPart(); }

        /// <summary>
        /// Builds the code-behind description: the assemblies it references, and the base class
        /// named by CodeBehindBaseClass.
        /// </summary>
        protected override CodeBehind CreateCodeBehind()
        {
            var behind = new CodeBehind();
            // Assemblies are named by file name only, so they have to be resolvable by those names
            // wherever the code-behind is compiled.
            behind.ReferencedAssemblies.Add("Melmeto.DirectoryServices.Dll");
            behind.ReferencedAssemblies.Add("Melmeto.Connectors.MailRules.dll");
            behind.ReferencedAssemblies.Add("Melmeto.Capabilities.MailRules.AutoResponders.dll");
            behind.ReferencedAssemblies.Add("Melmeto.Messaging.TemplateIntegration.dll");
            // The base is written as a full type name string taken from CodeBehindBaseClass.
            behind.Bases.Add(CodeBehindBaseClass.FullName);
            return behind;
        }

        /// <summary>
        /// Virtual so a derived designer can name a different base class; by default it is the
        /// imprint class above.
        /// </summary>
        protected virtual Type CodeBehindBaseClass { get { return typeof(OriginalMessageCorrespondentImprint); } }
        #endregion
    }

}
