/*
 * Applies a warning template to a submitted pipeline message through the DisclaimerLite base.
 * Before each base report of a missing body or an applied warning, it writes an info entry to the
 * message's operation.
 */
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Templates;
using Melmeto.Messaging.TemplateIntegration;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates
{
    public class IADisclaimer : DisclaimerLite<IAImprint>
    {
        /// <summary>
        /// Held only to reach its Operation for logging.
        /// </summary>
        private readonly PipelineSubmittedMessage _message;

        public IADisclaimer(PipelineSubmittedMessage message, Template t)
            : base(t)
        {
            _message = message;
        }

        protected override void ReportNoBody()
        {
            _message.Operation.Info("A warning could not be added because the message was blank or encrypted");
            base.ReportNoBody();
        }

        protected override void ReportDisclaimerApplied()
        {
            _message.Operation.Info("Adding the specified warning to the message");
            base.ReportDisclaimerApplied();
        }

    }
}
