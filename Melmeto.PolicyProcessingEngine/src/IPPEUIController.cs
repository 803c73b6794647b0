using System.Windows.Forms;
using System.Drawing;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Controls the abstract and specific user interface of the Policy Processing Engine.
    /// </summary>
    /// <remarks>Used in the dependency injection</remarks>
    public interface IPPEUIController
    {
        /// <summary>
        /// Creates a standard policy wizard using the supplied parameters.
        /// </summary>
        /// <param name="newPolicy">The policy to edit.</param>
        /// <param name="title">Title to be used in the dialog.</param>
        /// <param name="policyIcon">Icon to display in the dialog.</param>
        /// <returns></returns>
        IPolicyWizard CreateStandardPolicyWizard(Policy newPolicy, string title, Icon policyIcon);

        /// <summary>
        /// Initializes a <see cref="Policy"/> with specific UI information according to
        /// the <see cref="IPPEUIController"/> you compiled Melmeto with.
        /// </summary>
        /// <param name="newPolicy">The policy in question.</param>
        void InitializePolicyUI(Policy newPolicy);

        /// <summary>
        /// The class wrapper around Form.ShowDialog - simply give it the form
        /// you need and it shows.  This was in place on the idea that several
        /// UI objects depends on the process running as a Service or console,
        /// which should not need MessageBox.Show() calls with IWin32Window
        /// handles, but could display dialogs inappropriate for their running
        /// environment if it were to run as a service.
        /// </summary>
        /// <param name="form">The form to show.</param>
        DialogResult ShowDialog(Form form);

        /// <summary>
        /// This is a message box counterpart to ShowDialog, so that implementations can control how
        /// prompts appear depending on whether the process runs as a service or console.
        /// </summary>
        DialogResult ShowMessageBox(string message, string caption, MessageBoxIcon icon, MessageBoxButtons buttons);

        /// <summary>
        /// Used from the Exceptions interface - spins the main tree control into position.
        /// </summary>
        /// <param name="owner">The owner of the selection.</param>
        /// <param name="tabOwner">The owner tab to display in the selection.</param>
        void TurnTo(PPEObject owner, PPEObject tabOwner);
    }
}
