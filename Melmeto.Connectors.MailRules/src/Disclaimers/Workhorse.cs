/*
 * Adds disclaimers to messages in the mail-rules transport by supplying the policy-specific hooks
 * that the DisclaimerWorkhorse base class calls. The constructor captures the policy, message,
 * pipeline arguments and options; the base class then calls the render hooks, the Report*
 * callbacks and the selectors for action, carrier text, writer and encoding. PreRender subscribes
 * to the imprint's file and folder validation events and, for outbound senders with the option on,
 * builds a vCard attachment into m_vCardAttachment. PostRender unsubscribes those handlers and
 * clears the field, so the field holds a vCard only between PreRender and PostRender.
 */
#region Using Directives

using System;
using System.Text;
using System.IO;
using System.Security.AccessControl;

using Microsoft.Exchange.Data.Common;

using Melmeto.IO;
using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration;
using Melmeto.Common;
using Melmeto.Data.Templates;
using Melmeto.Connectors.MailRules;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Connectors.MailRules.Disclaimers.vCard;
using Melmeto.Data.Converters;
using Melmeto.PolicyProcessingEngine.PipelineElements;
using Melmeto.PolicyProcessingEngine.Pipeline;
using System.Security.Principal;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.DirectoryServices;

#endregion
namespace Melmeto.Connectors.MailRules.Disclaimers
{
    /// <summary>
    /// This class is responsible for the actions relating to the adding of a disclaimer to the message
    /// </summary>
    public class Workhorse : DisclaimerWorkhorse<MailRulesImprint>
    {
        /// <summary>
        /// A constant representing no changed needed.
        /// </summary>
        public const int NoChangeCodePage = 0;

        /// <summary>
        /// An attachment representing the VCard
        /// </summary>
        private IAttachment m_vCardAttachment;

        /// <summary>
        /// Initializes a new instance of the <see cref="Workhorse"/> class.
        /// </summary>
        /// <param name="template">The template to be used</param>
        /// <param name="policy">The policy object</param>
        /// <param name="message">The message to be processed</param>
        /// <param name="args">The pipeline arguments</param>
        /// <param name="options">The options which influence templating.</param>
        public Workhorse(Template template, Policy policy, PipelineSubmittedMessage message, SubmittedMessageEventArgs args, DisclaimerOptions options)
            : base(template)
        {
            Policy = policy;
            Message = message;
            EventArgs = args;
            DisclaimerOptions = options;
        }

        /// <summary>
        /// The policy being processed
        /// </summary>
        public Policy Policy { get; private set; }

        /// <summary>
        /// The message being processed.
        /// </summary>
        public PipelineSubmittedMessage Message { get; private set; }

        /// <summary>
        /// The Event Arguments fro the pipeline
        /// </summary>
        public SubmittedMessageEventArgs EventArgs { get; private set; }

        /// <summary>
        /// The disclaimer options which influence templating.
        /// </summary>
        public DisclaimerOptions DisclaimerOptions { get; private set; }

        /// <summary>
        /// Create the VCard attacvhment for a message
        /// </summary>
        /// <param name="imprint">The message imprint</param>
        /// <returns>The attachment</returns>
        private IAttachment CreatevCardAttachment(MailRulesImprint imprint)
        {
            IEnvelope envelope = imprint.Envelope;
            IMessage originalMessage = envelope.Message;

            // The vCard is rendered into a FileBackedMemoryStream, and that stream, wrapped in a
            // ContentStream, becomes the attachment content.
            using (FileBackedMemoryStream vcardStream = new FileBackedMemoryStream())
            {
                // The writer encodes the card as UTF-8 wrapped in NoBOMEncoding.
                using (vCardWriter vWriter = new vCardWriter(vcardStream, new NoBOMEncoding(Encoding.UTF8)))
                    {
                        // The context pairs the writer with the imprint, so the definition can
                        // resolve values from the message being processed.
                        vCardContext context = new vCardContext(vWriter, imprint);
                        DisclaimerOptions.vCardDefinition.RenderVCard(context);
                        // Flush pushes buffered card text into the stream before the stream is
                        // handed to the attachment.
                        vWriter.Flush();

                        // The name comes from GetVCardFileName, and the MIME type is text/x-vcard.
                        IAttachment vCardAttachment = originalMessage.CreateAttachment(GetVCardFileName(context, DisclaimerOptions.vCardDefinition), "text/x-vcard",
                                                new ContentStream(vcardStream));

                        return vCardAttachment;
                    }
            }                    
        }


