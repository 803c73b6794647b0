/*
 * Pipeline action element that marks a group membership check for one address.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.PipelineElements;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient
{
    /// <summary>
    /// Element that indicates that group lookup will appear against the specified address
    /// </summary>
    public class CheckGroupMembershipFlowElement : ActionElement
    {
        /// <summary>
        /// The label reads "Checking Group Membership (address)"; a null address leaves the
        /// parentheses empty.
        /// </summary>
        public CheckGroupMembershipFlowElement(string mailAddress)
            : base(string.Format("Checking Group Membership ({0})", mailAddress))
        {
        }
    }
}
