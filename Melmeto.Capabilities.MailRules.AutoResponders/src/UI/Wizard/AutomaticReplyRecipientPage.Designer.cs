namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
	partial class AutomaticReplyRecipientPage
	{
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbOriginalSender = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.cbThisAddress = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.txtRecipientAddress = new Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseResolverTemplateEditor();
			this.SuspendLayout();
			// 
			// cbOriginalSender
			// 
			this.cbOriginalSender.AntiAlias = false;
			this.cbOriginalSender.AutoSize = true;
			this.cbOriginalSender.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			// 
			// 
			// 
			this.cbOriginalSender.Checked = true;
			this.cbOriginalSender.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbOriginalSender.CheckValue = "Y";
			this.cbOriginalSender.Location = new System.Drawing.Point(40, 0);
			this.cbOriginalSender.Name = "cbOriginalSender";
			this.cbOriginalSender.RadioGroup = null;
			this.cbOriginalSender.Size = new System.Drawing.Size(194, 15);
			this.cbOriginalSender.TabIndex = 0;
			this.cbOriginalSender.Text = "The original sender of the message";
			this.cbOriginalSender.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbOriginalSender.CheckedChanged += new System.EventHandler(this.SenderOption_CheckedChanged);
			// 
			// cbThisAddress
			// 
			this.cbThisAddress.AntiAlias = false;
			this.cbThisAddress.AutoSize = true;
			this.cbThisAddress.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
			// 
			// 
			// 
			this.cbThisAddress.Location = new System.Drawing.Point(40, 35);
			this.cbThisAddress.Name = "cbThisAddress";
			this.cbThisAddress.RadioGroup = null;
			this.cbThisAddress.Size = new System.Drawing.Size(115, 15);
			this.cbThisAddress.TabIndex = 1;
			this.cbThisAddress.TabStop = false;
			this.cbThisAddress.Text = "This email address";
			this.cbThisAddress.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbThisAddress.CheckedChanged += new System.EventHandler(this.SenderOption_CheckedChanged);
			// 
			// txtRecipientAddress
			// 
			this.txtRecipientAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtRecipientAddress.BackColor = System.Drawing.SystemColors.Window;
			this.txtRecipientAddress.Location = new System.Drawing.Point(261, 35);
			this.txtRecipientAddress.Name = "txtRecipientAddress";
			this.txtRecipientAddress.Size = new System.Drawing.Size(265, 21);
			this.txtRecipientAddress.TabIndex = 2;
			this.txtRecipientAddress.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseCorrespondentTemplate>.ContentChangeEvent(this.txtRecipientAddress_ContentChange);
			// 
			// AutomaticReplyRecipientPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtRecipientAddress);
			this.Controls.Add(this.cbThisAddress);
			this.Controls.Add(this.cbOriginalSender);
			this.Name = "AutomaticReplyRecipientPage";
			this.Size = new System.Drawing.Size(553, 56);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Melmeto.Common.UI.MelmetoCheckBoxX cbOriginalSender;
		private Melmeto.Common.UI.MelmetoCheckBoxX cbThisAddress;
		private Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseResolverTemplateEditor txtRecipientAddress;
	}
}
