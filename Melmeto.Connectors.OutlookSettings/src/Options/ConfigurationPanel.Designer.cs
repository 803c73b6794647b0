namespace Melmeto.Connectors.OutlookSettings.Options
{
	partial class ConfigurationPanel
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
			this.label1 = new System.Windows.Forms.Label();
			this.cbMessageFormat = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
			this.label2 = new System.Windows.Forms.Label();
			this.messageFormatOptionsLabel = new Melmeto.Common.UI.IconLabel();
			this.cbUseWord = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.cbWordRtf = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			this.messageFontOptionsLabel = new Melmeto.Common.UI.IconLabel();
			this.txtNewMessageFont = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.label3 = new System.Windows.Forms.Label();
			this.txtReplyFont = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.label4 = new System.Windows.Forms.Label();
			this.txtPlainTextFont = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.outlookOptionsLabel = new Melmeto.Common.UI.IconLabel();
			this.rbRemoveAllSignatures = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.rbRemovalAllStationery = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(23, 28);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(161, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Compose in this message format:";
			// 
			// cbMessageFormat
			// 
			this.cbMessageFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbMessageFormat.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cbMessageFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMessageFormat.FormattingEnabled = true;
			this.cbMessageFormat.Items.AddRange(new object[] {
            "HTML",
            "Rich Text",
            "Plain Text"});
			this.cbMessageFormat.Location = new System.Drawing.Point(229, 25);
			this.cbMessageFormat.Name = "cbMessageFormat";
			this.cbMessageFormat.Size = new System.Drawing.Size(190, 21);
			this.cbMessageFormat.TabIndex = 2;
			this.cbMessageFormat.SelectedIndexChanged += new System.EventHandler(this.cbMessageFormat_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(23, 123);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(187, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "When composing a new message use";
			// 
			// messageFormatOptionsLabel
			// 
			this.messageFormatOptionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.messageFormatOptionsLabel.Location = new System.Drawing.Point(3, 0);
			this.messageFormatOptionsLabel.Name = "messageFormatOptionsLabel";
			this.messageFormatOptionsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.messageFormatOptionsLabel.Size = new System.Drawing.Size(451, 18);
			this.messageFormatOptionsLabel.TabIndex = 0;
			this.messageFormatOptionsLabel.Text = "Message &Format Options";
			// 
			// cbUseWord
			// 
			this.cbUseWord.AntiAlias = false;
			this.cbUseWord.AutoSize = true;
			this.cbUseWord.Location = new System.Drawing.Point(26, 52);
			this.cbUseWord.Name = "cbUseWord";
			this.cbUseWord.Size = new System.Drawing.Size(298, 15);
			this.cbUseWord.TabIndex = 3;
			this.cbUseWord.Text = "Use Microsoft Word as default editor for email messages";
			this.cbUseWord.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbUseWord.CheckedChanged += new System.EventHandler(this.cbUseWord_CheckedChanged);
			// 
			// cbWordRtf
			// 
			this.cbWordRtf.AntiAlias = false;
			this.cbWordRtf.AutoSize = true;
			this.cbWordRtf.Location = new System.Drawing.Point(26, 75);
			this.cbWordRtf.Name = "cbWordRtf";
			this.cbWordRtf.Size = new System.Drawing.Size(356, 15);
			this.cbWordRtf.TabIndex = 4;
			this.cbWordRtf.Text = "Use Microsoft Word as default editor for messages in rich text format";
			this.cbWordRtf.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbWordRtf.CheckedChanged += new System.EventHandler(this.cbWordRtf_CheckedChanged);
			// 
			// fontDialog
			// 
			this.fontDialog.FontMustExist = true;
			this.fontDialog.ShowColor = true;
			// 
			// messageFontOptionsLabel
			// 
			this.messageFontOptionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.messageFontOptionsLabel.Location = new System.Drawing.Point(3, 99);
			this.messageFontOptionsLabel.Name = "messageFontOptionsLabel";
			this.messageFontOptionsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.messageFontOptionsLabel.Size = new System.Drawing.Size(451, 18);
			this.messageFontOptionsLabel.TabIndex = 5;
			this.messageFontOptionsLabel.Text = "&Message Font Options";
			// 
			// txtNewMessageFont
			// 
			this.txtNewMessageFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtNewMessageFont.BackColor = System.Drawing.SystemColors.Window;
			// 
			// 
			// 
			this.txtNewMessageFont.Border.Class = "TextBoxBorder";
			this.txtNewMessageFont.ButtonCustom.Visible = true;
			this.txtNewMessageFont.Location = new System.Drawing.Point(229, 120);
			this.txtNewMessageFont.Name = "txtNewMessageFont";
			this.txtNewMessageFont.ReadOnly = true;
			this.txtNewMessageFont.Size = new System.Drawing.Size(190, 20);
			this.txtNewMessageFont.TabIndex = 7;
			this.txtNewMessageFont.ButtonCustomClick += new System.EventHandler(this.txtNewMessageFont_ButtonClick);
			this.txtNewMessageFont.FontChanged += new System.EventHandler(this.txtNewMessageFont_TextChanged);
			this.txtNewMessageFont.TextChanged += new System.EventHandler(this.txtNewMessageFont_TextChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(23, 149);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(185, 13);
			this.label3.TabIndex = 8;
			this.label3.Text = "When composing reply or forward use";
			// 
			// txtReplyFont
			// 
			this.txtReplyFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtReplyFont.BackColor = System.Drawing.SystemColors.Window;
			// 
			// 
			// 
			this.txtReplyFont.Border.Class = "TextBoxBorder";
			this.txtReplyFont.ButtonCustom.Visible = true;
			this.txtReplyFont.Location = new System.Drawing.Point(229, 146);
			this.txtReplyFont.Name = "txtReplyFont";
			this.txtReplyFont.ReadOnly = true;
			this.txtReplyFont.Size = new System.Drawing.Size(190, 20);
			this.txtReplyFont.TabIndex = 9;
			this.txtReplyFont.ButtonCustomClick += new System.EventHandler(this.txtNewMessageFont_ButtonClick);
			this.txtReplyFont.FontChanged += new System.EventHandler(this.txtReplyFont_TextChanged);
			this.txtReplyFont.TextChanged += new System.EventHandler(this.txtReplyFont_TextChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(23, 175);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(200, 13);
			this.label4.TabIndex = 10;
			this.label4.Text = "When composing plain text message use";
			// 
			// txtPlainTextFont
			// 
			this.txtPlainTextFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtPlainTextFont.BackColor = System.Drawing.SystemColors.Window;
			// 
			// 
			// 
			this.txtPlainTextFont.Border.Class = "TextBoxBorder";
			this.txtPlainTextFont.ButtonCustom.Visible = true;
			this.txtPlainTextFont.Location = new System.Drawing.Point(229, 172);
			this.txtPlainTextFont.Name = "txtPlainTextFont";
			this.txtPlainTextFont.ReadOnly = true;
			this.txtPlainTextFont.Size = new System.Drawing.Size(190, 20);
			this.txtPlainTextFont.TabIndex = 11;
			this.txtPlainTextFont.ButtonCustomClick += new System.EventHandler(this.txtNewMessageFont_ButtonClick);
			this.txtPlainTextFont.FontChanged += new System.EventHandler(this.txtPlainTextFont_TextChanged);
			this.txtPlainTextFont.TextChanged += new System.EventHandler(this.txtPlainTextFont_TextChanged);
			// 
			// outlookOptionsLabel
			// 
			this.outlookOptionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.outlookOptionsLabel.Location = new System.Drawing.Point(3, 198);
			this.outlookOptionsLabel.Name = "outlookOptionsLabel";
			this.outlookOptionsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.outlookOptionsLabel.Size = new System.Drawing.Size(448, 18);
			this.outlookOptionsLabel.TabIndex = 12;
			this.outlookOptionsLabel.Text = "&Outlook Options";
			// 
			// rbRemoveAllSignatures
			// 
			this.rbRemoveAllSignatures.AntiAlias = false;
			this.rbRemoveAllSignatures.AutoSize = true;
			this.rbRemoveAllSignatures.Location = new System.Drawing.Point(26, 222);
			this.rbRemoveAllSignatures.Name = "rbRemoveAllSignatures";
			this.rbRemoveAllSignatures.Size = new System.Drawing.Size(216, 15);
			this.rbRemoveAllSignatures.TabIndex = 13;
			this.rbRemoveAllSignatures.Text = "Remove all previous existing signatures";
			this.rbRemoveAllSignatures.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbRemoveAllSignatures.CheckedChanged += new System.EventHandler(this.rbDoNotRemoveExistingSignatures_CheckedChanged);
			// 
			// rbRemovalAllStationery
			// 
			this.rbRemovalAllStationery.AntiAlias = false;
			this.rbRemovalAllStationery.AutoSize = true;
			this.rbRemovalAllStationery.Location = new System.Drawing.Point(26, 243);
			this.rbRemovalAllStationery.Name = "rbRemovalAllStationery";
			this.rbRemovalAllStationery.Size = new System.Drawing.Size(213, 15);
			this.rbRemovalAllStationery.TabIndex = 14;
			this.rbRemovalAllStationery.Text = "Remove all previous existing stationery";
			this.rbRemovalAllStationery.TextColor = System.Drawing.SystemColors.WindowText;
			this.rbRemovalAllStationery.CheckedChanged += new System.EventHandler(this.rbRemovalAllStationery_CheckedChanged);
			// 
			// ConfigurationPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.rbRemoveAllSignatures);
			this.Controls.Add(this.rbRemovalAllStationery);
			this.Controls.Add(this.outlookOptionsLabel);
			this.Controls.Add(this.txtPlainTextFont);
			this.Controls.Add(this.txtReplyFont);
			this.Controls.Add(this.txtNewMessageFont);
			this.Controls.Add(this.cbWordRtf);
			this.Controls.Add(this.cbUseWord);
			this.Controls.Add(this.messageFontOptionsLabel);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.messageFormatOptionsLabel);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cbMessageFormat);
			this.Controls.Add(this.label1);
			this.Name = "ConfigurationPanel";
			this.Size = new System.Drawing.Size(454, 376);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label label1;
		private Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx cbMessageFormat;
		private System.Windows.Forms.Label label2;
		private Melmeto.Common.UI.IconLabel messageFormatOptionsLabel;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbUseWord;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbWordRtf;
		private System.Windows.Forms.FontDialog fontDialog;
		private Melmeto.Common.UI.IconLabel messageFontOptionsLabel;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtNewMessageFont;
		private System.Windows.Forms.Label label3;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtReplyFont;
		private System.Windows.Forms.Label label4;
		private Melmeto.Common.UI.DotNetBar.Controls.TextBoxX txtPlainTextFont;
		private Melmeto.Common.UI.IconLabel outlookOptionsLabel;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX rbRemoveAllSignatures;
		private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX rbRemovalAllStationery;
	}
}
