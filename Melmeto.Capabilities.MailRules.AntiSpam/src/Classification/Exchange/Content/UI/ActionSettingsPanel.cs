/*
 * Edits the content filter's action settings: delete, reject and quarantine, each with an on/off
 * switch and an SCL threshold, plus the rejection response and the quarantine mailbox.
 * UIFromConfiguration copies the owner's ActionSettings into the controls. Each change handler
 * writes its control's value straight back, so the settings follow edits as they happen, and
 * ConfigurationFromUI copies everything again in one pass. The isLoading flag keeps handlers from
 * writing back during a load. UpdateUI enables each threshold and its related field only while its
 * checkbox is on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Common;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI.Editors;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.UI
{
	public partial class ActionSettingsPanel : PagePanel<ClassificationProvider>
	{
		/// <summary>
		/// Passed by reference to the directory picker, so a later browse can start from whatever
		/// root the previous one left here.
		/// </summary>
		private LocalDirectoryEntry searchRoot;
		/// <summary>
		/// True only while UIFromConfiguration fills the controls; every change handler returns
		/// early while it is set.
		/// </summary>
		private bool isLoading;

		private ActionSettings ActionSettings
		{
			// The cast requires Owner to be a ContentFilter; any other owner makes this throw
			// InvalidCastException.
			get { return ((ContentFilter)Owner).ActionSettings; }
		}

		public override void Initialize()
		{
			base.Initialize();
			InitializeComponent();

			actionsLabel.Image = IconLibrary.ToSmallBitmap(Icons.Action);

			// Pairs each ActionSettings property key with the control that edits it; these strings
			// must match the keys ActionSettings defines.
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.SCLDeleteThreshold", iiDeleteSCL);
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.SCLQuarantineThreshold", iiQuarantineSCL);
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.SCLRejectThreshold", iiRejectSCL);
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.RejectionResponse", rejectResponseEditor);
			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ActionSettings.QuarantineMailbox", quarantineMailboxEditor);

			// Under ADAM the browse button is hidden, so the quarantine mailbox can only be typed.
			if (ExchangeInformation.Default.IsAdam)
			{
				quarantineMailboxEditor.ButtonCustom.Visible = false;
			}
		}

		public override PPEObject PanelOwner
		{
			get { return ActionSettings; }
		}

		public override string TabCaption
		{
			get { return "Action"; }
		}

		public override System.Drawing.Icon Icon
		{
			get { return (System.Drawing.Icon)(new Melmeto.Common.Imaging.Icons.IconHolder(new Melmeto.Common.Imaging.Icons.IconHolder(typeof(Icons), "Action"))); }
		}

		public override void UIFromConfiguration(UpdateHint hint)
		{
			base.UIFromConfiguration(hint);

			// Setting Checked, Value and Text below raises the change handlers; the flag makes
			// them return without writing to ActionSettings or calling UpdateUI.
			isLoading = true;

			cbDeleteAction.Checked = ActionSettings.SCLDeleteEnabled;
			iiDeleteSCL.Value = ActionSettings.SCLDeleteThreshold;
			cbRejectSCL.Checked = ActionSettings.SCLRejectEnabled;
			iiRejectSCL.Value = ActionSettings.SCLRejectThreshold;
			rejectResponseEditor.Text = ActionSettings.RejectionResponse;
			cbQuarantineMessage.Checked = ActionSettings.SCLQuarantineEnabled;
			iiQuarantineSCL.Value = ActionSettings.SCLQuarantineThreshold;
			quarantineMailboxEditor.Text = ActionSettings.QuarantineMailbox;

			isLoading = false;

			// Called once after loading because the handlers skipped it, so enabled states match
			// the loaded checkboxes.
			UpdateUI();
		}

		public override void ConfigurationFromUI()
		{
			base.ConfigurationFromUI();

			ActionSettings.SCLDeleteEnabled = cbDeleteAction.Checked;
			// The designer limits every SCL input to 0 through 9, so the thresholds written here
			// stay in that range.
			ActionSettings.SCLDeleteThreshold = iiDeleteSCL.Value;
			ActionSettings.SCLRejectEnabled = cbRejectSCL.Checked;
			ActionSettings.SCLRejectThreshold = iiRejectSCL.Value;
			ActionSettings.RejectionResponse = rejectResponseEditor.Text;
			ActionSettings.SCLQuarantineEnabled = cbQuarantineMessage.Checked;
			ActionSettings.SCLQuarantineThreshold = iiQuarantineSCL.Value;
			ActionSettings.QuarantineMailbox = quarantineMailboxEditor.Text;
		}

		private void cbDeleteAction_CheckedChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			// Unchecking delete, for example, stores false and then disables iiDeleteSCL, while
			// the stored threshold keeps its value.
			ActionSettings.SCLDeleteEnabled = cbDeleteAction.Checked;
			UpdateUI();
		}

		private void iiDeleteSCL_ValueChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			ActionSettings.SCLDeleteThreshold = iiDeleteSCL.Value;
		}

		private void cbRejectSCL_CheckedChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			ActionSettings.SCLRejectEnabled = cbRejectSCL.Checked;
			UpdateUI();
		}

		private void iiRejectSCL_ValueChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			ActionSettings.SCLRejectThreshold = iiRejectSCL.Value;
		}

		private void rejectResponseEditor_TextChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			ActionSettings.RejectionResponse = rejectResponseEditor.Text;
		}

		private void cbQuarantineMessage_CheckedChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			ActionSettings.SCLQuarantineEnabled = cbQuarantineMessage.Checked;
			UpdateUI();
		}

		private void iiQuarantineSCL_ValueChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			ActionSettings.SCLQuarantineThreshold = iiQuarantineSCL.Value;
		}

		private void quarantineMailboxEditor_TextChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			ActionSettings.QuarantineMailbox = quarantineMailboxEditor.Text;
		}

		private void quarantineMailboxEditor_ButtonCustomClick(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			string selection = DirectoryEntryPickerForm.BrowseForMailEnabledUser(ref searchRoot);

			if (!string.IsNullOrEmpty(selection))
			{
				// Setting Text raises quarantineMailboxEditor_TextChanged, which stores the chosen
				// mailbox in ActionSettings; a null or empty selection leaves the current text
				// alone.
				quarantineMailboxEditor.Text = selection;
			}		
		}

		private void UpdateUI()
		{
			iiDeleteSCL.Enabled = cbDeleteAction.Checked;
			iiRejectSCL.Enabled = cbRejectSCL.Checked;
			iiQuarantineSCL.Enabled = cbQuarantineMessage.Checked;

			// The chained assignment gives the label and the response editor the same enabled
			// state as the reject checkbox.
			rejectionResponseLabel.Enabled
				= rejectResponseEditor.Enabled
				= cbRejectSCL.Checked;

			quarantineMailboxLabel.Enabled
				= quarantineMailboxEditor.Enabled
				= cbQuarantineMessage.Checked;
		}
	}
}
