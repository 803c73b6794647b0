/*
 * Adapts the generic disclaimer workhorse to auto responses. The rendered template rewrites the
 * message instead of riding in a carrier, and HTML output goes through a writer that can pull
 * cid-referenced images out of the original message. Every status the base reports is logged as
 * info or error on the current operation, and the render hooks do nothing.
 */
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.Diagnostics;
using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration;

using System.IO;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
    public class AutoResponseDisclaimer : DisclaimerWorkhorse<AutoResponseImprint>
    {
        /// <summary>
        /// Receives every Report* message for the lifetime of this object.
        /// </summary>
        private readonly OperationDetail m_CurrentOperation;
        /// <summary>
        /// Only its message's attachments are used, and only when an HTML writer is requested.
        /// </summary>
        private readonly IEnvelope m_OriginalMessageEnvelope;

        public AutoResponseDisclaimer(AutoResponseTemplate template, OperationDetail currentOperation, IEnvelope originalMessageEnvelope)
            : base(template)
        {
            m_CurrentOperation = currentOperation;
            m_OriginalMessageEnvelope = originalMessageEnvelope;
        }

        /// <summary>
        /// HTML gets an AutoResponseHtmlTextWriter on the same stream and encoding, fed the
        /// original message's attachments so cid image links can resolve; every other format falls
        /// back to the base writer.
        /// </summary>
        protected override BaseTextWriter GetImprintWriter(BodyFormat bodyFormat, StreamWriter streamWriter)
        {
            switch (bodyFormat)
            {
                case BodyFormat.Html:
                    return new AutoResponseHtmlTextWriter(streamWriter.BaseStream, streamWriter.Encoding, m_OriginalMessageEnvelope.Message.Attachments);
            }
            return base.GetImprintWriter(bodyFormat, streamWriter);
        }

        /// <summary>
        /// The message argument is ignored; every message yields empty carrier text.
        /// </summary>
        protected override string GetCarrierMessageText(IMessage message)
        {
            return string.Empty;
        }

        /// <summary>
        /// Every message gets AddDisclaimer, whatever its content: the rendered template replaces
        /// the reply's body.
        /// </summary>
        protected override MessageAction GetDisclaimingAction(IMessage message)
        {
            return MessageAction.AddDisclaimer;
        }

        /// <summary>
        /// Reached only for AddOriginalMessageAsAttachment, which GetDisclaimingAction here never
        /// returns.
        /// </summary>
        protected override bool InjectWrapperMessage(IEnvelope envelope, string carrierText)
        {
            throw new System.NotSupportedException();
        }

        protected override string NormalMessageAttachmentName
        {
            get
            {
                return "Auto Responder Disclaimer.txt";
            }
        }

        protected override void PostRender(AutoResponseImprint imprint)
        {
        }

        protected override void PreRender(AutoResponseImprint imprint)
        {
        }

        protected override void ReportAlreadyPresent()
        {
            m_CurrentOperation.Info("There is already an Auto Response present in the message");
        }

        protected override void ReportDisclaimerApplied()
        {
            m_CurrentOperation.Info("Auto Response Created");
        }

        protected override void ReportDoNotDisclaim()
        {
            m_CurrentOperation.Info("Auto Response will not be created");
        }

        /// <summary>
        /// Logs the exception's message as the summary and its full ToString, stack trace included,
        /// as the detail.
        /// </summary>
        protected override void ReportErrorSearchingForDisclaimer(System.Exception ex)
        {
            m_CurrentOperation.Error(ex.Message, ex.ToString());
        }

        protected override void ReportNoBody()
        {
            m_CurrentOperation.Info("There is no body to attach the Auto Response to");
        }

        protected override void ReportWrappedMessage()
        {
            m_CurrentOperation.Info("The message is wrapped");
        }
    }
}
