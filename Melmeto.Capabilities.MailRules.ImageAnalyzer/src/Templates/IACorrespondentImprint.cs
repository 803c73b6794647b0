using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Collections;
using Melmeto.Common.Extensions;
using Melmeto.Connectors.MailRules.Features.TestPolicy;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Templates;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration;
using Message = Melmeto.Connectors.MailRules.Features.TestPolicy.Message;
using Envelope = Melmeto.Connectors.MailRules.Features.TestPolicy.Envelope;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates
{
    /// <summary>
    /// Represents a Correspondent Imprint.
    /// </summary>
    public class IACorrespondentImprint : MessageBodyImprint
    {
        #region Imprint
        /// <summary>
        /// Backing field for Envelope. Only the setter writes it, so Message is always updated
        /// along with it.
        /// </summary>
        private IEnvelope _envelope;

        /// <summary>
        /// Binds the imprint to a live message. The Envelope assignment goes through its setter, so
        /// Message is set from the same envelope. Categorizer must be non-null for the
        /// directory-backed fields to return anything but empty strings.
        /// </summary>
        public void Init(Categorizer categorizer, PipelineSubmittedMessage message)
        {
            Categorizer = categorizer;
            Operation = message.Operation;
            Envelope = message.Envelope;
        }
        public IEnvelope Envelope
        {
            get
            {
                return _envelope;
            }
            set
            {
                _envelope = value;
                // Keeps the base Message in step with the envelope. A null envelope clears Message
                // rather than leaving the previous one in place.
                Message = _envelope != null ? _envelope.Message : null;
            }
        }
        /// <summary>
        /// Source of cached directory properties. When it is null, every directory-backed field,
        /// including ManagerEmail, resolves to an empty string.
        /// </summary>
        public Categorizer Categorizer { get; set; }
        public Melmeto.Diagnostics.Operation Operation { get; set; }

        /// <summary>
        /// Prepares for Preview. Message is now provided as well as the Envelope
        /// </summary>
        public override bool PreviewMode
        {
            set
            {
                if (!value) Envelope = null;
                base.PreviewMode = value;
                UseOriginalBody = !value;
            }
        }
        /// <summary>
        /// Sets a preview mime type to Preview mode to enable fake messages to be sent
        /// </summary>
        public override string PreviewMimeType
        {
            set
            {
                if (Envelope == null)
                {
                    Melmeto.Messaging.IMessage message;
                    // Only text/plain is handled. Any other mime type throws
                    // InvalidOperationException naming the value, and no envelope is created.
                    switch (value)
                    {
                        case "text/plain":
                            message = new Message();
                            break;
                        default:
                            throw new InvalidOperationException(string.Format("Unhandled preview type {0}", value));
                    }
                    message.From = MailUser.Create(SmtpMailAddress.Create("test@sender.example"));
                    // Sender is taken from the message's From, and the envelope recipients are
                    // filled from To and Cc, so AllRecipients matches the header lists in preview.
                    // The casts require Recipients to be a BaseCollection<MailUser>; otherwise
                    // InvalidCastException is thrown.
                    Envelope = new Envelope(message)
                    {
                        Sender = message.From,
                    };
                    ((BaseCollection<MailUser>)Envelope.Recipients).AddRange(message.To);
                    ((BaseCollection<MailUser>)Envelope.Recipients).AddRange(message.Cc);
                }
            }
        }

        /// <summary>
        /// Returns the categorizer's cached value for the key on this user. When there is no
        /// categorizer or no cached value it returns an empty string, so callers never receive null
        /// from here.
        /// </summary>
        private object GetObjectFromUser(MailUser mailUser, string key)
        {
            object published;
            // The assignment inside the condition keeps it to a single cache lookup, and a null
            // result falls through to the empty string.
            if (Categorizer != null && null != (published = Categorizer.GetCachedProperty(mailUser, key)))
            {
                return published;
            }
            return string.Empty;
        }

        /// <summary>
        /// A null user gives an empty string. Otherwise the cached value is cast with as, so a
        /// missing value stays an empty string and a non-string value becomes null. Example: a
        /// sender with no cached extensionAttribute3 yields an empty string.
        /// </summary>
        protected string GetStringValue(MailUser mailUser, string key)
        {
            if (mailUser != null)
            {
                return GetObjectFromUser(mailUser, key) as string;
            }
            return string.Empty;
        }

        /// <summary>
        /// Turns a cached directory value into an Image. A byte array is decoded through a memory
        /// stream, an Image instance is returned as is, and anything else, including the
        /// empty-string fallback, gives null through the as cast.
        /// </summary>
        protected Image GetImageValue(MailUser mailUser, string key)
        {
            if (mailUser != null)
            {
                var o = GetObjectFromUser(mailUser, key);
                if (o == null) return null;
                if (o is byte[])
                {
                    byte[] ba = o as byte[];
                    // The stream is not disposed here: Image.FromStream needs its source stream to
                    // stay open for as long as the returned Image is used.
                    MemoryStream ms = new MemoryStream();
                    ms.Write(ba, 0, ba.Length);
                    // Write leaves the position at the end of the data, so the stream is rewound
                    // before decoding.
                    ms.Position = 0;
                    return Image.FromStream(ms);
                }
                return o as Image;
            }
            return null;
        }

        /// <summary>
        /// Resolves the user's manager. It reads the cached manager attribute and, when that is
        /// non-empty, opens a directory entry that loads only display name and mail. An empty, null
        /// or missing manager returns null. Any exception from the lookup or from creating the
        /// entry is caught and also returns null, so callers only need a null check.
        /// </summary>
        public LocalDirectoryEntry GetManager(MailUser mailUser)
        {
            try
            {
            // Gives an empty string when the user or categorizer is missing, and null when the
            // cached value is not a string. IsNullOrEmpty treats both cases as having no manager.
            string manager= GetStringValue(mailUser, "manager");

            // The entry loads only these two attributes; ManagerEmail reads just Mail from the
            // result.
            StringCollection propertiesToLoad = new StringCollection();//the properties
            propertiesToLoad.Add(DirectoryAttributes.DisplayName);
            propertiesToLoad.Add(DirectoryAttributes.Mail);
            
            if (!string.IsNullOrEmpty(manager))
            {
                 return LocalDirectoryEntry.Create(manager,propertiesToLoad);
            }
            return null;
        }
        catch (System.Exception)
            {
                 return null;
                
            }
        }
        
        #region Message Fields

        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message")]
        [CategorySort("000")]
        [DisplayName("Message Sender")]
        [Description("Sender of the original message")]
        public string MessageSender
        {
            get
            {
                // Rendered by the From user's ToString. Throws NullReferenceException if Envelope
                // or its Message is null, so Init or a preview mime type must come first.
                return Envelope.Message.From.ToString();
            }
        }

        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message")]
        [CategorySort("000")]
        [DisplayName("Message Recipients")]
        [Description("Message recipients of the original message")]
        [LineBreakReplacementDefault(", ")]
        public string MessageRecipients
        {
            get
            {
                // The list is created from the envelope, then the header To and Cc users are
                // appended and joined with Environment.NewLine. Example: To holding a and Cc
                // holding b gives a, a line break, then b.
                MailUserList list = MailUserList.Create(Envelope);
                Envelope.Message.To.ForEach(mailUser => list.Add(mailUser));
                Envelope.Message.Cc.ForEach(mailUser => list.Add(mailUser));
                return list.ToString(System.Environment.NewLine);
            }
        }

        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message")]
        [CategorySort("000")]
        [DisplayName("All Message Recipients")]
        [Description("All recipients of the original message (Including BCc)")]
        [LineBreakReplacementDefault(", ")]
        public string AllRecipients
        {
            get
            {
                MailUserList list = MailUserList.Create(Envelope);
                // Reads the envelope's recipient list rather than the header lists, so it can
                // include users who appear in neither To nor Cc.
                Envelope.Recipients.ForEach(mailUser => list.Add(mailUser));
                return list.ToString(System.Environment.NewLine);
            }
        }

        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message")]
        [CategorySort("000")]
        [DisplayName("Message To Recipients")]
        [Description("Message To recipients of the message")]
        [LineBreakReplacementDefault(", ")]
        public string MessageToRecipients
        {
            get
            {
                // Joins the To users with Environment.NewLine directly, without building a
                // MailUserList; the Cc field below does the same for Cc.
                return Envelope.Message.To.ToString(System.Environment.NewLine);
            }
        }

        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message")]
        [CategorySort("000")]
        [DisplayName("Message CC Recipients")]
        [Description("Message CC recipients of the original message")]
        [LineBreakReplacementDefault(", ")]
        public string MessageCCRecipients
        {
            get
            {
                return Envelope.Message.Cc.ToString(System.Environment.NewLine);

            }
        }
        #endregion


        #region General Tab
        [Sort("0080")]
        [ADFieldName("mail")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.General")]
        [CategorySort("001")]
        [DisplayName("E-mail")]
        [Description("The E-mail from the AD")]
        public string EmailAddress
        {
            get
            {
                // The sender's mail attribute from the categorizer cache. It comes from the
                // directory, not the message header, so it can differ from MessageSender.
                return GetStringValue(Envelope.Message.From, "mail");
            }
        }
        #endregion

        #region Organisation Subtab
        [Sort("0045")]
        [ADFieldName("manager")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Organization")]
        [CategorySort("004")]
        [DisplayName("Manager E-mail")]
        [Description("The Manager's E-mail from the AD")]
        public string ManagerEmail
        {
           
            get
            {
                  // The manager lookup runs on every read. A null manager, or an entry with no
                  // mail value, gives an empty string; otherwise the first mail value is returned.
                  LocalDirectoryEntry manager = GetManager(Envelope.Message.From);
               if (manager!=null && manager.PropertyValues[DirectoryAttributes.Mail].Count>0)
               {
                   return manager.PropertyValues[DirectoryAttributes.Mail][0].ToString();
               }
               else
               {
                   return string.Empty;
               }
                    
            }


        }
        #endregion

        #region Extension Tab
        /// <summary>
        /// Each extension-attribute field reads the sender's cached attribute of the same name.
        /// ADFieldName repeats the key passed to GetStringValue, and that value is what
        /// GetADFieldFrom returns for the property.
        /// </summary>
        [Sort("01")]
        [ADFieldName("extensionAttribute1")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 1")]
        [Description("Exchange extension attribute #1 from the AD")]
        public string ExtensionAttribute1
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute1");
            }
        }

        [Sort("02")]
        [ADFieldName("extensionAttribute2")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 2")]
        [Description("Exchange extension attribute #2 from the AD")]
        public string ExtensionAttribute2
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute2");
            }
        }

        [Sort("03")]
        [ADFieldName("extensionAttribute3")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 3")]
        [Description("Exchange extension attribute #3 from the AD")]
        public string ExtensionAttribute3
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute3");
            }
        }

        [Sort("04")]
        [ADFieldName("extensionAttribute4")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 4")]
        [Description("Exchange extension attribute #4 from the AD")]
        public string ExtensionAttribute4
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute4"); }
        }

        [Sort("05")]
        [ADFieldName("extensionAttribute5")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 5")]
        [Description("Exchange extension attribute #5 from the AD")]
        public string ExtensionAttribute5
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute5");
            }
        }

        [Sort("06")]
        [ADFieldName("extensionAttribute6")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 6")]
        [Description("Exchange extension attribute #6 from the AD")]
        public string ExtensionAttribute6
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute6");
            }
        }

        [Sort("07")]
        [ADFieldName("extensionAttribute7")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 7")]
        [Description("Exchange extension attribute #7 from the AD")]
        public string ExtensionAttribute7
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute7");
            }
        }

        [Sort("08")]
        [ADFieldName("extensionAttribute8")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 8")]
        [Description("Exchange extension attribute #8 from the AD")]
        public string ExtensionAttribute8
        {
            get { return GetStringValue(Envelope.Message.From, "extensionAttribute8"); }
        }

        [Sort("09")]
        [ADFieldName("extensionAttribute9")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 9")]
        [Description("Exchange extension attribute #9 from the AD")]
        public string ExtensionAttribute9
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute9");
            }
        }

        [Sort("10")]
        [ADFieldName("extensionAttribute10")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 10")]
        [Description("Exchange extension attribute #10 from the AD")]
        public string ExtensionAttribute10
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute10");
            }
        }

        [Sort("11")]
        [ADFieldName("extensionAttribute11")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 11")]
        [Description("Exchange extension attribute #11 from the AD")]
        public string ExtensionAttribute11
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute11");
            }
        }

        [Sort("12")]
        [ADFieldName("extensionAttribute12")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 12")]
        [Description("Exchange extension attribute #12 from the AD")]
        public string ExtensionAttribute12
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute12");
            }
        }

        [Sort("13")]
        [ADFieldName("extensionAttribute13")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 13")]
        [Description("Exchange extension attribute #13 from the AD")]
        public string ExtensionAttribute13
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute13");
            }
        }

        [Sort("14")]
        [ADFieldName("extensionAttribute14")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 14")]
        [Description("Exchange extension attribute #14 from the AD")]
        public string ExtensionAttribute14
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute14");
            }
        }

        [Sort("15")]
        [ADFieldName("extensionAttribute15")]
        [IconResource(typeof(Melmeto.Data.Templates.Resources.Icons), "CurlyField")]
        [Category("Message Sender.Exchange Advanced")]
        [CategorySort("005")]
        [TypeConverter(typeof(Int32Converter))]
        [DisplayName("Extension Attribute 15")]
        [Description("Exchange extension attribute #15 from the AD")]
        public string ExtensionAttribute15
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "extensionAttribute15");
            }
        }
        #endregion
        /// <summary>
        /// Hides the base Now behind a protected, non-browsable declaration while still reading and
        /// writing the base value.
        /// </summary>
        [Browsable(false)]
        protected new DateTime Now
        {
            get { return base.Now; }
            set { base.Now = value; }
        }

        /// <summary>
        /// Returns AD Field associated with Imprint Property
        /// </summary>
        /// <param name="propInfo">Imprint Propert Info</param>
        /// <returns>AD Field associated with Imprint Property</returns>
        public string GetADFieldFrom(System.Reflection.PropertyInfo propInfo)
        {
            // Reads only attributes declared directly on the property (inherit is false) and takes
            // the first. ExtensionAttribute1 yields extensionAttribute1, while MessageSender,
            // which has none, yields an empty string.
            object[] customattributes = propInfo.GetCustomAttributes(typeof(ADFieldNameAttribute), false);
            if (customattributes != null && customattributes.Length > 0)
            {
                ADFieldNameAttribute customAttr = customattributes[0] as ADFieldNameAttribute;
                return customAttr.ADFieldName;
            }
            return string.Empty;

        }

        #endregion

    }
}
