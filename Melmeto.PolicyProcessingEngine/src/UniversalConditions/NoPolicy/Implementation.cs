using System;
using System.Linq;

namespace Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy
{
    /// <summary>
    /// Evaluates to true only when none of the applied policies is among the policies listed by the
    /// owning policy's capability.
    /// </summary>
    public class Implementation : ConditionImplementation
    {
        #region ConditionImplementation

        /// <summary>
        /// Performs the evaluation of the condition.
        /// </summary>
        protected override bool DoEvaluation(PipelineOperand operand, PipelineSubmissionArgs args, ref string summary)
        {
            // Return false (meaning that the condition has failed) if one of the 
            // 'other' policies has already been evaluated to true.
            foreach (Policy policy in operand.PoliciesApplied)
            {
                // One match is enough to fail, so the loop stops at the first hit.
                if( Configuration.Condition.Policy.Capability.Policies.Contains( policy.Id ) )
                {
                    return false;
                }
            }

            // Return true (meaning the condition evaluated as true) if we got 
            // this far with no ancestors evaluating to true.
            return true;
        }

        /// <summary>
        /// Implementation overrides this method to supply available property references
        /// </summary>
        protected override void DefineProperties()
        {
            // No properties implemented
        }

        #endregion
    }
}
