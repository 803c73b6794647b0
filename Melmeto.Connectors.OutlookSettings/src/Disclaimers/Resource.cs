/*
 * Supplies the fixed English text and icons that describe the Outlook Disclaimer capability, by
 * overriding the members of CapabilityResources. Every string property returns a literal, apart
 * from EmptyPolicyListPrompt, which is built on each read from a format string and the platform
 * newline. The two icon properties are backed by static fields, so all instances share the same
 * Icon objects. No instance state is kept, so any number of instances return identical values.
 */
using System.Drawing;

using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Disclaimers
{
    public class Resource : CapabilityResources
    {
        /// <summary>
        /// Plural name for the capability as a whole; SingularDisplayName below is the form for a
        /// single policy.
        /// </summary>
        public override string DisplayName
        {
            get { return "Outlook Disclaimers"; }
        }

        /// <summary>
        /// The plural wording fits an action over several selected items, unlike
        /// DeletePolicyMenuCaption, which names one policy.
        /// </summary>
        public override string DeletePoliciesMenuCaption
        {
            get { return "Delete selected Disclaimer policies"; }
        }

        public override string ClonePoliciesMenuCaption
        {
            get { return "Clone selected Disclaimer Policies"; }
        }

        public override string SingularDisplayName
        {
            get { return "Outlook Disclaimer Policy"; }
        }

        /// <summary>
        /// One-word caption, with the fuller wording left to AddPolicyToolbarTooltip.
        /// </summary>
        public override string AddPolicyToolbarCaption
        {
            get { return "New"; }
        }

        public override string AddPolicyToolbarTooltip
        {
            get { return "Create a new Outlook Disclaimer Policy"; }
        }

        /// <summary>
        /// The trailing ellipsis marks a caption that leads on to further input, as in the other
        /// captions ending in "...".
        /// </summary>
        public override string AddPolicyMenuCaption
        {
            get { return "New Outlook Disclaimer Policy..."; }
        }

        public override string AddPolicyMenuTooltip
        {
            get { return "Create a new Outlook Disclaimer Policy"; }
        }

        /// <summary>
        /// Title for creating a policy; EditPolicyTitle holds the matching title for changing an
        /// existing one.
        /// </summary>
        public override string NewPolicyTitle
        {
            get { return "New Outlook Disclaimer Policy"; }
        }

        /// <summary>
        /// Static, so the field is set once when the type is initialised and is shared by every
        /// Resource instance.
        /// </summary>
        private static Icon _icon = Icons.CapabilityDisclaimer;
        public override Icon Icon
        {
            get { return _icon; }
        }

        /// <summary>
        /// Set from the same Icons.CapabilityDisclaimer as _icon, so Icon and PolicyIcon return the
        /// same icon for the capability and for its individual policies.
        /// </summary>
        private static Icon _policyIcon = Icons.CapabilityDisclaimer;
        public override Icon PolicyIcon
        {
            get { return _policyIcon; }
        }

        public override string NodeName
        {
            get { return "Outlook Disclaimer Policies"; }
        }

        /// <summary>
        /// Label for switching the whole capability on or off; DisabledOperationWarning and
        /// EnabledOperationInfo describe the two resulting states.
        /// </summary>
        public override string EnabledLabel
        {
            get { return "Enable Outlook Disclaimer Policies"; }
        }

        /// <summary>
        /// The wizard page members come in Title and Description pairs: General, Conditions, Date
        /// Range, Next Policy and Exceptions.
        /// </summary>
        public override string WizardGeneralPageTitle
        {
            get { return "General"; }
        }

        public override string WizardGeneralPageDescription
        {
            get { return "Please enter a descriptive name for your Outlook Disclaimer Policy. You can also add some comments describing your policy."; }
        }

        public override string WizardConditionsPageTitle
        {
            get { return "Conditions"; }
        }

        public override string WizardConditionsPageDescription
        {
            get { return "Please use the list of options below to define the Outlook Users that you would like to include in this Outlook Disclaimer policy."; }
        }

        /// <summary>
        /// The finish texts come in two pairs: FinishPolicyWizard members for a newly created
        /// policy and FinishEditPolicyWizard members for an edited one.
        /// </summary>
        public override string FinishPolicyWizardDescription
        {
            get { return "Congratulations. Your new Outlook Disclaimer policy has been successfully created. Click Finish to complete this Wizard"; }
        }

        public override string FinishPolicyWizardInstructions
        {
            get { return "Once you have completed this wizard, click Save to save your new policy or Cancel to discard it. When you click Save, this new disclaimer will be deployed in all the appropriate signatures to to your Outlook Users in the live environment."; }
        }

        public override string WizardDateRangePageDescription
        {
            get { return "Select a date range and pattern for your Microsoft Outlook Disclaimer Policy."; }
        }

        public override string WizardDateRangePageTitle
        {
            get { return "Date Applicability"; }
        }

        /// <summary>
        /// This and ProcessNextPolicyOfThisType are the two choices described by
        /// WizardNextPolicyPageDescription for what happens after this policy.
        /// </summary>
        public override string DontProcessAnyMorePoliciesOfThisType
        {
            get { return "Don't process any more Outlook Disclaimer policies"; }
        }

        public override string ProcessNextPolicyOfThisType
        {
            get { return "Process the next Outlook Disclaimer policy"; }
        }

        public override string WizardNextPolicyPageDescription
        {
            get { return "Select how policy processing will continue after this Outlook Disclaimer policy has been applied/not applied"; }
        }

        public override string WizardNextPolicyPageTitle
        {
            get { return "Next Policy"; }
        }

        /// <summary>
        /// Titled "Exceptions" while the member names say Exclusions; both refer to the users left
        /// out of the policy.
        /// </summary>
        public override string WizardExclusionsPageTitle
        {
            get { return "Exceptions"; }
        }

        public override string WizardExclusionsPageDescription
        {
            get { return "Please use the list of options below to define the Users that you would like to exclude from this Outlook Disclaimer policy."; }
        }

        public override string EditPolicyTitle
        {
            get { return "Edit Outlook Disclaimer Policy"; }
        }

        public override string FinishEditPolicyWizardDescription
        {
            get { return "Congratulations. You have successfully updated your Outlook Disclaimer policy. Click Finish to complete this Wizard"; }
        }

        public override string FinishEditPolicyWizardInstructions
        {
            get { return "Once you have finished the wizard, click Save to save and deploy changes to your configuration or Cancel to discard them."; }
        }

        public override string AddPolicySubMenuCaption
        {
            get { return "Outlook Disclaimer Policy..."; }
        }

        /// <summary>
        /// The clone captions mirror the add captions: a one-word toolbar text and a longer menu
        /// caption ending in an ellipsis.
        /// </summary>
        public override string ClonePolicyToolbarCaption
        {
            get { return "Clone"; }
        }

        public override string ClonePolicyToolbarTooltip
        {
            get { return "Create a new Outlook Disclaimer Policy based upon the selected policy"; }
        }

        public override string ClonePolicyMenuCaption
        {
            get { return "Clone Outlook Disclaimer Policy..."; }
        }

        public override string ClonePolicyMenuTooltip
        {
            get { return "Create a new Outlook Disclaimer Policy based upon the selected policy"; }
        }

        public override string DeletePolicyMenuCaption
        {
            get { return "Delete Outlook Disclaimer Policy"; }
        }

        /// <summary>
        /// Both delete texts state that removal only becomes permanent once the configuration is
        /// saved.
        /// </summary>
        public override string DeletePolicyMenuTooltop
        {
            get { return "Delete the selected Outlook Disclaimer policy. The configuration must be saved to permanently delete the policy."; }
        }

        public override string DeletePolicyToolbarCaption
        {
            get { return "Delete"; }
        }

        public override string DeletePolicyToolbarTooltop
        {
            get { return "Delete the selected Outlook Disclaimer policy(s). The policy(s) will not be permanently deleted until the configuration is saved."; }
        }

        public override string TestWizardTitle
        {
            get { return "Test Outlook Disclaimer Policies"; }
        }


        /// <summary>
        /// Text for the state where the capability is switched off; EnabledOperationInfo is its
        /// counterpart for the switched-on state.
        /// </summary>
        public override string DisabledOperationWarning
        {
            get { return "Outlook Disclaimer Policies are disabled. No policies of this type will be processed."; }
        }

        public override string EnabledOperationInfo
        {
            get { return "Outlook Disclaimer Policies are enabled. Enabled Policies of this type will be applied when the necessary conditions are met."; }
        }

        /// <summary>
        /// Built anew on every read rather than stored as a literal, because the text depends on
        /// Environment.NewLine.
        /// </summary>
        public override string EmptyPolicyListPrompt
        {
            // NewLine is passed once and inserted twice by the repeated {0}, giving a blank line
            // between the two sentences; on Windows the result reads
            // "...organization.\r\n\r\nCreate a policy by clicking New."
            get { return string.Format("Manage policies to automatically deploy Disclaimers to Outlook users in your organization.{0}{0}Create a policy by clicking New.", System.Environment.NewLine); }
        }
    }
}
