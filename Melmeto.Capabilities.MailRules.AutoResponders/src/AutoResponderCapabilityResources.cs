/*
 * Supplies the fixed text and icons that the policy console shows for auto-responder policies:
 * menu and toolbar captions and tooltips, wizard page titles and descriptions, status messages and
 * the empty-list prompt. Every member is a read-only override of CapabilityResources that returns
 * a literal or a static field, so nothing here depends on policy state. Both icons come from the
 * same Icons.Policy resource, read once into static fields.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AutoResponders.Resources;
using System.Drawing;

namespace Melmeto.Capabilities.MailRules.AutoResponders
{
    class AutoResponderCapabilityResources : CapabilityResources
    {
        /// <summary>
        /// Static readonly fields read the icon once per type and give every caller the same Icon
        /// instance, instead of fetching the resource on each property read.
        /// </summary>
        private static readonly Icon _icon = Icons.Policy;
        private static readonly Icon _policyIcon = Icons.Policy;

        #region Information
        public override Icon Icon
        {
            get { return _icon; }
        }

        public override Icon PolicyIcon
        {
            get { return _policyIcon; }
        }

        /// <summary>
        /// Bulk actions on a selection use plural wording, while the single-policy captions below
        /// use the singular.
        /// </summary>
        public override string DeletePoliciesMenuCaption
        {
            get { return "Delete selected Auto Responder policies"; }
        }

        public override string DisplayName
        {
            get { return "Auto Responder"; }
        }

        public override string NodeName
        {
            get { return "Auto Responder Policies"; }
        }

        /// <summary>
        /// The text for enabling the auto-responder policies as a group. DisabledOperationWarning
        /// and EnabledOperationInfo below describe the two resulting states.
        /// </summary>
        public override string EnabledLabel
        {
            get { return "Enable Auto Responder Policies"; }
        }

        public override string NewPolicyTitle
        {
            get { return "New Auto Responder Policy"; }
        }

        /// <summary>
        /// Toolbar captions are single words, and the matching tooltips carry the full description.
        /// </summary>
        public override string AddPolicyToolbarCaption
        {
            get { return "New"; }
        }

        public override string AddPolicyToolbarTooltip
        {
            get { return "Create a new Auto Responder Policy"; }
        }

        public override string ClonePolicyToolbarCaption
        {
            get { return "Clone"; }
        }

        public override string ClonePolicyToolbarTooltip
        {
            get { return "Create a new Auto Responder Policy based upon the selected policy"; }
        }

        public override string ClonePolicyMenuCaption
        {
            get { return "Clone Auto Responder Policy"; }
        }

        public override string ClonePolicyMenuTooltip
        {
            get { return "Create a new Auto Responder Policy based upon the selected policy"; }
        }

        public override string DeletePolicyMenuCaption
        {
            get { return "Delete Auto Responder Policy"; }
        }

        /// <summary>
        /// Both delete tooltips tell the user that removal becomes permanent only after the
        /// configuration is saved.
        /// </summary>
        public override string DeletePolicyMenuTooltop
        {
            get { return "Delete the selected Auto Responder policy. The configuration must be saved to permanently delete the policy."; }
        }

        public override string DeletePolicyToolbarCaption
        {
            get { return "Delete"; }
        }

        public override string DeletePolicyToolbarTooltop
        {
            get { return "Delete the selected Auto Responder policy. The configuration must be saved to permanently delete the policy."; }
        }

        public override string AddPolicyMenuTooltip
        {
            get { return "Create a new Auto Responder policy"; }
        }

        public override string AddPolicySubMenuCaption
        {
            get { return "Auto Responder Policy..."; }
        }

        /// <summary>
        /// The wizard strings come as a title and description pair for each page: General,
        /// Conditions, Exclusions, Date Applicability and Next Policy.
        /// </summary>
        public override string WizardGeneralPageTitle
        {
            get { return "General"; }
        }

        public override string WizardGeneralPageDescription
        {
            get { return "Please enter a descriptive name for your Auto Responder Policy. You can also add some comments describing your policy."; }
        }

        public override string WizardConditionsPageTitle
        {
            get { return "Conditions"; }
        }

        public override string WizardConditionsPageDescription
        {
            get { return "Please use the list of options below to define the Messages that you would like to include in this Auto Responder policy."; }
        }

        /// <summary>
        /// Mirrors the Conditions wording but describes messages to leave out instead of messages
        /// to include.
        /// </summary>
        public override string WizardExclusionsPageDescription
        {
            get { return "Please use the list of options below to define the Messages that you would like to exclude from this Auto Responder policy."; }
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

        /// <summary>
        /// The instructions tell the user that Save deploys the new policy and Cancel discards it.
        /// </summary>
        public override string FinishPolicyWizardDescription
        {
            get { return "Congratulations. Your new Auto Responder policy has been successfully created. Click Finish to complete this Wizard."; }
        }

        public override string FinishPolicyWizardInstructions
        {
            get { return "Once you have completed this wizard, click Save to save your new policy or Cancel to discard it. When you click Save, this new Auto Responder policy will be deployed to your Exchange Organization."; }
        }

        public override string EditPolicyTitle
        {
            get { return "Edit Auto Responder Policy"; }
        }

        public override string FinishEditPolicyWizardDescription
        {
            get { return "Congratulations. Your Auto Responder policy has been successfully edited. Click Finish to complete this Wizard."; }
        }

        public override string FinishEditPolicyWizardInstructions
        {
            get { return "Once you have completed this wizard, click Save to save your changes or Cancel to discard them. When you click Save, this Auto Responder policy will be deployed to your Exchange Organization."; }
        }

        /// <summary>
        /// The two choices for what follows this policy: go on to the next auto-responder policy,
        /// or stop processing them.
        /// </summary>
        public override string ProcessNextPolicyOfThisType
        {
            get { return "Process the next Auto Responder policy"; }
        }

        public override string DontProcessAnyMorePoliciesOfThisType
        {
            get { return "Don't process any more Auto Responder policies"; }
        }

        public override string WizardNextPolicyPageDescription
        {
            get { return "Select how policy processing will continue after this Auto Responder policy has been applied/not applied"; }
        }

        public override string WizardNextPolicyPageTitle
        {
            get { return "Next Policy"; }
        }

        public override string TestWizardTitle
        {
            get { return "Test Auto Responder policies"; }
        }

        public override string DisabledOperationWarning
        {
            get { return "Auto Responder policies are disabled. No policies of this type will be processed"; }
        }

        public override string EnabledOperationInfo
        {
            get { return "Auto Responder Policies are enabled. ModifyRecipients Policies of this type will be applied when the necessary conditions are met."; }
        }

        public override string SingularDisplayName
        {
            get { return "Auto Responder Policy"; }
        }

        /// <summary>
        /// string.Format puts Environment.NewLine in both {0} slots, which leaves a blank line
        /// between the two sentences.
        /// </summary>
        public override string EmptyPolicyListPrompt
        {
            get { return string.Format("Manage policies to automatically respond to Emails.{0}{0}Create a policy by clicking New.", Environment.NewLine); }
        }

        /// <summary>
        /// Bulk clone caption, paired with DeletePoliciesMenuCaption above.
        /// </summary>
        public override string ClonePoliciesMenuCaption
        {
            get { return "Clone selected Auto Responder policies"; }
        }
        #endregion Information
    }
}
