namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting.UI
{
	partial class GreylistingSettingsEditorPanel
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
			this.greylistingSettingsHeaderLabel = new Melmeto.Common.UI.IconLabel();
			this.maxVerifiedLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.iiMaxVerified = new Melmeto.Common.UI.Editors.IntegerInput();
			this.maxUnverifiedLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.iiMaxUnverified = new Melmeto.Common.UI.Editors.IntegerInput();
			this.blockPeriodLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.blockPeriodEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.validSendersLifetimeLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.validSendersLifetimeEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.unverifiedSendersLifetimeLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.unverifiedSenderLifetimeEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.periodFormatLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			((System.ComponentModel.ISupportInitialize)(this.iiMaxVerified)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.iiMaxUnverified)).BeginInit();
			this.SuspendLayout();
			// 
			// greylistingSettingsHeaderLabel
			// 
			this.greylistingSettingsHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.greylistingSettingsHeaderLabel.Location = new System.Drawing.Point(3, 3);
			this.greylistingSettingsHeaderLabel.Name = "greylistingSettingsHeaderLabel";
			this.greylistingSettingsHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.greylistingSettingsHeaderLabel.Size = new System.Drawing.Size(521, 18);
			this.greylistingSettingsHeaderLabel.TabIndex = 0;
			this.greylistingSettingsHeaderLabel.Text = "Greylisting Settings";
			// 
			// maxVerifiedLabel
			// 
			this.maxVerifiedLabel.Location = new System.Drawing.Point(23, 31);
			this.maxVerifiedLabel.Name = "maxVerifiedLabel";
			this.maxVerifiedLabel.Size = new System.Drawing.Size(180, 15);
			this.maxVerifiedLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.maxVerifiedLabel.TabIndex = 1;
			this.maxVerifiedLabel.Text = "Maximum number of verified entries:";
			// 
			// iiMaxVerified
			// 
			this.iiMaxVerified.BackgroundStyle.Class = "DateTimeInputBackground";
			this.iiMaxVerified.Increment = 10000;
			this.iiMaxVerified.Location = new System.Drawing.Point(228, 29);
			this.iiMaxVerified.MinValue = 100;
			this.iiMaxVerified.Name = "iiMaxVerified";
			this.iiMaxVerified.ShowUpDown = true;
			this.iiMaxVerified.Size = new System.Drawing.Size(100, 20);
			this.iiMaxVerified.TabIndex = 2;
			this.iiMaxVerified.Value = 1;
			this.iiMaxVerified.ValueChanged += new System.EventHandler(this.iiMaxVerified_ValueChanged);
			// 
			// maxUnverifiedLabel
			// 
			this.maxUnverifiedLabel.Location = new System.Drawing.Point(23, 57);
			this.maxUnverifiedLabel.Name = "maxUnverifiedLabel";
			this.maxUnverifiedLabel.Size = new System.Drawing.Size(192, 15);
			this.maxUnverifiedLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.maxUnverifiedLabel.TabIndex = 3;
			this.maxUnverifiedLabel.Text = "Maximum number of unverified entries:";
			// 
			// iiMaxUnverified
			// 
			this.iiMaxUnverified.BackgroundStyle.Class = "DateTimeInputBackground";
			this.iiMaxUnverified.Increment = 1000;
			this.iiMaxUnverified.Location = new System.Drawing.Point(228, 55);
			this.iiMaxUnverified.MinValue = 100;
			this.iiMaxUnverified.Name = "iiMaxUnverified";
			this.iiMaxUnverified.ShowUpDown = true;
			this.iiMaxUnverified.Size = new System.Drawing.Size(100, 20);
			this.iiMaxUnverified.TabIndex = 4;
			this.iiMaxUnverified.Value = 1;
			this.iiMaxUnverified.ValueChanged += new System.EventHandler(this.iiMaxUnverified_ValueChanged);
			// 
			// blockPeriodLabel
			// 
			this.blockPeriodLabel.Location = new System.Drawing.Point(23, 83);
			this.blockPeriodLabel.Name = "blockPeriodLabel";
			this.blockPeriodLabel.Size = new System.Drawing.Size(147, 15);
			this.blockPeriodLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.blockPeriodLabel.TabIndex = 5;
			this.blockPeriodLabel.Text = "Block period for new senders:";
			// 
			// blockPeriodEditor
			// 
			this.blockPeriodEditor.Border.Class = "TextBoxBorder";
			this.blockPeriodEditor.Location = new System.Drawing.Point(228, 83);
			this.blockPeriodEditor.Name = "blockPeriodEditor";
			this.blockPeriodEditor.Size = new System.Drawing.Size(100, 20);
			this.blockPeriodEditor.TabIndex = 6;
			this.blockPeriodEditor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.blockPeriodEditor.TextChanged += new System.EventHandler(this.blockPeriodEditor_TextChanged);
			// 
			// validSendersLifetimeLabel
			// 
			this.validSendersLifetimeLabel.Location = new System.Drawing.Point(23, 109);
			this.validSendersLifetimeLabel.Name = "validSendersLifetimeLabel";
			this.validSendersLifetimeLabel.Size = new System.Drawing.Size(176, 15);
			this.validSendersLifetimeLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.validSendersLifetimeLabel.TabIndex = 7;
			this.validSendersLifetimeLabel.Text = "Keep known senders for the period:";
			// 
			// validSendersLifetimeEditor
			// 
			this.validSendersLifetimeEditor.Border.Class = "TextBoxBorder";
			this.validSendersLifetimeEditor.Location = new System.Drawing.Point(228, 109);
			this.validSendersLifetimeEditor.Name = "validSendersLifetimeEditor";
			this.validSendersLifetimeEditor.Size = new System.Drawing.Size(100, 20);
			this.validSendersLifetimeEditor.TabIndex = 8;
			this.validSendersLifetimeEditor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.validSendersLifetimeEditor.TextChanged += new System.EventHandler(this.validSendersLifetimeEditor_TextChanged);
			// 
			// unverifiedSendersLifetimeLabel
			// 
			this.unverifiedSendersLifetimeLabel.Location = new System.Drawing.Point(23, 135);
			this.unverifiedSendersLifetimeLabel.Name = "unverifiedSendersLifetimeLabel";
			this.unverifiedSendersLifetimeLabel.Size = new System.Drawing.Size(192, 15);
			this.unverifiedSendersLifetimeLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			this.unverifiedSendersLifetimeLabel.TabIndex = 9;
			this.unverifiedSendersLifetimeLabel.Text = "Keep unverified senders for the period:";
			// 
			// unverifiedSenderLifetimeEditor
			// 
			this.unverifiedSenderLifetimeEditor.Border.Class = "TextBoxBorder";
			this.unverifiedSenderLifetimeEditor.Location = new System.Drawing.Point(228, 135);
			this.unverifiedSenderLifetimeEditor.Name = "unverifiedSenderLifetimeEditor";
			this.unverifiedSenderLifetimeEditor.Size = new System.Drawing.Size(100, 20);
			this.unverifiedSenderLifetimeEditor.TabIndex = 10;
			this.unverifiedSenderLifetimeEditor.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.unverifiedSenderLifetimeEditor.TextChanged += new System.EventHandler(this.unverifiedSenderEditor_TextChanged);
			// 
			// periodFormatLabel
			// 
			this.periodFormatLabel.Location = new System.Drawing.Point(23, 161);
			this.periodFormatLabel.Name = "periodFormatLabel";
			this.periodFormatLabel.Size = new System.Drawing.Size(443, 15);
			this.periodFormatLabel.TabIndex = 11;
			this.periodFormatLabel.Text = "Period format is DD.HH:MM:SS where DD - days, HH - hours, MM - minutes, SS - secon" +
				"ds";
			// 
			// GreylistingSettingsEditorPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.unverifiedSenderLifetimeEditor);
			this.Controls.Add(this.periodFormatLabel);
			this.Controls.Add(this.validSendersLifetimeEditor);
			this.Controls.Add(this.unverifiedSendersLifetimeLabel);
			this.Controls.Add(this.blockPeriodEditor);
			this.Controls.Add(this.validSendersLifetimeLabel);
			this.Controls.Add(this.iiMaxUnverified);
			this.Controls.Add(this.blockPeriodLabel);
			this.Controls.Add(this.iiMaxVerified);
			this.Controls.Add(this.maxUnverifiedLabel);
			this.Controls.Add(this.maxVerifiedLabel);
			this.Controls.Add(this.greylistingSettingsHeaderLabel);
			this.Name = "GreylistingSettingsEditorPanel";
			this.Size = new System.Drawing.Size(524, 508);
			((System.ComponentModel.ISupportInitialize)(this.iiMaxVerified)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.iiMaxUnverified)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private Common.UI.IconLabel greylistingSettingsHeaderLabel;
		private Common.UI.DotNetBar.LabelX maxVerifiedLabel;
		private Common.UI.Editors.IntegerInput iiMaxVerified;
		private Common.UI.DotNetBar.LabelX maxUnverifiedLabel;
		private Common.UI.Editors.IntegerInput iiMaxUnverified;
		private Common.UI.DotNetBar.LabelX blockPeriodLabel;
		private Common.UI.DotNetBar.Controls.TextBoxX blockPeriodEditor;
		private Common.UI.DotNetBar.LabelX validSendersLifetimeLabel;
		private Common.UI.DotNetBar.Controls.TextBoxX validSendersLifetimeEditor;
		private Common.UI.DotNetBar.LabelX unverifiedSendersLifetimeLabel;
		private Common.UI.DotNetBar.Controls.TextBoxX unverifiedSenderLifetimeEditor;
		private Common.UI.DotNetBar.LabelX periodFormatLabel;

	}
}
