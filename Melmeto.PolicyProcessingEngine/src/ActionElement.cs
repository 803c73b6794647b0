/*
 * Records a labelled action step in the evaluation trace; its text form is just the label.
 */
namespace Melmeto.PolicyProcessingEngine
{
    public class ActionElement : PipelineElement
    {
        #region Constructors

        public ActionElement(string label)
        {
            Label = label;
        }

        #endregion

        public string Label { get; private set; }

        public override string ToString()
        {
            return Label;
        }
    }
}
