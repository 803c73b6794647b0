/*
 * Exposes values derived from a mail envelope (attachments, recipients, sender, headers, subject,
 * date) as named template fields and computes each value on demand from the assigned Envelope. A
 * caller passes a source/key pair to GetValue, which dispatches on the key string to one private
 * getter; the attributed auto-properties are never read on that path and are reached only as
 * metadata through GetPropertyInfo. Envelope must be set before lookups, and a missing envelope or
 * message makes every key return null. Multi-value text is joined with Environment.NewLine, and
 * most such fields carry a LineBreakReplacementDefault attribute (headers do not).
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Extensions;
using Melmeto.Data.Templates.Resources;
using Melmeto.Messaging;

namespace Melmeto.Data.Templates.Renderer
{
    /// <summary>
    /// The second argument of each UserPropertyName attribute below is the key that
    /// GetEnvelopeProperties switches on, so renaming a property does not change its key, but
    /// changing that argument requires a matching change in the switch.
    /// </summary>
    [PropertyStoreSource("Envelope")]
    internal class EnvelopePropertyStore: IPropertyStore
    {
        /// <summary>
        /// The value returned for this key is the number of attachment entries, and it is 0 when
        /// the message has no attachment collection.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentCount_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentCount_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentCount_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageAttachmentCount")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX)]
        public int MessageAttachmentCount { get; set; }

        /// <summary>
        /// The value is one file name per line with directory parts removed, and an attachment
        /// whose name cannot be processed is left out.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentNames_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentNames_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentNames_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [LineBreakReplacementDefault("; ")]
        [UserPropertyName("Envelope", "MessageAttachmentNames")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX | SupportedProductFlags.IntegrationForEX)]
        public string MessageAttachmentNames { get; set; }

        /// <summary>
        /// The value returned for this key is the string produced by FormatSize from the summed
        /// stream lengths, not an int, even though the property is declared as int.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentSize_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentSize_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentSize_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageAttachmentSize")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX)]
        public int MessageAttachmentSize { get; set; }

        /// <summary>
        /// True only when the summed attachment stream length is above zero; a message whose
        /// attachments all have empty or unreadable streams gives false here while
        /// MessageHasAttachment gives true.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentSizeGreaterThanZero_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentSizeGreaterThanZero_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageAttachmentSizeGreaterThanZero_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageAttachmentSizeGreaterThanZero")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX)]
        public bool MessageAttachmentSizeGreaterThanZero { get; set; }

        /// <summary>
        /// Built from Message.Cc joined by newlines, and empty when there is no Cc list.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageCCRecipients_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageCCRecipients_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageCCRecipients_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [LineBreakReplacementDefault(", ")]
        [UserPropertyName("Envelope", "MessageCCRecipients")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX | SupportedProductFlags.IntegrationForEX)]
        public string MessageCCRecipients { get; set; }

        /// <summary>
        /// Taken directly from Message.SentDate with no conversion.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageDate_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageDate_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageDate_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageDate")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX | SupportedProductFlags.IntegrationForEX)]
        public DateTime MessageDate { get; set; }

        /// <summary>
        /// True only when the attachment collection exists and holds at least one entry, whatever
        /// the entries' sizes.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageHasAttachment_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageHasAttachment_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageHasAttachment_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageHasAttachment")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX)]
        public bool MessageHasAttachment { get; set; }

        /// <summary>
        /// Every header becomes one "Key: value" line, for example "Subject: Hello", in the order
        /// the header collection enumerates its keys.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageHeaders_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageHeaders_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageHeaders_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageHeaders")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX)]
        public string MessageHeaders { get; set; }

        /// <summary>
        /// To recipients first, then Cc recipients, collected into a list created from the envelope
        /// and joined by newlines.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageRecipients_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageRecipients_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageRecipients_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [LineBreakReplacementDefault(", ")]
        [UserPropertyName("Envelope", "MessageRecipients")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX | SupportedProductFlags.IntegrationForEX)]
        public string MessageRecipients { get; set; }

        /// <summary>
        /// Read from Envelope.Sender, not from the message, and null when
        /// MailUser.NullIfBlankEmptyOrPostmaster rejects it.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageSender_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageSender_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageSender_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageSender")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX | SupportedProductFlags.IntegrationForEX)]
        public string MessageSender { get; set; }

        /// <summary>
        /// Non-null only when both From and Sender resolve to non-empty strings that differ, in
        /// which case the From value is returned.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageSentOnBehalfOf_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageSentOnBehalfOf_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageSentOnBehalfOf_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageSentOnBehalfOf")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX | SupportedProductFlags.IntegrationForEX)]
        public string MessageSentOnBehalfOf { get; set; }
        
        /// <summary>
        /// Read from Message.From and filtered through the same blank or postmaster check as the
        /// sender.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageFrom_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageFrom_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageFrom_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageFrom")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX | SupportedProductFlags.IntegrationForEX)]
        public string MessageFrom { get; set; }

        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageSubject_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageSubject_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageSubject_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageSubject")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX | SupportedProductFlags.IntegrationForEX)]
        public string MessageSubject { get; set; }

        /// <summary>
        /// Built from Message.To joined by newlines, and empty when there is no To list.
        /// </summary>
        [LocalizedCategory(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageToRecipients_Category")]
        [CategorySort("000")]
        [LocalizedDisplayName(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageToRecipients_DisplayName")]
        [LocalizedDescription(typeof(EnvelopePropertyStore), "MailRulesImprint_MessageToRecipients_Description")]
        [IconResource(typeof(Icons), "CurlyField")]
        [LineBreakReplacementDefault(", ")]
        [UserPropertyName("Envelope", "MessageToRecipients")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInNotES | SupportedProductFlags.MelmetoMFInEX | SupportedProductFlags.IntegrationForEX)]
        public string MessageToRecipients { get; set; }

        /// <summary>
        /// Uses literal, non-localized category and display text, and its key
        /// "MessageAllRecipients" differs from the property name; the value comes from
        /// Envelope.Recipients rather than the message headers.
        /// </summary>
        [Category("Message")]
        [CategorySort("000")]
        [DisplayName("Recipients Matching Condition")]
        [Description("All recipients of the original message (Including BCC) that matched the condition")]
        [IconResource(typeof(Icons), "CurlyField")]
        [LineBreakReplacementDefault(", ")]
        [UserPropertyName("Envelope", "MessageAllRecipients")]
        [SupportedProducts(SupportedProductFlags.IntegrationForEX | SupportedProductFlags.MelmetoMFInEX)]
        public string AllRecipients { get; set; }

        /// <summary>
        /// Although named after the sender, the value is Message.From formatted with the "D" format
        /// string, and empty when From is null.
        /// </summary>
        [Category("Message")]
        [CategorySort("000")]
        [DisplayName("Message Sender with Display Name")]
        [Description("Sender of the original message with display name")]
        [IconResource(typeof(Icons), "CurlyField")]
        [UserPropertyName("Envelope", "MessageSenderDisplayName")]
        [SupportedProducts(SupportedProductFlags.MelmetoMFInEX)]
        public string MessageSenderDisplayName { get; set; }

        /// <summary>
        /// Must be assigned before GetValue is called; a null Envelope, or one whose Message is
        /// null, yields null for every key.
        /// </summary>
        public IEnvelope Envelope { get; set; }

        /// <summary>
        /// Only the Key of the pair is used; the source part plays no role in choosing the value.
        /// </summary>
        public object GetValue(RenderProperties.RenderSourceKeyPair sourceKeyPair)
        {
            return GetEnvelopeProperties(sourceKeyPair.Key);
        }

        /// <summary>
        /// Returns public and non-public instance properties, so the Envelope property is included
        /// alongside the attributed field properties.
        /// </summary>
        public PropertyInfo[] GetPropertyInfo()
        {
            return GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        /// <summary>
        /// Results are boxed, so int, bool and DateTime values come back as objects, and any key
        /// not listed returns null.
        /// </summary>
        private object GetEnvelopeProperties(string propertyKey)
        {
            // These two guards let every getter below dereference Envelope.Message without
            // checking it again.
            if (Envelope == null) return null;
            if (Envelope.Message == null) return null;

            switch (propertyKey)
            {
                case "MessageAttachmentCount": return GetMessageAttachmentCount();
                case "MessageAttachmentNames": return GetMessageAttachementNames();
                case "MessageAttachmentSize": return GetMessageAttachmentSize();
                case "MessageAttachmentSizeGreaterThanZero": return GetMessageAttachmentSizeGreaterThanZero();
                case "MessageCCRecipients": return GetMessageCcRecipients();
                case "MessageDate": return GetMessageDate();
                case "MessageHasAttachment": return GetMessageHasAttachment();
                case "MessageHeaders": return GetMessageHeaders();
                case "MessageRecipients": return GetMessageRecipients();
                case "MessageSubject": return GetMessageSubject();
                case "MessageToRecipients": return GetMessageToRecipients();
                case "MessageAllRecipients": return GetAllRecipients();
                case "MessageSender": return GetMessageSender();
                case "MessageSenderDisplayName": return GetMessageSenderDisplayName();
                case "MessageSentOnBehalfOf": return GetMessageSentOnBehalfOf();
                case "MessageFrom": return GetMessageFrom();
            }

            return null;
        }

        private int GetMessageAttachmentCount()
        {
            return Envelope.Message.Attachments == null ? 0 : Envelope.Message.Attachments.Count;
        }

        private string GetMessageAttachementNames()
        {
            var sb = new StringBuilder();
            try
            {
                // A null Attachments collection makes this foreach throw; the outer catch turns
                // that into an empty string.
                foreach (var attachment in Envelope.Message.Attachments)
                {
                    // The inner catch drops only the attachment whose name fails (for example,
                    // Path.GetFileName rejecting the path), so the remaining names are still
                    // listed.
                    try
                    {
                        // Path.GetFileName keeps only the last path segment, so "C:\in\a.pdf"
                        // becomes "a.pdf".
                        var fileName = Path.GetFileName(attachment.Filename);
                        // A newline goes before every name except the first, giving "a.pdf" +
                        // newline + "b.doc" for two attachments.
                        if (sb.Length > 0) sb.Append(Environment.NewLine);
                        sb.Append(fileName);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            return sb.ToString();
        }

        private string GetMessageAttachmentSize()
        {
            return GetTotalAttachmentSize(Envelope).FormatSize();
        }

        private bool GetMessageAttachmentSizeGreaterThanZero()
        {
            return GetTotalAttachmentSize(Envelope) > 0;
        }

        private string GetMessageCcRecipients()
        {
            // The Cc list's ToString receives the separator, so each address lands on its own
            // line.
            return Envelope.Message.Cc == null ? string.Empty
                : Envelope.Message.Cc.ToString(Environment.NewLine);
        }

        private DateTime GetMessageDate()
        {
            return Envelope.Message.SentDate;
        }

        private bool GetMessageHasAttachment()
        {
            return Envelope.Message.Attachments != null &&
                   Envelope.Message.Attachments.Count > 0;
        }

        private string GetMessageHeaders()
        {
            var sb = new StringBuilder();
            foreach (string key in Envelope.Message.Headers.Keys)
            {
                if (sb.Length > 0) sb.Append(Environment.NewLine);
                sb.Append($"{key}: {Envelope.Message.Headers[key]}");
            }
            return sb.ToString();
        }

        private string GetMessageRecipients()
        {
            // The list is seeded from the envelope, then To and Cc entries are added in that
            // order; a null Cc is skipped by the null-conditional.
            var mailUsers = MailUserList.Create(Envelope);
            Envelope.Message.To.ForEach(mailUser => mailUsers.Add(mailUser));
            Envelope.Message.Cc?.ForEach(mailUser => mailUsers.Add(mailUser));
            return mailUsers.ToString(Environment.NewLine);
        }

        private string GetMessageSender()
        {
            var mailUser = MailUser.NullIfBlankEmptyOrPostmaster(Envelope.Sender);
            return mailUser == null ? null : mailUser.ToString();
        }

        private string GetMessageFrom()
        {
            var mailUser = MailUser.NullIfBlankEmptyOrPostmaster(Envelope.Message.From);
            return mailUser == null ? null : mailUser.ToString();
        }

        private string GetMessageSentOnBehalfOf()
        {
            // Example: From "a@x" and Sender "b@y" return "a@x"; when both format to the same
            // string, the result is null. The comparison is an exact, case-sensitive string match
            // on the formatted values.
            var from = GetMessageFrom();
            if(string.IsNullOrEmpty(from)) return null;
            var sender = GetMessageSender();
            if(string.IsNullOrEmpty(sender)) return null;
            if(sender.Equals(from)) return null;

            return from;
        }

        private string GetMessageSubject()
        {
            // A null subject is returned as an empty string, never as null.
            return Envelope.Message.Subject ?? string.Empty;
        }

        private string GetMessageToRecipients()
        {
            return Envelope.Message.To == null ? string.Empty
                : Envelope.Message.To.ToString(Environment.NewLine);
        }

        private string GetMessageSenderDisplayName()
        {
            return Envelope.Message.From == null ? string.Empty
                : Envelope.Message.From.ToString("D");
        }

        private string GetAllRecipients()
        {
            // A null recipient list gives an empty string before any list is created.
            if (Envelope.Recipients == null)
            {
                return string.Empty;
            }

            var mailUsers = MailUserList.Create(Envelope);
            Envelope.Recipients.ForEach(mailUser => mailUsers.Add(mailUser));
            return mailUsers.ToString(Environment.NewLine);
        }

        /// <summary>
        /// Sums the stream lengths of every attachment; a null attachment collection leaves the
        /// total at 0.
        /// </summary>
        private static long GetTotalAttachmentSize(IEnvelope envelope)
        {
            var totalSize = 0L;

            try
            {
                foreach (var attachment in envelope.Message.Attachments)
                {
                    // An attachment whose stream or length cannot be read adds nothing, so the
                    // total counts only the readable ones.
                    try
                    {
                        totalSize += attachment.ContentReadStream.GetReadOnly().Length;
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            return totalSize;
        }
    }
}
