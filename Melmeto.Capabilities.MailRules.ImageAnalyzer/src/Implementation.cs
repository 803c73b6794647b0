/*
 * Scans a submitted mail message for explicit images and acts on the outcome. ApplySubmittedPolicy
 * walks every attachment, nested message and body through the stream extractor and the illicit
 * filter. It collects the results per attachment in one dictionary, then counts the scanned and
 * suspect images. A suspect image leads to an evidence record, statistics, notifications and then
 * the monitor or quarantine action; a scan with only clean images leads to statistics alone. A
 * database context is put into the operand's property bag by PreProcessSubmittedObject, Record and
 * RecordMessageStatistics cache their output in that bag, and PostProcessSubmittedObject commits
 * and disposes the context afterwards.
 */
using Melmeto.Common.Imaging.Icons;
using Melmeto.Connectors.MailRules;
using Melmeto.Connectors.MailRules.Exchange;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration;
using Melmeto.PolicyProcessingEngine;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Melmeto.Common.Extensions;
using Melmeto.Common.Imaging;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Converters;
using Melmeto.Diagnostics;
using Microsoft.Exchange.Data.TextConverters;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Microsoft.Exchange.Data.Globalization;
using Charset = Microsoft.Exchange.Data.Globalization.Charset;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    /// <summary>
    /// Quarantine works by throwing QuarantineTerminationException out of ApplySubmittedPolicy;
    /// PostProcessSubmittedObject recognises it and prevents delivery after committing the
    /// evidence.
    /// </summary>
    internal class Implementation : MailRulesCapabilityImplementation
    {
        /// <summary>
        /// Upper bound in bytes, checked against both the whole attachment stream and each
        /// extracted stream. A whole attachment above it never reaches the extractor, but it still
        /// gets a too-big result so that it is logged rather than silently skipped.
        /// </summary>
        private const int MaximumScanLength = 16777216;
        public static Guid CapabilityId = new Guid("570C4AC1-37A1-429d-A0CB-81E95FC0E71E");
        /// <summary>
        /// Header name passed to MailHelper.ValidateMessageHashHeader at the start of
        /// ApplySubmittedPolicy; when that check succeeds the message is logged as already examined
        /// and nothing else happens.
        /// </summary>
        public const string headerImageAnalyzerProcessed = "X-MELMETO-IA-SEEN";

        /// <summary>
        /// Classifies why an extracted stream came back without content: only a
        /// NotImplementedException on the descriptor maps to NotImplemented, and anything else,
        /// including no exception at all, is Unknown.
        /// </summary>
        private enum MeasureFailureType
        {
            Unknown,
            NotImplemented
        }

        /// <summary>
        /// One filter verdict for one extracted stream, or for one whole attachment that was too
        /// big to open. The location constructor requires a non-empty name and leaves Descriptor
        /// null; the descriptor constructor leaves the explicit location null, so Location falls
        /// back to the descriptor's location.
        /// </summary>
        private class ImageMeasureResult
        {
            private string m_Location;

            public ImageMeasureResult(Illicitness illicitness, IllicitFilter.MeasureResult result, string location)
            {
                if (illicitness == null) throw new ArgumentNullException("illicitness");
                if (String.IsNullOrEmpty(location)) throw new ArgumentNullException("location");

                Illicitness = illicitness;
                Location = location;
                Result = result;
            }

            public ImageMeasureResult(Illicitness illicitness, IllicitFilter.MeasureResult result, Melmeto.Data.Converters.StreamDescriptor descriptor)
            {
                if (illicitness == null) throw new ArgumentNullException("illicitness");
                if (descriptor == null) throw new ArgumentNullException("descriptor");

                Illicitness = illicitness;
                Descriptor = descriptor;
                Result = result;
            }

            public Illicitness Illicitness { get; private set; }
            public Melmeto.Data.Converters.StreamDescriptor Descriptor { get; private set; }

            public IllicitFilter.MeasureResult Result { get; private set; }

            public string Location
            {
                get { return m_Location ?? Descriptor.Location; }
                private set { m_Location = value; }
            }
        }

        /// <summary>
        /// Created once in Initialize from the configured sensitivity and reused for every stream
        /// this instance measures.
        /// </summary>
        private IllicitFilter Filter { get; set; }

        protected override void DefineProperties()
        {
        }

        /// <summary>
        /// The `as` cast yields null when the policy holds another configuration type, and every
        /// option read below would then fail on that null.
        /// </summary>
        private Configuration Configuration
        {
            get { return Policy.Configuration as Configuration; }
        }

        /// <summary>
        /// Must run before any message is measured, because MeasureAttachmentContents calls Filter
        /// without checking it.
        /// </summary>
        public override void Initialize()
        {
            Filter = new IllicitFilter(Configuration.Options.Sensitivity);
        }

        /// <summary>
        /// Routed messages get no processing from this capability; all scanning happens at
        /// submission time in ApplySubmittedPolicy.
        /// </summary>
        public override void ApplyRoutedPolicy(PipelineRoutedMessage message, RoutedMessageEventArgs args)
        {
        }

        /// <summary>
        /// Creates the result dictionary and starts the recursive walk with an empty location
        /// prefix. Every leaf attachment and every message body reached gets its own key; embedded
        /// messages themselves never become keys.
        /// </summary>
        private Dictionary<IAttachment, IList<ImageMeasureResult>> Measure
            (IMessage message, Melmeto.Diagnostics.Operation operation)
        {
            Dictionary<IAttachment, IList<ImageMeasureResult>> attachments
                    = new Dictionary<IAttachment, IList<ImageMeasureResult>>();
            Measure(message, operation, attachments);

            return attachments;
        }

        private void Measure
            (IMessage message, Melmeto.Diagnostics.Operation operation, Dictionary<IAttachment, IList<ImageMeasureResult>> Attachments)
        {
            Measure(message, operation, Attachments, String.Empty);
        }

        /// <summary>
        /// Depth-first walk. An attachment carrying an embedded message is recursed into with its
        /// filename plus an underscore added to the prefix. An image a.jpg inside an attached
        /// fwd.eml is therefore located as fwd.eml_a.jpg, and the prefixes chain one level deeper,
        /// as in outer.eml_inner.eml_a.jpg. Attachments are measured before the body of the same
        /// message.
        /// </summary>
        private void Measure
            (IMessage message, Melmeto.Diagnostics.Operation operation, Dictionary<IAttachment, IList<ImageMeasureResult>> Attachments, string prefix)
        {
            foreach (IAttachment attachment in message.Attachments)
            {
                if (attachment.EmbeddedMessage != null)
                {
                    Measure(attachment.EmbeddedMessage, operation, Attachments, prefix + attachment.Filename + "_");
                }
                else
                {
                    MeasureAttachmentContents(attachment,  operation, Attachments, prefix);
                }
            }

            // The body is measured at every nesting level, so even a message without attachments
            // produces one dictionary entry, the one for its body.
            MeasureBody(message, operation, Attachments, prefix);
        }

        /// <summary>
        /// Gives the synthetic body attachment a content type the extractor can dispatch on; any
        /// format other than HTML or RTF, including an unrecognised one, is treated as plain text.
        /// </summary>
        private string MimeTypeFromBodyFormat(BodyFormat bodyFormat)
        {
            switch (bodyFormat)
            {
                case BodyFormat.TextHtml:
                    return "text/html";
                case BodyFormat.TextRichText:
                    return "text/rtf";
                default:
                    return "text/plain";
            }
        }

        /// <summary>
        /// Wraps the body stream in a SyntheticAttachment so that it goes through exactly the same
        /// extraction and filtering as a real file. A new instance per call keeps each body a
        /// distinct dictionary key. The location ends in the synthetic filename, which begins with
        /// a space: " message body" at top level and "fwd.eml_ message body" inside fwd.eml.
        /// </summary>
        private void MeasureBody
            (IMessage message, Melmeto.Diagnostics.Operation operation, Dictionary<IAttachment, IList<ImageMeasureResult>> Attachments, string prefix)
        {
            using (Stream body = message.Body.ContentReadStream.GetReadOnly())
            {
                SyntheticAttachment attachment = new SyntheticAttachment(body, MimeTypeFromBodyFormat(message.Body.BodyFormat));
                MeasureAttachmentContents(attachment, operation, Attachments, prefix);
            }            
        }

        /// <summary>
        /// Extracts the files contained in one attachment and measures each of them. The resulting
        /// list is stored under the attachment as key, replacing any earlier list for that key.
        /// </summary>
        private void MeasureAttachmentContents
            (IAttachment attachment,  Melmeto.Diagnostics.Operation operation, Dictionary<IAttachment, IList<ImageMeasureResult>> Attachments, string prefix)
        {
            using (Stream content = attachment.ContentReadStream.GetReadOnly())
            {
                // An oversized attachment gets a single StreamTooBig result carrying the default
                // illicit level and the prefixed filename as location. It has no descriptor, so
                // the cleanup in ApplySubmittedPolicy has no stream to dispose for it.
                if (content.Length > MaximumScanLength)
                {
                    // Don't even scan the attachment, too long
                    ImageMeasureResult[] tooBigResults = new ImageMeasureResult[] {
                        new ImageMeasureResult(new Melmeto.Common.Imaging.Illicitness (default(IllicitLevel)), new IllicitFilter.MeasureResult(IllicitFilter.MeasureError.StreamTooBig), prefix + attachment.Filename)
                    };
                    Attachments[attachment] = tooBigResults;

                    // But we need to ensure that it is delivered to the receiving server
                    return;
                }

                List<StreamDescriptor> fileStreams;
                // An extraction failure other than the fatal runtime kinds is logged as a warning
                // with the full exception text. The attachment then keeps an empty result list, so
                // it counts as no images and the rest of the message is still scanned.
                try
                {
                    fileStreams = StreamExtractor.ExtractFrom(content, prefix + attachment.Filename);
                }
                catch (Exception e)
                {
                    if(IsFatalException(e)) throw;

                    OperationDetail detail = operation.Warning(
                        String.Format("A problem was encountered whilst attempting to examine attachment {0}", attachment.Filename));
                    detail.Info(e.ToString());

                    fileStreams = new List<StreamDescriptor>();
                }

                List<ImageMeasureResult> results = new List<ImageMeasureResult>(fileStreams.Count);

                foreach (StreamDescriptor fileStream in fileStreams)
                {
                    // A descriptor without a stream could not be opened. It only produces a
                    // warning and adds nothing to the results, so it never affects the image
                    // counts or the chosen action.
                    if (fileStream.Stream == null)
                    {
                        // If the file is not examinable, possibility is that the content descriptor is
                        // not implemented (or worse)
                        MeasureFailureType type = GetMeasurementFailureType(fileStream);

                        switch (type)
                        {
                            case MeasureFailureType.NotImplemented:
                                operation.Warning(
                                    String.Format("The attachment {0} uses features that are currently not supported",
                                                   fileStream.Location));
                                break;
                            default:
                                OperationDetail detail = operation.Warning(
                                    String.Format("An unexpected error occurred whilst processing attachment {0}", fileStream.Location));
                                if (fileStream.Exception != null)
                                    detail.Info((fileStream.Exception.InnerException ?? fileStream.Exception).ToString());
                                break;
                        }
                    }
                    else
                    {
                        Stream extractedAttachment = fileStream.Stream;
                                
                        // Ensure that the stream is seeked to the Begining.
                        if (extractedAttachment.CanSeek) extractedAttachment.Position = 0;
                        // Each extracted stream is checked against the same limit. Within it, the
                        // whole content is copied into a byte array and measured against the
                        // minimum width and height from the capability settings.
                        if (extractedAttachment.Length < MaximumScanLength)
                        {
                            byte[] extractedContent = new byte[extractedAttachment.Length];
                            extractedAttachment.Read(extractedContent, 0, (int)extractedAttachment.Length);

                            Illicitness illicitness;
                            IllicitFilter.MeasureResult measureResult = Filter.TryMeasure(extractedContent,
                                                                                          (Policy.Capability.Settings as Settings).MinimumWidth,
                                                                                          (Policy.Capability.Settings as Settings).MinimumHeight,
                                                                                          out illicitness);

                            // The illicitness is stored even when TryMeasure reports an error;
                            // ApplySubmittedPolicy reads Result.Error first and consults the band
                            // only when none of the listed errors applies.
                            results.Add(new ImageMeasureResult(illicitness, measureResult, fileStream));
                        }
                        else
                        {
                            // An oversized extracted stream keeps its descriptor, unlike the
                            // whole-attachment case, so its stream is still disposed by the
                            // cleanup in ApplySubmittedPolicy.
                            results.Add(new ImageMeasureResult(new Melmeto.Common.Imaging.Illicitness (0f), new IllicitFilter.MeasureResult(IllicitFilter.MeasureError.StreamTooBig), fileStream));
                        }
                    }
                }

                Attachments[attachment] = results;
            }
        }

        /// <summary>
        /// Runtime failures that processing should not continue past; extraction rethrows these
        /// instead of turning them into a warning.
        /// </summary>
        private bool IsFatalException(Exception ex)
        {
            return ex is OutOfMemoryException || ex is ExecutionEngineException || ex is StackOverflowException || ex is AccessViolationException;
        }

        private MeasureFailureType GetMeasurementFailureType(StreamDescriptor contentDescriptor)
        {
            MeasureFailureType type = MeasureFailureType.Unknown;

            Exception descriptorException = contentDescriptor.Exception;

            if (descriptorException is NotImplementedException)
                type = MeasureFailureType.NotImplemented;

            return type;
        }

        #region Notifications

        /// <summary>
        /// Takes the first value of the entry's Mail attribute list as the address and the
        /// presentation name as the display name.
        /// </summary>
        private MailUser MailUserFromLDE(LocalDirectoryEntry lde)
        {
            LocalDirectoryEntryPresentation presentation = new LocalDirectoryEntryPresentation(lde);
            return MailUser.Create(SmtpMailAddress.Create(((List<object>)lde.PropertyValues[DirectoryAttributes.Mail])[0].ToString(), presentation.Name));
        }

        private IEnumerable<MailUser> MailUsersFromLDESet(LocalDirectoryEntrySet ldeSet)
        {
            List<MailUser> users = new List<MailUser>();

            foreach(LocalDirectoryEntry lde in ldeSet)
                users.Add(MailUserFromLDE(lde));

            return users;
        }

        /// <summary>
        /// Turns the configured text into a template and applies it to the notification. The
        /// imprint callback initialises every imprint with the categorizer and the original
        /// submitted message, so placeholders resolve against the message that triggered the rule
        /// rather than against the notification.
        /// </summary>
        private void SetNotificationBody(PipelineSubmittedMessage message, IMessage notification, string notificationText)
        {
            Templates.IATemplate template = TemplateHelper<Templates.IATemplate>.ConstructTemplateFromTextString(notificationText);
            Templates.IADisclaimer disclaimer = new Templates.IADisclaimer(message, template);
            disclaimer.ApplyDisclaimer(message.Envelope, notification, delegate(Templates.IAImprint imprint) {imprint.Init(Categorizer, message);}, false);

        }

        /// <summary>
        /// Inline disclaimer: the configured text sits on the line above a {Original Message}
        /// placeholder, so the original content follows it. The doubled braces in the format string
        /// emit literal braces; "Warning" becomes "Warning\r\n{Original Message}".
        /// </summary>
        private void AddDisclaimer(PipelineSubmittedMessage message)
        {
            Templates.IATemplate template = TemplateHelper<Templates.IATemplate>.ConstructTemplateFromTextString(
                String.Format("{0}\r\n{{Original Message}}", Configuration.Options.DisclaimerText));
            Templates.IADisclaimer disclaimer = new Templates.IADisclaimer(message, template);

            disclaimer.ApplyDisclaimer(message.Envelope, delegate(Templates.IAImprint imprint) {imprint.Init(Categorizer, message);});
        }

        /// <summary>
        /// For the wrap action only the placeholders in the disclaimer text are resolved, as a body
        /// part; the wrapping itself is done by the transport in MonitorMessage.
        /// </summary>
        private string GetWrappedDisclaimerBody(PipelineSubmittedMessage message)
        {
            return TemplateHelper<Templates.IATemplate>.ReplaceCurlies(
                Configuration.Options.DisclaimerText,
                PartType.PlainText,
                delegate(Imprint imprint) {((Templates.IAImprint)imprint).Init(Categorizer, message);});
        }

        /// <summary>
        /// Composes and sends one plain-text system-generated notification. The subject and body
        /// placeholders are resolved against the original submitted message. When originalMessage
        /// is given, it is attached as a message/rfc822 attachment named after its subject.
        /// </summary>
        private void SendNotification(PipelineSubmittedMessage message, Melmeto.Messaging.IMailServer server, MailUser sender, IEnumerable<MailUser> To, IEnumerable<MailUser> Cc, string subject, string templateText, IMessage originalMessage)
        {
            Melmeto.Messaging.IMessage notification = Melmeto.Connectors.MailRules.Exchange.MailHelper.CreateSystemGeneratedMessage(BodyFormat.TextPlain, sender);
            notification.To.AddRange(To);
            notification.Cc.AddRange(Cc);
            notification.Subject = TemplateHelper<Templates.IATemplate>.ReplaceCurlies(subject, delegate(Imprint imprint) {((Templates.IAImprint)imprint).Init(Categorizer, message);});

            SetNotificationBody(message, notification, templateText);

            if(originalMessage != null)
            {
                Melmeto.Messaging.IAttachment attachment =
                    notification.CreateAttachment(String.Format("{0}", originalMessage.Subject), "message/rfc822");
                attachment.EmbeddedMessage = originalMessage;
                notification.Attachments.Add(attachment);
            }

            server.Send(notification);
        }

        /// <summary>
        /// The sender notice and the recipient notice are independent; either, both or neither may
        /// go out. Each resolves its own From template into a single SMTP address.
        /// </summary>
        private void Notify(PipelineSubmittedMessage message, SubmittedMessageEventArgs args)
        {
            if(Configuration.Notifications.MailSender)
            {   
                message.Operation.Info("Sending notification message to original sender");

                string from = TemplateHelper<Templates.IATemplate>.ReplaceCurlies(
                        Configuration.Notifications.MailSenderFrom,
                        delegate(Imprint imprint) {((Templates.IAImprint)imprint).Init(Categorizer, message);});
                MailUser fromUser =
                    MailUser.Create(new SmtpMailAddress(from));

                // The sender notice goes only to the envelope sender, with the configured Cc list.
                // The original message is attached only when MailSenderAttach is set.
                SendNotification(message,
                                 args.Server,
                                 fromUser,
                                 Enumerable.Repeat(message.Envelope.Sender, 1),
                                 CurlyToMailUserList(Configuration.Notifications.MailSenderCc, message),
                                 Configuration.Notifications.MailSenderSubject,
                                 Configuration.Notifications.MailSenderText,
                                 Configuration.Notifications.MailSenderAttach ? message.Envelope.Message : null);
            }
            if(Configuration.Notifications.MailRecipient)
            {
                message.Operation.Info("Sending notification message to original recipients");
                // Slightly more involved as we need to check if each recipient is on the list of those
                // to whom we should send the notification message
                string from = TemplateHelper<Templates.IATemplate>.ReplaceCurlies(
                        Configuration.Notifications.MailRecipientFrom, delegate(Imprint imprint) {((Templates.IAImprint)imprint).Init(Categorizer, message);});
                MailUser fromUser =
                    MailUser.Create(new SmtpMailAddress(from));

                List<MailUser> notifyUsers = new List<MailUser>();
                // Only envelope recipients whose address appears in the To or Cc header are
                // notified, so recipients listed in neither header get nothing. If none qualify,
                // no recipient notice is sent at all, and that notice never carries the original
                // message.
                foreach (MailUser recipient in message.Envelope.Recipients)
                    if(message.Envelope.Message.To.Find(recipient.MailAddress) != null)
                        notifyUsers.Add(recipient);
                    else if(message.Envelope.Message.Cc.Find(recipient.MailAddress) != null)
                        notifyUsers.Add(recipient);

                if (notifyUsers.Count > 0)
                {
                    SendNotification(message, args.Server, fromUser,
                        notifyUsers,
                        CurlyToMailUserList(Configuration.Notifications.MailRecipientCc, message),
                        Configuration.Notifications.MailRecipientSubject,
                        Configuration.Notifications.MailRecipientText, null);
                }
            }
        }
        #endregion

        #region Messaging

        /// <summary>
        /// Returns null for a null entry instead of throwing, and uses the entry's Mail and
        /// UserName directly.
        /// </summary>
        private static MailUser FromLocalDirectoryEntry(LocalDirectoryEntry lde)
        {
            if (lde == null) return null;

            return MailUser.Create(SmtpMailAddress.Create(lde.Mail, lde.CN));
        }

        /// <summary>
        /// Resolves placeholders, then splits on semicolons and commas and drops empty pieces, so
        /// "a@x;b@y,," yields two users. Null or empty input, or text that resolves to empty,
        /// returns an empty list rather than null.
        /// </summary>
        private List<MailUser> CurlyToMailUserList(string curlyString, PipelineSubmittedMessage message)
        {
            List<MailUser> mailUserList = new List<MailUser>();
            if (!String.IsNullOrEmpty(curlyString))
            {
                string cc = TemplateHelper<Templates.IATemplate>.ReplaceCurlies(
                    curlyString,
                    delegate(Imprint imprint) {((Templates.IAImprint)imprint).Init(Categorizer, message);});
                if (!String.IsNullOrEmpty(cc))
                {
                    string[] addresses = cc.Split(';', ',');
                    foreach (string address in addresses)
                    {
                        if(!String.IsNullOrEmpty(address))
                            mailUserList.Add(MailUser.Create(new SmtpMailAddress(address)));
                    }
                }
            }
            return mailUserList;
        }

        /// <summary>
        /// Both the header name and the value may contain placeholders, which are resolved against
        /// the submitted message; the resulting pair is logged and then appended to the message
        /// headers.
        /// </summary>
        private void AddHeader(PipelineSubmittedMessage message)
        {
            string key = TemplateHelper<Templates.IATemplate>.ReplaceCurlies(
                Configuration.Options.HeaderKey,
                delegate(Imprint imprint) {((Templates.IAImprint)imprint).Init(Categorizer, message);});
            
            string value = TemplateHelper<Templates.IATemplate>.ReplaceCurlies(
                Configuration.Options.HeaderValue,
                delegate(Imprint imprint) {((Templates.IAImprint)imprint).Init(Categorizer, message);});

            message.Operation.Info(String.Format("Adding the header {0}: {1} to the message", key, value));

            message.Envelope.Message.Headers.Add(key, value);
        }

        /// <summary>
        /// Monitor action: delivery goes ahead. The disclaimer, either wrapped or inline, and the
        /// extra header are configured independently, so both, either or neither may be applied.
        /// </summary>
        private void MonitorMessage(PipelineSubmittedMessage message, SubmittedMessageEventArgs args)
        {
            if (Configuration.Options.AddDisclaimer)
            {
                if (Configuration.Options.Wrap)
                {
                    // The transport wraps the envelope, using the resolved disclaimer as the new
                    // body and tagging the wrap with this policy's id.
                    args.ManageTransport.Wrap(message.Envelope, GetWrappedDisclaimerBody(message), Policy.Id);
                }
                else
                {
                    AddDisclaimer(message);
                }
            }
            if (Configuration.Options.AddHeader)
            {
                AddHeader(message);
            }
        }

        #endregion

        #region Quarantine

        /// <summary>
        /// Stores the envelope on the evidence record so that the sender and recipients are kept,
        /// then throws. The exception leaves ApplySubmittedPolicy after the extracted streams are
        /// disposed, and PostProcessSubmittedObject then commits the evidence and prevents
        /// delivery. recordedMessage is non-null here because the Quarantine action is not
        /// AllowOnly, so TakeIllicitAction has already called Record.
        /// </summary>
        private void QuarantineMessage
            (Melmeto.Capabilities.MailRules.ImageAnalyzer.Data.ISuspiciousMessage recordedMessage, PipelineSubmittedMessage message, Dictionary<IAttachment, IList<ImageMeasureResult>> attachments, SubmittedMessageEventArgs args)
        {
            message.Operation.Info("Quarantining message. Delivery has been prevented");

            // Save the envelope to the Suspicious Message so that we know about the sender and recipients
            recordedMessage.Envelope = message.Envelope;

            throw new QuarantineTerminationException(
                string.Format("This message has been quarantined by the policy '{0}'. No further policies will be applied", Policy.GeneralInfo.Name),
                Policy);
        }

        #endregion

        #region Record

        /// <summary>
        /// Creates the evidence record for the message and one attachment record per suspect image,
        /// then caches the record in the message properties.
        /// </summary>
        private ISuspiciousMessage Record(PipelineSubmittedMessage message, Dictionary<IAttachment, IList<ImageMeasureResult>> attachments)
        {
            // When an earlier policy already recorded this message, that record is reused, so one
            // message never gets two evidence records.
            if (message.Properties.ContainsKey(_suspiciousMessage))
            {
                return message.Properties[_suspiciousMessage] as ISuspiciousMessage;
            }

            // Relies on PreProcessSubmittedObject having placed the data context in the properties
            // beforehand.
            ISuspiciousMessageDataContext settings = message.Properties[_suspiciousMessageContext] as ISuspiciousMessageDataContext;

            message.Operation.Info("Recording message in evidence database");

            ISuspiciousMessage recordedMessage = settings.CreateMessage(message.Envelope.Message.SentDate, message.Envelope.Message.Subject);
            // BeginInit and EndInit bracket the header fields, and EndInit runs even if filling
            // one of them throws.
            recordedMessage.BeginInit();
            try
            {
                
                recordedMessage.Sender = message.Envelope.Sender.MailAddress.Address;
                recordedMessage.Recipients =
                    message.Envelope.Recipients.Convert(recipient => recipient.MailAddress.Address).Join(";");
                recordedMessage.BodyText = GetMessageBodyText(message.Envelope.Message);
                recordedMessage.Direction = CalculateDirection(message.Envelope);
                recordedMessage.Size = message.Envelope.MimeStreamLength;
            }
            finally
            {
                recordedMessage.EndInit();
            }
            
            int cleanImageCount = 0;
            foreach(IAttachment attachment in attachments.Keys)
            {
                IList<ImageMeasureResult> fileMeasures = attachments[attachment];
                foreach (ImageMeasureResult measure in fileMeasures)
                {
                    Illicitness score = measure.Illicitness;
                    // Only images judged suspect by IsSuspect are recorded. Each record holds a
                    // 256x256 thumbnail of the extracted stream, the band, the location and the
                    // score rounded away from zero into a short, so 72.5 becomes 73.
                    if (IsSuspect(score))
                    {
                        // The whole containing attachment is opened only for its Length, so the
                        // recorded size is that of the attachment rather than of the extracted
                        // file.
                        using (Stream attachmentStream = attachment.ContentReadStream.GetReadOnly())
                        {
                            if (measure.Descriptor.Stream.CanSeek) measure.Descriptor.Stream.Position = 0;
                            using (
                                Image thumbnail = GetFileContentThumbnail(measure.Descriptor.Stream))
                            {
                                ISuspiciousMessageAttachment recordedAttachment = settings.CreateAttachment(
                                    attachment.ContentType, score.Band, measure.Location,
                                    recordedMessage, thumbnail,
                                    (short) Math.Round(score.Result, MidpointRounding.AwayFromZero));
                                recordedAttachment.Size = attachmentStream.Length;

                                recordedMessage.Attachments.Add(recordedAttachment);
                            }
                        }
                    }
                    else if (score.Band == IllicitLevel.Clean)
                        cleanImageCount++;
                }
            }

            // Cached so that Record and QuarantineMessage of later policies on the same message
            // find it, and so that PostProcessSubmittedObject knows there is something to commit.
            message.Properties[_suspiciousMessage] = recordedMessage;

            return recordedMessage;
        }

        /// <summary>
        /// An external sender always gives ExternalInternal, whatever the recipients are. For an
        /// internal sender, recipients to@in and x@out give InternalBoth, and the loop stops as
        /// soon as both kinds have been seen. An internal sender with no recipients falls through
        /// to InternalExternal.
        /// </summary>
        private static MailDirection CalculateDirection(IEnvelope envelope)
        {
            MailDirection direction = MailDirection.Unknown;
            if (IsInternal(envelope.Sender))
            {
                // Check the recipients
                bool internalRecipients = false, externalRecipients = false;
                foreach (MailUser user in envelope.Recipients)
                {
                    if (IsInternal(user))
                        internalRecipients = true;
                    else
                        externalRecipients = true;
                    
                    if(externalRecipients && internalRecipients)
                        break;
                }

                if (internalRecipients && externalRecipients)
                    direction = MailDirection.InternalBoth;
                else if (internalRecipients)
                    direction = MailDirection.InternalInternal;
                else
                    direction = MailDirection.InternalExternal;
            }
            else
            {
                direction = MailDirection.ExternalInternal;
            }

            return direction;
        }

        /// <summary>
        /// A user counts as internal when the categorizer has assigned a positive serial; zero or a
        /// negative value counts as external.
        /// </summary>
        private static bool IsInternal(MailUser user)
        {
            return user.CategorizerSerial > 0;
        }


        /// <summary>
        /// Extracts the body's plain text for the evidence record. If the charset name does not
        /// resolve, the body is not read and an empty string is returned. HTML and plain text are
        /// decoded with the resolved encoding, while the RTF converter is not given one. Any other
        /// body format throws InvalidOperationException.
        /// </summary>
        private static string GetMessageBodyText(IMessage message)
        {
            string messageText = string.Empty;

            IBody body = message.Body;

            System.Text.Encoding encoding;
            if (Charset.TryGetEncoding(body.CharsetName, out encoding))
            {
                using (StringWriter textWriter = new StringWriter())
                {
                    TextConverter converter = null;
                    switch (body.BodyFormat)
                    {
                        case BodyFormat.TextHtml:
                             converter = 
                                 new HtmlToText(TextExtractionMode.ExtractText) {InputEncoding = encoding};
                             break;
                        case BodyFormat.TextPlain:
                             converter =
                                 new TextToText(TextToTextConversionMode.ConvertCodePageOnly) {InputEncoding = encoding};
                             break;
                        case BodyFormat.TextRichText:
                            converter = new RtfToText(TextExtractionMode.ExtractText);
                            break;
                        default:
                            throw new InvalidOperationException("Bad body format");
                    }

                    using(Stream contentStream = body.ContentReadStream.GetReadOnly())
                    {
                        converter.Convert(contentStream, textWriter);
                        textWriter.Flush();

                        messageText = textWriter.ToString();
                    }
                }
            }

            return messageText;
        }

        /// <summary>
        /// Decodes the stream as an image and thumbnails it to 256x256. If Image.FromStream rejects
        /// the data with ArgumentException, the error icon rendered as a bitmap is returned
        /// instead, so the caller always gets an image, which it owns and disposes.
        /// </summary>
        private static Image GetFileContentThumbnail(Stream attachmentStream)
        {
            Image thumbnail = null;
            try
            {
                using (Image full = Image.FromStream(attachmentStream))
                {
                    thumbnail = CreateThumbnailImage(full, 256, 256);
                }
            }
            catch (ArgumentException)
            {
                using (Icon errorIcon = Resources.Icons.Error)
                {
                    VistaIcon error = new VistaIcon(errorIcon);
                    thumbnail = error.ToBitmap();
                }
            }

            return thumbnail;
        }
        
        ///<summary>
        /// Creates a scaled, blank padded thumbnail
        ///</summary>
        private static Image CreateThumbnailImage(Image originalImage,  int thumbnailWidth, int thumbnailHeight)
        {
            // Returning false means thumbnail generation is never aborted.
            Image thumbnail = null;
            Image.GetThumbnailImageAbort callback = () => false;

            // Try and make it fit if the original image has different aspect ratio
            double requestedAspectRatio = (double) thumbnailWidth/(double) thumbnailHeight;
            double originalAspectRatio = (double) originalImage.Width/(double) originalImage.Height;

            // Comparing against Double.Epsilon means that any difference in aspect ratio takes the
            // padded path; only an exact match is scaled directly.
            if (Math.Abs(requestedAspectRatio - originalAspectRatio) > Double.Epsilon)
            {
                // Make an initial thumbnail fit in our image dimensions
                int thumbnailNativeWidth, thumbnailNativeHeight;
                Point thumbnailTopLeft;
                // Landscape 800x400 has aspect 2.0, giving 256 by round(256/2)=128, placed at
                // y=round((256-128)*0.5)=64. Portrait 300x600 has aspect 0.5, giving width 128
                // placed at x=64. A square original never gets here for a square target.
                if (originalImage.Width > originalImage.Height)
                {
                    thumbnailNativeWidth = thumbnailWidth;
                    thumbnailNativeHeight = (int) Math.Round((thumbnailWidth/originalAspectRatio), MidpointRounding.AwayFromZero);
                    thumbnailTopLeft = new Point(0, (int)Math.Round(((double)(thumbnailHeight - thumbnailNativeHeight) * 0.5), MidpointRounding.AwayFromZero));
                }
                else
                {
                    thumbnailNativeHeight = thumbnailHeight;
                    thumbnailNativeWidth = (int) Math.Round((thumbnailHeight*originalAspectRatio), MidpointRounding.AwayFromZero);
                    thumbnailTopLeft = new Point((int)Math.Round((double)(thumbnailWidth - thumbnailNativeWidth) * 0.5, MidpointRounding.AwayFromZero), 0);
                }

                using (Image thumbnailInner = originalImage.GetThumbnailImage(thumbnailNativeWidth,
                                                                              thumbnailNativeHeight, callback,
                                                                              new IntPtr()))
                {

                    // The full-size canvas is cleared to transparent, so the bands left around the
                    // scaled image stay transparent; the scaled image is drawn at the computed
                    // offset with its own size.
                    Bitmap destinationThumbnail = new Bitmap(thumbnailWidth, thumbnailHeight, PixelFormat.Format32bppArgb);
                    using (Graphics g = Graphics.FromImage(destinationThumbnail))
                    {
                        g.Clear(Color.Transparent);

                        Rectangle destThumbnailRegion = new Rectangle(thumbnailTopLeft, thumbnailInner.Size);

                        g.DrawImage(thumbnailInner, destThumbnailRegion);
                    }

                    thumbnail = destinationThumbnail; // Ownership is transferring to the return parameter
                }
            }
            else
            {
                // Fitting well as it is
                thumbnail = originalImage.GetThumbnailImage(thumbnailWidth, thumbnailHeight, callback, new IntPtr());
            }

            return thumbnail;
        }

        #endregion

        

        /// <summary>
        /// Order matters. Record runs first, except under AllowOnly, so that quarantine has a
        /// record to attach the envelope to. Notifications go out under every action, including
        /// AllowOnly. The action comes last because quarantine throws; AllowOnly records nothing
        /// and applies no action.
        /// </summary>
        private void TakeIllicitAction(PipelineSubmittedMessage message, Dictionary<IAttachment, IList<ImageMeasureResult>> attachments, SubmittedMessageEventArgs args, ImageCounter counter)
        {
            ISuspiciousMessage recordedMessage = null;
            if (Configuration.Options.Action != Action.AllowOnly)
            {
                recordedMessage = Record(message, attachments);
                RecordMessageStatistics(message, attachments, counter);
            }

            Notify(message, args);
            
            switch (Configuration.Options.Action)
            {
                case Action.Monitor:
                    MonitorMessage(message, args);
                    break;
                case Action.Quarantine:
                    QuarantineMessage(recordedMessage, message, attachments, args);
                    break;
            }
        }

        /// <summary>
        /// Builds a template from the text and asks the categorizer to cache every directory field
        /// its imprint uses, so that later placeholder resolution finds the values. Null or empty
        /// text is skipped.
        /// </summary>
        private void RequestTemplateProperties(string templateText)
        {
            if (String.IsNullOrEmpty(templateText))
                return;

            Templates.IATemplate template = TemplateHelper<Templates.IATemplate>.ConstructTemplateFromTextString(templateText);
            Templates.IAImprint imprint = template.CreateImprint() as Templates.IAImprint;

            foreach (System.Reflection.PropertyInfo p in imprint.UsedProperties)
            {
                Categorizer.RequestCachedProperty(imprint.GetADFieldFrom(p));
            }
        }

        /// <summary>
        /// Each configured template text that is resolved during processing is pre-registered here,
        /// after the base class has requested its own properties.
        /// </summary>
        protected override void RequestCachedProperties()
        {
            base.RequestCachedProperties();

            RequestTemplateProperties(Configuration.Options.HeaderValue);
            RequestTemplateProperties(Configuration.Options.DisclaimerText);
            RequestTemplateProperties(Configuration.Notifications.MailSenderFrom);
            RequestTemplateProperties(Configuration.Notifications.MailSenderCc);
            RequestTemplateProperties(Configuration.Notifications.MailSenderSubject);
            RequestTemplateProperties(Configuration.Notifications.MailSenderText);
            RequestTemplateProperties(Configuration.Notifications.MailRecipientFrom);
            RequestTemplateProperties(Configuration.Notifications.MailRecipientCc);
            RequestTemplateProperties(Configuration.Notifications.MailRecipientSubject);
            RequestTemplateProperties(Configuration.Notifications.MailRecipientText);
        }

        /// <summary>
        /// Main entry point for a submitted message: skip when already examined, measure every
        /// part, log each result, count the images, then take the illicit or the clean action.
        /// </summary>
        public override void ApplySubmittedPolicy(PipelineSubmittedMessage message, SubmittedMessageEventArgs args)
        {
            if(MailHelper.ValidateMessageHashHeader(message.Envelope.Message, headerImageAnalyzerProcessed))
            {
                message.Operation.Info(
                    String.Format("{0}: The message has already been examined by Image Analyzer.", Policy.GeneralInfo.Name));
                return;
            }

            message.Operation.Info(
                    String.Format("{0}: The message is being analysed for suspicious content", Policy.GeneralInfo.Name));
            // Measuring happens before the try block, so the cleanup below only covers a
            // dictionary that was fully built.
            Dictionary<IAttachment, IList<ImageMeasureResult>> attachments = Measure(message.Envelope.Message, message.Operation);

            // The finally below disposes every extracted stream, even when TakeIllicitAction
            // throws for quarantine; it runs only after Record has read those streams for
            // thumbnails.
            try
            {
                if (attachments.Count == 0)
                {
                    message.Operation.Info("The message does not contain any attachments");
                }
                else
                {
                    ImageCounter counter = new ImageCounter();

                    foreach (KeyValuePair<IAttachment, IList<ImageMeasureResult>> attachmentMeasures in attachments)
                    {
                        foreach (ImageMeasureResult fileMeasure in attachmentMeasures.Value)
                        {
                            // Each listed error is only logged; measurements with one of these
                            // errors are never counted as images.
                            switch (fileMeasure.Result.Error)
                            {
                                case IllicitFilter.MeasureError.StreamTooBig:
                                    message.Operation.Info(
                                        String.Format("The attachment {0} was too large to scan", fileMeasure.Location));
                                    break;
                                case IllicitFilter.MeasureError.ImageBelowMinimumThreshold:
                                    message.Operation.Info(
                                        String.Format("The image {0} was below the minimum dimensions for scanning", fileMeasure.Location));
                                    break;
                                case IllicitFilter.MeasureError.DecodingFailed:
                                    message.Operation.Info(
                                        String.Format("The image {0} could not be decoded", fileMeasure.Location));
                                    break;
                                case IllicitFilter.MeasureError.UnsupportedApplication:
                                    message.Operation.Info(
                                        String.Format("The attachment {0} did not contain supported image data", fileMeasure.Location));
                                    break;
                                default:
                                    // The default covers measurements without a listed error. The
                                    // ScanningNotSupported band is logged but not counted.
                                    if (fileMeasure.Illicitness.Band == IllicitLevel.ScanningNotSupported)
                                        message.Operation.Info(String.Format("The image {0} does not support scanning", fileMeasure.Location));
                                    else
                                    {
                                        Illicitness score = fileMeasure.Illicitness;
                                        // Only the Clean, Suspect and Porn bands count as scanned
                                        // images. IsSuspect accepts only Porn and Suspect, so
                                        // IllicitCount never exceeds ImageCount and CleanCount is
                                        // never negative.
                                        if (score.Band == IllicitLevel.Clean || score.Band == IllicitLevel.Suspect || score.Band == IllicitLevel.Porn)
                                            counter.ImageCount++;

                                        // Ensure we count Porn as a suspicious element. We could do it when we test the image but we don't want to obey the 
                                        // users preference for treating suspect pictures in the same way as porn and this is the best place to implement it.
                                        if (IsSuspect(score))
                                            counter.IllicitCount++;
                                        message.Operation.Info(
                                            String.Format("The image {0} scored {1}", fileMeasure.Location, score.Result));
                                    }
                                    break;
                            }
                        }
                    }

                    if (counter.ImageCount == 0)
                    {
                        message.Operation.Info(String.Format("The message does not contain any supported image data"));
                    }
                    else
                    {
                        // The wording about possible illicit images appears only when more than
                        // one image is suspect; with exactly one, the plain count message is
                        // logged.
                        if (counter.IllicitCount > 1)
                            message.Operation.Info(
                                String.Format("Image Analyzer has scanned {0} images, some of which may contain illict images.", counter.ImageCount));
                        else
                            message.Operation.Info(
                                String.Format("Image Analyzer has scanned {0} images.", counter.ImageCount));

                    }

                    // Any suspect image selects the illicit path. Otherwise at least one scanned
                    // image selects the clean path, and a message with no counted images gets no
                    // action.
                    if (counter.IllicitCount > 0)
                        TakeIllicitAction(message, attachments, args, counter);
                    else if (counter.ImageCount > 0)
                        TakeCleanAction(message, attachments, args, counter);
                }
            }
            finally
            {
                // Clean up the streams after we've done with them
                foreach (IList<ImageMeasureResult> measures in attachments.Values)
                    foreach (ImageMeasureResult measure in measures)
                        if(measure.Descriptor != null)
                            measure.Descriptor.Stream.Dispose();
            }
        }

        /// <summary>
        /// Clean path: per-user statistics only, skipped under AllowOnly; no evidence record,
        /// notification or action is produced.
        /// </summary>
        private void TakeCleanAction(PipelineSubmittedMessage message, Dictionary<IAttachment, IList<ImageMeasureResult>> attachments, SubmittedMessageEventArgs args, ImageCounter counter)
        {
            if (Configuration.Options.Action != Action.AllowOnly)
            {
                RecordMessageStatistics(message, attachments, counter);
            }
        }

        #region Infrastructure

        /// <summary>
        /// A distinct subclass lets PostProcessSubmittedObject tell quarantine apart from other
        /// terminations; both kinds commit the evidence, but only this one prevents delivery.
        /// </summary>
        private class QuarantineTerminationException : PipelineTerminationException
        {
            public QuarantineTerminationException(string s, Policy policy) : base(s, policy)
            {
            }
        }

        /// <summary>
        /// CleanCount is derived, so 5 scanned with 2 suspect gives 3. Suspect images that are not
        /// treated as porn are included in that clean figure.
        /// </summary>
        private class ImageCounter
        {
            public ImageCounter()
            {}

            public int ImageCount { get; set; }
            public int IllicitCount { get; set; }
            public int CleanCount {get { return ImageCount - IllicitCount; }}
        }

        /// <summary>
        /// Lets the body stream go through the attachment code path. Only ContentType, Filename,
        /// ContentReadStream and the ContentTransferEncoding getter are usable; the other members
        /// throw NotSupportedException. Measure never reads EmbeddedMessage here because a
        /// synthetic attachment is never in message.Attachments.
        /// </summary>
        private class SyntheticAttachment : IAttachment
        {
            public SyntheticAttachment(Stream backing, string contentType)
            {
                ContentReadStream = new ContentStream(backing);
                ContentType = contentType;
            }

            public AttachmentType AttachmentType
            {
                get { return default(AttachmentType); }
            }

            public bool IsOleAttachment
            {
                get { return false; }
            }

            public string ContentType { get; private set; }

            public string Filename
            {
                get { return " message body"; }
            }

            public ContentStream ContentReadStream { get; private set; }

            public Stream ContentWriteStream
            {
                get { throw new NotSupportedException(); }
            }

            public IMessage EmbeddedMessage
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public string ContentID
            {
                get { throw new NotSupportedException(); }
                set { throw new NotSupportedException(); }
            }

            public string ContentTransferEncoding
            {
                get { return "binary"; }
                set { throw new NotSupportedException(); }
            }
        }

        #endregion

        #region Statistics and Suspicious Message Attachments


        /// <summary>
        /// Static, so database commits are serialised across every instance of this capability in
        /// the process, not just within one policy.
        /// </summary>
        private static object dbLock = new object();

        /// <summary>
        /// Only the first call for an operand creates the context, so every policy that runs on one
        /// message shares a single context.
        /// </summary>
        public override void PreProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args)
        {
            // Store a database context ready for recording suspect images and statistics about the message
            // as we encounter them
            if (!operand.Properties.ContainsKey(_suspiciousMessageContext))
            {
                operand.Properties[_suspiciousMessageContext] = SuspiciousMailFactory.CreateDataContext();
            }
        }

        /// <summary>
        /// Commits only after success or a pipeline termination, and only when an evidence record
        /// or statistics were stored; the context is then disposed and removed under the lock.
        /// Delivery is prevented only after that, outside the lock.
        /// </summary>
        public override void PostProcessSubmittedObject(PipelineOperand operand, PipelineSubmissionArgs args, Exception e)
        {
            // Ensure database commit happens
            if (e == null || e is PipelineTerminationException)
            {
                lock (dbLock)
                {
                    if (operand.Properties.ContainsKey(_suspiciousMessageContext))
                    {
                        ISuspiciousMessageDataContext settings =
                            operand.Properties[_suspiciousMessageContext] as ISuspiciousMessageDataContext;

                        if (operand.Properties.ContainsKey(_suspiciousMessage) ||
                            operand.Properties.ContainsKey(_MessageStatistics))
                        {
                            settings.Commit();
                        }

                        settings.Dispose();

                        operand.Properties.Remove(_suspiciousMessageContext);
                    }
                }

                if (e is QuarantineTerminationException)
                {
                    // Prevent delivery
                    SubmittedMessageEventArgs submitArgs = args as SubmittedMessageEventArgs;
                    submitArgs.ManageTransport.PreventDelivery();
                }
            }
            else
            {
                lock (dbLock)
                {
                    if (operand.Properties.ContainsKey(_suspiciousMessageContext))
                    {
                        ISuspiciousMessageDataContext settings =
                            operand.Properties[_suspiciousMessageContext] as ISuspiciousMessageDataContext;
                        settings.Dispose();
                        operand.Properties.Remove(_suspiciousMessageContext);
                    }
                }
            }
        }

        

        
        /// <summary>
        /// Property-bag keys shared between the pre- and post-processing steps, Record and
        /// RecordMessageStatistics. They hold the data context, the ISuspiciousMessage and the List
        /// of IMessageStatistics.
        /// </summary>
        private const string _suspiciousMessageContext = "IA.SuspiciousMessageContext";
        private const string _suspiciousMessage = "IA.SuspiciousMessage";
        private const string _MessageStatistics = "IA.MessageStatistics";

        /// <summary>
        /// Cached per message like Record. An internal sender and each internal recipient get one
        /// entry each, and external parties get none.
        /// </summary>
        private IList<IMessageStatistics> RecordMessageStatistics(PipelineSubmittedMessage message, IDictionary<IAttachment, IList<ImageMeasureResult>> attachments, ImageCounter counter)
        {
            object statistics;
            if (message.Properties.TryGetValue(_MessageStatistics, out statistics))
            {
                return statistics as IList<IMessageStatistics>;
            }

            // Get the settings object back from the message context
            ISuspiciousMessageDataContext settings = message.Properties[_suspiciousMessageContext] as ISuspiciousMessageDataContext;

            List<IMessageStatistics> updatedEntries = new List<IMessageStatistics>();

            IEnvelope envelope = message.Envelope;

            MailDirection direction = CalculateDirection(message.Envelope);

            if (IsInternal(envelope.Sender))
            {
                IMessageStatistics fromEntry = RecordMessageStatistics(settings, envelope.Sender, counter, true, direction);
                
                updatedEntries.Add(fromEntry);
            }
            foreach (MailUser recipient in message.Envelope.Recipients)
            {
                if (IsInternal(recipient))
                {
                    IMessageStatistics toEntry = RecordMessageStatistics(settings, recipient, counter, false, direction);
                    updatedEntries.Add(toEntry);
                }
            }

            // Store the Statistics for posterity
            message.Properties[_MessageStatistics] = updatedEntries;

            return updatedEntries;
        }

        /// <summary>
        /// Writes this message's clean and suspect counts into the user's entry, for each period
        /// and for the totals. A sender only ever arrives with an internal direction, and a
        /// recipient only with a direction that includes internal recipients, so each call matches
        /// a case.
        /// </summary>
        private IMessageStatistics RecordMessageStatistics(ISuspiciousMessageDataContext context, MailUser user, ImageCounter counter, bool isSender, MailDirection direction)
        {
            // Get the ongoing stat for this user (or create a fresh one if required)
            IMessageStatistics entry = FindMessageStatistics(context, user.MailAddress.Address);

            // Ensure that we start the stats off from zero
            if (!entry.IsModified)
            {
                entry.Reset();
            }

            // Five periods, the fifth being the enum's default value, each receive the same counts
            // for the fields that apply to the direction.
            foreach (MessageStatisticPeriod period in new MessageStatisticPeriod[] {MessageStatisticPeriod.ThisMonth, MessageStatisticPeriod.ThisQuarter, MessageStatisticPeriod.ThisWeek, MessageStatisticPeriod.ThisYear, default(MessageStatisticPeriod)})
            {
                if(isSender)
                {
                    switch (direction)
                    {
                        case MailDirection.InternalInternal:
                            entry[period, MessageStatisticType.CleanImagesSentInternal] = counter.CleanCount;
                            entry[period, MessageStatisticType.SuspectImagesSentInternal] = counter.IllicitCount;
                            break;
                        case MailDirection.InternalExternal:
                            entry[period, MessageStatisticType.CleanImagesSentExternal] = counter.CleanCount;
                            entry[period, MessageStatisticType.SuspectImagesSentExternal] = counter.IllicitCount;
                            break;
                        case MailDirection.InternalBoth:
                            entry[period, MessageStatisticType.CleanImagesSentInternal] = counter.CleanCount;
                            entry[period, MessageStatisticType.SuspectImagesSentInternal] = counter.IllicitCount;
                            entry[period, MessageStatisticType.CleanImagesSentExternal] = counter.CleanCount;
                            entry[period, MessageStatisticType.SuspectImagesSentExternal] = counter.IllicitCount;
                            break;
                    }
                }
                else
                {
                    switch (direction)
                    {
                        case MailDirection.InternalInternal:
                            entry[period, MessageStatisticType.CleanImagesReceivedInternal] = counter.CleanCount;
                            entry[period, MessageStatisticType.SuspectImagesReceivedInternal] = counter.IllicitCount;
                            break;
                        case MailDirection.ExternalInternal:
                            entry[period, MessageStatisticType.CleanImagesReceivedExternal] = counter.CleanCount;
                            entry[period, MessageStatisticType.SuspectImagesReceivedExternal] = counter.IllicitCount;
                            break;
                        case MailDirection.InternalBoth:
                            entry[period, MessageStatisticType.CleanImagesReceivedInternal] = counter.CleanCount;
                            entry[period, MessageStatisticType.SuspectImagesReceivedInternal] = counter.IllicitCount;
                            entry[period, MessageStatisticType.CleanImagesReceivedExternal] = counter.CleanCount;
                            entry[period, MessageStatisticType.SuspectImagesReceivedExternal] = counter.IllicitCount;
                            break;
                    }
                }
            }

            // The totals are set with the same direction-to-field mapping as the per-period values
            // above.
            if (isSender)
            {
                switch (direction)
                {
                    case MailDirection.InternalInternal:
                        entry.SetTotal(MessageStatisticType.CleanImagesSentInternal, counter.CleanCount);
                        entry.SetTotal(MessageStatisticType.SuspectImagesSentInternal, counter.IllicitCount);
                        break;
                    case MailDirection.InternalExternal:
                        entry.SetTotal(MessageStatisticType.CleanImagesSentExternal, counter.CleanCount);
                        entry.SetTotal(MessageStatisticType.SuspectImagesSentExternal, counter.IllicitCount);
                        break;
                    case MailDirection.InternalBoth:
                        entry.SetTotal(MessageStatisticType.CleanImagesSentInternal, counter.CleanCount);
                        entry.SetTotal(MessageStatisticType.SuspectImagesSentInternal, counter.IllicitCount);
                        entry.SetTotal(MessageStatisticType.CleanImagesSentExternal, counter.CleanCount);
                        entry.SetTotal(MessageStatisticType.SuspectImagesSentExternal, counter.IllicitCount);
                        break;
                }
            }
            else
            {
                switch (direction)
                {
                    case MailDirection.InternalInternal:
                        entry.SetTotal(MessageStatisticType.CleanImagesReceivedInternal, counter.CleanCount);
                        entry.SetTotal(MessageStatisticType.SuspectImagesReceivedInternal, counter.IllicitCount);
                        break;
                    case MailDirection.ExternalInternal:
                        entry.SetTotal(MessageStatisticType.CleanImagesReceivedExternal, counter.CleanCount);
                        entry.SetTotal(MessageStatisticType.SuspectImagesReceivedExternal, counter.IllicitCount);
                        break;
                    case MailDirection.InternalBoth:
                        entry.SetTotal(MessageStatisticType.CleanImagesReceivedInternal, counter.CleanCount);
                        entry.SetTotal(MessageStatisticType.SuspectImagesReceivedInternal, counter.IllicitCount);
                        entry.SetTotal(MessageStatisticType.CleanImagesReceivedExternal, counter.CleanCount);
                        entry.SetTotal(MessageStatisticType.SuspectImagesReceivedExternal, counter.IllicitCount);
                        break;
                }
            }
            
            return entry;
        }

        /// <summary>
        /// Looks up the user's statistics by address in the shared context and falls back to
        /// creating a new entry when none is found.
        /// </summary>
        private IMessageStatistics FindMessageStatistics(ISuspiciousMessageDataContext context, string userAddress)
        {
            IMessageStatistics entry = context.FindMessageStatistics(userAddress);
            if (entry == null)
            {
                entry = context.CreateMessageStatistics(userAddress);
            }
            return entry;
        }

        /// <summary>
        /// Porn is always suspect, Suspect only when TreatSuspectAsPorn is set, and every other
        /// band never. Both the counting and the evidence recording use this rule, so the option
        /// changes both.
        /// </summary>
        private bool IsSuspect(Illicitness illicitness)
        {
            return illicitness.Band == IllicitLevel.Porn || 
                (illicitness.Band == IllicitLevel.Suspect && Configuration.Options.TreatSuspectAsPorn);
        }

        #endregion
    }
}