        /// <summary>
        /// Gets the file name to use for the attachment, given a context and definition.
        /// </summary>
        /// <param name="context">The context</param>
        /// <param name="vCard">The vCard Definition</param>
        /// <returns>A file name for that context, with an extension of .vcf</returns>
        private static string GetVCardFileName(IvCardContext context, vCardDefinition vCard)
        {
            // The configured attachment name is resolved against the context. A null or empty
            // result falls back to "Business Card", giving "Business Card.vcf".
            string filename = context.ResolveValue(vCard.vCardAttachmentName);
            if (string.IsNullOrEmpty(filename))
            {
                filename = "Business Card";
            }
            else
            {
                filename = filename.Trim();
                char[] invalidChars = Path.GetInvalidFileNameChars();
                int nextIndex = 0;
                ////for each invalid character, replace with the '_' character
                int index = 0;
                // String.Replace swaps every occurrence of the found character, so each pass
                // clears one kind of invalid character. Example: "a:b:c" finds ':' at 1, becomes
                // "a_b_c", resumes at 2, finds nothing and stops.
                while (index < filename.Length && (index = filename.IndexOfAny(invalidChars, nextIndex)) >= 0)
                {
                    filename = filename.Replace(filename[index], '_');

                    nextIndex = index + 1;
                }
                //remove all . characters from the end of the file name.
                while (filename.EndsWith("."))
                {
                    // Trailing dots and then surrounding spaces are trimmed repeatedly. Example:
                    // "Card. ." becomes "Card. ", then "Card.", then "Card". A name made only of
                    // dots ends up empty, which yields ".vcf".
                    filename = filename.TrimEnd(new char[] { '.' }).Trim();
                }
            }

            return filename + ".vcf";
        }

        /// <summary>
        /// Determines whether the specified message is an outbound message.
        /// </summary>
        /// <param name="envelope">The message.</param>
        /// <returns>
        /// 	<c>true</c> if the specified message is outbound; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsOutboundMessage(IEnvelope envelope)
        {
            // A sender counts as outbound when it has a directory entry or an active mailbox
            // either on premises or in the cloud. Any other location, with no directory entry,
            // means no vCard is attached.
            MailUser sender = envelope.Sender;
            return sender.DirectoryEntry != null
                || sender.MailboxLocation == MailboxLocation.ActiveOnPremise
                || sender.MailboxLocation == MailboxLocation.ActiveInCloud;
        }

        /// <summary>
        /// Each "no change" report logs an info line and records an IgnoreActionElement in the
        /// message flow, with the policy name in the text.
        /// </summary>
        protected override void ReportNoBody()
        {
            string report = string.Format("The Disclaiming Policy <{0}> was triggered, but the message had no body. No changes were made to the message.", Policy.GeneralInfo.Name);
            Message.Operation.Info(report);
            Message.RecordFlow(new IgnoreActionElement(report));
        }

        protected override void ReportDoNotDisclaim()
        {
            string report = string.Format("The Disclaiming Policy <{0}> was triggered, but your settings specified that the message should not be disclaimed. No changes were made to the message.", Policy.GeneralInfo.Name);
            Message.Operation.Info(report);
            Message.RecordFlow(new IgnoreActionElement(report));
        }

        protected override void ReportWrappedMessage()
        {
            // Unlike the other reports, this one only logs and records nothing in the message
            // flow.
            string report = string.Format("The Disclaiming Policy <{0}> has created a wrapper message to deliver the original message. The wrapper message will be processed later.", Policy.GeneralInfo.Name);
            Message.Operation.Info(report);
        }

        protected override void ReportAlreadyPresent()
        {
            string report = string.Format("The Disclaiming Policy <{0}> was triggered, but your settings specified that the message should not be disclaimed if the disclaimer was previously added to the message. No changes were made to the message.", Policy.GeneralInfo.Name);
            Message.Operation.Info(report);
            Message.RecordFlow(new IgnoreActionElement(report));
        }

        protected override void ReportDisclaimerApplied()
        {
            Message.Operation.Info(string.Format("The Disclaiming Policy <{0}> has been applied", Policy.GeneralInfo.Name));

            // The flow entry shows the vCard action only if PreRender created an attachment.
            // Otherwise a plain "Disclaimer added" element is recorded.
            if (m_vCardAttachment == null)
            {                
                Message.RecordFlow(new ActionElement("Disclaimer added to message"));
            }
            else
            {
                Message.RecordFlow(new vCardActionElement(m_vCardAttachment));
            }
        }

        protected override void ReportErrorSearchingForDisclaimer(Exception ex)
        {
            // The warning inserts two newlines and then the full exception text, including its
            // stack trace.
            Message.Operation.Warning(string.Format("There was an error while searching for the disclaimer text in the message. Technical details on this error are below:{0}{0}{1}", Environment.NewLine, ex.ToString()));
        }

