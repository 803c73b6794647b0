/*
 * Decision element for a recipient condition whose result split the message; it records the number
 * of the new message instance.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient
{
    /// <summary>
    /// Decision element for Recipient conditions that result in bifurcation
    /// </summary>
    public class BifurcatingDecisionElement : DecisionElement
    {
        public BifurcatingDecisionElement(ConditionImplementation implementation,
                bool success, bool exception, long instance)
            : base(implementation, success, exception)
        {
            this.Instance  = instance;
        }

        public long Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Appends the instance to the base text: base text "X" with instance 2 becomes "X. Message
        /// bifurcated creating instance 2".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}. Message bifurcated creating instance {1}", 
                base.ToString(), Instance.ToString());
        }
    }
}
