/*
 * Supplies the fixed English text and the icon the management UI shows for disclaimer policies:
 * names, toolbar and menu captions and tooltips, wizard page titles and descriptions, and status
 * messages. Most members return a string literal, the icon comes from the shared Icons resource,
 * and three edit-wizard members throw instead. Nothing here changes after construction.
 */
using System;
using System.Drawing;

using Melmeto.Connectors.MailRules;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;

using System.Security.Permissions;
using Melmeto.Connectors.MailRules.Resources;

namespace Melmeto.Connectors.MailRules.Disclaimers
{
    public class Resources : CapabilityResources
    {
        /// <summary>
        /// Static, so every instance shares one Icon object, taken from Icons.Disclaimer once when
        /// the class is initialized.
        /// </summary>
        private static Icon _icon = Icons.Disclaimer;

        public override Icon Icon
        {
            get { return _icon; }
        }

        /// <summary>
        /// Returns the same object as Icon.
        /// </summary>
        public override Icon PolicyIcon
        {
            get
            {
                return _icon;
            }
        }

        /// <summary>
        /// Plural wording for acting on several selected policies; the singular forms are
        /// DeletePolicyMenuCaption and ClonePolicyMenuCaption below.
        /// </summary>
        public override string DeletePoliciesMenuCaption
        {
            get { return "Delete Selected Disclaimer Policies"; }
        }

        public override string ClonePoliciesMenuCaption
        {
            get { return "Clone Selected Disclaimer Policies"; }
        }

        /// <summary>
        /// Plural name for the capability; SingularDisplayName gives the one-policy form.
        /// </summary>
        public override string DisplayName
        {
            get { return "Disclaimers"; }
        }
        
        public override string NodeName
        {
            get { return "Disclaimer Policies"; }
        }

        /// <summary>
        /// Label for the switch that turns the whole capability on or off; DisabledOperationWarning
        /// and EnabledOperationInfo describe the two states.
        /// </summary>
        public override string EnabledLabel
        {
            get
            {
                return "Enable Disclaimer Policies";
            }
        }

        /// <summary>
        /// Title for creating a policy; EditPolicyTitle, its edit counterpart, throws.
        /// </summary>
        public override string NewPolicyTitle
        {
            get
            {
                return "New Disclaimer Policy";
            }
        }

        /// <summary>
        /// Short toolbar labels New, Clone and Delete, each paired with a longer tooltip that names
        /// the policy type.
        /// </summary>
        public override string AddPolicyToolbarCaption
        {
            get
            {
                return "New";
            }
        }

        public override string AddPolicyToolbarTooltip
        {
            get
            {
                return "Create a new Disclaimer Policy";
            }
        }

        public override string ClonePolicyToolbarCaption
        {
            get
            {
                return "Clone";
            }
        }

        public override string ClonePolicyToolbarTooltip
        {
            get
            {
                return "Create a new Disclaimer Policy based upon the selected policy";
            }
        }

        public override string ClonePolicyMenuCaption
        {
            get
            {
                return "Clone Disclaimer Policy";
            }
        }

        public override string ClonePolicyMenuTooltip
        {
            get
            {
                return "Create a new Disclaimer Policy based upon the selected policy";
            }
        }

        public override string DeletePolicyMenuCaption
        {
            get
            {
                return "Delete Disclaimer Policy";
            }
        }

        /// <summary>
        /// Tells the user that deletion takes effect only after saving; the toolbar tooltip uses
        /// the same text.
        /// </summary>
        public override string DeletePolicyMenuTooltop
        {
            get
            {
                return "Delete the selected Disclaimer policy. The configuration must be saved to permanently delete the policy.";
            }
        }

        public override string DeletePolicyToolbarCaption
        {
            get
            {
                return "Delete";
            }
        }

        public override string DeletePolicyToolbarTooltop
        {
            get
            {
                return "Delete the selected Disclaimer policy. The configuration must be saved to permanently delete the policy.";
            }
        }

        /// <summary>
        /// Menu form of the New action; AddPolicySubMenuCaption is a shorter variant for a submenu.
        /// </summary>
        public override string AddPolicyMenuCaption
        {
            get
            {
                return "New Disclaimer Policy...";
            }
        }

        public override string AddPolicyMenuTooltip
        {
            get
            {
                return "Create a new Disclaimer policy";
            }
        }

        public override string AddPolicySubMenuCaption
        {
            get
            {
                return "Disclaimer Policy...";
            }
        }

