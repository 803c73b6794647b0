using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.PipelineElements
{
    /// <summary>
    /// Action record for a group membership lookup. The caption embeds the group address and the
    /// raw lookup output is kept in Information.
    /// </summary>
    public class CheckGroupMembershipFlowElement : ActionElement
    {
        public string Information { get; private set; }

        /// <summary>
        /// Represents the act of looking up a group to determine membership status.
        /// </summary>
        /// <param name="mailAddress">The mail address of the group.</param>
        /// <param name="information">The raw information gathered as a result of the look up.</param>
        public CheckGroupMembershipFlowElement(string mailAddress, string information)
            : base(string.Format("Checking Group Membership ({0})", mailAddress))
        {
            this.Information = information;
        }
    }
}
