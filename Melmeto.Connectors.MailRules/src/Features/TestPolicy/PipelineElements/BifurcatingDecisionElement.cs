using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Represents the completion of a flow element which resulted in either a signature application or not, but caused a bifurcation (the message got some recipients only)
    /// </summary>
    public class BifurcatingDecisionElement : DecisionElement
    {
        /// <summary>
        /// Gets the instance ID of the processing thread created as a result of bifurcation
        /// </summary>
        public long Instance { get; private set; }

        public BifurcatingDecisionElement(ConditionImplementation implementation, bool success, bool exception, long instance)
            : base(implementation, success, exception)
        {
            Instance = instance;
        }

        public override string ToString()
        {
            // The new instance id is appended to the base text. For example, instance 7 gives
            // "<base>. Message bifurcated creating instance 7".
            return string.Format("{0}. Message bifurcated creating instance {1}", base.ToString(), Instance.ToString());
        }
    }
}
