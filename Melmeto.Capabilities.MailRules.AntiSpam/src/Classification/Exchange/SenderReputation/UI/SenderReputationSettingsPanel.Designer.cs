namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderReputation.UI
{
    partial class SenderReputationSettingsPanel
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
            this.settingsLabel = new Melmeto.Common.UI.IconLabel();
            this.btnAdvanced = new Melmeto.Common.UI.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // settingsLabel
            // 
            this.settingsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.settingsLabel.Location = new System.Drawing.Point(3, 136);
            this.settingsLabel.Name = "settingsLabel";
            this.settingsLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.settingsLabel.Size = new System.Drawing.Size(475, 18);
            this.settingsLabel.TabIndex = 3;
            this.settingsLabel.Text = "Sender Reputation Advanced Action Settings";
            // 
            // btnAdvanced
            // 
            this.btnAdvanced.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAdvanced.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnAdvanced.Location = new System.Drawing.Point(23, 163);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Size = new System.Drawing.Size(114, 23);
            this.btnAdvanced.TabIndex = 8;
            this.btnAdvanced.Text = "Advanced...";
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // SenderReputationSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.settingsLabel);
            this.Name = "SenderReputationSettingsPanel";
            this.Size = new System.Drawing.Size(478, 433);
            this.ResumeLayout(false);
        }

        #endregion

        private Melmeto.Common.UI.IconLabel settingsLabel;
        private Melmeto.Common.UI.DotNetBar.ButtonX btnAdvanced;
    }
}
