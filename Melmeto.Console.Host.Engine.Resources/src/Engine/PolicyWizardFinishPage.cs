// Own engine code: the last page of a policy wizard, written from its caller (007 CapabilityScenarioWizard).
using System;
using Melmeto.Common.UI.Wizard;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Console
{
    /// <summary>
    /// The completion page of a policy wizard: it tells the user what Finish does with the policy.
    /// </summary>
    public class PolicyWizardFinishPage : FinishWizardPage
    {
        private readonly PolicyWizard.Mode m_Mode;

        public PolicyWizardFinishPage(PolicyWizard.Mode mode)
        {
            m_Mode = mode;
            Title = "Completion";
        }

        public PolicyWizard.Mode Mode
        {
            get { return m_Mode; }
        }

        /// <summary>
        /// The policy the wizard creates or edits.
        /// </summary>
        public Policy Policy { get; set; }

        /// <summary>
        /// Shows the capability's finish text for the mode: what Finish does, then what to do next.
        /// </summary>
        public override void Show(EventArgs e)
        {
            CapabilityResources resources = Policy != null && Policy.Capability != null && Policy.Capability.Settings != null
                ? Policy.Capability.Settings.Resources
                : null;
            // A capability may give no edit-wizard wording (NotSupportedException): the page says what Finish does.
            if (resources != null && (m_Mode == PolicyWizard.Mode.New || EditWordingOf(resources)))
            {
                string description = m_Mode == PolicyWizard.Mode.New ? resources.FinishPolicyWizardDescription : resources.FinishEditPolicyWizardDescription;
                string instructions = m_Mode == PolicyWizard.Mode.New ? resources.FinishPolicyWizardInstructions : resources.FinishEditPolicyWizardInstructions;
                Description = string.IsNullOrEmpty(instructions) ? description : description + Environment.NewLine + instructions;
            }
            else if (m_Mode == PolicyWizard.Mode.Edit)
                Description = "Click Finish to keep the changes to the policy.";
            base.Show(e);
        }

        private static bool EditWordingOf(CapabilityResources resources)
        {
            try
            {
                return resources.FinishEditPolicyWizardDescription != null;
            }
            catch (NotSupportedException)
            {
                return false;
            }
        }
    }
}
