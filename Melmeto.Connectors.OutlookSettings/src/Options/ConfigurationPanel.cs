/*
 * A console panel that edits the Outlook options stored in a policy's configuration: compose
 * format, Word as editor, three message fonts, and signature and stationery removal. Initialize
 * builds the controls and registers each one in PropertyControlMap under its configuration
 * property name, and UIFromConfiguration then copies the stored values into them. Every wired
 * control event writes its value straight back to the configuration, so ConfigurationFromUI has
 * nothing to do. Owner must be set before any member that reads the configuration is used, because
 * PanelOwner reads through it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.Console;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.PolicyProcessingEngine;
using PolicyType=Melmeto.PolicyProcessingEngine.Policy;

namespace Melmeto.Connectors.OutlookSettings.Options
{
	public partial class ConfigurationPanel : UserControl, IMelmetoConsolePanel<PolicyType>
	{
		private PolicyType _owner;
		/// <summary>
		/// Resolves to null when the policy's configuration is not a Configuration, so every
		/// handler and UIFromConfiguration depend on it being one.
		/// </summary>
		private Configuration Configuration
		{
			get { return PanelOwner as Configuration; }
		}
		/// <summary>
		/// Keyed by Configuration.PropertyNames constants, each pointing at the control that shows
		/// that property, and filled only by Initialize.
		/// </summary>
		private Dictionary<string, Control> _propertyControlMap = new Dictionary<string, Control>();
		private ConsoleActionList _consoleActionList = new ConsoleActionList();

		public ConfigurationPanel()
		{ }

		public ConsoleActionList Actions
		{
			get { return _consoleActionList; }
		}
		public string TabCaption
		{
			get { return "Outlook Options"; }
		}
		public string WizardTitle
		{
			get { return "Outlook Options"; }
		}
		public string WizardDescription
		{
			get { return "Please select the Outlook Options that you would like to set with this policy"; }
		}
		public Icon Icon
		{
			get { return Icons.CapabilityOption; }
		}
		public PPEObject PanelOwner
		{
			get { return this.Owner.Configuration; }
		}
		/// <summary>
		/// Must run before any member touches a control, since the designer controls are created
		/// here rather than in the constructor. The header images can only be assigned after
		/// InitializeComponent has created the labels.
		/// </summary>
		public void Initialize()
		{
			this.InitializeComponent();
			this.messageFormatOptionsLabel.Image = Icons.DocumentFormat.ToSmallBitmap();
			this.messageFontOptionsLabel.Image = Icons.Font.ToSmallBitmap();
			this.outlookOptionsLabel.Image = Icons.CapabilitySignature.ToSmallBitmap();
			
			this.PropertyControlMap[Configuration.PropertyNames.MessageFormat] = this.cbMessageFormat;
			this.PropertyControlMap[Configuration.PropertyNames.NewMessageFont] = this.txtNewMessageFont;
			this.PropertyControlMap[Configuration.PropertyNames.PlainTextFont] = this.txtPlainTextFont;
			this.PropertyControlMap[Configuration.PropertyNames.RepliesFont] = this.txtReplyFont;
			this.PropertyControlMap[Configuration.PropertyNames.SignaturesRemoval] = this.rbRemoveAllSignatures;
			this.PropertyControlMap[Configuration.PropertyNames.StationeryRemoval] = this.rbRemovalAllStationery;
			this.PropertyControlMap[Configuration.PropertyNames.WordAsDefaultEditor] = this.cbUseWord;
			this.PropertyControlMap[Configuration.PropertyNames.WordAsDefaultRTFEditor] = this.cbWordRtf;
		}
		public void LoadUI()
		{ }
		/// <summary>
		/// Assigning a control raises its change event when the value differs, so the handlers
		/// write the same values back into the configuration while loading. The hint argument is
		/// not used.
		/// </summary>
		public void UIFromConfiguration(UpdateHint hint)
		{
			// The enum value is used directly as the list index, so HTML, Rich Text and Plain Text
			// must stay at 0, 1 and 2. A value outside 0..2 makes this assignment throw
			// ArgumentOutOfRangeException.
			this.cbMessageFormat.SelectedIndex = (int)this.Configuration.MessageFormat;
			this.cbUseWord.Checked = this.Configuration.WordAsDefaultEditor;
			this.cbWordRtf.Checked = this.Configuration.WordAsDefaultRTFEditor;
			UpdateFontTextBox(txtNewMessageFont, this.Configuration.NewMessageFont);
			UpdateFontTextBox(txtReplyFont, this.Configuration.RepliesFont);
			UpdateFontTextBox(txtPlainTextFont, this.Configuration.PlainTextFont);
			var removeAll = this.Configuration.SignatureRemoval;
			// Only RemoveAll checks the box, and any other mode clears it.
			if (removeAll == RemovalMode.RemoveAll) this.rbRemoveAllSignatures.Checked = true;
			else this.rbRemoveAllSignatures.Checked = false;
			var removeAllStationery = this.Configuration.StationeryRemoval;
			// Only DoNotRemove clears the box, so any other stationery mode checks it.
			if (removeAllStationery == RemovalMode.DoNotRemove) this.rbRemovalAllStationery.Checked = false;
			else this.rbRemovalAllStationery.Checked = true;
		}
		public void ConfigurationFromUI()
		{ }
		public PolicyType Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public Dictionary<string, Control> PropertyControlMap
		{
			get { return _propertyControlMap; }
		}

		/// <summary>
		/// Tag is set first and keeps the caller's value, null included, because the TextChanged
		/// handlers copy Tag into the configuration once Text changes. The default font is
		/// substituted only for the shown text and colour. For example, a null RepliesFont displays
		/// the default font's description while RepliesFont stays null.
		/// </summary>
		private void UpdateFontTextBox(TextBoxX textEditButton, Melmeto.Common.FontData fontData)
		{
			textEditButton.Tag = fontData;
			if (fontData == null) fontData = Melmeto.Common.FontData.Default;
			textEditButton.ForeColor = fontData.Color.ToColor();
			textEditButton.Text = fontData.ToString();
		}

		/// <summary>
		/// Shared by all three font boxes. The picker opens when the box's Tag holds a FontData or
		/// nothing, starting from the default font when it holds nothing. It edits a clone, so
		/// cancelling leaves the stored font untouched.
		/// </summary>
		private void txtNewMessageFont_ButtonClick(object sender, EventArgs e)
		{
			TextBoxX fontTextBox = sender as TextBoxX;
			if (fontTextBox != null)
				if (fontTextBox.Tag == null || fontTextBox.Tag is Melmeto.Common.FontData)
				{
					Melmeto.Common.FontData existing = (fontTextBox.Tag as Melmeto.Common.FontData) ?? Melmeto.Common.FontData.Default;
					if (existing != null)
						using (FontPickerForm fontPickerDialog = new FontPickerForm())
						{
							fontPickerDialog.FontData = (Melmeto.Common.FontData)existing.Clone();
							if (fontPickerDialog.ShowDialog() == DialogResult.OK)
							{
								// Cloned again so the stored font does not share an instance with
								// the dialog's. The new Text set by UpdateFontTextBox raises
								// TextChanged, and that handler is what carries the picked font
								// into the configuration.
								Melmeto.Common.FontData newData = (Melmeto.Common.FontData)fontPickerDialog.FontData.Clone();
								fontTextBox.Tag = newData;
								UpdateFontTextBox(fontTextBox, newData);
							}
						}
				}
		}
		private void cbUseWord_CheckedChanged(object sender, EventArgs e)
		{
			this.Configuration.WordAsDefaultEditor = this.cbUseWord.Checked;
		}

		private void cbWordRtf_CheckedChanged(object sender, EventArgs e)
		{
			this.Configuration.WordAsDefaultRTFEditor = this.cbWordRtf.Checked;
		}

		private void cbMessageFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			// List positions 0, 1 and 2 are cast straight to the enum, mirroring the mapping in
			// UIFromConfiguration.
			this.Configuration.MessageFormat = (MessageFormat)this.cbMessageFormat.SelectedIndex;
		}

		private void txtNewMessageFont_TextChanged(object sender, EventArgs e)
		{
			// Reads Tag rather than Text, since the box only shows a description of the font. It
			// is wired to both TextChanged and FontChanged of the box.
			this.Configuration.NewMessageFont = this.txtNewMessageFont.Tag as Melmeto.Common.FontData;
		}

		private void txtReplyFont_TextChanged(object sender, EventArgs e)
		{
			this.Configuration.RepliesFont = this.txtReplyFont.Tag as Melmeto.Common.FontData;
		}
		private void txtPlainTextFont_TextChanged(object sender, EventArgs e)
		{
			this.Configuration.PlainTextFont = this.txtPlainTextFont.Tag as Melmeto.Common.FontData;
		}

		/// <summary>
		/// Handles CheckedChanged of rbRemoveAllSignatures: checked stores RemoveAll, unchecked
		/// stores DoNotRemove.
		/// </summary>
		private void rbDoNotRemoveExistingSignatures_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rbRemoveAllSignatures.Checked)
				this.Configuration.SignatureRemoval = RemovalMode.RemoveAll;
			else
				this.Configuration.SignatureRemoval = RemovalMode.DoNotRemove;
		}

		private void rbRemovalAllStationery_CheckedChanged(object sender, EventArgs e)
		{
			if (this.rbRemovalAllStationery.Checked)
				this.Configuration.StationeryRemoval = RemovalMode.RemoveAll;
			else
				this.Configuration.StationeryRemoval = RemovalMode.DoNotRemove;
		}

	}
}
