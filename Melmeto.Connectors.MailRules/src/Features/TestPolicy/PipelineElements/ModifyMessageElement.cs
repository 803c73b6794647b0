using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Represents the modification of a mail message.
    /// </summary>
    public abstract class ModifyMessageElement : Melmeto.PolicyProcessingEngine.PipelineElement
    {
    }
}
