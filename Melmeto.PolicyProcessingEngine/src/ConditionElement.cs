/*
 * Base for trace steps recording a labelled pass-or-fail outcome; subclasses set both values
 * through this constructor, and private setters keep them fixed afterwards.
 */
namespace Melmeto.PolicyProcessingEngine
{
    public abstract class ConditionElement : PipelineElement
    {
        #region Propertys

        /// <summary>
        /// Gets whether condition passed or not
        /// </summary>
        public bool Passed { get; private set; }

        /// <summary>
        /// Gets pipeline element label
        /// </summary>
        public string Label { get; private set; }

        #endregion

        public ConditionElement(string label, bool passed)
        {
            Label = label;
            Passed = passed;
        }
    }
}
