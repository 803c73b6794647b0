using System.Collections.Generic;

using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Represents a pipeline element for handling generation of messages e.g. Auto Response
    /// </summary>
    public abstract class GenerateMessageElement : Melmeto.PolicyProcessingEngine.PipelineElement
    {
        /// <summary>
        /// Every generated message is cloned so the record holds snapshots. A null sequence throws
        /// here.
        /// </summary>
        public GenerateMessageElement(IEnumerable<IMessage> generatedMessages)
        {
            List<IMessage> newList = new List<IMessage>();

            foreach (IMessage m in generatedMessages)
                newList.Add(m.Clone() as IMessage);

            GeneratedMessages = newList;
        }

        public IEnumerable<IMessage> GeneratedMessages { get; private set; }
    }
}
