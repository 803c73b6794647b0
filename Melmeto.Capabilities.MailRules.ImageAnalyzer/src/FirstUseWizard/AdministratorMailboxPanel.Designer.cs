namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.FirstUseWizard
{
    partial class AdministratorMailboxPanel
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
            this.drAdmin = new Melmeto.DirectoryServices.UI.DirectoryEntryResolver();
            this.generalLabel = new Melmeto.Common.UI.IconLabel();
            this.lblMailbox = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // drAdmin
            // 
            this.drAdmin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.drAdmin.Border.Class = "TextBoxBorder";
            this.drAdmin.ButtonCustom.Visible = true;
            this.drAdmin.Location = new System.Drawing.Point(3, 58);
            this.drAdmin.Name = "drAdmin";
            this.drAdmin.Size = new System.Drawing.Size(428, 20);
            this.drAdmin.TabIndex = 24;
            // 
            // generalLabel
            // 
            this.generalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.generalLabel.Location = new System.Drawing.Point(3, 34);
            this.generalLabel.Name = "generalLabel";
            this.generalLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.generalLabel.Size = new System.Drawing.Size(413, 18);
            this.generalLabel.TabIndex = 22;
            this.generalLabel.Text = "Administrator Mailbox:";
            // 
            // lblMailbox
            // 
            this.lblMailbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMailbox.Location = new System.Drawing.Point(0, 0);
            this.lblMailbox.Name = "lblMailbox";
            this.lblMailbox.Size = new System.Drawing.Size(450, 31);
            this.lblMailbox.TabIndex = 23;
            this.lblMailbox.Text = "Messages will be sent to the mailbox specified below if a warning or error situat" +
                "ion is encountered.  License expiry notifications are also sent to this mailbox." +
                "";
            this.lblMailbox.Click += new System.EventHandler(this.lblMailbox_Click);
            // 
            // AdministratorMailboxPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.drAdmin);
            this.Controls.Add(this.generalLabel);
            this.Controls.Add(this.lblMailbox);
            this.Name = "AdministratorMailboxPanel";
            this.Size = new System.Drawing.Size(456, 369);
            this.ResumeLayout(false);
        }

        #endregion

        private DirectoryServices.UI.DirectoryEntryResolver drAdmin;
        private Common.UI.IconLabel generalLabel;
        private System.Windows.Forms.Label lblMailbox;
    }
}
