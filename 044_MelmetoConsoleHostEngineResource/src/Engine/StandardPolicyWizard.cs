// Own engine code (issue 13): the policy wizard the console hands out for IPPEUIController.CreateStandardPolicyWizard.
using System.Drawing;
using System.Windows.Forms;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Console.Wizards
{
    /// <summary>
    /// The new-policy wizard (name, conditions, completion) as an <see cref="IPolicyWizard"/>.
    /// </summary>
    public class StandardPolicyWizard : NewPolicyWizard, IPolicyWizard
    {
        public StandardPolicyWizard(Policy policy, string title, Icon policyIcon)
            : base(policy)
        {
        }

        Form IPolicyWizard.WizardForm
        {
            get { return WizardForm; }
        }
    }
}
