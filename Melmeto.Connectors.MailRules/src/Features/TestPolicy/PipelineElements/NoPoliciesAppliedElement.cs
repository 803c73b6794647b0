/*
 * Pipeline record holding the reasons why no policy was applied. The array is stored as passed,
 * not copied.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Indicates that no policies were applied
    /// </summary>
    class NoPoliciesAppliedElement : Melmeto.PolicyProcessingEngine.PipelineElement
    {
        public string[] Reasons { get; private set; }

        public NoPoliciesAppliedElement(string[] reasons)
        {
            this.Reasons = reasons;
        }
    }
}
