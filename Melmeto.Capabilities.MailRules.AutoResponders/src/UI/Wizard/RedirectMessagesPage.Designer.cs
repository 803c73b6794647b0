namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    partial class RedirectMessagesPage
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
            this.cbDifferentRecipient = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbDifferentDomain = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.pnlDifferentRecipient = new System.Windows.Forms.Panel();
            this.lblDifferentRecipient = new System.Windows.Forms.Label();
            this.txtRedirectAddress = new AROriginalMessageResolverTemplateEditor();
            this.pnlDifferentDomain = new System.Windows.Forms.Panel();
            this.txtChangeRecipientDomain = new AROriginalMessageSingleLineTemplateEditor();
            this.lblDifferentDomain = new System.Windows.Forms.Label();
            this.pnlDifferentRecipient.SuspendLayout();
            this.pnlDifferentDomain.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbDifferentRecipient
            // 
            this.cbDifferentRecipient.AntiAlias = false;
            this.cbDifferentRecipient.AutoSize = true;
            this.cbDifferentRecipient.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbDifferentRecipient.Location = new System.Drawing.Point(40, 0);
            this.cbDifferentRecipient.Name = "cbDifferentRecipient";
            this.cbDifferentRecipient.Size = new System.Drawing.Size(450, 15);
            this.cbDifferentRecipient.TabIndex = 0;
            this.cbDifferentRecipient.TabStop = false;
            this.cbDifferentRecipient.Tag = "RedirectToAddress";
            this.cbDifferentRecipient.Text = "Redirect to a different recipient (e.g. <u><i>joe@domain.com</i></u> becomes <u><" +
                "i>anyone@domain.com</i></u>)";
            this.cbDifferentRecipient.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbDifferentRecipient.CheckedChanged += new System.EventHandler(this.RecipientOption_CheckedChanged);
            // 
            // cbDifferentDomain
            // 
            this.cbDifferentDomain.AntiAlias = false;
            this.cbDifferentDomain.AutoSize = true;
            this.cbDifferentDomain.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbDifferentDomain.Location = new System.Drawing.Point(40, 75);
            this.cbDifferentDomain.Name = "cbDifferentDomain";
            this.cbDifferentDomain.Size = new System.Drawing.Size(547, 15);
            this.cbDifferentDomain.TabIndex = 2;
            this.cbDifferentDomain.TabStop = false;
            this.cbDifferentDomain.Tag = "UpdateDomain";
            this.cbDifferentDomain.Text = "Redirect to the same recipient at a different domain (e.g. <u><i>joe@domain.com<" +
                "/i></u> becomes <u><i>joe@anydomain.com</i></u>)";
            this.cbDifferentDomain.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbDifferentDomain.CheckedChanged += new System.EventHandler(this.RecipientOption_CheckedChanged);
            // 
            // pnlDifferentRecipient
            // 
            this.pnlDifferentRecipient.Anchor = System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Left
                        | System.Windows.Forms.AnchorStyles.Right;
            this.pnlDifferentRecipient.Controls.Add(this.lblDifferentRecipient);
            this.pnlDifferentRecipient.Controls.Add(this.txtRedirectAddress);
            this.pnlDifferentRecipient.Location = new System.Drawing.Point(60, 30);
            this.pnlDifferentRecipient.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDifferentRecipient.Name = "pnlDifferentRecipient";
            this.pnlDifferentRecipient.Size = new System.Drawing.Size(529, 24);
            this.pnlDifferentRecipient.TabIndex = 1;
            // 
            // lblDifferentRecipient
            // 
            this.lblDifferentRecipient.AutoSize = true;
            this.lblDifferentRecipient.Location = new System.Drawing.Point(0, 0);
            this.lblDifferentRecipient.Name = "lblDifferentRecipient";
            this.lblDifferentRecipient.Size = new System.Drawing.Size(139, 13);
            this.lblDifferentRecipient.TabIndex = 0;
            this.lblDifferentRecipient.Text = "New recipient email address";
            // 
            // txtRedirectAddress
            // 
            this.txtRedirectAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRedirectAddress.BackColor = System.Drawing.SystemColors.Window;
            this.txtRedirectAddress.Location = new System.Drawing.Point(145, 0);
            this.txtRedirectAddress.Name = "txtRedirectAddress";
            this.txtRedirectAddress.Size = new System.Drawing.Size(366, 21);
            this.txtRedirectAddress.TabIndex = 1;
            this.txtRedirectAddress.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtRedirectAddress_ContentChange);
            // 
            // pnlDifferentDomain
            // 
            this.pnlDifferentDomain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDifferentDomain.Controls.Add(this.txtChangeRecipientDomain);
            this.pnlDifferentDomain.Controls.Add(this.lblDifferentDomain);
            this.pnlDifferentDomain.Location = new System.Drawing.Point(60, 104);
            this.pnlDifferentDomain.Name = "pnlDifferentDomain";
            this.pnlDifferentDomain.Size = new System.Drawing.Size(529, 23);
            this.pnlDifferentDomain.TabIndex = 3;
            // 
            // txtChangeRecipientDomain
            // 
            this.txtChangeRecipientDomain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtChangeRecipientDomain.BackColor = System.Drawing.SystemColors.Window;
            this.txtChangeRecipientDomain.Location = new System.Drawing.Point(142, 0);
            this.txtChangeRecipientDomain.Name = "txtChangeRecipientDomain";
            this.txtChangeRecipientDomain.Size = new System.Drawing.Size(344, 21);
            this.txtChangeRecipientDomain.TabIndex = 1;
            this.txtChangeRecipientDomain.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageTemplate>.ContentChangeEvent(this.txtChangeRecipientDomain_ContentChange);
            // 
            // lblDifferentDomain
            // 
            this.lblDifferentDomain.AutoSize = true;
            this.lblDifferentDomain.Location = new System.Drawing.Point(0, 0);
            this.lblDifferentDomain.Name = "lblDifferentDomain";
            this.lblDifferentDomain.Size = new System.Drawing.Size(66, 13);
            this.lblDifferentDomain.TabIndex = 0;
            this.lblDifferentDomain.Text = "New domain";
            // 
            // RedirectMessagesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlDifferentDomain);
            this.Controls.Add(this.pnlDifferentRecipient);
            this.Controls.Add(this.cbDifferentDomain);
            this.Controls.Add(this.cbDifferentRecipient);
            this.Name = "RedirectMessagesPage";
            this.Size = new System.Drawing.Size(593, 128);
            this.pnlDifferentRecipient.ResumeLayout(false);
            this.pnlDifferentRecipient.PerformLayout();
            this.pnlDifferentDomain.ResumeLayout(false);
            this.pnlDifferentDomain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Common.UI.MelmetoCheckBoxX cbDifferentRecipient;
        private Common.UI.MelmetoCheckBoxX cbDifferentDomain;
        private System.Windows.Forms.Panel pnlDifferentRecipient;
        private System.Windows.Forms.Label lblDifferentRecipient;
        private AROriginalMessageResolverTemplateEditor txtRedirectAddress;
        private System.Windows.Forms.Panel pnlDifferentDomain;
        private AROriginalMessageSingleLineTemplateEditor txtChangeRecipientDomain;
        private System.Windows.Forms.Label lblDifferentDomain;
    }
}
