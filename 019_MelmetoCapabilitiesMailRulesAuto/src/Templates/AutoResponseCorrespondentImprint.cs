/*
 * Base of AutoResponseImprint: binds an auto-response template to one submitted message and to
 * the original recipient the reply is made for (Init), reads directory values of a mail user from
 * the categorizer's cache, and supplies the original sender and To/Cc recipients as fields.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Extensions;
using Melmeto.Data.Templates;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration;
using GalleryIcons = Melmeto.Data.Templates.Resources.Icons;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    public class AutoResponseCorrespondentImprint : MessageBodyImprint
    {
        private IEnvelope _envelope;

        /// <summary>
        /// Binds the imprint to the submitted message and the original recipient the reply is for.
        /// </summary>
        public void Init(Categorizer categorizer, PipelineSubmittedMessage message, MailUser recipient)
        {
            Categorizer = categorizer;
            Operation = message.Operation;
            Envelope = message.Envelope;
            Recipient = recipient;
        }

        public IEnvelope Envelope
        {
            get => _envelope;
            set
            {
                _envelope = value;
                Message = _envelope?.Message;
            }
        }

        public Categorizer Categorizer { get; set; }

        public Melmeto.Diagnostics.Operation Operation { get; set; }

        /// <summary>
        /// The original message's recipient the auto-response is made for.
        /// </summary>
        public MailUser Recipient { get; set; }

        public override bool PreviewMode
        {
            set
            {
                base.PreviewMode = value;
                this.UseOriginalBody = !value;
            }
        }

        [DisplayName("Message Sender")]
        [Category("Message")]
        [Description("Sender of the original message")]
        [IconResource(typeof(GalleryIcons), "CurlyField")]
        [CategorySort("000")]
        public string MessageSender
        {
            get { return Envelope.Message.From.ToString(); }
        }

        [DisplayName("Message To Recipients")]
        [Category("Message")]
        [Description("Message to recipients of the message")]
        [IconResource(typeof(GalleryIcons), "CurlyField")]
        [CategorySort("000")]
        public string MessageToRecipients
        {
            get { return Envelope.Message.To.ToString(Environment.NewLine); }
        }

        [DisplayName("Message CC Recipients")]
        [Category("Message")]
        [Description("Message CC recipients of the original message")]
        [IconResource(typeof(GalleryIcons), "CurlyField")]
        [CategorySort("000")]
        public string MessageCCRecipients
        {
            get { return Envelope.Message.Cc.ToString(Environment.NewLine); }
        }

        [DisplayName("Recipients Matching Condition")]
        [Category("Message")]
        [Description("All recipients of the original message (Including BCC) that matched the condition")]
        [IconResource(typeof(GalleryIcons), "CurlyField")]
        [CategorySort("000")]
        [LineBreakReplacementDefault(", ")]
        public string AllRecipients
        {
            get
            {
                // The envelope's recipients, so BCC recipients are included.
                var allRecipients = MailUserList.Create(Envelope);
                Envelope.Recipients.ForEach((mailUser) => allRecipients.Add(mailUser));
                return allRecipients.ToString(Environment.NewLine);
            }
        }

        /// <summary>
        /// Reads a property of the user from the categorizer's cache; empty when there is none.
        /// </summary>
        private object GetObjectFromUser(MailUser mailUser, string key)
        {
            if (Categorizer != null)
            {
                object value = Categorizer.GetCachedProperty(mailUser, key);
                if (value != null)
                {
                    return value;
                }
            }
            return string.Empty;
        }

        protected string GetStringValue(MailUser mailUser, string key)
        {
            if (mailUser == null)
            {
                return string.Empty;
            }
            return GetObjectFromUser(mailUser, key) as string;
        }

        protected Image GetImageValue(MailUser mailUser, string key)
        {
            if (mailUser == null)
            {
                return null;
            }
            object value = GetObjectFromUser(mailUser, key);
            byte[] bytes = value as byte[];
            if (bytes != null)
            {
                // Image.FromStream needs the stream open while the image is used.
                return Image.FromStream(new MemoryStream(bytes));
            }
            return value as Image;
        }

        /// <summary>
        /// The user's manager entry (display name and mail), or null when there is none or the
        /// lookup fails.
        /// </summary>
        public LocalDirectoryEntry GetManager(MailUser mailUser)
        {
            try
            {
                string managerPath = GetStringValue(mailUser, "manager");
                if (string.IsNullOrEmpty(managerPath))
                {
                    return null;
                }
                StringCollection attributes = new StringCollection();
                attributes.Add(DirectoryAttributes.DisplayName);
                attributes.Add(DirectoryAttributes.Mail);
                return LocalDirectoryEntry.Create(managerPath, attributes);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
