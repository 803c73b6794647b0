using System;
using System.Drawing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.OutlookSettings.Resources;

namespace Melmeto.Connectors.OutlookSettings.Options
{
	/// <summary>
	/// Represents all exposed strings associated with managing Outlook Mail Format Policies
	/// </summary>
	public class Resource : CapabilityResources
	{
		/// <summary>
		/// ctor
		/// </summary>
		public Resource()
			: base()
		{
		}

		/// <summary>
		/// Name of the Policy Type
		/// </summary>
		public override string DisplayName
		{
			// The display name and the captions below are literal English strings, so changing one
			// changes the console text directly, with no lookup step in between.
			get { return "Outlook Mail Format"; }
		}

		/// <summary>
		/// Image of the Policy Type
		/// </summary>
		private static Icon _icon = Icons.CapabilityOptions;
		/// <summary>
		/// The icon is loaded once into a static field, so every Resource instance returns the same
		/// Icon object. Callers should not dispose it.
		/// </summary>
		public override Icon Icon
		{
			get { return _icon; }
		}

		/// <summary>
		/// Delete policies menu caption
		/// </summary>
		public override string DeletePoliciesMenuCaption
		{
			// The plural delete and clone captions act on the whole current selection. The
			// singular captions further down act on a single policy.
			get { return "Delete selected Mail Format policies"; }
		}

		/// <summary>
		/// Clone menu caption
		/// </summary>
		public override string ClonePoliciesMenuCaption
		{
			get { return "Clone Selected Mail Format Policies"; }
		}

		/// <summary>
		/// Singular Name of the Policy Type
		/// </summary>
		public override string SingularDisplayName
		{
			get { return "Outlook Mail Format Policy"; }
		}

		/// <summary>
		/// New policy toolbar caption
		/// </summary>
		public override string AddPolicyToolbarCaption
		{
			get { return "New"; }
		}

		/// <summary>
		/// New policy toolbar tooltip
		/// </summary>
		public override string AddPolicyToolbarTooltip
		{
			get { return "Create a new Outlook Mail Format Policy"; }
		}

		/// <summary>
		/// New policy menu caption
		/// </summary>
		public override string AddPolicyMenuCaption
		{
			get { return "New Outlook Mail Format Policy..."; }
		}

		/// <summary>
		/// New policy menu Tooltip
		/// </summary>
		public override string AddPolicyMenuTooltip
		{
			get { return "Create a new Outlook Mail Format Policy"; }
		}

		/// <summary>
		/// New policy title
		/// </summary>
		public override string NewPolicyTitle
		{
			get { return "New Outlook Mail Format Policy"; }
		}

		/// <summary>
		/// Image of the Policies to in the UI
		/// </summary>
		private static Icon _policyIcon = Icons.CapabilityOption;
		/// <summary>
		/// The per-policy icon is cached in a static field, in the same way as the type icon.
		/// </summary>
		public override Icon PolicyIcon
		{
			get { return _policyIcon; }
		}

		/// <summary>
		/// Name of the Policies collection in Config 
		/// </summary>
		public override string NodeName
		{
			// This name labels the policies collection, so keep it consistent with the other
			// policy-type names.
			get { return "Outlook Mail Format Policies"; }
		}


		/// <summary>
		/// Enable Policy Option label
		/// </summary>
		public override string EnabledLabel
		{
			get { return "Enable Outlook Mail Format Policies"; }
		}

		/// <summary>
		/// WizardGeneralPage Title
		/// </summary>
		public override string WizardGeneralPageTitle
		{
			get
			{
				return "General"; 
			}
		}

		/// <summary>
		/// WizardGeneralPage Description
		/// </summary>
		public override string WizardGeneralPageDescription
		{
			// The wizard page texts must stay short enough to fit the description area of a wizard
			// page.
			get { return "Please enter a descriptive name for your Outlook Mail Format Policy. You can also add some comments describing your policy."; }
		}

		/// <summary>
		/// WizardConditionsPage Title
		/// </summary>
		public override string WizardConditionsPageTitle
		{
			get
			{
				return "Conditions"; 
			}
		}

		/// <summary>
		/// WizardConditionsPage Description
		/// </summary>
		public override string WizardConditionsPageDescription
		{
			get { return "Please use the list of options below to define the Users that you would like to include in this Outlook Mail Format policy."; }
		}

		/// <summary>
		/// WizardExclusionsPage Title
		/// </summary>
		public override string WizardExclusionsPageTitle
		{
			get
			{
				return "Exceptions"; 
			}
		}

		/// <summary>
		/// WizardExclusionsPage Description
		/// </summary>
		public override string WizardExclusionsPageDescription
		{
			get { return "Please use the list of options below to define the Users that you would like to exclude from this Outlook Mail Format policy."; }
		}

		/// <summary>
		/// FinishWizard Description
		/// </summary>
		public override string FinishPolicyWizardDescription
		{
			get { return "Congratulations. Your new Outlook Mail Format policy has been successfully created. Click Finish to complete this Wizard."; }
		}

		/// <summary>
		/// FinishWizard Instructions
		/// </summary>
		public override string FinishPolicyWizardInstructions
		{
			// This text tells the user that finishing the wizard only stages the change. Saving is
			// the step that deploys it.
			get { return "Once you have finished the wizard, click Save to save and deploy changes to your configuration or Cancel to discard them."; }
		}

		/// <summary>
		/// WizardDateRangePage Description
		/// </summary>
		public override string WizardDateRangePageDescription
		{
			// This is the only text here that says "Microsoft Outlook" rather than "Outlook".
			get { return "Select the date range and pattern for your Microsoft Outlook Mail Format Policy."; }
		}

