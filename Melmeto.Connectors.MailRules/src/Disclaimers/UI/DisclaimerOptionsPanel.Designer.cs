namespace Melmeto.Connectors.MailRules.Disclaimers.UI
{
	partial class DisclaimerOptionsPanel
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
			this.textLabel = new Melmeto.Common.UI.IconLabel();
			this.htmlLabel = new Melmeto.Common.UI.IconLabel();
			this.disclaimerOptionsLabel = new Melmeto.Common.UI.IconLabel();
			this.htmlCharacterSetComboBox = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
			this.textCharacterSetComboBox = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
			this.normalMessageAttachmentNameEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.signedMessageMessageTextEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.encryptedMessageMessageTextEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.normalMessageMessageTextEditor = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.signedMessageActionComboBox = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
			this.encryptedMessageActionComboBox = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
			this.normalMessageActionComboBox = new Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx();
			this.signedLabel = new Melmeto.Common.UI.IconLabel();
			this.encryptedLabel = new Melmeto.Common.UI.IconLabel();
			this.normalLabel = new Melmeto.Common.UI.IconLabel();
			this.messageTypeLabel = new Melmeto.Common.UI.IconLabel();
			this.cbDontAddIfPresent = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.characterSetTable = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.cbAttachvCard = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
			this.llCustomizevCard = new System.Windows.Forms.LinkLabel();
			this.characterSetTable.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// textLabel
			// 
			this.textLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.textLabel.AutoSize = true;
			this.textLabel.Location = new System.Drawing.Point(290, 0);
			this.textLabel.Margin = new System.Windows.Forms.Padding(0);
			this.textLabel.Name = "textLabel";
			this.textLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.textLabel.Size = new System.Drawing.Size(95, 15);
			this.textLabel.TabIndex = 1;
			this.textLabel.Text = "Text Character Set";
			// 
			// htmlLabel
			// 
			this.htmlLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.htmlLabel.AutoSize = true;
			this.htmlLabel.Location = new System.Drawing.Point(0, 0);
			this.htmlLabel.Margin = new System.Windows.Forms.Padding(0);
			this.htmlLabel.Name = "htmlLabel";
			this.htmlLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.htmlLabel.Size = new System.Drawing.Size(103, 15);
			this.htmlLabel.TabIndex = 0;
			this.htmlLabel.Text = "HTML Character Set";
			// 
			// disclaimerOptionsLabel
			// 
			this.disclaimerOptionsLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.disclaimerOptionsLabel.AutoSize = true;
			this.disclaimerOptionsLabel.Location = new System.Drawing.Point(3, 0);
			this.disclaimerOptionsLabel.Name = "disclaimerOptionsLabel";
			this.disclaimerOptionsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.disclaimerOptionsLabel.Size = new System.Drawing.Size(95, 15);
			this.disclaimerOptionsLabel.TabIndex = 0;
			this.disclaimerOptionsLabel.Text = "Disclaimer Options";
			// 
			// htmlCharacterSetComboBox
			// 
			this.htmlCharacterSetComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.htmlCharacterSetComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.htmlCharacterSetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.htmlCharacterSetComboBox.FormattingEnabled = true;
			this.htmlCharacterSetComboBox.ItemHeight = 14;
			this.htmlCharacterSetComboBox.Location = new System.Drawing.Point(3, 0);
			this.htmlCharacterSetComboBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.htmlCharacterSetComboBox.Name = "htmlCharacterSetComboBox";
			this.htmlCharacterSetComboBox.Size = new System.Drawing.Size(264, 20);
			this.htmlCharacterSetComboBox.TabIndex = 0;
			this.htmlCharacterSetComboBox.SelectedIndexChanged += new System.EventHandler(this.htmlCharacterSetComboBox_SelectedIndexChanged);
			// 
			// textCharacterSetComboBox
			// 
			this.textCharacterSetComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.textCharacterSetComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.textCharacterSetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.textCharacterSetComboBox.FormattingEnabled = true;
			this.textCharacterSetComboBox.ItemHeight = 14;
			this.textCharacterSetComboBox.Location = new System.Drawing.Point(3, 0);
			this.textCharacterSetComboBox.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.textCharacterSetComboBox.Name = "textCharacterSetComboBox";
			this.textCharacterSetComboBox.Size = new System.Drawing.Size(264, 20);
			this.textCharacterSetComboBox.TabIndex = 0;
			this.textCharacterSetComboBox.SelectedIndexChanged += new System.EventHandler(this.textCharacterSetComboBox_SelectedIndexChanged);
			// 
			// normalMessageAttachmentNameEditor
			// 
			this.normalMessageAttachmentNameEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.normalMessageAttachmentNameEditor.Border.Class = "TextBoxBorder";
			this.normalMessageAttachmentNameEditor.Location = new System.Drawing.Point(136, 260);
			this.normalMessageAttachmentNameEditor.Name = "normalMessageAttachmentNameEditor";
			this.normalMessageAttachmentNameEditor.Size = new System.Drawing.Size(441, 20);
			this.normalMessageAttachmentNameEditor.TabIndex = 11;
			this.normalMessageAttachmentNameEditor.TextChanged += new System.EventHandler(this.normalMessageAttachmentNameEditor_TextChanged);
			// 
			// signedMessageMessageTextEditor
			// 
			this.signedMessageMessageTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.signedMessageMessageTextEditor.Border.Class = "TextBoxBorder";
			this.signedMessageMessageTextEditor.Location = new System.Drawing.Point(136, 440);
			this.signedMessageMessageTextEditor.Multiline = true;
			this.signedMessageMessageTextEditor.Name = "signedMessageMessageTextEditor";
			this.signedMessageMessageTextEditor.Size = new System.Drawing.Size(441, 48);
			this.signedMessageMessageTextEditor.TabIndex = 19;
			this.signedMessageMessageTextEditor.TextChanged += new System.EventHandler(this.signedMessageMessageText_TextChanged);
			// 
			// encryptedMessageMessageTextEditor
			// 
			this.encryptedMessageMessageTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.encryptedMessageMessageTextEditor.Border.Class = "TextBoxBorder";
			this.encryptedMessageMessageTextEditor.Location = new System.Drawing.Point(136, 336);
			this.encryptedMessageMessageTextEditor.Multiline = true;
			this.encryptedMessageMessageTextEditor.Name = "encryptedMessageMessageTextEditor";
			this.encryptedMessageMessageTextEditor.Size = new System.Drawing.Size(441, 48);
			this.encryptedMessageMessageTextEditor.TabIndex = 15;
			this.encryptedMessageMessageTextEditor.TextChanged += new System.EventHandler(this.encryptedMessageMessageTextEditor_TextChanged);
			// 
			// normalMessageMessageTextEditor
			// 
			this.normalMessageMessageTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.normalMessageMessageTextEditor.Border.Class = "TextBoxBorder";
			this.normalMessageMessageTextEditor.Location = new System.Drawing.Point(136, 206);
			this.normalMessageMessageTextEditor.Multiline = true;
			this.normalMessageMessageTextEditor.Name = "normalMessageMessageTextEditor";
			this.normalMessageMessageTextEditor.Size = new System.Drawing.Size(441, 48);
			this.normalMessageMessageTextEditor.TabIndex = 9;
			this.normalMessageMessageTextEditor.TextChanged += new System.EventHandler(this.normalMessageMessageTextEditor_TextChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(38, 263);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(96, 13);
			this.label5.TabIndex = 10;
			this.label5.Text = "Attachment name: ";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(38, 443);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(56, 13);
			this.label6.TabIndex = 18;
			this.label6.Text = "Message: ";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(38, 339);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(56, 13);
			this.label7.TabIndex = 14;
			this.label7.Text = "Message: ";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(38, 209);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(56, 13);
			this.label8.TabIndex = 8;
			this.label8.Text = "Message: ";
			// 
			// signedMessageActionComboBox
			// 
			this.signedMessageActionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.signedMessageActionComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.signedMessageActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.signedMessageActionComboBox.FormattingEnabled = true;
			this.signedMessageActionComboBox.ItemHeight = 14;
			this.signedMessageActionComboBox.Location = new System.Drawing.Point(37, 414);
			this.signedMessageActionComboBox.Name = "signedMessageActionComboBox";
			this.signedMessageActionComboBox.Size = new System.Drawing.Size(540, 20);
			this.signedMessageActionComboBox.TabIndex = 17;
			this.signedMessageActionComboBox.SelectedValueChanged += new System.EventHandler(this.signedMessageActionComboBox_SelectedIndexChanged);
			// 
			// encryptedMessageActionComboBox
			// 
			this.encryptedMessageActionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.encryptedMessageActionComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.encryptedMessageActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.encryptedMessageActionComboBox.FormattingEnabled = true;
			this.encryptedMessageActionComboBox.ItemHeight = 14;
			this.encryptedMessageActionComboBox.Location = new System.Drawing.Point(37, 310);
			this.encryptedMessageActionComboBox.Name = "encryptedMessageActionComboBox";
			this.encryptedMessageActionComboBox.Size = new System.Drawing.Size(540, 20);
			this.encryptedMessageActionComboBox.TabIndex = 13;
			this.encryptedMessageActionComboBox.SelectedValueChanged += new System.EventHandler(this.encryptedMessageActionComboBox_SelectedIndexChanged);
			// 
			// normalMessageActionComboBox
			// 
			this.normalMessageActionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.normalMessageActionComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.normalMessageActionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.normalMessageActionComboBox.FormattingEnabled = true;
			this.normalMessageActionComboBox.ItemHeight = 14;
			this.normalMessageActionComboBox.Location = new System.Drawing.Point(37, 180);
			this.normalMessageActionComboBox.Name = "normalMessageActionComboBox";
			this.normalMessageActionComboBox.Size = new System.Drawing.Size(540, 20);
			this.normalMessageActionComboBox.TabIndex = 7;
			this.normalMessageActionComboBox.SelectedIndexChanged += new System.EventHandler(this.normalMessageActionComboBox_SelectedIndexChanged);
			// 
			// signedLabel
			// 
			this.signedLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.signedLabel.AutoSize = true;
			this.signedLabel.Location = new System.Drawing.Point(20, 388);
			this.signedLabel.Name = "signedLabel";
			this.signedLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.signedLabel.Size = new System.Drawing.Size(37, 15);
			this.signedLabel.TabIndex = 16;
			this.signedLabel.Text = "Signed";
			// 
			// encryptedLabel
			// 
			this.encryptedLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.encryptedLabel.AutoSize = true;
			this.encryptedLabel.Location = new System.Drawing.Point(20, 284);
			this.encryptedLabel.Name = "encryptedLabel";
			this.encryptedLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.encryptedLabel.Size = new System.Drawing.Size(52, 15);
			this.encryptedLabel.TabIndex = 12;
			this.encryptedLabel.Text = "Encrypted";
			// 
			// normalLabel
			// 
			this.normalLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.normalLabel.AutoSize = true;
			this.normalLabel.Location = new System.Drawing.Point(20, 154);
			this.normalLabel.Name = "normalLabel";
			this.normalLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.normalLabel.Size = new System.Drawing.Size(38, 15);
			this.normalLabel.TabIndex = 6;
			this.normalLabel.Text = "Normal";
			// 
			// messageTypeLabel
			// 
			this.messageTypeLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.messageTypeLabel.AutoSize = true;
			this.messageTypeLabel.Location = new System.Drawing.Point(3, 129);
			this.messageTypeLabel.Name = "messageTypeLabel";
			this.messageTypeLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.messageTypeLabel.Size = new System.Drawing.Size(75, 15);
			this.messageTypeLabel.TabIndex = 5;
			this.messageTypeLabel.Text = "Message Type";
			// 
			// cbDontAddIfPresent
			// 
			this.cbDontAddIfPresent.Location = new System.Drawing.Point(20, 25);
			this.cbDontAddIfPresent.Name = "cbDontAddIfPresent";
			this.cbDontAddIfPresent.Size = new System.Drawing.Size(275, 20);
			this.cbDontAddIfPresent.TabIndex = 1;
			this.cbDontAddIfPresent.Text = "Don\'t add disclaimer and/or vCard if already present";
			this.cbDontAddIfPresent.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbDontAddIfPresent.CheckedChanged += new System.EventHandler(this.cbDontAddIfPresent_CheckedChanged);
			// 
			// characterSetTable
			// 
			this.characterSetTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.characterSetTable.ColumnCount = 2;
			this.characterSetTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.characterSetTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.characterSetTable.Controls.Add(this.htmlLabel, 0, 0);
			this.characterSetTable.Controls.Add(this.textLabel, 1, 0);
			this.characterSetTable.Controls.Add(this.panel1, 0, 1);
			this.characterSetTable.Controls.Add(this.panel2, 1, 1);
			this.characterSetTable.Location = new System.Drawing.Point(20, 81);
			this.characterSetTable.Name = "characterSetTable";
			this.characterSetTable.RowCount = 2;
			this.characterSetTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.characterSetTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.characterSetTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.characterSetTable.Size = new System.Drawing.Size(581, 45);
			this.characterSetTable.TabIndex = 4;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.htmlCharacterSetComboBox);
			this.panel1.Location = new System.Drawing.Point(0, 15);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(290, 20);
			this.panel1.TabIndex = 2;
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.Controls.Add(this.textCharacterSetComboBox);
			this.panel2.Location = new System.Drawing.Point(290, 15);
			this.panel2.Margin = new System.Windows.Forms.Padding(0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(291, 21);
			this.panel2.TabIndex = 3;
			// 
			// cbAttachvCard
			// 
			this.cbAttachvCard.Location = new System.Drawing.Point(20, 53);
			this.cbAttachvCard.Name = "cbAttachvCard";
			this.cbAttachvCard.Size = new System.Drawing.Size(276, 20);
			this.cbAttachvCard.TabIndex = 2;
			this.cbAttachvCard.Text = "Attach vCard when sender is inside the organization";
			this.cbAttachvCard.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbAttachvCard.CheckedChanged += new System.EventHandler(this.cbAttachvCard_CheckedChanged);
			// 
			// llCustomizevCard
			// 
			this.llCustomizevCard.Location = new System.Drawing.Point(302, 53);
			this.llCustomizevCard.Name = "llCustomizevCard";
			this.llCustomizevCard.Size = new System.Drawing.Size(55, 20);
			this.llCustomizevCard.TabIndex = 3;
			this.llCustomizevCard.TabStop = true;
			this.llCustomizevCard.Text = "Customize";
			this.llCustomizevCard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.llCustomizevCard.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llCustomizevCard_LinkClicked);
			// 
			// DisclaimerOptionsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.llCustomizevCard);
			this.Controls.Add(this.characterSetTable);
			this.Controls.Add(this.cbAttachvCard);
			this.Controls.Add(this.disclaimerOptionsLabel);
			this.Controls.Add(this.cbDontAddIfPresent);
			this.Controls.Add(this.messageTypeLabel);
			this.Controls.Add(this.normalLabel);
			this.Controls.Add(this.normalMessageActionComboBox);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.normalMessageMessageTextEditor);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.normalMessageAttachmentNameEditor);
			this.Controls.Add(this.encryptedLabel);
			this.Controls.Add(this.encryptedMessageActionComboBox);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.encryptedMessageMessageTextEditor);
			this.Controls.Add(this.signedLabel);
			this.Controls.Add(this.signedMessageActionComboBox);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.signedMessageMessageTextEditor);
			this.MinimumSize = new System.Drawing.Size(623, 464);
			this.Name = "DisclaimerOptionsPanel";
			this.Size = new System.Drawing.Size(623, 496);
			this.characterSetTable.ResumeLayout(false);
			this.characterSetTable.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Common.UI.IconLabel textLabel;
		private Common.UI.IconLabel htmlLabel;
		private Common.UI.IconLabel disclaimerOptionsLabel;
		private Common.UI.DotNetBar.Controls.ComboBoxEx htmlCharacterSetComboBox;
		private Common.UI.DotNetBar.Controls.ComboBoxEx textCharacterSetComboBox;
		private Common.UI.DotNetBar.Controls.TextBoxX normalMessageAttachmentNameEditor;
		private Common.UI.DotNetBar.Controls.TextBoxX signedMessageMessageTextEditor;
		private Common.UI.DotNetBar.Controls.TextBoxX encryptedMessageMessageTextEditor;
		private Common.UI.DotNetBar.Controls.TextBoxX normalMessageMessageTextEditor;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private Common.UI.DotNetBar.Controls.ComboBoxEx signedMessageActionComboBox;
		private Common.UI.DotNetBar.Controls.ComboBoxEx encryptedMessageActionComboBox;
		private Common.UI.DotNetBar.Controls.ComboBoxEx normalMessageActionComboBox;
		private Common.UI.IconLabel signedLabel;
		private Common.UI.IconLabel encryptedLabel;
		private Common.UI.IconLabel normalLabel;
		private Common.UI.IconLabel messageTypeLabel;
		private Common.UI.DotNetBar.Controls.CheckBoxX cbDontAddIfPresent;
		private System.Windows.Forms.TableLayoutPanel characterSetTable;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private Common.UI.DotNetBar.Controls.CheckBoxX cbAttachvCard;
		private System.Windows.Forms.LinkLabel llCustomizevCard;
	}
}
