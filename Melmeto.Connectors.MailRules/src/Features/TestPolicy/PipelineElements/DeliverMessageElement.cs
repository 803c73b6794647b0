namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Represents the delivery of a message as the last pipeline step.
    /// </summary>
    public class DeliverMessageElement : ModifyMessageElement
    {
    }
}
