/*
 * Abstract base for steps that create new messages. It exposes the generated messages by casting
 * the pipeline element to GenerateMessageElement, so subclasses expect to be built from such an
 * element.
 */
using System.Collections.Generic;
using Melmeto.Common.UI.Diagram;
using Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
    internal abstract class GenerateMessageShape : ModifyOriginalMessageShape
    {
        public GenerateMessageShape(Diagram site, Cell cell, PipelineElement element) : base(site, cell, element)
        {
        }

        public IEnumerable<IMessage> GeneratedMessages
        {
            get { return (Element as GenerateMessageElement).GeneratedMessages; }
        }
    }
}
