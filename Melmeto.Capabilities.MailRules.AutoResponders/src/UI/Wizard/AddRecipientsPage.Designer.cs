namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
	partial class AddRecipientsPage
	{
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtAddBCC = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor();
			this.lblAddBCC = new System.Windows.Forms.Label();
			this.txtAddCC = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor();
			this.lblAddCC = new System.Windows.Forms.Label();
			this.txtAddTo = new Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor();
			this.lblAddTo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtAddBCC
			// 
			this.txtAddBCC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAddBCC.BackColor = System.Drawing.SystemColors.Window;
			this.txtAddBCC.Location = new System.Drawing.Point(323, 52);
			this.txtAddBCC.Name = "txtAddBCC";
			this.txtAddBCC.Size = new System.Drawing.Size(317, 21);
			this.txtAddBCC.TabIndex = 11;
			this.txtAddBCC.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtAddBCC_ContentChange);
			// 
			// lblAddBCC
			// 
			this.lblAddBCC.AutoSize = true;
			this.lblAddBCC.Location = new System.Drawing.Point(30, 52);
			this.lblAddBCC.Name = "lblAddBCC";
			this.lblAddBCC.Size = new System.Drawing.Size(179, 13);
			this.lblAddBCC.TabIndex = 10;
			this.lblAddBCC.Text = "Add these addresses to the BCC line";
			// 
			// txtAddCC
			// 
			this.txtAddCC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAddCC.BackColor = System.Drawing.SystemColors.Window;
			this.txtAddCC.Location = new System.Drawing.Point(323, 26);
			this.txtAddCC.Name = "txtAddCC";
			this.txtAddCC.Size = new System.Drawing.Size(317, 21);
			this.txtAddCC.TabIndex = 9;
			this.txtAddCC.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtAddCC_ContentChange);
			// 
			// lblAddCC
			// 
			this.lblAddCC.AutoSize = true;
			this.lblAddCC.Location = new System.Drawing.Point(30, 26);
			this.lblAddCC.Name = "lblAddCC";
			this.lblAddCC.Size = new System.Drawing.Size(172, 13);
			this.lblAddCC.TabIndex = 8;
			this.lblAddCC.Text = "Add these addresses to the CC line";
			// 
			// txtAddTo
			// 
			this.txtAddTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtAddTo.BackColor = System.Drawing.SystemColors.Window;
			this.txtAddTo.Location = new System.Drawing.Point(323, 0);
			this.txtAddTo.Name = "txtAddTo";
			this.txtAddTo.Size = new System.Drawing.Size(317, 21);
			this.txtAddTo.TabIndex = 7;
			this.txtAddTo.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtAddTo_ContentChange);
			// 
			// lblAddTo
			// 
			this.lblAddTo.AutoSize = true;
			this.lblAddTo.Location = new System.Drawing.Point(30, 0);
			this.lblAddTo.Name = "lblAddTo";
			this.lblAddTo.Size = new System.Drawing.Size(171, 13);
			this.lblAddTo.TabIndex = 6;
			this.lblAddTo.Text = "Add these addresses to the To line";
			// 
			// AddRecipientsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtAddBCC);
			this.Controls.Add(this.lblAddBCC);
			this.Controls.Add(this.txtAddCC);
			this.Controls.Add(this.lblAddCC);
			this.Controls.Add(this.txtAddTo);
			this.Controls.Add(this.lblAddTo);
			this.Name = "AddRecipientsPage";
			this.Size = new System.Drawing.Size(671, 74);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor txtAddBCC;
		private System.Windows.Forms.Label lblAddBCC;
		private Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor txtAddCC;
		private System.Windows.Forms.Label lblAddCC;
		private Melmeto.Capabilities.MailRules.AutoResponders.UI.AROriginalMessageResolverTemplateEditor txtAddTo;
		private System.Windows.Forms.Label lblAddTo;

	}
}
