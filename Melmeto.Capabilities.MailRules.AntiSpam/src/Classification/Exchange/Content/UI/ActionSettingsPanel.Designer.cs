using System;
using System.Text;
using System.Windows.Forms;
using Melmeto.Common.UI.DotNetBar;
using Melmeto.Common.UI.DotNetBar.Controls;
using Melmeto.Console.Elements;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Common;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Common.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.UI
{
	partial class ActionSettingsPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActionSettingsPanel));
			this.actionsLabel = new Melmeto.Common.UI.IconLabel();
			this.cbDeleteAction = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.cbRejectSCL = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.cbQuarantineMessage = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.rejectResponseEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.rejectionResponseLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.iiDeleteSCL = new Melmeto.Common.UI.Editors.IntegerInput();
			this.iiRejectSCL = new Melmeto.Common.UI.Editors.IntegerInput();
			this.iiQuarantineSCL = new Melmeto.Common.UI.Editors.IntegerInput();
			this.quarantineMailboxLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.infoLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.labelX2 = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.quarantineMailboxEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			((System.ComponentModel.ISupportInitialize)(this.iiDeleteSCL)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.iiRejectSCL)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.iiQuarantineSCL)).BeginInit();
			this.SuspendLayout();
			// 
			// actionsLabel
			// 
			this.actionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.actionsLabel.Location = new System.Drawing.Point(3, 3);
			this.actionsLabel.Name = "actionsLabel";
			this.actionsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.actionsLabel.Size = new System.Drawing.Size(465, 18);
			this.actionsLabel.TabIndex = 0;
			this.actionsLabel.Text = "Content Filter Actions";
			// 
			// cbDeleteAction
			// 
			this.cbDeleteAction.AutoSize = true;
			this.cbDeleteAction.Location = new System.Drawing.Point(23, 67);
			this.cbDeleteAction.Name = "cbDeleteAction";
			this.cbDeleteAction.Size = new System.Drawing.Size(339, 15);
			this.cbDeleteAction.TabIndex = 2;
			this.cbDeleteAction.Text = "Delete messages that have a SCL rating greater than or equal to:";
			this.cbDeleteAction.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbDeleteAction.CheckedChanged += new System.EventHandler(this.cbDeleteAction_CheckedChanged);
			// 
			// cbRejectSCL
			// 
			this.cbRejectSCL.AutoSize = true;
			this.cbRejectSCL.Location = new System.Drawing.Point(23, 95);
			this.cbRejectSCL.Name = "cbRejectSCL";
			this.cbRejectSCL.Size = new System.Drawing.Size(339, 15);
			this.cbRejectSCL.TabIndex = 4;
			this.cbRejectSCL.Text = "Reject messages that have a SCL rating greater than or equal to:";
			this.cbRejectSCL.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbRejectSCL.CheckedChanged += new System.EventHandler(this.cbRejectSCL_CheckedChanged);
			// 
			// cbQuarantineMessage
			// 
			this.cbQuarantineMessage.AutoSize = true;
			this.cbQuarantineMessage.Location = new System.Drawing.Point(23, 148);
			this.cbQuarantineMessage.Name = "cbQuarantineMessage";
			this.cbQuarantineMessage.Size = new System.Drawing.Size(362, 15);
			this.cbQuarantineMessage.TabIndex = 8;
			this.cbQuarantineMessage.Text = "Quarantine messages that have a SCL rating greater than or equal to:";
			this.cbQuarantineMessage.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbQuarantineMessage.CheckedChanged += new System.EventHandler(this.cbQuarantineMessage_CheckedChanged);
			// 
			// rejectResponseEditor
			// 
			// 
			// 
			// 
			this.rejectResponseEditor.Border.Class = "TextBoxBorder";
			this.rejectResponseEditor.Location = new System.Drawing.Point(156, 120);
			this.rejectResponseEditor.Name = "rejectResponseEditor";
			this.rejectResponseEditor.Size = new System.Drawing.Size(293, 20);
			this.rejectResponseEditor.TabIndex = 7;
			this.rejectResponseEditor.TextChanged += new System.EventHandler(this.rejectResponseEditor_TextChanged);
			// 
			// rejectionResponseLabel
			// 
			this.rejectionResponseLabel.Location = new System.Drawing.Point(45, 117);
			this.rejectionResponseLabel.Name = "rejectionResponseLabel";
			this.rejectionResponseLabel.Size = new System.Drawing.Size(105, 23);
			this.rejectionResponseLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.rejectionResponseLabel.TabIndex = 6;
			this.rejectionResponseLabel.Text = "Rejection Response:";
			// 
			// iiDeleteSCL
			// 
			this.iiDeleteSCL.AllowEmptyState = false;
			// 
			// 
			// 
			this.iiDeleteSCL.BackgroundStyle.Class = "DateTimeInputBackground";
			this.iiDeleteSCL.Location = new System.Drawing.Point(391, 67);
			this.iiDeleteSCL.MaxValue = 9;
			this.iiDeleteSCL.MinValue = 0;
			this.iiDeleteSCL.Name = "iiDeleteSCL";
			this.iiDeleteSCL.ShowUpDown = true;
			this.iiDeleteSCL.Size = new System.Drawing.Size(58, 20);
			this.iiDeleteSCL.TabIndex = 3;
			this.iiDeleteSCL.ValueChanged += new System.EventHandler(this.iiDeleteSCL_ValueChanged);
			// 
			// iiRejectSCL
			// 
			this.iiRejectSCL.AllowEmptyState = false;
			// 
			// 
			// 
			this.iiRejectSCL.BackgroundStyle.Class = "DateTimeInputBackground";
			this.iiRejectSCL.Location = new System.Drawing.Point(391, 93);
			this.iiRejectSCL.MaxValue = 9;
			this.iiRejectSCL.MinValue = 0;
			this.iiRejectSCL.Name = "iiRejectSCL";
			this.iiRejectSCL.ShowUpDown = true;
			this.iiRejectSCL.Size = new System.Drawing.Size(58, 20);
			this.iiRejectSCL.TabIndex = 5;
			this.iiRejectSCL.ValueChanged += new System.EventHandler(this.iiRejectSCL_ValueChanged);
			// 
			// iiQuarantineSCL
			// 
			this.iiQuarantineSCL.AllowEmptyState = false;
			// 
			// 
			// 
			this.iiQuarantineSCL.BackgroundStyle.Class = "DateTimeInputBackground";
			this.iiQuarantineSCL.Location = new System.Drawing.Point(391, 146);
			this.iiQuarantineSCL.MaxValue = 9;
			this.iiQuarantineSCL.MinValue = 0;
			this.iiQuarantineSCL.Name = "iiQuarantineSCL";
			this.iiQuarantineSCL.ShowUpDown = true;
			this.iiQuarantineSCL.Size = new System.Drawing.Size(58, 20);
			this.iiQuarantineSCL.TabIndex = 9;
			this.iiQuarantineSCL.ValueChanged += new System.EventHandler(this.iiQuarantineSCL_ValueChanged);
			// 
			// quarantineMailboxLabel
			// 
			this.quarantineMailboxLabel.Location = new System.Drawing.Point(45, 169);
			this.quarantineMailboxLabel.Name = "quarantineMailboxLabel";
			this.quarantineMailboxLabel.Size = new System.Drawing.Size(105, 23);
			this.quarantineMailboxLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.quarantineMailboxLabel.TabIndex = 10;
			this.quarantineMailboxLabel.Text = "Quarantine Mailbox:";
			this.quarantineMailboxLabel.Visible = false;
			// 
			// infoLabel
			// 
			this.infoLabel.Location = new System.Drawing.Point(23, 27);
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.Size = new System.Drawing.Size(426, 34);
			this.infoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.infoLabel.TabIndex = 1;
			this.infoLabel.Text = "The content filter acts on messages according to their spam confidence level (SCL" +
				") rating and the following SCL thresholds that you define:";
			this.infoLabel.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.infoLabel.WordWrap = true;
			// 
			// labelX2
			// 
			this.labelX2.Location = new System.Drawing.Point(23, 202);
			this.labelX2.Name = "labelX2";
			this.labelX2.Size = new System.Drawing.Size(426, 77);
			this.labelX2.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.labelX2.TabIndex = 12;
			this.labelX2.Text = resources.GetString("labelX2.Text");
			this.labelX2.TextLineAlignment = System.Drawing.StringAlignment.Near;
			this.labelX2.WordWrap = true;
			// 
			// quarantineMailboxEditor
			// 
			// 
			// 
			// 
			this.quarantineMailboxEditor.Border.Class = "TextBoxBorder";
			this.quarantineMailboxEditor.ButtonCustom.Visible = true;
			this.quarantineMailboxEditor.Location = new System.Drawing.Point(156, 172);
			this.quarantineMailboxEditor.Name = "quarantineMailboxEditor";
			this.quarantineMailboxEditor.Size = new System.Drawing.Size(293, 20);
			this.quarantineMailboxEditor.TabIndex = 11;
			this.quarantineMailboxEditor.Visible = false;
			this.quarantineMailboxEditor.ButtonCustomClick += new System.EventHandler(this.quarantineMailboxEditor_ButtonCustomClick);
			this.quarantineMailboxEditor.TextChanged += new System.EventHandler(this.quarantineMailboxEditor_TextChanged);
			// 
			// ActionSettingsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.iiQuarantineSCL);
			this.Controls.Add(this.iiRejectSCL);
			this.Controls.Add(this.iiDeleteSCL);
			this.Controls.Add(this.quarantineMailboxLabel);
			this.Controls.Add(this.labelX2);
			this.Controls.Add(this.infoLabel);
			this.Controls.Add(this.rejectionResponseLabel);
			this.Controls.Add(this.quarantineMailboxEditor);
			this.Controls.Add(this.rejectResponseEditor);
			this.Controls.Add(this.actionsLabel);
			this.Controls.Add(this.cbQuarantineMessage);
			this.Controls.Add(this.cbRejectSCL);
			this.Controls.Add(this.cbDeleteAction);
			this.Name = "ActionSettingsPanel";
			this.Size = new System.Drawing.Size(471, 287);
			((System.ComponentModel.ISupportInitialize)(this.iiDeleteSCL)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.iiRejectSCL)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.iiQuarantineSCL)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private IconLabel actionsLabel;
		private CheckBoxX cbDeleteAction;
		private CheckBoxX cbRejectSCL;
		private CheckBoxX cbQuarantineMessage;
		private TextBoxX rejectResponseEditor;
		private LabelX rejectionResponseLabel;
		private Melmeto.Common.UI.Editors.IntegerInput iiDeleteSCL;
		private Melmeto.Common.UI.Editors.IntegerInput iiRejectSCL;
		private Melmeto.Common.UI.Editors.IntegerInput iiQuarantineSCL;
		private LabelX quarantineMailboxLabel;
		private LabelX infoLabel;
		private LabelX labelX2;
		private TextBoxX quarantineMailboxEditor;

	}
}
