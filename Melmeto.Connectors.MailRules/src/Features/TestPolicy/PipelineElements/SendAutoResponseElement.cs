using System.Collections.Generic;

using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Represents the sending of Auto Response messages
    /// </summary>
    public class SendAutoResponseElement : GenerateMessageElement
    {
        /// <summary>
        /// The template name is the auto response policy name.
        /// </summary>
        public string TemplateName { get; private set; }

        /// <summary>
        /// Represents the sending of Auto Response messages
        /// </summary>
        public SendAutoResponseElement(IEnumerable<IMessage> responses, string templateName)
            : base(responses)
        {
            // The responses were already cloned by the base class. TemplateName holds the
            // auto-response policy name.
            this.TemplateName = templateName;
        }
    }
}
