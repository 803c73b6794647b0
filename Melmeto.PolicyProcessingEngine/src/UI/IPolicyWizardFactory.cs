using System.Drawing;

namespace Melmeto.PolicyProcessingEngine.UI
{
    /// <summary>
    /// Creates policy wizard instances.
    /// </summary>
    public interface IPolicyWizardFactory
    {
        /// <summary>
        /// Creates a policy wizard that is opened when the user requests to create a new
        /// policy.
        /// </summary>
        /// <param name="newPolicy">The policy to create.</param>
        /// <param name="title">The title bar text.</param>
        /// <param name="policyIcon">The icon shown in the top-left of the dialog.</param>
        /// <returns></returns>
        IPolicyWizard Create(Policy newPolicy, string title, Icon policyIcon);
    }
}
