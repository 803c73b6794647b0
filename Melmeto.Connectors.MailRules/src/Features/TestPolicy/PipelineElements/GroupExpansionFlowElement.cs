using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Action record whose caption names the expanded group's address. It carries no other data.
    /// </summary>
    public class GroupExpansionFlowElement : ActionElement
    {
        /// <summary>
        /// Represents the act of expanding a group for the purpose of evaluating the content of the group.
        /// </summary>
        /// <param name="mailAddress">The mail address of the group.</param>
        public GroupExpansionFlowElement(string mailAddress)
            : base(string.Format("Group Expansion ({0})", mailAddress))
        {
        }
    }
}
