/*
 * Declares a pipeline element whose behaviour comes entirely from RecipientDecisionElement, adding
 * no members of its own.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    public class BetweenDecisionElement : RecipientDecisionElement
    {
        /// <summary>
        /// Both arguments go unchanged to the base constructor, and nothing is checked here.
        /// </summary>
        public BetweenDecisionElement(ConditionImplementation conditionImplementation, bool exception)
            : base(conditionImplementation, exception) { }
    }
}
