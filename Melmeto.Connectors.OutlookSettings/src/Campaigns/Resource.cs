/*
 * Supplies the fixed English captions, tooltips, wizard page texts and icons that the policy
 * engine shows for the Outlook Campaign capability, by overriding the members of
 * CapabilityResources. Each string property returns a constant literal, except
 * EmptyPolicyListPrompt, which builds its text with Environment.NewLine. The two icon properties
 * return static fields, so every Resource instance hands out the same icon objects.
 * NewPolicyWizardOptInPages picks the optional wizard page, and the date range title and
 * description below belong to that page.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    /// <summary>
    /// Display name settings for the campaign settings
    /// </summary>
    public class Resource : CapabilityResources
    {
        /// <summary>
        /// Static, so the icon is read once for the type and shared by all instances rather than
        /// loaded for each Resource.
        /// </summary>
        private static System.Drawing.Icon _icon = Icons.CapabilityCampaign;
        /// <summary>
        /// Holds the same Icons.CapabilityCampaign value as _icon, so the capability node and its
        /// individual policies show one image.
        /// </summary>
        private static System.Drawing.Icon _policyIcon = Icons.CapabilityCampaign;

        /// <summary>
        /// Plural capability name; SingularDisplayName below is the form for one policy.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "Outlook Campaigns";
            }
        }

        /// <summary>
        /// Plural caption for acting on a multi-selection, unlike DeletePolicyMenuCaption further
        /// down, which names a single policy.
        /// </summary>
        public override string DeletePoliciesMenuCaption
        {
            get { return "Delete selected Campaign policies"; }
        }

        /// <summary>
        /// Multi-selection counterpart of ClonePolicyMenuCaption further down.
        /// </summary>
        public override string ClonePoliciesMenuCaption
        {
            get { return "Clone Selected Campaign Policies"; }
        }

        public override string SingularDisplayName
        {
            get
            {
                return "Outlook Campaign Policy";
            }
        }

        /// <summary>
        /// The toolbar caption is the short "New", while the matching tooltip and menu caption
        /// spell out the policy type.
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
                return "Create a new Outlook Campaign Policy";
            }
        }

        public override string AddPolicyMenuCaption
        {
            get
            {
                // The trailing ellipsis follows the menu convention that choosing the item opens a
                // further dialog, here the new policy wizard.
                return "New Outlook Campaign Policy...";
            }
        }

        public override string AddPolicyMenuTooltip
        {
            get
            {
                return "Create a new Outlook Campaign Policy";
            }
        }

        public override string NewPolicyTitle
        {
            get
            {
                return "New Outlook Campaign Policy";
            }
        }

        /// <summary>
        /// Returns the shared static icon, not a copy, so callers should not dispose it.
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            get
            {
                return _icon;
            }
        }

        /// <summary>
        /// Icon for individual policy entries, returned from its own static field.
        /// </summary>
        public override System.Drawing.Icon PolicyIcon
        {
            get
            {
                return _policyIcon;
            }
        }

        public override string NodeName
        {
            get
            {
                return "Outlook Campaign Policies";
            }
        }

        /// <summary>
        /// Label for the switch that turns the whole capability on or off; DisabledOperationWarning
        /// and EnabledOperationInfo describe its two states.
        /// </summary>
        public override string EnabledLabel
        {
            get
            {
                return "Enable Outlook Campaign Policies";
            }
        }

        public override string WizardGeneralPageTitle
        {
            get
            {
                return "General";
            }
        }

        /// <summary>
        /// Text for the wizard's name and comments page, whose title is WizardGeneralPageTitle.
        /// </summary>
        public override string WizardGeneralPageDescription
        {
            get
            {
                return "Please enter a descriptive name for your Outlook Campaign Policy. You can also add some comments describing your policy.";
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
                return "Please use the list of options below to define the Outlook Users that you would like to include in this Outlook Campaign policy.";
            }
        }

        /// <summary>
        /// The new-policy wizard pairs this finish text with FinishPolicyWizardInstructions;
        /// editing an existing policy uses the FinishEditPolicyWizard pair instead.
        /// </summary>
        public override string FinishPolicyWizardDescription
        {
            get
            {
                return "Congratulations. Your new Outlook Campaign policy has been successfully created. Click Finish to complete this Wizard";
            }
        }

        public override string FinishPolicyWizardInstructions
        {
            get
            {
                return "Once you have completed this wizard, click Save to save your new policy or Cancel to discard it. When you click Save, this new campaign will be deployed in all the appropriate signatures to to your Outlook Users in the live environment.";
            }
        }

        /// <summary>
        /// Text for the date range page, which NewPolicyWizardOptInPages at the end of this class
        /// requests.
        /// </summary>
        public override string WizardDateRangePageDescription
        {
            get
            {
                return "Select a date range and pattern for your Microsoft Outlook Campaign Policy.";
            }
        }

        public override string WizardDateRangePageTitle
        {
            get
            {
                return "Date Applicability";
            }
        }

        /// <summary>
        /// One of the two choices on the Next Policy page; ProcessNextPolicyOfThisType is the
        /// other.
        /// </summary>
        public override string DontProcessAnyMorePoliciesOfThisType
        {
            get
            {
                return "Don't process any more Outlook Campaign policies";
            }
        }

        public override string ProcessNextPolicyOfThisType
        {
            get
            {
                return "Process the next Outlook Campaign policy";
            }
        }

        public override string WizardNextPolicyPageDescription
        {
            get
            {
                return "Select how policy processing will continue after this Outlook Campaign policy has been applied/not applied";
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
        /// The exclusions page is titled "Exceptions" to users, though the member names call it
        /// exclusions.
        /// </summary>
        public override string WizardExclusionsPageTitle
        {
            get
            {
                return "Exceptions";
            }
        }

        public override string WizardExclusionsPageDescription
        {
            get
            {
                return "Please use the list of options below to define the Users that you would like to exclude from this Outlook Campaign policy.";
            }
        }

        /// <summary>
        /// Counterpart of NewPolicyTitle used when an existing policy is opened in the wizard.
        /// </summary>
        public override string EditPolicyTitle
        {
            get
            {
                return "Edit Outlook Campaign Policy";
            }
        }

        public override string FinishEditPolicyWizardDescription
        {
            get
            {
                return "Congratulations. You have successfully updated your Outlook Campaign policy. Click Finish to complete this Wizard";
            }
        }

        public override string FinishEditPolicyWizardInstructions
        {
            get
            {
                return "Once you have finished the wizard, click Save to save and deploy changes to your configuration or Cancel to discard them.";
            }
        }

        /// <summary>
        /// Shorter caption than AddPolicyMenuCaption, without "New", for use inside a submenu.
        /// </summary>
        public override string AddPolicySubMenuCaption
        {
            get 
            { 
                return "Outlook Campaign Policy..."; 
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
                return "Create a new Outlook Campaign Policy based upon the selected policy";
            }
        }

        public override string ClonePolicyMenuCaption
        {
            get
            {
                return "Clone Outlook Campaign Policy...";
            }
        }

        public override string ClonePolicyMenuTooltip
        {
            get
            {
                return "Create a new Outlook Campaign Policy based upon the selected policy";
            }
        }

        public override string DeletePolicyMenuCaption
        {
            get { return "Delete Outlook Campaign Policy"; }
        }

        /// <summary>
        /// The tooltip says deletion is only final once the configuration is saved, matching the
        /// toolbar tooltip below.
        /// </summary>
        public override string DeletePolicyMenuTooltop
        {
            get { return "Delete the selected Outlook Campaign policy. The configuration must be saved to permanently delete the policy."; }
        }

        public override string DeletePolicyToolbarCaption
        {
            get { return "Delete"; }
        }

        public override string DeletePolicyToolbarTooltop
        {
            get { return "Delete the selected Outlook Campaign policy(s). The policy(s) will not be permanently deleted until the configuration is saved."; }
        }

        public override string TestWizardTitle
        {
            get { return "Test Outlook Campaign Policies"; }
        }

        /// <summary>
        /// Shown while the capability is disabled; EnabledOperationInfo is the enabled counterpart.
        /// </summary>
        public override string DisabledOperationWarning
        {
            get
            {
                return "Outlook Campaign Policies are disabled. No policies of this type will be processed.";
            }
        }

        public override string EnabledOperationInfo
        {
            get
            {
                return "Outlook Campaign Policies are enabled. Enabled Policies of this type will be applied when the necessary conditions are met.";
            }
        }

        /// <summary>
        /// The {0} placeholder appears twice, so Environment.NewLine is inserted twice and leaves a
        /// blank line between the two sentences.
        /// </summary>
        public override string EmptyPolicyListPrompt
        {
            get
            {
                return string.Format("Manage policies to automatically deploy Campaigns to Outlook users in your organization.{0}{0}Create a policy by clicking New.", Environment.NewLine);
            }
        }

        /// <summary>
        /// Returns the single DateRange value, which asks for the date range page in the new policy
        /// wizard.
        /// </summary>
        public override NewPolicyWizardOptInPages NewPolicyWizardOptInPages
        {
            get
            {
                return NewPolicyWizardOptInPages.DateRange;
            }
        }
           
    }
}
