/*
 * Supplies the fixed captions, tooltips, wizard page texts and icon that the console shows for
 * Image Analyzer policies, by overriding CapabilityResources members. Every member returns a
 * constant except the empty-list prompt, which is built on each read. Both icon properties share
 * one cached Icon instance.
 */
using System.Drawing;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
    /// <summary>
	/// CapabilityResources for the Image Analyzer Policy capability
	/// </summary>
    class IAResources : PolicyProcessingEngine.CapabilityResources
    {
        /// <summary>
        /// Read once for the type and returned by both Icon and PolicyIcon, so the capability and
        /// each of its policies show the same image.
        /// </summary>
        private static readonly Icon _icon = Icons.Filters;
        public override Icon Icon
        {
            get { return _icon; }
        }

        public override Icon PolicyIcon
        {
            get { return _icon; }
        }

        /// <summary>
        /// Caption for acting on a multiple selection; ClonePoliciesMenuCaption at the end is its
        /// clone counterpart, while DeletePolicyMenuCaption is the single-policy form.
        /// </summary>
        public override string DeletePoliciesMenuCaption
        {
            get { return "Delete selected Image Analyzer policies"; }
        }

        public override string DisplayName
        {
            get { return "Image Analyzer"; }
        }

        /// <summary>
        /// Plural caption; DisplayName holds the short form and SingularDisplayName the singular
        /// one.
        /// </summary>
        public override string NodeName
        {
            get { return "Image Analyzer Policies"; }
        }

        public override string EnabledLabel
        {
            get { return "Enable Image Analyzer Policies"; }
        }

        public override string NewPolicyTitle
        {
            get { return "New Image Analyzer Policy"; }
        }

        /// <summary>
        /// Toolbar captions stay one word ("New", "Clone", "Delete"), while the matching menu
        /// captions and tooltips name the policy type.
        /// </summary>
        public override string AddPolicyToolbarCaption
        {
            get { return "New"; }
        }

        public override string AddPolicyToolbarTooltip
        {
            get { return "Create a new Image Analyzer Policy"; }
        }

        public override string ClonePolicyToolbarCaption
        {
            get { return "Clone"; }
        }

        public override string ClonePolicyToolbarTooltip
        {
            get { return "Create a new Image Analyzer Policy based upon the selected policy"; }
        }

        public override string ClonePolicyMenuCaption
        {
            get { return "Clone Image Analyzer Policy"; }
        }

        public override string ClonePolicyMenuTooltip
        {
            get { return "Create a new Image Analyzer Policy based upon the selected policy"; }
        }

        public override string DeletePolicyMenuCaption
        {
            get { return "Delete Image Analyzer Policy"; }
        }

        public override string DeletePolicyMenuTooltop
        {
            // The menu and toolbar delete tooltips carry the same text, telling the user that
            // deletion only becomes permanent when the configuration is saved.
            get { return "Delete the selected Image Analyzer policy. The configuration must be saved to permanently delete the policy."; }
        }

        public override string DeletePolicyToolbarCaption
        {
            get { return "Delete"; }
        }

        public override string DeletePolicyToolbarTooltop
        {
            get { return "Delete the selected Image Analyzer policy. The configuration must be saved to permanently delete the policy."; }
        }

        public override string AddPolicyMenuCaption
        {
            get { return "New Image Analyzer Policy..."; }
        }

        public override string AddPolicyMenuTooltip
        {
            get { return "Create a new Image Analyzer policy"; }
        }

        public override string AddPolicySubMenuCaption
        {
            get { return "Image Analyzer Policy..."; }
        }

        /// <summary>
        /// Wizard pages each take a title and a description; these pairs cover the General,
        /// Conditions, Exclusions, Date Applicability and Next Policy pages.
        /// </summary>
        public override string WizardGeneralPageTitle
        {
            get { return "General"; }
        }

        public override string WizardGeneralPageDescription
        {
            get { return "Please enter a descriptive name for your Image Analyzer Policy. You can also add some comments describing your policy."; }
        }

        public override string WizardConditionsPageTitle
        {
            get { return "Conditions"; }
        }

        public override string WizardConditionsPageDescription
        {
            get { return "Please use the list of options below to define the Messages that you would like to include in this Image Analyzer policy."; }
        }

        public override string WizardExclusionsPageDescription
        {
            get { return "Please use the list of options below to define the Messages that you would like to exclude from this Image Analyzer policy."; }
        }

        public override string WizardExclusionsPageTitle
        {
            get { return "Exclusions"; }
        }

        public override string WizardDateRangePageTitle
        {
            get { return "Date Applicability"; }
        }

        public override string WizardDateRangePageDescription
        {
            get { return "Select a date range and pattern for your Disclaimer policy"; }
        }

        public override string FinishPolicyWizardDescription
        {
            get { return "Congratulations. Your new Image Analyzer policy has been successfully created. Click Finish to complete this Wizard."; }
        }

        public override string FinishPolicyWizardInstructions
        {
            get { return "Once you have completed this wizard, click Save to save your new policy or Cancel to discard it. When you click Save, this new Image Analyzer policy will be deployed to your Exchange Organization."; }
        }

        /// <summary>
        /// Labels for the two choices of whether processing moves on to the next policy of this
        /// type.
        /// </summary>
        public override string ProcessNextPolicyOfThisType
        {
            get { return "Process the next Image Analyzer policy"; }
        }

        public override string DontProcessAnyMorePoliciesOfThisType
        {
            get { return "Don't process any more Image Analyzer policies"; }
        }

        public override string WizardNextPolicyPageDescription
        {
            get { return "Select how policy processing will continue after this Image Analyzer policy has been applied/not applied"; }
        }

        public override string WizardNextPolicyPageTitle
        {
            get { return "Next Policy"; }
        }

        public override string TestWizardTitle
        {
            get { return "Test Image Analyzer policies"; }
        }

        /// <summary>
        /// Status texts for the disabled and enabled states of this policy type.
        /// </summary>
        public override string DisabledOperationWarning
        {
            get { return "Image Analyzer policies are disabled. No policies of this type will be processed"; }
        }

        public override string EnabledOperationInfo
        {
            get { return "Image Analyzer Policies are enabled. Enabled Policies of this type will be applied when the necessary conditions are met."; }
        }

        public override string SingularDisplayName
        {
            get { return "Image Analyzer Policy"; }
        }

        public override string EmptyPolicyListPrompt
        {
            // Built on each read because Environment.NewLine is inserted twice through {0}{0},
            // leaving a blank line between the two sentences; on Windows the gap is "\r\n\r\n".
            get { return System.String.Format("Manage policies to automatically search Emails for unacceptable visual imagery in your organization.{0}{0}Create a policy by clicking New.", System.Environment.NewLine); }
        }

        public override string ClonePoliciesMenuCaption
        {
            get { return "Clone selected Image Analyzer policies"; }
        }

        public override string EditPolicyTitle
        {
            get { return "Edit Image Analyzer Policy"; }
        }

        public override string FinishEditPolicyWizardDescription
        {
            get { return "Congratulations. Your Image Analyzer policy has been successfully edited. Click Finish to complete this Wizard."; }
        }

        public override string FinishEditPolicyWizardInstructions
        {
            get { return "Once you have completed this wizard, click Save to save your changes or Cancel to discard them. When you click Save, this Image Analyzer policy will be deployed to your Exchange Organization."; }
        }
    }
}