        /// <summary>
        /// Wizard pages come as title and description pairs: General, Conditions, Exclusions, Date
        /// Applicability and Next Policy.
        /// </summary>
        public override string WizardGeneralPageTitle
        {
            get
            {
                return "General";
            }
        }

        /// <summary>
        /// Asks for a name and optional comments on the General page.
        /// </summary>
        public override string WizardGeneralPageDescription
        {
            get
            {
                return "Please enter a descriptive name for your Disclaimer Policy. You can also add some comments describing your policy.";
            }
        }

        public override string WizardConditionsPageTitle
        {
            get
            {
                return "Conditions";
            }
        }

        public override string WizardConditionsPageDescription
        {
            get
            {
                return "Please use the list of options below to define the Messages that you would like to include in this Disclaimer policy.";
            }
        }

        /// <summary>
        /// Exclusions wording mirrors the Conditions text, with "exclude" in place of "include".
        /// </summary>
        public override string WizardExclusionsPageDescription
        {
            get
            {
                return "Please use the list of options below to define the Messages that you would like to exclude from this Disclaimer policy.";
            }
        }

        public override string WizardExclusionsPageTitle
        {
            get
            {
                return "Exclusions";
            }
        }

        public override string WizardDateRangePageTitle
        {
            get
            {
                return "Date Applicability";
            }
        }

        public override string WizardDateRangePageDescription
        {
            get
            {
                return "Select a date range and pattern for your Disclaimer policy";
            }
        }

        /// <summary>
        /// Shown once a new policy has been created, paired with FinishPolicyWizardInstructions.
        /// </summary>
        public override string FinishPolicyWizardDescription
        {
            get
            {
                return "Congratulations. Your new Disclaimer policy has been successfully created. Click Finish to complete this Wizard.";
            }
        }

        public override string FinishPolicyWizardInstructions
        {
            get
            {
                // Tells the user the new policy is kept only when Save is clicked.
                return "Once you have completed this wizard, click Save to save your new policy or Cancel to discard it. When you click Save, this new disclaimer will be deployed to your Exchange Organization.";
            }
        }

        /// <summary>
        /// Labels for the two choices on the Next Policy page: continue with the next disclaimer
        /// policy, or stop processing them.
        /// </summary>
        public override string ProcessNextPolicyOfThisType
        {
            get
            {
                return "Process the next Disclaimer policy";
            }
        }

        public override string DontProcessAnyMorePoliciesOfThisType
        {
            get
            {
                return "Don't process any more Disclaimer policies";
            }
        }

        public override string WizardNextPolicyPageDescription
        {
            get
            {
                return "Select how policy processing will continue after this Disclaimer policy has been applied/not applied";
            }
        }

        public override string WizardNextPolicyPageTitle
        {
            get
            {
                return "Next Policy";
            }
        }

        /// <summary>
        /// All three edit-wizard members throw NotSupportedException, so any caller that reads them
        /// for this capability gets an exception instead of text.
        /// </summary>
        public override string FinishEditPolicyWizardDescription
        {
            get { throw new NotSupportedException(); }
        }

        public override string FinishEditPolicyWizardInstructions
        {
            get { throw new NotSupportedException(); }
        }

        public override string EditPolicyTitle
        {
            get { throw new NotSupportedException(); }
        }

        #region Test Policies Resources

        /// <summary>
        /// Title for the wizard that tests disclaimer policies.
        /// </summary>
        public override string TestWizardTitle
        {
            get { return "Test Disclaimer policies"; }
        }

        #endregion

        /// <summary>
        /// Status text shown while the capability is disabled; EnabledOperationInfo is its
        /// counterpart.
        /// </summary>
        public override string DisabledOperationWarning
        {
            get { return "Disclaimer policies are disabled. No policies of this type will be processed"; }
        }

        public override string EnabledOperationInfo
        {
            get { return "Disclaimer Policies are enabled. Enabled Policies of this type will be applied when the necessary conditions are met."; }
        }

        /// <summary>
        /// Singular form, for a single policy.
        /// </summary>
        public override string SingularDisplayName
        {
            get { return "Disclaimer Policy"; }
        }

        public override string EmptyPolicyListPrompt
        {
            // {0} is Environment.NewLine and appears twice, so a blank line separates the two
            // sentences; on Windows that gives two CR LF pairs.
            get { return string.Format("Manage policies to automatically add disclaimers to Emails in your organization.{0}{0}Create a policy by clicking New.", Environment.NewLine); }
        }
    }
}