        protected override void PreRender(MailRulesImprint imprint)
        {
            // These handlers must be removed again in PostRender. Otherwise this workhorse's
            // handlers would stay attached to the imprint.
            imprint.ValidateFile += imprint_ValidateFile;
            imprint.ValidateFolder += imprint_ValidateFolder;
            if (DisclaimerOptions.AttachvCard)
            {
                if (IsOutboundMessage(Message.Envelope))
                {
                    Message.Operation.Info("Attaching vCard to message");
                    m_vCardAttachment = CreatevCardAttachment(imprint);
                    // Only in test mode is the vCard added straight to the envelope's message
                    // here.
                    if (Message.IsTest)
                    {
                        Message.Envelope.Message.Attachments.Add(m_vCardAttachment);
                    }
                }
                else
                {
                    Message.Operation.Info("The option to attach a vCard is on but the sender of the message is not within the organization.  No vCard attached.");
                }
            }
        }

        void imprint_ValidateFolder(object sender, ValidateFolderArgs args)
        {
            // A missing folder aborts validation with a FileNotFoundException.
            if (!Directory.Exists(args.Folder))
                throw new FileNotFoundException(string.Format("Cannot locate folder {0}", args.Folder));
            // Access-rule checks run only under the testing pipeline. Both explicit and inherited
            // rules are read as SIDs, so they can be compared with well-known SIDs.
            if (Message.Pipeline is TestingPipeline)
            {
                DirectorySecurity DirSecurity = new DirectorySecurity(args.Folder, AccessControlSections.Access);
                // The sender is cast to MailRulesImprint, because the warning is raised through
                // that imprint's Operation.
                CheckForVariousRights(DirSecurity.GetAccessRules(true, true, typeof(SecurityIdentifier)), sender as MailRulesImprint, string.Format("folder {0}", args.Folder));
            }
        }

        void imprint_ValidateFile(object sender, ValidateFileArgs args)
        {
            // A missing file aborts validation with a FileNotFoundException. The ACL check below
            // mirrors the folder case.
            if (!File.Exists(args.Filename))
                throw new FileNotFoundException(string.Format("Cannot locate file {0}", args.Filename));
            if (Message.Pipeline is TestingPipeline)
            {
                FileSecurity FileSecurity = new FileSecurity(args.Filename, AccessControlSections.Access);
                CheckForVariousRights(FileSecurity.GetAccessRules(true, true, typeof(SecurityIdentifier)), sender as MailRulesImprint, string.Format("file {0}", args.Filename));
            }
        }

        protected override void PostRender(MailRulesImprint imprint)
        {
            // This undoes the subscriptions from PreRender and clears the vCard, so state from one
            // render cannot leak into the next.
            imprint.ValidateFile -= imprint_ValidateFile;
            imprint.ValidateFolder -= imprint_ValidateFolder;
            m_vCardAttachment = null;
        }

        protected override bool InjectWrapperMessage(IEnvelope envelope, string carrierText)
        {
            // Wrapping is delegated to the transport manager, tagged with the policy id. Its
            // boolean result is returned unchanged.
            return EventArgs.ManageTransport.Wrap(envelope, carrierText, Policy.Id);
        }

        protected override string GetCarrierMessageText(IMessage message)
        {
            // The checks run in the order normal, encrypted, signed, and the first match decides
            // the text. A message matching none of them gets an empty string.
            if (IsNormalMessage(message))
            {
                return DisclaimerOptions.NormalMessageMessageText;
            }
            if (IsEncryptedMessage(message))
            {
                return DisclaimerOptions.EncryptedMessageMessageText;
            }
            if (IsSignedMessage(message))
            {
                return DisclaimerOptions.SignedMessageMessageText;
            }

            return "";
        }

        private Melmeto.Messaging.TemplateIntegration.MessageAction ConvertMessageAction(MessageAction messageAction)
        {
            // This maps the options' MessageAction values onto the template-integration enum. Any
            // value not listed, including unknown ones, becomes DoNotDisclaim.
            switch (messageAction)
            {
                case MessageAction.AddDisclaimer:
                    return Melmeto.Messaging.TemplateIntegration.MessageAction.AddDisclaimer;
                case MessageAction.AddDisclaimerAsAttachment:
                    return Melmeto.Messaging.TemplateIntegration.MessageAction.AddDisclaimerAsAttachment;
                case MessageAction.AddOriginalMessageAsAttachment:
                    return Melmeto.Messaging.TemplateIntegration.MessageAction.AddOriginalMessageAsAttachment;
                default:
                    return Melmeto.Messaging.TemplateIntegration.MessageAction.DoNotDisclaim;
            }
        }

