// Own engine code: the policy wizard the console hands out for IPPEUIController.CreateStandardPolicyWizard.
using System.Drawing;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console.Elements;

namespace Melmeto.Console.Wizards
{
    /// <summary>
    /// The new-policy wizard (name, conditions, the pages of the capability's configuration (its WizardPanels, e.g. a
    /// template and its preview), completion) as an <see cref="IPolicyWizard"/>.
    /// </summary>
    public class StandardPolicyWizard : NewPolicyWizard, IPolicyWizard
    {
        public StandardPolicyWizard(Policy policy, string title, Icon policyIcon)
            : base(policy)
        {
            WizardPage after = WizardPages[WizardPages.Count - 2];
            foreach (Control panel in policy.Configuration.WizardPanels ?? new Control[0])
            {
                PagePanel<Policy> pagePanel = panel as PagePanel<Policy> ?? new MelmetoConsolePanelHost<Policy>((IMelmetoConsolePanel<Policy>)panel);
                WizardPage page = new WizardPagePanelHost<Policy>(policy, pagePanel);
                AddPageAfter(page, after);
                after = page;
            }
        }

        Form IPolicyWizard.WizardForm
        {
            get { return WizardForm; }
        }
    }
}
