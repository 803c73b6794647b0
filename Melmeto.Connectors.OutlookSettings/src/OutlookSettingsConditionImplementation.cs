/*
 * Base class for Outlook settings conditions that adapts the engine's generic evaluation call into
 * a typed call for subclasses. The pipeline overload casts the operand to OutlookUser, asks the
 * subclass for a match, records the decision on the operand, and returns the result.
 */
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using System.Collections.Specialized;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.OutlookSettings
{
    public abstract class OutlookSettingsConditionImplementation : ConditionImplementation
    {
        protected override void DefineProperties()
        {
            // There is no default implementation of properties.
        }

        #region DoEvaluation

        protected override bool DoEvaluation(PipelineOperand operand, PipelineSubmissionArgs args, ref string summary)
        {
            // The "as" cast gives null for any operand that is not an OutlookUser, and subclasses
            // then receive null.
            bool matches = DoEvaluation(operand as OutlookUser, ref summary);
      
            // Records the decision after evaluation, together with the current Exception value, so
            // the operand's flow shows both the outcome and any error.
            operand.RecordFlow(new DecisionElement(this, matches, this.Exception));

            return matches;
        }

        protected abstract bool DoEvaluation(OutlookUser outlookUser, ref string summary);
        
        #endregion

        /// <summary>
        /// Subclasses return the directory entries the condition can match, loaded with the
        /// requested properties.
        /// </summary>
        public abstract LocalDirectoryEntrySet GetAffectedSet(StringCollection requiredProperties);

        /// <summary>
        /// The default adds no properties to the collection; subclasses override it to request
        /// directory properties they need.
        /// </summary>
        public virtual void GetRequiredProperties(StringCollection requiredProperties)
        {
            
        }
    }
}
