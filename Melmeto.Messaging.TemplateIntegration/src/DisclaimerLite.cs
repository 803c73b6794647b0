using Melmeto.Data.Templates;
using Melmeto.Messaging;
using System;

#pragma warning disable 0618

namespace Melmeto.Messaging.TemplateIntegration
{
    /// <summary>
    /// Disclaimer utility class for applying disclaimers to the outgoing message.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DisclaimerLite<T> : DisclaimerWorkhorse<T> where T : MessageBodyImprint
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="DisclaimerLite{T}" /> class.
        /// </summary>
        /// <param name="t">The t.</param>
        public DisclaimerLite(Template t)
            : base(t)
        {
        }

        /// <summary>
        /// Reports the no body.
        /// </summary>
        protected override void ReportNoBody()
        {
        }

        /// <summary>
        /// Reports the do not disclaim.
        /// </summary>
        protected override void ReportDoNotDisclaim()
        {
        }

        /// <summary>
        /// Reports the wrapped message.
        /// </summary>
        protected override void ReportWrappedMessage()
        {
        }

        /// <summary>
        /// Reports the already present.
        /// </summary>
        protected override void ReportAlreadyPresent()
        {
        }

        /// <summary>
        /// Reports the disclaimer applied.
        /// </summary>
        protected override void ReportDisclaimerApplied()
        {
        }

        /// <summary>
        /// Reports the error searching for disclaimer.
        /// </summary>
        /// <param name="ex">The ex.</param>
        protected override void ReportErrorSearchingForDisclaimer(Exception ex)
        {
        }

        /// <summary>
        /// Pres the render.
        /// </summary>
        /// <param name="imprint">The imprint.</param>
        protected override void PreRender(T imprint)
        {
        }

        /// <summary>
        /// Posts the render.
        /// </summary>
        /// <param name="imprint">The imprint.</param>
        protected override void PostRender(T imprint)
        {
        }

        /// <summary>
        /// Injects the wrapper message.
        /// </summary>
        /// <param name="envelope">The envelope.</param>
        /// <param name="carrierText">The carrier text.</param>
        /// <returns></returns>
        /// <exception cref="System.NotSupportedException"></exception>
        protected override bool InjectWrapperMessage(IEnvelope envelope, string carrierText)
        {
            // This is reached only when the action is AddOriginalMessageAsAttachment, which
            // GetDisclaimingAction here never returns.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the carrier message text.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        protected override string GetCarrierMessageText(IMessage message)
        {
            // The carrier text is read only on the wrapper path, so an empty string is enough.
            return string.Empty;
        }

        protected override MessageAction GetDisclaimingAction(IMessage message)
        {
            // Every message gets the disclaimer in its body. Wrapped envelopes reach the same
            // action anyway.
            return MessageAction.AddDisclaimer;
        }

        /// <summary>
        /// Gets the normal message attachment name.
        /// </summary>
        /// <value>
        /// The normal message attachment name.
        /// </value>
        protected override string NormalMessageAttachmentName
        {
            // This attachment name is used only for AddDisclaimerAsAttachment.
            get { return "Disclaimer.txt"; }
        }
    }   

}