		/// <summary>
		/// WizardDateRangePage Title
		/// </summary>
		public override string WizardDateRangePageTitle
		{
			get {  return "Date Applicability"; }
		}

		/// <summary>
		/// WizardNextPolicyPage Not Applied Caption
		/// </summary>
		public override string DontProcessAnyMorePoliciesOfThisType
		{
			// The next two captions are the two choices on the Next Policy page. Keep their
			// wording parallel so that the choice is clear.
			get { return "Don't process any more Outlook Mail Format policies."; }
		}

		/// <summary>
		/// WizardNextPolicyPage Applied Caption
		/// </summary>
		public override string ProcessNextPolicyOfThisType
		{
			get { return "Process the next Outlook Mail Format policy"; }
		}

		/// <summary>
		/// WizardNextPolicyPage Description
		/// </summary>
		public override string WizardNextPolicyPageDescription
		{
			get { return "Select how policy processing will continue after this Outlook Mail Format policy has been applied/not applied"; }
		}

		/// <summary>
		/// WizardNextPolicyPage Title
		/// </summary>
		public override string WizardNextPolicyPageTitle
		{
			get { return "Next Policy"; }
		}

		/// <summary>
		/// Edit policy title
		/// </summary>
		public override string EditPolicyTitle
		{
			get { return "Edit Outlook Mail Format Policy"; }
		}

		/// <summary>
		/// FinishWizard Description for edit policy
		/// </summary>
		public override string FinishEditPolicyWizardDescription
		{
			get { return "Congratulations. You have successfully completed updating your Outlook Mail Format policy. Click Finish to complete this Wizard."; }
		}

		/// <summary>
		/// FinishWizard Instructions for edit policy
		/// </summary>
		public override string FinishEditPolicyWizardInstructions
		{
			// This is the edit-wizard counterpart of the finish instructions above. It also points
			// to the deployment tools, because saving here does not change the live environment.
			get { return "When you have completed this Wizard, click Save to save your updated Outlook Mail Format policy to your configuration or Cancel to discard your changes. Use the deployment tools to deploy these changes to your Outlook Mail Format in the live environment."; }
		}

		/// <summary>
		/// Add policy SubMenu caption
		/// </summary>
		public override string AddPolicySubMenuCaption
		{
			get { return "Outlook Mail Format Policy..."; }
		}

		/// <summary>
		/// Clone policy Menu caption
		/// </summary>
		public override string ClonePolicyToolbarCaption
		{
			get
			{
				return "Clone";
			}
		}

		/// <summary>
		/// Clone policy Menu tooltip
		/// </summary>
		public override string ClonePolicyToolbarTooltip
		{
			get
			{
				return "Create a new Outlook Mail Format Policy based upon the selected policy";
			}
		}

		/// <summary>
		/// Clone policy menu caption
		/// </summary>
		public override string ClonePolicyMenuCaption
		{
			get
			{
				return "Clone Oulook Mail Format Policy...";
			}
		}

		/// <summary>
		/// Clone policy Menu tooltip
		/// </summary>
		public override string ClonePolicyMenuTooltip
		{
			get
			{
				return "Create a new Outlook Mail Format Policy based upon the selected policy";
			}
		}

		/// <summary>
		/// Delete policy menu caption
		/// </summary>
		public override string DeletePolicyMenuCaption
		{
			get
			{
				return "Delete Outlook Mail Format Policy";
			}
		}

		/// <summary>
		/// Delete policy menu tooltip
		/// </summary>
		public override string DeletePolicyMenuTooltop
		{
			get
			{
				// The delete tooltips state that a deletion is only provisional until changes are
				// saved. The console must keep that behaviour for the text to stay true.
				return "Delete the selected Outlook Mail Format policy. The policy will not be permanently deleted until the changes have been saved.";
			}
		}

		/// <summary>
		/// Delete policies menu caption
		/// </summary>
		public override string DeletePolicyToolbarCaption
		{
			get
			{
				return "Delete";
			}
		}

		/// <summary>
		/// Delete policies menu tooltip
		/// </summary>
		public override string DeletePolicyToolbarTooltop
		{
			get
			{
				return "Delete the selected Outlook Mail Format policy(s). The policy(s) will not be permanently deleted until the changes have been saved.";
			}
		}

		/// <summary>
		/// Test wizard title
		/// </summary>
		public override string TestWizardTitle
		{
			get
			{
				return "Test Outlook Mail Format Policies";
			}
		}

		/// <summary>
		/// Operation is disabled warning
		/// </summary>
		public override String DisabledOperationWarning
		{
			get
			{
				// This warning and the info text below reflect the state of the enable option for
				// the whole policy type.
				return "Outlook Mail Format Policies are disabled. No policies of this type will be processed.";
			}
		}

		/// <summary>
		/// Operation is enabled info
		/// </summary>
		public override String EnabledOperationInfo
		{
			get
			{
				return "Outlook Mail Format Policies are enabled. Enabled Policies of this type will be applied when the necessary conditions are met.";
			}
		}

		/// <summary>
		/// Prompt displayed on empty policy list
		/// </summary>
		public override String EmptyPolicyListPrompt
		{
			get
			{
				// The text is formatted with {0} as the environment's newline. Using it twice
				// creates a blank line, so "Create a policy..." appears as a separate paragraph.
				return String.Format("Manage policies to automatically deploy Mail Format Options to Outlook users in your organization.{0}{0}Create a policy by clicking New.", Environment.NewLine);
			}
		}
	}
}
