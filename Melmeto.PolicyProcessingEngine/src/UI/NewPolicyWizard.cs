/*
 * Builds a three-page policy wizard with name, conditions and finish pages, each linked to its
 * next and previous page. The conditions page's selector is bound to the policy's condition list.
 * NewPolicyWizard adds a form whose title names the policy's connector and capability.
 */
namespace Melmeto.PolicyProcessingEngine.UI
{
    using Melmeto.Common.UI.Wizard;

    using System.ComponentModel;
    using System.Windows.Forms;

    using Melmeto.Common;
    
    public abstract class PolicyWizard : Wizard
    {
        /// <summary>
        /// Whether a policy wizard creates a policy or edits one.
        /// </summary>
        public enum Mode
        {
            New,
            Edit
        }

        private Policy _policy;

        /// <summary>
        /// policy must be non-null, because policy.Conditions is read directly.
        /// </summary>
        public PolicyWizard(Policy policy)
            : base()
        {
            Policy = policy;

            PolicyNamePage namePage = new PolicyNamePage();
            FinishWizardPage finishPage = new FinishWizardPage();
            PolicyConditionPage conditionsPage = new PolicyConditionPage();

            namePage.Policy = policy;
            namePage.Title = "Introduction";
            namePage.NextPage = conditionsPage;

            conditionsPage.PreviousPage = namePage;
            // This binding fills and ticks the selector's list at construction time.
            conditionsPage.ConditionSelector.Conditions = policy.Conditions;
            conditionsPage.Title = "Conditions";
            conditionsPage.NextPage = finishPage;

            finishPage.Title = "Completion";
            finishPage.Description = "Custom description for the last page";
            finishPage.PreviousPage = conditionsPage;

            // Pages are added in navigation order.
            this.AddPage(namePage);
            this.AddPage(conditionsPage);
            this.AddPage(finishPage);
        }

        public Policy Policy
        {
            get
            {
                return _policy;
            }

            set
            {
                _policy = value;
            }
        }
    }

    public class NewPolicyWizard : PolicyWizard
    {
        public NewPolicyWizard(Policy policy)
            : base(policy)
        {
        }

        protected override WizardForm CreateWizardForm()
        {
            // The form is built around this wizard, so Policy must already be set when it is
            // called.
            WizardForm result = new WizardForm(this);
            result.Title = "New Melmeto Policy "; 
            // Capability, its Connector and both Declarations must be non-null. Connector "A" and
            // capability "B" give "New Melmeto Policy (A - B)".
            result.Title += "(" + Policy.Capability.Connector.Declaration.Name + " - " + Policy.Capability.Declaration.Name + ")";
            return result;
        }
    }


}
