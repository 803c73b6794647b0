/*
 * Keeps a policy's signature Options and the designer-built controls in step. Owner must be set
 * and Initialize called first: Initialize builds the controls, assigns the label icons and fills
 * PropertyControlMap. UIFromConfiguration copies Options into the controls while isLoading is
 * true. Most change handlers check that flag and return early, so only user edits reach
 * Configuration.Options, and each such edit is written at once. CheckEnabling enables the
 * default-signature and read-only checkboxes from the deployment mode. ConfigurationFromUI and
 * LoadUI do nothing because edits are already applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;
using Melmeto;
using Melmeto.Common.UI.Editors;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
	/// <summary>A panel for configuring basic options in the Console.</summary>
	public partial class OptionsPanel : UserControl, IMelmetoConsolePanel<Policy>
	{
		/// <summary>
		/// The as-cast yields null when the owner's configuration is not a Configuration1. Every
		/// handler dereferences this property, so Owner must be assigned before any control event
		/// fires.
		/// </summary>
		private Configuration1 Configuration
		{
			get { return Owner.Configuration as Configuration1; }
		}
		
		private Policy _owner;

		private Dictionary<string, Control> _propertyControlMap = new Dictionary<string, Control>();

		/// <summary>
		/// True while code, not the user, is setting control values. Handlers that test it return
		/// early, so loading neither writes back nor toggles flags.
		/// </summary>
		private bool isLoading;

		private ConsoleActionList _consoleActionList = new ConsoleActionList();

		/// <summary>Creates a new instance.</summary>
		public OptionsPanel()
		{
		}

		/// <summary>The list of actions for the panel.</summary>
		public ConsoleActionList Actions
		{
			get { return _consoleActionList; }
		}

		public string TabCaption
		{
			get { return "Options"; }
		}

		/// <summary>Title shown in the wizard for this panel.</summary>
		public string WizardTitle
		{
			get { return "Options"; }
		}

		/// <summary>Description shown in the wizard for this panel.</summary>
		public string WizardDescription
		{
			get { return "Please select the Signature Options that you would like to set with this policy"; }
		}

		public Icon Icon
		{
			get { return Owner.Capability.Settings.Resources.PreferencesPolicyIcon; }
		}

		public PPEObject PanelOwner
		{
			get { return Configuration.Options; }
		}

		public void LoadUI()
		{
		}

		public void Initialize()
		{
			InitializeComponent();
			this.outlookOptionsLabel.Image = Icons.CapabilitySignature.ToSmallBitmap();
			this.pictureLabel.Image = Icons.Picture.ToSmallBitmap();
			this.imagesReferencedByUrl.Image = Icons.Hyperlink.ToSmallBitmap();
			this.imagesReferencedByFilnename.Image = Icons.Folder.ToSmallBitmap();
			this.deploymentLabel.Image = Icons.Deployment.ToSmallBitmap();
			this.defaultSignatureLabel.Image = Owner.Capability.Settings.Resources.DefaultPolicyIcon.ToSmallBitmap();
			this.lblOtherFeatures.Image = Icons.AdditionalOptions.ToSmallBitmap();
				
			// Each Options property name maps to one control. For that reason RemoteImageAction
			// names only rbAttachUrls and DefaultSignatureMode names only
			// cbMakeDefaultNewMessages.
			PropertyControlMap[Options.PropertyNames.RemoteImageAction] = rbAttachUrls;
			PropertyControlMap[Options.PropertyNames.LocalImageAction] = rbAttachFilenames;
			PropertyControlMap[Options.PropertyNames.MarkSignatureReadOnly] = cbMakeSignatureReadOnly;
			PropertyControlMap[Options.PropertyNames.DefaultSignatureMode] = cbMakeDefaultNewMessages;
			PropertyControlMap[Options.PropertyNames.DeploymentMode] = deploymentModeComboBox;
			PropertyControlMap[Options.PropertyNames.AddCampaigns] = cbAddCampaigns;
			PropertyControlMap[Options.PropertyNames.AddDisclaimers] = cbAddDisclaimers;
			PropertyControlMap[Options.PropertyNames.DeployedName] = txtName;
		}

		private void cbAddCampaigns_CheckedChanged(object sender, EventArgs e)
		{
			// This handler has no isLoading check, so setting Checked during UIFromConfiguration
			// writes the loaded value straight back to Options.
			Configuration.Options.AddCampaigns = this.cbAddCampaigns.Checked;
		}

		private void cbAddDisclaimers_CheckedChanged(object sender, EventArgs e)
		{
			Configuration.Options.AddDisclaimers = this.cbAddDisclaimers.Checked;
		}

		public void UIFromConfiguration(UpdateHint hint)
		{
			try
			{
				isLoading = true;

				cbMakeSignatureReadOnly.Checked = Configuration.Options.MarkSignatureReadOnly;

				// Any deployment mode other than OWA selects the Outlook item.
				if (Configuration.Options.DeploymentMode == DeploymentMode.OWA)
					this.deploymentModeComboBox.SelectedItem = cbiDeployToOWA;
				else
					this.deploymentModeComboBox.SelectedItem = cbiDeployToOutlook; 

				// Each checkbox mirrors one bit of the mode. For example, NewMessages|OWA checks
				// the new-messages and OWA boxes and clears the replies box.
				cbMakeDefaultNewMessages.Checked = (Configuration.Options.DefaultSignatureMode & DefaultSignatureMode.NewMessages) == DefaultSignatureMode.NewMessages;
				cbMakeDefaultReplies.Checked = (Configuration.Options.DefaultSignatureMode & DefaultSignatureMode.RepliesAndForwards) == DefaultSignatureMode.RepliesAndForwards;
				cbMakeDefaultOWA.Checked = (Configuration.Options.DefaultSignatureMode & DefaultSignatureMode.OWA) == DefaultSignatureMode.OWA;
				this.rbAttachUrls.Checked = Configuration.Options.RemoteImageAction == ImageActionMode.Attach;
				// Both buttons of each pair are set explicitly so that exactly one shows as
				// checked.
				this.rbDoNotChangeUrls.Checked = !this.rbAttachUrls.Checked;
				this.rbAttachFilenames.Checked = this.Configuration.Options.LocalImageAction == ImageActionMode.Attach;
				this.rbDoNotChangeFilenames.Checked = !this.rbAttachFilenames.Checked;
				this.cbAddCampaigns.Checked = this.Configuration.Options.AddCampaigns;
				this.cbAddDisclaimers.Checked = this.Configuration.Options.AddDisclaimers;
				this.txtName.Text = this.Configuration.Options.DeployedName;

				// This runs after DeploymentMode has been loaded, because CheckEnabling reads
				// Options.DeploymentMode.
				this.CheckEnabling();
			}
			finally
			{
				// The finally block clears the flag even when a read throws. If it stayed set,
				// later user edits would be ignored.
				isLoading = false;
			}
		}

		public void ConfigurationFromUI()
		{
		}

		public Policy Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public Dictionary<string, Control> PropertyControlMap
		{
			get { return _propertyControlMap; }
		}

		private void cbMakeSignatureReadOnly_CheckedChanged(object sender, EventArgs e)
		{
			if (isLoading) return;
			Configuration.Options.MarkSignatureReadOnly = cbMakeSignatureReadOnly.Checked;
		}

		private void rbAttachUrls_Click(object sender, EventArgs e)
		{
			if (isLoading) return;
			// This handler fires from both URL buttons (CheckedChanged on each, plus Click on
			// rbAttachUrls). It always derives the value from rbAttachUrls, so repeated events
			// write the same result.
			Configuration.Options.RemoteImageAction = rbAttachUrls.Checked ? ImageActionMode.Attach : ImageActionMode.DoNotChange;
		}

		private void rbAttachFilenames_Click(object sender, EventArgs e)
		{
			if (isLoading) return;
			// This handler is shared by both filename buttons, and the result always comes from
			// rbAttachFilenames.Checked, so duplicate events agree.
			this.Configuration.Options.LocalImageAction = this.rbAttachFilenames.Checked ? ImageActionMode.Attach : ImageActionMode.DoNotChange;
		}

		private void cbMakeDefaultNewMessages_CheckedChanged(object sender, EventArgs e)
		{
			if (isLoading) return;
			// The handler flips the bit instead of reading Checked, so each CheckedChanged must
			// match exactly one real change. For example, starting from None, checking the box
			// gives NewMessages and unchecking it returns None. The isLoading guard keeps
			// programmatic sets from flipping bits.
			Configuration.Options.DefaultSignatureMode ^= DefaultSignatureMode.NewMessages;
		}

		private void cbMakeDefaultReplies_Click(object sender, EventArgs e)
		{
			if (isLoading) return;
			Configuration.Options.DefaultSignatureMode ^= DefaultSignatureMode.RepliesAndForwards;			
		}

		private void cbMakeDefaultOWA_CheckedChanged(object sender, EventArgs e)
		{
			if (isLoading) return;
			Configuration.Options.DefaultSignatureMode ^= DefaultSignatureMode.OWA;
		}

		private void deploymentModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (isLoading) return;
			try
			{
				// The flag is raised so that clearing the checkboxes below does not XOR the
				// just-reset flags back on.
				isLoading = true;
				// Switching the deployment target resets all default-signature flags and the
				// read-only setting, in both Options and the controls.
				Configuration.Options.DefaultSignatureMode = DefaultSignatureMode.None;
				cbMakeDefaultNewMessages.Checked = false;
				cbMakeDefaultReplies.Checked = false;
				cbMakeDefaultOWA.Checked = false;
				Configuration.Options.MarkSignatureReadOnly = false;
				cbMakeSignatureReadOnly.Checked = false;

				// cbiDeployToOWA maps to OWA and any other selection maps to Outlook.
				if (deploymentModeComboBox.SelectedItem == cbiDeployToOWA)
					Configuration.Options.DeploymentMode = DeploymentMode.OWA;
				else
					Configuration.Options.DeploymentMode = DeploymentMode.Outlook; 
				this.CheckEnabling();
			}
			finally
			{
				isLoading = false;
			}
			
		}

		private void CheckEnabling()
		{
			// The deployment mode is tested bitwise. Outlook mode enables read-only, new-message
			// defaults and reply defaults, and the chained assignment gives all three the same
			// Enabled value.
			this.cbMakeSignatureReadOnly.Enabled = this.cbMakeDefaultNewMessages.Enabled = this.cbMakeDefaultReplies.Enabled = (Configuration.Options.DeploymentMode & DeploymentMode.Outlook) == DeploymentMode.Outlook;
			this.cbMakeSignatureReadOnly.TextColor = this.cbMakeSignatureReadOnly.Enabled ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;
			this.cbMakeDefaultNewMessages.TextColor = this.cbMakeDefaultNewMessages.Enabled ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;
			this.cbMakeDefaultReplies.TextColor = this.cbMakeDefaultNewMessages.Enabled ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;


			// Only the OWA default checkbox depends on the OWA bit.
			this.cbMakeDefaultOWA.Enabled = (Configuration.Options.DeploymentMode & DeploymentMode.OWA) == DeploymentMode.OWA;
			this.cbMakeDefaultOWA.TextColor = this.cbMakeDefaultOWA.Enabled ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;

			// Refresh forces a repaint so the new TextColor shows immediately.
			this.cbMakeSignatureReadOnly.Refresh();
			this.cbMakeDefaultNewMessages.Refresh();
			this.cbMakeDefaultReplies.Refresh();
            this.cbMakeDefaultOWA.Refresh();
		}

		private void txtName_TextChanged(object sender, EventArgs e)
		{
			// There is no isLoading guard here, so loading the name through txtName.Text stores
			// the same name back.
			Configuration.Options.DeployedName = this.txtName.Text;
		}
	}

}
