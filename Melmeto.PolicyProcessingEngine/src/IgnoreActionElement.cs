/*
 * Marks an action step as an ignore action; otherwise identical to ActionElement.
 */
namespace Melmeto.PolicyProcessingEngine
{
    public class IgnoreActionElement : ActionElement
    {
        public IgnoreActionElement(string label) : base(label)
        {
        }
    }
}
