/*
 * Runs the universal no-policy evaluation and then records its outcome in the operand's flow
 * history.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Conditions.NoPreviousPolicy
{
    internal class Implementation : PolicyProcessingEngine.UniversalConditions.NoPolicy.Implementation
    {
        #region Methods

        protected override bool DoEvaluation(PipelineOperand operand, PipelineSubmissionArgs args, ref string summary)
        {
            var result = base.DoEvaluation(operand, args, ref summary);

            // Logs this condition, its result and the inherited Exception value as a
            // DecisionElement. The result is then returned unchanged.
            operand.RecordFlow(new DecisionElement(this, result, Exception));

            return result;
        }

        #endregion
    }
}
