/*
 * Pipeline action element that marks the expansion of a group address into its member addresses,
 * labelled "Group Expansion (address)".
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient
{
    /// <summary>
    /// Element that indicates that group expansion has occurred and all addresses are expanded with group member addresses
    /// </summary>
    public class GroupExpansionFlowElement : ActionElement
    {
        public GroupExpansionFlowElement(string mailAddress)
            : base(string.Format("Group Expansion ({0})", mailAddress))
        {
        }
    }
}