        protected override Melmeto.Messaging.TemplateIntegration.MessageAction GetDisclaimingAction(IMessage message)
        {
            // System messages are never disclaimed, whatever the configured actions are.
            if (message.IsSystemMessage)
            {
                //No disclaiming of DSNs or MDNs
                return Melmeto.Messaging.TemplateIntegration.MessageAction.DoNotDisclaim;
            }

            // This uses the same normal, encrypted, signed order as GetCarrierMessageText, so the
            // action and the carrier text are chosen for the same message kind.
            if (IsNormalMessage(message))
            {
                return ConvertMessageAction(DisclaimerOptions.NormalMessageAction);
            }

            if (IsEncryptedMessage(message))
            {
                return ConvertMessageAction(DisclaimerOptions.EncryptedMessageAction);
            }

            if (IsSignedMessage(message))
            {
                return ConvertMessageAction(DisclaimerOptions.SignedMessageAction);
            }

            return Melmeto.Messaging.TemplateIntegration.MessageAction.DoNotDisclaim;
        }
        protected override string NormalMessageAttachmentName
        {
            get
            {
                // Only normal messages have a configurable attachment name here, taken directly
                // from the options.
                return DisclaimerOptions.NormalMessageAttachmentName;
            }
        }

        private void CheckForVariousRights(AuthorizationRuleCollection Rules, MailRulesImprint imprint, string FileSystemObject)
        {
            //Access is accepted when an allow rule exists for Everyone (well known SID: S-1-1-0), NETWORK SERVICE (well known SID: S-1-5-20)
            //or the SERVICE group (well known SID: S-1-5-6). Otherwise a warning is raised.

            SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            SecurityIdentifier networkAccount = new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null);
            SecurityIdentifier serviceGroup = new SecurityIdentifier(WellKnownSidType.ServiceSid, null);

            foreach (AuthorizationRule Rule in Rules)
            {
                AccessRule accessRule = Rule as AccessRule;
                // Only Allow rules count. A Deny rule is ignored, so an Allow rule for any of the
                // three SIDs ends the check even if a Deny rule also exists. Identities are
                // compared by their SID string value.
                if (accessRule != null && accessRule.AccessControlType == AccessControlType.Allow
                    && (Rule.IdentityReference.Value == everyone.Value
                    || Rule.IdentityReference.Value == serviceGroup.Value
                    || Rule.IdentityReference.Value == networkAccount.Value))
                {
                    //We found one of our accounts; we're done
                    return;
                }
            }

            // If no matching rule is found, the result is a warning rather than an exception, so
            // validation and rendering continue.
            imprint.Operation.Warning(string.Format("NETWORK SERVICE may not have permission to access {0}. This may result in a failure at runtime. Please investigate.", FileSystemObject));
        }

        protected override Melmeto.Data.Converters.BaseTextWriter GetImprintWriter(BodyFormat bodyFormat, StreamWriter streamWriter)
        {
            // HTML bodies get the mail-rules HTML writer, built on the StreamWriter's underlying
            // stream and encoding. Every other format uses the base class writer.
            switch (bodyFormat)
            {
                case BodyFormat.Html:
                    return new MailRulesHtmlTextWriter(streamWriter.BaseStream, streamWriter.Encoding);
                default:
                    return base.GetImprintWriter(bodyFormat, streamWriter);
            }
        }

        protected override Encoding GetOutputBodyEncoding(IBody body)
        {            
            Encoding outputEncoding;
            switch (body.BodyFormat)
            {
                case BodyFormat.Html:
                {
                    // The configured code page is looked up with the Exchange charset table. If no
                    // encoding is found for it, the output falls back to UTF-8.
                    if (!Microsoft.Exchange.Data.Globalization.Charset.TryGetEncoding(DisclaimerOptions.HtmlEncoding, out outputEncoding))
                    {
                        outputEncoding = Encoding.UTF8;
                    }
                    break;
                }             
                case BodyFormat.Text:
                {
                    if (!Microsoft.Exchange.Data.Globalization.Charset.TryGetEncoding(DisclaimerOptions.TextEncoding, out outputEncoding))
                    {
                        outputEncoding = Encoding.UTF8;
                    }
                    break;
                }
                    //Latin alphabet based charset that we also support in our text converter.
                case BodyFormat.Rtf:
                // RTF and any unlisted format are always written in code page 1252, whatever the
                // options say.
                default:
                {
                    outputEncoding = Encoding.GetEncoding(1252);
                    break;
                }
            }

            return outputEncoding;
        }

        protected override bool KeepBodyEncoding(IBody body, IEnvelope envelope)
        {
            // Use the original body if the output HTML encoding is set to 'Leave Unchanged'
            if (body.BodyFormat == BodyFormat.Html && DisclaimerOptions.HtmlEncoding == NoChangeCodePage)
            {
                return true;
            }

            if (body.BodyFormat == BodyFormat.Text && DisclaimerOptions.TextEncoding == NoChangeCodePage)
            {
                return true;
            }

            // Any other case, including an RTF body, is left to the base class.
            return base.KeepBodyEncoding(body, envelope);
        }

    }

}
