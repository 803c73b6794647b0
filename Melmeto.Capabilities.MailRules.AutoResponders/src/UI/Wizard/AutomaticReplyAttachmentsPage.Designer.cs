namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
	partial class AutomaticReplyAttachmentsPage
	{
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lstAttachments = new System.Windows.Forms.ListBox();
			this.btnAddAttachment = new Melmeto.Common.UI.DotNetBar.ButtonX();
			this.btnRemove = new Melmeto.Common.UI.DotNetBar.ButtonX();
			this.ofdAttachments = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// lstAttachments
			// 
			this.lstAttachments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)
			| System.Windows.Forms.AnchorStyles.Bottom)));
			this.lstAttachments.DisplayMember = "AttachmentPath";
			this.lstAttachments.FormattingEnabled = true;
			this.lstAttachments.Location = new System.Drawing.Point(40, 0);
			this.lstAttachments.Name = "lstAttachments";
			this.lstAttachments.Size = new System.Drawing.Size(429, 147);
			this.lstAttachments.TabIndex = 0;
			this.lstAttachments.SelectedIndexChanged += new System.EventHandler(this.lstAttachments_SelectedIndexChanged);
			// 
			// btnAddAttachment
			// 
			this.btnAddAttachment.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnAddAttachment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddAttachment.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnAddAttachment.Location = new System.Drawing.Point(475, 3);
			this.btnAddAttachment.Name = "btnAddAttachment";
			this.btnAddAttachment.Size = new System.Drawing.Size(75, 23);
			this.btnAddAttachment.TabIndex = 1;
			this.btnAddAttachment.Text = "Add";
			this.btnAddAttachment.Click += new System.EventHandler(this.btnAddAttachment_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRemove.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnRemove.Location = new System.Drawing.Point(475, 32);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(75, 23);
			this.btnRemove.TabIndex = 2;
			this.btnRemove.Text = "Remove";
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// ofdAttachments
			// 
			this.ofdAttachments.Filter = "All files (*.*)|*.*";
			this.ofdAttachments.Multiselect = true;
			this.ofdAttachments.Title = "Insert file attachments";
			// 
			// AutomaticReplyAttachmentsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnAddAttachment);
			this.Controls.Add(this.lstAttachments);
			this.Name = "AutomaticReplyAttachmentsPage";
			this.Size = new System.Drawing.Size(553, 150);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ListBox lstAttachments;
		private Melmeto.Common.UI.DotNetBar.ButtonX btnAddAttachment;
		private Melmeto.Common.UI.DotNetBar.ButtonX btnRemove;
		private System.Windows.Forms.OpenFileDialog ofdAttachments;
	}
}
