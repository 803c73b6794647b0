/*
 * Supplies every fixed text and icon that the policy console shows for anti-spam policies, by
 * overriding the engine's resource class. Each property returns a string literal, so nothing here
 * depends on state or call order except the single icon instance that all reads share. Changing a
 * text changes only what the console displays; the property names, including the spellings ending
 * in Tooltop, must stay as they are because they override members of the base class.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.Imaging.Icons;

namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    internal class CapabilityResources : Melmeto.PolicyProcessingEngine.CapabilityResources
    {
        /// <summary>
        /// Created once, when the class is first used, and returned by both Icon and PolicyIcon, so
        /// the capability node and every policy under it show the same image. The inner holder
        /// names the Connector icon in the Icons resource type, and the outer holder is built from
        /// it.
        /// </summary>
        private static IconHolder _icon = new IconHolder(new IconHolder(typeof(Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons), "Connector"));

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)_icon; }
        }

        public override System.Drawing.Icon PolicyIcon
        {
            get { return (System.Drawing.Icon)_icon; }
        }

        public override string DeletePoliciesMenuCaption
        {
            // Used when several policies are selected; DeletePolicyMenuCaption below is the
            // single-policy form.
            get { return "Delete selected Anti-spam policies"; }
        }

        public override string DisplayName
        {
            get { return "Anti-spam"; }
        }

        public override string NodeName
        {
            get { return "Anti-spam Policies"; }
        }

        public override string EnabledLabel
        {
            get { return "Enable Anti-spam Policies"; }
        }

        public override string NewPolicyTitle
        {
            get { return "New Anti-spam Policy"; }
        }

        public override string AddPolicyToolbarCaption
        {
            // Short toolbar caption; AddPolicyToolbarTooltip and AddPolicyMenuCaption carry the
            // longer wording for the same action.
            get { return "New"; }
        }

        public override string AddPolicyToolbarTooltip
        {
            get { return "Create a new Anti-spam Policy"; }
        }

        public override string ClonePolicyToolbarCaption
        {
            get { return "Clone"; }
        }

        public override string ClonePolicyToolbarTooltip
        {
            // Same text as ClonePolicyMenuTooltip, so the toolbar button and the menu item
            // describe cloning alike.
            get { return "Create a new Anti-spam Policy based upon the selected policy"; }
        }

        public override string ClonePolicyMenuCaption
        {
            get { return "Clone Anti-spam Policy"; }
        }

        public override string ClonePolicyMenuTooltip
        {
            get { return "Create a new Anti-spam Policy based upon the selected policy"; }
        }

        public override string DeletePolicyMenuCaption
        {
            get { return "Delete Anti-spam Policy"; }
        }

        public override string DeletePolicyMenuTooltop
        {
            // The menu and toolbar tooltips for deletion carry the same text, and both warn that
            // removal becomes permanent only after the configuration is saved.
            get { return "Delete the selected Anti-spam policy. The configuration must be saved to permanently delete the policy."; }
        }

        public override string DeletePolicyToolbarCaption
        {
            get { return "Delete"; }
        }

        public override string DeletePolicyToolbarTooltop
        {
            get { return "Delete the selected Anti-spam policy. The configuration must be saved to permanently delete the policy."; }
        }

        public override string AddPolicyMenuCaption
        {
            get { return "New Anti-spam Policy..."; }
        }

        public override string AddPolicyMenuTooltip
        {
            get { return "Create a new Anti-spam policy"; }
        }

        public override string AddPolicySubMenuCaption
        {
            get { return "Anti-spam Policy..."; }
        }

        public override string WizardGeneralPageTitle
        {
            get { return "General"; }
        }

        public override string WizardGeneralPageDescription
        {
            get { return "Please enter a descriptive name for your Anti-spam Policy. You can also add some comments describing your policy."; }
        }

        public override string WizardConditionsPageTitle
        {
            get { return "Conditions"; }
        }

        public override string WizardConditionsPageDescription
        {
            get { return "Please use the list of options below to define the Messages that you would like to include in this Anti-spam policy."; }
        }

        public override string WizardExclusionsPageDescription
        {
            // Pairs with the Conditions page: conditions choose the messages a policy includes,
            // and this page chooses the ones it leaves out.
            get { return "Please use the list of options below to define the Messages that you would like to exclude from this Anti-spam policy."; }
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
            get { return "Select a date range and pattern for your Anti-spam policy"; }
        }

        public override string FinishPolicyWizardDescription
        {
            get { return "Congratulations. Your new Anti-spam policy has been successfully created. Click Finish to complete this Wizard."; }
        }

        public override string FinishPolicyWizardInstructions
        {
            // Tells the user that finishing the wizard does not deploy the policy; deployment to
            // the Exchange organization follows only a Save.
            get { return "Once you have completed this wizard, click Save to save your new policy or Cancel to discard it. When you click Save, this new Anti-spam policy will be deployed to your Exchange Organization."; }
        }

        public override string ProcessNextPolicyOfThisType
        {
            // This label and the one below are the two choices offered on the Next Policy wizard
            // page for what happens after this policy.
            get { return "Process the next Anti-spam policy"; }
        }

        public override string DontProcessAnyMorePoliciesOfThisType
        {
            get { return "Don't process any more Anti-spam policies"; }
        }

        public override string WizardNextPolicyPageDescription
        {
            get { return "Select how policy processing will continue after this Anti-spam policy has been applied/not applied"; }
        }

        public override string WizardNextPolicyPageTitle
        {
            get { return "Next Policy"; }
        }

        public override string TestWizardTitle
        {
            get { return "Test Anti-spam policies"; }
        }

        public override string DisabledOperationWarning
        {
            // Shown when the capability is switched off; EnabledOperationInfo below is its
            // counterpart when it is on.
            get { return "Anti-spam policies are disabled. No policies of this type will be processed"; }
        }

        public override string EnabledOperationInfo
        {
            get { return "Anti-spam Policies are enabled. Enabled Policies of this type will be applied when the necessary conditions are met."; }
        }

        public override string SingularDisplayName
        {
            get { return "Anti-spam Policy"; }
        }

        public override string EmptyPolicyListPrompt
        {
            // The two line breaks put a blank line between the description and the instruction to
            // click New.
            get { return "Manage policies to automatically search Emails for spam." + Environment.NewLine + Environment.NewLine +
                                "Create a policy by clicking New.";}
        }

        public override string EditPolicyTitle
        {
            get { return "Edit Anti-spam Policy"; }
        }

        public override string FinishEditPolicyWizardDescription
        {
            get { return "Congratulations. Your Anti-spam policy has been successfully edited. Click Finish to complete this Wizard."; }
        }

        public override string FinishEditPolicyWizardInstructions
        {
            get { return "Once you have completed this wizard, click Save to save your changes or Cancel to discard them. When you click Save, this Anti-spam policy will be deployed to your Exchange Organization."; }
        }

        public override string ClonePoliciesMenuCaption
        {
            get { return "Clone selected Anti-spam policies"; }
        }
    }
}
