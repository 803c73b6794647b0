/*
 * Records one rule decision in the evaluation trace: the condition implementation that was
 * checked, its boolean result and whether an exception occurred during the check. The trace shows
 * it by its configuration text and its outcome through ResultText.
 */
using Melmeto.Management;
using Melmeto.Policy.Conditions;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Represents result of rule validating
    /// </summary>
    public class DecisionElement : PipelineElement
    {
        /// <summary>
        /// Gets the condition implementation that was validated
        /// </summary>
        public ConditionImplementation ConditionImplementation { get; private set; }

        /// <summary>
        /// Gets validation result, whether this particular condition passed or not
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// Gets whether there was exception during validation
        /// </summary>
        public bool Exception { get; private set; }

        /// <summary>
        /// Gets text representation of the Result
        /// </summary>
        public virtual string ResultText
        {
            // Virtual, so derived types can supply other wording; the base gives True or False.
            get
            {
                return Result.ToString();
            }
        }

        #region Constructors

        public DecisionElement(ConditionImplementation conditionImplementation, bool result, bool exception)
        {
            ConditionImplementation = conditionImplementation;
            Result = result;
            Exception = exception;
        }

        #endregion

        public override string ToString()
        {
            // Reads Configuration through the stored implementation, so a null implementation
            // passed to the constructor fails here.
            return ConditionImplementation.Configuration.ToString();
        }
    }
}
