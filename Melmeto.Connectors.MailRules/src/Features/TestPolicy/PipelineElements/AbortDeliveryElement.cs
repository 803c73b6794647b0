namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Represents the execution of a policy that prevents delivery.
    /// </summary>
    public class AbortDeliveryElement : Melmeto.PolicyProcessingEngine.PipelineElement
    {
    }
}
