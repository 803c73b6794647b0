using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.OutlookSettings.Resources;
using System.Drawing;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    /// <summary>
    /// Class defining resources used in UI.
    /// </summary>
    public class Resource : CapabilityResources
    {
        /// <summary>
        /// Gets the display name for the capability.
        /// </summary>
        /// <value>The display name for the capability.</value>
        public override string DisplayName
        {
            // This is the plural form for the capability. SingularDisplayName carries the
            // single-policy form.
            get { return "Outlook Signatures"; }
        }
        /// <summary>
        /// Gets the label for the delete policies menu.
        /// </summary>
        /// <value>The delete policies menu caption.</value>
        public override string DeletePoliciesMenuCaption
        {
            // The caption is plural because it acts on the whole selection. The single-policy
            // caption is DeletePolicyMenuCaption.
            get { return "Delete selected signature policies"; }
        }

        /// <summary>
        /// Gets the label for the clone policies menu.
        /// </summary>
        /// <value>The clone policies menu caption.</value>
        public override string ClonePoliciesMenuCaption
        {
            // This is plural for the selection, as with the delete caption above.
            get { return "Clone selected signature policies"; }
        }
       
        /// <summary>
        /// Gets the singular display name for this capability.
        /// </summary>
        /// <value>The singular display name for the capability.</value>
        public override string SingularDisplayName
        {
            // This is the singular counterpart of DisplayName.
            get { return "Outlook Signature Policy"; }
        }

        /// <summary>
        /// Gets the Add policy toolbar caption.
        /// </summary>
        /// <value>The toolbar caption.</value>
        public override string AddPolicyToolbarCaption
        {
            // The toolbar caption is kept to one word. The full wording sits in the tooltip and
            // menu caption.
            get { return "New"; }
        }

        /// <summary>
        /// Gets the Add policy toolbar tooltip.
        /// </summary>
        /// <value>The toolbar tooltip.</value>
        public override string AddPolicyToolbarTooltip
        {
            get { return "Create a new Outlook Signature Policy"; }
        }

        /// <summary>
        /// Gets the Add policy menu caption.
        /// </summary>
        /// <value>The menu caption.</value>
        public override string AddPolicyMenuCaption
        {
            get { return "New Outlook Signature Policy..."; }
        }

        /// <summary>
        /// Gets the Add policy menu tooltip.
        /// </summary>
        /// <value>The menu tooltip.</value>
        public override string AddPolicyMenuTooltip
        {
            // This is the same text as the toolbar tooltip, so both entry points to creating a
            // policy read alike.
            get { return "Create a new Outlook Signature Policy"; }
        }

        /// <summary>
        /// Gets the display title for an empty policy being initialised in the New Policy Wizard.
        /// </summary>
        /// <value>The display title.</value>
        public override string NewPolicyTitle
        {
            get { return "New Outlook Signature Policy"; }
        }

        /// <summary>
        /// Held in a static field and loaded once per type, so every Resource instance returns the
        /// same Icon object. Disposing it through one caller affects every other user of this icon.
        /// </summary>
        private static Icon _icon = Icons.CapabilitySignatures;
        /// <summary>
        /// Gets the capability icon.
        /// </summary>
        /// <value>The icon.</value>
        public override Icon Icon
        {
            get { return _icon; }
        }

        /// <summary>
        /// Static like the capability icon, so one shared Icon object marks every signature policy
        /// in the console.
        /// </summary>
        private static Icon _policyIcon = Icons.CapabilitySignature;
        /// <summary>
        /// Gets the icon used to denote policies of this type.
        /// </summary>
        /// <value>The icon used to denote policies of this type.</value>
        public override Icon PolicyIcon
        {
            get { return _policyIcon; }
        }

        /// <summary>
        /// Gets a non-localizeable name for this Node.
        /// </summary>
        /// <value>The name of the node.</value>
        public override string NodeName
        {
            // Described as non-localizeable, unlike the captions here. Changing this text renames
            // the node itself rather than only its caption.
            get { return "Outlook Signature Policies"; }
        }

        /// <summary>
        /// Gets the label for the enabled label.
        /// </summary>
        /// <value>The enabled label.</value>
        public override string EnabledLabel
        {
            get { return "Enable Outlook Signature Policies"; }
        }

        /// <summary>
        /// Gets the title for the policy wizard General page.
        /// </summary>
        /// <value>The page title.</value>
        public override string WizardGeneralPageTitle
        {
            get { return "General"; }
        }

        /// <summary>
        /// Gets the description for the policy wizard General page.
        /// </summary>
        /// <value>The page description.</value>
        public override string WizardGeneralPageDescription
        {
            get { return "Please enter a descriptive name for your Outlook Signature Policy. You can also add some comments describing your policy."; }
        }

        /// <summary>
        /// Gets the title for the policy wizard Conditions ("Who") page.
        /// </summary>
        /// <value>The page title.</value>
        public override string WizardConditionsPageTitle
        {
            get { return "Conditions"; }
        }

        /// <summary>
        /// Gets the description for the policy wizard Conditions ("Who") page.
        /// </summary>
        /// <value>The page description.</value>
        public override string WizardConditionsPageDescription
        {
            get { return "Please use the list of options below to define the Outlook Users that you would like to include in this Outlook Signature policy."; }
        }

        /// <summary>
        /// Gets the policy wizard finish page description.
        /// </summary>
        /// <value>The finish page description.</value>
        public override string FinishPolicyWizardDescription
        {
            get { return "Congratulations. Your new Outlook Signature policy has been successfully created. Click Finish to complete this Wizard"; }
        }

        /// <summary>
        /// Gets the policy wizard finish page instructions.
        /// </summary>
        /// <value>The finish page instructions.</value>
        public override string FinishPolicyWizardInstructions
        {
            // The new-policy wizard says saving also deploys, while the edit wizard's instructions
            // send the user to the deployment tools. Keep the two wordings distinct if either
            // changes.
            get { return "Once you have finished the wizard, click Save to save and deploy changes to your configuration or Cancel to discard them."; }
        }

        /// <summary>
        /// The date range page description.
        /// </summary>
        /// <value>The page description.</value>
        public override string WizardDateRangePageDescription
        {
            get { return "Select a date range and pattern for your Microsoft Outlook Signature Policy."; }
        }

        /// <summary>
        /// The date range page title.
        /// </summary>
        /// <value>The page title.</value>
        public override string WizardDateRangePageTitle
        {
            get { return "Date Applicability"; }
        }

        /// <summary>
        /// Caption for the "Don't process any more" option.
        /// </summary>
        /// <value>The caption.</value>
        public override string DontProcessAnyMorePoliciesOfThisType
        {
            // This is one of the two choices on the Next Policy page. The other is the caption
            // below, so their wording is kept parallel.
            get { return "Don't process any more Outlook Signature policies"; }
        }

        /// <summary>
        /// Caption for the "Process the next" option.
        /// </summary>
        /// <value>The caption.</value>
        public override string ProcessNextPolicyOfThisType
        {
            // This is the alternative to the "don't process any more" caption above.
            get { return "Process the next Outlook Signature policy"; }
        }

        /// <summary>
        /// The next policy page description.
        /// </summary>
        /// <value>The page description.</value>
        public override string WizardNextPolicyPageDescription
        {
            // The text covers both outcomes, applied or not applied, because the choice on this
            // page is made for either case.
            get { return "Select how policy processing will continue after this Outlook Signature policy has been applied/not applied"; }
        }

        /// <summary>
        /// The next policy page title.
        /// </summary>
        /// <value>The page title.</value>
        public override string WizardNextPolicyPageTitle
        {
            get { return "Next Policy"; }
        }

        /// <summary>
        /// Gets the title for the policy wizard Exclusions ("Except who") page.
        /// </summary>
        /// <value>The page title.</value>
        public override string WizardExclusionsPageTitle
        {
            get { return "Exceptions"; }
        }

        /// <summary>
        /// Gets the description for the policy wizard Exclusions ("Except who") page.
        /// </summary>
        /// <value>The page description.</value>
        public override string WizardExclusionsPageDescription
        {
            // This is the Exclusions page. Users listed here are removed from those chosen on the
            // Conditions page.
            get { return "Please use the list of options below to define the Users that you would like to exclude from this Outlook Signature policy."; }
        }

        /// <summary>
        /// Gets the title for an Edit Policy Wizard.
        /// </summary>
        /// <value>The Edit Policy Wizard title.</value>
        public override string EditPolicyTitle
        {
            get { return "Edit Outlook Signature Policy"; }
        }

        /// <summary>
        /// Gets the policy wizard finish page description.
        /// </summary>
        /// <value>The finish page description.</value>
        public override string FinishEditPolicyWizardDescription
        {
            // This is the edit counterpart of the finish description shown after creating a
            // policy.
            get { return "Congratulations. You have successfully updated your Outlook Signature policy. Click Finish to complete this Wizard"; }
        }

        /// <summary>
        /// Gets the policy wizard finish page instructions.
        /// </summary>
        /// <value>The finish page instructions.</value>
        public override string FinishEditPolicyWizardInstructions
        {
            // This differs on purpose from the new-policy instructions, which say Save deploys.
            get { return "Once you have finished the wizard, click Save to save changes to your configuration or cancel to discard them. Use the deployment tools to deploy these changes to your Outlook Users in the live environment."; }
        }

        /// <summary>
        /// Gets the caption for the "Add a ..." sub menu.
        /// </summary>
        /// <value>The sub menu caption.</value>
        public override string AddPolicySubMenuCaption
        {
            // This caption appears under an "Add a ..." parent menu, so it omits the verb.
            get { return "Outlook Signature Policy..."; }
        }

        /// <summary>
        /// Gets the toolbar caption for the clone policy button.
        /// </summary>
        /// <value>The toolbar caption.</value>
        public override string ClonePolicyToolbarCaption
        {
            get { return "Clone"; }
        }

        /// <summary>
        /// Gets the tooltip for the clone policy toolbar button.
        /// </summary>
        /// <value>The tooltip.</value>
        public override string ClonePolicyToolbarTooltip
        {
            // This text is repeated in the clone menu tooltip.
            get { return "Create a duplicate of the selected Outlook signature policy."; }
        }

        /// <summary>
        /// Gets the caption for the clone policy menu option.
        /// </summary>
        /// <value>The menu caption.</value>
        public override string ClonePolicyMenuCaption
        {
            get { return "Clone Outlook Signature Policy..."; }
        }

        /// <summary>
        /// Gets the tooltip for the clone policy menu option.
        /// </summary>
        /// <value>The tooltip.</value>
        public override string ClonePolicyMenuTooltip
        {
            // Shares its text with the clone toolbar tooltip.
            get { return "Create a duplicate of the selected Outlook signature policy."; }
        }

        /// <summary>
        /// Gets the caption for the delete policy menu option.
        /// </summary>
        /// <value>The caption.</value>
        public override string DeletePolicyMenuCaption
        {
            get { return "Delete Outlook Signature Policy"; }
        }

        /// <summary>
        /// Gets the tooltip for the delete policy menu option.
        /// </summary>
        /// <value>The tooltip.</value>
        public override string DeletePolicyMenuTooltop
        {
            // This is the same text as the toolbar tooltip below. Keep the two in step so menu and
            // toolbar describe deletion the same way, including that it only takes effect on save.
            get { return "Delete the selected Outlook Signature Policy. The policy will not be deleted permanently until the configuration is saved."; }
        }

        /// <summary>
        /// Gets the caption for the delete policy toolbar button.
        /// </summary>
        /// <value>The caption.</value>
        public override string DeletePolicyToolbarCaption
        {
            get { return "Delete"; }
        }

        /// <summary>
        /// Gets the tooltip for the delete policy toolbar button.
        /// </summary>
        /// <value>The tooltip.</value>
        public override string DeletePolicyToolbarTooltop
        {
            // Matches the menu tooltip above word for word.
            get { return "Delete the selected Outlook Signature Policy. The policy will not be deleted permanently until the configuration is saved."; }
        }

        /// <summary>
        /// Gets title of the TestWizard.
        /// </summary>
        /// <value>The test wizard title.</value>
        public override string TestWizardTitle
        {
            get { return "Test Outlook Signature Policies";}
        }

        /// <summary>
        /// Gets the warning about signature policy operation that appears when they are disabled.
        /// </summary>
        /// <value>The operation disabled warning.</value>
        public override string DisabledOperationWarning
        {
            get
            {
                // This text is shown only while the capability is disabled, and
                // EnabledOperationInfo is shown otherwise.
                return "Outlook Signature Policies are disabled. No policies of this type will be processed.";
            }
        }

        /// <summary>
        /// Gets the instruction message about signature policy operation that appears when they are enabled.
        /// </summary>
        /// <value>The Operation enabled message.</value>
        public override string EnabledOperationInfo
        {
            get
            {
                return "Outlook Signature Policies are enabled. Enabled Policies of this type will be applied when the necessary conditions are met.";
            }
        }

        /// <summary>
        /// Gets the message that prompts the user to add a new policy.
        /// </summary>
        /// <value>The message.</value>
        public override string EmptyPolicyListPrompt
        {
            get
            {
                // The {0} placeholder appears twice, so two line breaks follow the first sentence
                // and leave a blank line before "Create a policy by clicking New." On Windows this
                // gives "...organization.\r\n\r\nCreate...".
                return String.Format("Manage policies to automatically deploy Signatures to Outlook users in your organization.{0}{0}Create a policy by clicking New.", Environment.NewLine);
            }
        }
    }
}
