using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    class MessageElement : Melmeto.PolicyProcessingEngine.PipelineElement
    {
        /// <summary>
        /// Represents the incoming message to PPE.
        /// </summary>
        /// <param name="message"></param>
        public MessageElement(PipelineSubmittedMessage message)
        {
            // The incoming message is exposed as this element's Output.
            this.Output = message;
        }
    }
}
