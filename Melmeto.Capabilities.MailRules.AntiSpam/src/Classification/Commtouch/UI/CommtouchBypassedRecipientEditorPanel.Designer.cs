namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI
{
    partial class CommtouchBypassedRecipientEditorPanel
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
			this.blockedSenderHeaderLabel = new Melmeto.Common.UI.IconLabel();
			this.bypassedRecipientInfoLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.commtouchBypassedRecipientEditorControl = new Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI.CommtouchBypassedRecipientEditorControl();
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.bypassedSenderInfoLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.commtouchBypassedSenderEditorControl = new Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI.CommtouchBypassedSenderEditorControl();
			this.bypassedSenderDomainsInfoLabel = new Melmeto.Common.UI.DotNetBar.LabelX();
			this.commtouchBypassedSenderDomainEditorControl = new Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI.CommtouchBypassedSenderDomainEditorControl();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// blockedSenderHeaderLabel
			// 
			this.blockedSenderHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
			this.blockedSenderHeaderLabel.Location = new System.Drawing.Point(3, 3);
			this.blockedSenderHeaderLabel.Name = "blockedSenderHeaderLabel";
			this.blockedSenderHeaderLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			this.blockedSenderHeaderLabel.Size = new System.Drawing.Size(530, 18);
			this.blockedSenderHeaderLabel.TabIndex = 0;
			this.blockedSenderHeaderLabel.Text = "Bypassed Addresses";
			// 
			// bypassedRecipientInfoLabel
			// 
			this.bypassedRecipientInfoLabel.AutoSize = true;
			this.bypassedRecipientInfoLabel.Location = new System.Drawing.Point(20, 27);
			this.bypassedRecipientInfoLabel.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
			this.bypassedRecipientInfoLabel.Name = "bypassedRecipientInfoLabel";
			this.bypassedRecipientInfoLabel.Size = new System.Drawing.Size(308, 15);
			this.bypassedRecipientInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Windows7;
			this.bypassedRecipientInfoLabel.TabIndex = 1;
			this.bypassedRecipientInfoLabel.Text = "Bypass message reputation checks for the following recipients:";
			// 
			// commtouchBypassedRecipientEditorControl
			// 
			this.commtouchBypassedRecipientEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.commtouchBypassedRecipientEditorControl.Location = new System.Drawing.Point(20, 48);
			this.commtouchBypassedRecipientEditorControl.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
			this.commtouchBypassedRecipientEditorControl.Name = "commtouchBypassedRecipientEditorControl";
			this.commtouchBypassedRecipientEditorControl.Size = new System.Drawing.Size(513, 128);
			this.commtouchBypassedRecipientEditorControl.TabIndex = 2;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.blockedSenderHeaderLabel, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.commtouchBypassedRecipientEditorControl, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.bypassedRecipientInfoLabel, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.bypassedSenderInfoLabel, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.commtouchBypassedSenderEditorControl, 0, 4);
			this.tableLayoutPanel.Controls.Add(this.bypassedSenderDomainsInfoLabel, 0, 5);
			this.tableLayoutPanel.Controls.Add(this.commtouchBypassedSenderDomainEditorControl, 0, 6);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 7;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(536, 491);
			this.tableLayoutPanel.TabIndex = 3;
			// 
			// bypassedSenderInfoLabel
			// 
			this.bypassedSenderInfoLabel.AutoSize = true;
			this.bypassedSenderInfoLabel.Location = new System.Drawing.Point(20, 182);
			this.bypassedSenderInfoLabel.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
			this.bypassedSenderInfoLabel.Name = "bypassedSenderInfoLabel";
			this.bypassedSenderInfoLabel.Size = new System.Drawing.Size(300, 15);
			this.bypassedSenderInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Windows7;
			this.bypassedSenderInfoLabel.TabIndex = 1;
			this.bypassedSenderInfoLabel.Text = "Bypass message reputation checks for the following senders:";
			// 
			// commtouchBypassedSenderEditorControl
			// 
			this.commtouchBypassedSenderEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.commtouchBypassedSenderEditorControl.Location = new System.Drawing.Point(20, 203);
			this.commtouchBypassedSenderEditorControl.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
			this.commtouchBypassedSenderEditorControl.Name = "commtouchBypassedSenderEditorControl";
			this.commtouchBypassedSenderEditorControl.Size = new System.Drawing.Size(513, 128);
			this.commtouchBypassedSenderEditorControl.TabIndex = 2;
			// 
			// bypassedSenderDomainsInfoLabel
			// 
			this.bypassedSenderDomainsInfoLabel.AutoSize = true;
			this.bypassedSenderDomainsInfoLabel.Location = new System.Drawing.Point(20, 337);
			this.bypassedSenderDomainsInfoLabel.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
			this.bypassedSenderDomainsInfoLabel.Name = "bypassedSenderDomainsInfoLabel";
			this.bypassedSenderDomainsInfoLabel.Size = new System.Drawing.Size(339, 15);
			this.bypassedSenderDomainsInfoLabel.Style = Melmeto.Common.UI.DotNetBar.eDotNetBarStyle.Windows7;
			this.bypassedSenderDomainsInfoLabel.TabIndex = 1;
			this.bypassedSenderDomainsInfoLabel.Text = "Bypass message reputation checks for the following sender domains:";
			// 
			// commtouchBypassedSenderDomainEditorControl
			// 
			this.commtouchBypassedSenderDomainEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.commtouchBypassedSenderDomainEditorControl.Location = new System.Drawing.Point(20, 358);
			this.commtouchBypassedSenderDomainEditorControl.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
			this.commtouchBypassedSenderDomainEditorControl.Name = "commtouchBypassedSenderDomainEditorControl";
			this.commtouchBypassedSenderDomainEditorControl.Size = new System.Drawing.Size(513, 130);
			this.commtouchBypassedSenderDomainEditorControl.TabIndex = 2;
			// 
			// CommtouchBypassedRecipientEditorPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "CommtouchBypassedRecipientEditorPanel";
			this.Size = new System.Drawing.Size(536, 491);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

        private Melmeto.Common.UI.IconLabel blockedSenderHeaderLabel;
        private Melmeto.Common.UI.DotNetBar.LabelX bypassedRecipientInfoLabel;
        private CommtouchBypassedRecipientEditorControl commtouchBypassedRecipientEditorControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private Melmeto.Common.UI.DotNetBar.LabelX bypassedSenderInfoLabel;
        private CommtouchBypassedSenderEditorControl commtouchBypassedSenderEditorControl;
        private Melmeto.Common.UI.DotNetBar.LabelX bypassedSenderDomainsInfoLabel;
        private CommtouchBypassedSenderDomainEditorControl commtouchBypassedSenderDomainEditorControl;

    }
}
