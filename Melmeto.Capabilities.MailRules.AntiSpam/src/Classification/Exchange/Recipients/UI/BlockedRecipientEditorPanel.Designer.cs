namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients.UI
{
    partial class BlockedRecipientEditorPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.recipientsHeaderLabel = new Melmeto.Common.UI.IconLabel();
            this.recipientsGALHeaderLabel = new Melmeto.Common.UI.IconLabel();
            this.cbBlockListEnabled = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.cbBlockNonGALRecipients = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.blockedRecipientsEditorControl = new BlockedRecipientsEditorControl();
            this.SuspendLayout();
            // 
            // recipientsHeaderLabel
            // 
            this.recipientsHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.recipientsHeaderLabel.Location = new System.Drawing.Point(3, 54);
            this.recipientsHeaderLabel.Name = "recipientsHeaderLabel";
            this.recipientsHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.recipientsHeaderLabel.Size = new System.Drawing.Size(548, 18);
            this.recipientsHeaderLabel.TabIndex = 2;
            this.recipientsHeaderLabel.Text = "Recipients";
            this.recipientsHeaderLabel.Visible = false;
            // 
            // recipientsGALHeaderLabel
            // 
            this.recipientsGALHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.recipientsGALHeaderLabel.Location = new System.Drawing.Point(3, 3);
            this.recipientsGALHeaderLabel.Name = "recipientsGALHeaderLabel";
            this.recipientsGALHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.recipientsGALHeaderLabel.Size = new System.Drawing.Size(548, 18);
            this.recipientsGALHeaderLabel.TabIndex = 0;
            this.recipientsGALHeaderLabel.Text = "Recipients not listed in the Global Address List";
            // 
            // cbBlockListEnabled
            // 
            this.cbBlockListEnabled.AutoSize = true;
            this.cbBlockListEnabled.Location = new System.Drawing.Point(23, 80);
            this.cbBlockListEnabled.Name = "cbBlockListEnabled";
            this.cbBlockListEnabled.Size = new System.Drawing.Size(167, 15);
            this.cbBlockListEnabled.TabIndex = 3;
            this.cbBlockListEnabled.Text = "Block the following recipients:";
            this.cbBlockListEnabled.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbBlockListEnabled.CheckedChanged += new System.EventHandler(this.cbBlockListEnabled_CheckedChanged);
            this.cbBlockListEnabled.Visible = false;
            // 
            // cbBlockNonGALRecipients
            // 
            this.cbBlockNonGALRecipients.AutoSize = true;
            this.cbBlockNonGALRecipients.Location = new System.Drawing.Point(23, 31);
            this.cbBlockNonGALRecipients.Name = "cbBlockNonGALRecipients";
            this.cbBlockNonGALRecipients.Size = new System.Drawing.Size(363, 15);
            this.cbBlockNonGALRecipients.TabIndex = 1;
            this.cbBlockNonGALRecipients.Text = "Block messages sent to recipients not listed in the Global Address List";
            this.cbBlockNonGALRecipients.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbBlockNonGALRecipients.CheckedChanged += new System.EventHandler(this.cbBlockNonGALRecipients_CheckedChanged);
            // 
            // blockedRecipientsEditorControl
            // 
            this.blockedRecipientsEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.blockedRecipientsEditorControl.Location = new System.Drawing.Point(43, 105);
            this.blockedRecipientsEditorControl.Name = "blockedRecipientsEditorControl";
            this.blockedRecipientsEditorControl.Size = new System.Drawing.Size(486, 322);
            this.blockedRecipientsEditorControl.TabIndex = 4;
            this.blockedRecipientsEditorControl.Visible = false;
            // 
            // BlockedRecipientEditorPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.blockedRecipientsEditorControl);
            this.Controls.Add(this.recipientsHeaderLabel);
            this.Controls.Add(this.recipientsGALHeaderLabel);
            this.Controls.Add(this.cbBlockListEnabled);
            this.Controls.Add(this.cbBlockNonGALRecipients);
            this.Name = "BlockedRecipientEditorPanel";
            this.Size = new System.Drawing.Size(554, 451);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Melmeto.Common.UI.IconLabel recipientsHeaderLabel;
        private Melmeto.Common.UI.IconLabel recipientsGALHeaderLabel;
        private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbBlockListEnabled;
        private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbBlockNonGALRecipients;
        private BlockedRecipientsEditorControl blockedRecipientsEditorControl;
    }
}
