using Melmeto.Common.UI;
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification
{
    partial class GeneralSettingsPanel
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.generalLabel = new Melmeto.Common.UI.IconLabel();
            this.cbEnabled = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.messageDirectionLabel = new Melmeto.Common.UI.IconLabel();
            this.cbEnableExternalMailFlow = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbEnableInternalMailFlow = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.SuspendLayout();
            // 
            // generalLabel
            // 
            this.generalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.generalLabel.Location = new System.Drawing.Point(3, 3);
            this.generalLabel.Name = "generalLabel";
            this.generalLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.generalLabel.Size = new System.Drawing.Size(461, 18);
            this.generalLabel.TabIndex = 0;
            this.generalLabel.Text = "General";
            // 
            // cbEnabled
            // 
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(23, 31);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(63, 15);
            this.cbEnabled.TabIndex = 1;
            this.cbEnabled.Text = "Enabled";
            this.cbEnabled.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.cbEnabled_CheckedChanged);
            // 
            // messageDirectionLabel
            // 
            this.messageDirectionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.messageDirectionLabel.Location = new System.Drawing.Point(3, 54);
            this.messageDirectionLabel.Name = "messageDirectionLabel";
            this.messageDirectionLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.messageDirectionLabel.Size = new System.Drawing.Size(461, 18);
            this.messageDirectionLabel.TabIndex = 2;
            this.messageDirectionLabel.Text = "Message Direction to Monitor";
            // 
            // cbEnableExternalMailFlow
            // 
            this.cbEnableExternalMailFlow.Location = new System.Drawing.Point(23, 80);
            this.cbEnableExternalMailFlow.Name = "cbEnableExternalMailFlow";
            this.cbEnableExternalMailFlow.Size = new System.Drawing.Size(70, 15);
            this.cbEnableExternalMailFlow.TabIndex = 3;
            this.cbEnableExternalMailFlow.Text = "External";
            this.cbEnableExternalMailFlow.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbEnableExternalMailFlow.CheckedChanged += new System.EventHandler(this.cbEnableExternalMailFlow_CheckedChanged);
            // 
            // cbEnableInternalMailFlow
            // 
            this.cbEnableInternalMailFlow.Location = new System.Drawing.Point(23, 105);
            this.cbEnableInternalMailFlow.Name = "cbEnableInternalMailFlow";
            this.cbEnableInternalMailFlow.Size = new System.Drawing.Size(70, 15);
            this.cbEnableInternalMailFlow.TabIndex = 4;
            this.cbEnableInternalMailFlow.Text = "Internal";
            this.cbEnableInternalMailFlow.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbEnableInternalMailFlow.CheckedChanged += new System.EventHandler(this.cbEnableInternalMailFlow_CheckedChanged);
            // 
            // GeneralSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.messageDirectionLabel);
            this.Controls.Add(this.generalLabel);
            this.Controls.Add(this.cbEnableInternalMailFlow);
            this.Controls.Add(this.cbEnableExternalMailFlow);
            this.Controls.Add(this.cbEnabled);
            this.Name = "GeneralSettingsPanel";
            this.Size = new System.Drawing.Size(467, 426);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected IconLabel generalLabel;
        protected MelmetoCheckBoxX cbEnabled;
        protected IconLabel messageDirectionLabel;
        protected MelmetoCheckBoxX cbEnableExternalMailFlow;
        protected MelmetoCheckBoxX cbEnableInternalMailFlow;
    }
}
