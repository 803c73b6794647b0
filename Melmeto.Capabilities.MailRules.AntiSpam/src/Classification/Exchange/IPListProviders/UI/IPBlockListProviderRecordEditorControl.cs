/*
 * Edits the rejection text of a block-list provider record. Two radio-style check boxes pick the
 * default text or a custom one typed in a multiline box. UIFromConfiguration fills the controls
 * from the record while isLoading mutes the change handlers, so loading neither clears the text
 * nor writes it back. Afterwards, text edits go straight into the record, and ConfigurationFromUI
 * writes the text once more. An empty RejectionResponse counts as the default choice.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Melmeto.Common.UI;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProviders.UI
{
	public class IPBlockListProviderRecordEditorControl : IPListProviderRecordEditorControl
	{
		/// <summary>
		/// True only inside UIFromConfiguration; the text handler and the default-choice handler
		/// return early while it is set.
		/// </summary>
		private bool isLoading;

		public IPBlockListProviderRecordEditorControl()
		{
			InitializeComponent();
		}

		private IPBlockListProviderRecord Record
		{
			get { return Owner as IPBlockListProviderRecord; }
		}

		private void InitializeComponent()
		{
			this.errorMessageHeaderLabel = new Melmeto.Common.UI.IconLabel();
			this.cbCustomErrorMessage = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.cbDefaultErrorMessage = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.customReplyEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.panelErrorMessage = new System.Windows.Forms.Panel();
			this.panelErrorMessage.SuspendLayout();
			this.SuspendLayout();
			// providerNameEditor
			this.providerNameEditor.Border.Class = "TextBoxBorder";
			// lookupDomainEditor
			this.lookupDomainEditor.Border.Class = "TextBoxBorder";
			// matchMaskEditor
			this.matchMaskEditor.Border.Class = "TextBoxBorder";
			// matchEditorControl
			this.matchEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.matchEditorControl.Size = new System.Drawing.Size(417, 120);
			// errorMessageHeaderLabel
			this.errorMessageHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.errorMessageHeaderLabel.Location = new System.Drawing.Point(3, 400);
			this.errorMessageHeaderLabel.Name = "errorMessageHeaderLabel";
			this.errorMessageHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.errorMessageHeaderLabel.Size = new System.Drawing.Size(493, 18);
			this.errorMessageHeaderLabel.TabIndex = 12;
			this.errorMessageHeaderLabel.Text = "IP Block List Provider Error message";
			// cbCustomErrorMessage
			this.cbCustomErrorMessage.CheckBoxStyle = eCheckBoxStyle.RadioButton;
			this.cbCustomErrorMessage.Location = new System.Drawing.Point(0, 29);
			this.cbCustomErrorMessage.Name = "cbCustomErrorMessage";
			this.cbCustomErrorMessage.Size = new System.Drawing.Size(148, 23);
			this.cbCustomErrorMessage.TabIndex = 14;
			this.cbCustomErrorMessage.Text = "Custom error message";
			this.cbCustomErrorMessage.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbCustomErrorMessage.CheckedChanged += new System.EventHandler(this.cbCustomErrorMessage_CheckedChanged);
			// cbDefaultErrorMessage
			this.cbDefaultErrorMessage.CheckBoxStyle = eCheckBoxStyle.RadioButton;
			this.cbDefaultErrorMessage.Location = new System.Drawing.Point(0, 0);
			this.cbDefaultErrorMessage.Name = "cbDefaultErrorMessage";
			this.cbDefaultErrorMessage.Size = new System.Drawing.Size(148, 23);
			this.cbDefaultErrorMessage.TabIndex = 13;
			this.cbDefaultErrorMessage.Text = "Default error message";
			this.cbDefaultErrorMessage.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbDefaultErrorMessage.CheckedChanged += new System.EventHandler(this.cbDefaultErrorMessage_CheckedChanged);
			// customReplyEditor
			this.customReplyEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.customReplyEditor.Border.Class = "TextBoxBorder";
			this.customReplyEditor.Location = new System.Drawing.Point(53, 482);
			this.customReplyEditor.Multiline = true;
			this.customReplyEditor.Name = "customReplyEditor";
			this.customReplyEditor.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.customReplyEditor.Size = new System.Drawing.Size(417, 96);
			this.customReplyEditor.TabIndex = 15;
			this.customReplyEditor.TextChanged += new System.EventHandler(this.customReplyEditor_TextChanged);
			// panelErrorMessage
			this.panelErrorMessage.Controls.Add(this.cbCustomErrorMessage);
			this.panelErrorMessage.Controls.Add(this.cbDefaultErrorMessage);
			this.panelErrorMessage.Location = new System.Drawing.Point(34, 424);
			this.panelErrorMessage.Name = "panelErrorMessage";
			this.panelErrorMessage.Size = new System.Drawing.Size(436, 53);
			this.panelErrorMessage.TabIndex = 16;
			// IPBlockListProviderRecordEditorControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.errorMessageHeaderLabel);
			this.Controls.Add(this.panelErrorMessage);
			this.Controls.Add(this.customReplyEditor);
			this.Name = "IPBlockListProviderRecordEditorControl";
			this.Size = new System.Drawing.Size(496, 593);
			this.Controls.SetChildIndex(this.customReplyEditor, 0);
			this.Controls.SetChildIndex(this.panelErrorMessage, 0);
			this.Controls.SetChildIndex(this.errorMessageHeaderLabel, 0);
			this.Controls.SetChildIndex(this.providerNameInfoLabel, 0);
			this.Controls.SetChildIndex(this.matchMaskLabel, 0);
			this.Controls.SetChildIndex(this.lookupDomainInfoLabel, 0);
			this.Controls.SetChildIndex(this.matchResponsesLabel, 0);
			this.Controls.SetChildIndex(this.providerDetailsHeaderLabel, 0);
			this.Controls.SetChildIndex(this.returnCodesHeaderLabel, 0);
			this.Controls.SetChildIndex(this.providerNameEditor, 0);
			this.Controls.SetChildIndex(this.matchMaskEditor, 0);
			this.Controls.SetChildIndex(this.lookupDomainEditor, 0);
			this.Controls.SetChildIndex(this.cbMatchAny, 0);
			this.Controls.SetChildIndex(this.cbMatchSpecific, 0);
			this.Controls.SetChildIndex(this.matchEditorControl, 0);
			this.panelErrorMessage.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		public override void Initialize()
		{
			base.Initialize();

			PropertyControlMap.Add("Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPListProvider.IPListProviderRecord.RejectionResponse", customReplyEditor);

            errorMessageHeaderLabel.Image = IconLibrary.ToSmallBitmap(Icons.CustomMessage);
        }

		public override void UIFromConfiguration(UpdateHint hint)
		{
			base.UIFromConfiguration(hint);

			isLoading = true;

			// Example: a stored response of "550 blocked" checks the custom option and enables the
			// box; a null or empty response checks the default option and disables it.
			cbDefaultErrorMessage.Checked = string.IsNullOrEmpty(Record.RejectionResponse);
			cbCustomErrorMessage.Checked = !cbDefaultErrorMessage.Checked;
			customReplyEditor.Text = Record.RejectionResponse;
			UpdateUI();

			isLoading = false;
		}

		public override void ConfigurationFromUI()
		{
			base.ConfigurationFromUI();

			Record.RejectionResponse = customReplyEditor.Text;
		}

		private void cbDefaultErrorMessage_CheckedChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			// Clearing the box fires customReplyEditor_TextChanged, which stores the empty text in
			// the record, so picking the default leaves RejectionResponse empty.
			customReplyEditor.Text = String.Empty;

			UpdateUI();
		}

		private void cbCustomErrorMessage_CheckedChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		private void customReplyEditor_TextChanged(object sender, EventArgs e)
		{
			if (isLoading)
				return;

			Record.RejectionResponse = customReplyEditor.Text;
		}

		private void UpdateUI()
		{
			customReplyEditor.Enabled = !cbDefaultErrorMessage.Checked;
		}

		protected internal CheckBoxX cbCustomErrorMessage;
        protected internal CheckBoxX cbDefaultErrorMessage;
		private TextBoxX customReplyEditor;
		private Panel panelErrorMessage;
		protected IconLabel errorMessageHeaderLabel;
	}
}
