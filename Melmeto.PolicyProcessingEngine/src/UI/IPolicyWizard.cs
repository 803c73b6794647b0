/*
 * Declares a disposable wizard over a settable Policy; Show returns a DialogResult and WizardForm
 * exposes the underlying Form.
 */
using System;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.PolicyProcessingEngine.UI
{
    public interface IPolicyWizard : IDisposable
    {
        Policy Policy { get; set; }
        DialogResult Show();
        Form WizardForm { get; }
    }
}
