/*
 * Records whether a date applicability check held, storing isApplicable as the inherited Passed
 * flag.
 */
namespace Melmeto.PolicyProcessingEngine
{
    public class DateApplicabilityElement : ConditionElement
    {
        #region Constructors

        public DateApplicabilityElement(string label, bool isApplicable) 
            : base(label, isApplicable)
        {
        }

        #endregion
    }
}
