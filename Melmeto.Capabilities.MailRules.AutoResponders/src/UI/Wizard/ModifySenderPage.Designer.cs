namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    partial class ModifySenderPage
    {
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>Clean up any resources being used.</summary>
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

        /// <summary>Required method for Designer support.</summary>
        private void InitializeComponent()
        {
            this.cbDifferentSender = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.txtChangeSenderDomain = new AROriginalMessageSingleLineTemplateEditor();
            this.pnlChangeSenderDomain = new System.Windows.Forms.Panel();
            this.lblDifferentDomain = new System.Windows.Forms.Label();
            this.lblDifferentSender = new System.Windows.Forms.Label();
            this.txtDifferentSender = new AROriginalMessageResolverTemplateEditor();
            this.pnlDifferentSender = new System.Windows.Forms.Panel();
            this.cbDifferentDomain = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.pnlChangeSenderDomain.SuspendLayout();
            this.pnlDifferentSender.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbDifferentSender
            // 
            this.cbDifferentSender.AntiAlias = false;
            this.cbDifferentSender.AutoSize = true;
            this.cbDifferentSender.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbDifferentSender.Location = new System.Drawing.Point(40, 0);
            this.cbDifferentSender.Name = "cbDifferentSender";
            this.cbDifferentSender.Size = new System.Drawing.Size(506, 15);
            this.cbDifferentSender.TabIndex = 0;
            this.cbDifferentSender.TabStop = false;
            this.cbDifferentSender.Tag = "SpecifiedAddress";
            this.cbDifferentSender.Text = "Change the sender's whole email address (e.g. <u><i>joe@domain.com</i></u> becomes <u><i>anyone@domain.com</i></u>)";
            this.cbDifferentSender.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbDifferentSender.CheckedChanged += new System.EventHandler(this.SenderOption_CheckedChanged);
            // 
            // txtChangeSenderDomain
            // 
            this.txtChangeSenderDomain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtChangeSenderDomain.BackColor = System.Drawing.SystemColors.Window;
            this.txtChangeSenderDomain.Location = new System.Drawing.Point(142, 0);
            this.txtChangeSenderDomain.Name = "txtChangeSenderDomain";
            this.txtChangeSenderDomain.Size = new System.Drawing.Size(344, 21);
            this.txtChangeSenderDomain.TabIndex = 1;
            this.txtChangeSenderDomain.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageTemplate>.ContentChangeEvent(this.txtSenderDomain_ContentChange);
            // 
            // pnlChangeSenderDomain
            // 
            this.pnlChangeSenderDomain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlChangeSenderDomain.Controls.Add(this.txtChangeSenderDomain);
            this.pnlChangeSenderDomain.Controls.Add(this.lblDifferentDomain);
            this.pnlChangeSenderDomain.Location = new System.Drawing.Point(60, 104);
            this.pnlChangeSenderDomain.Name = "pnlChangeSenderDomain";
            this.pnlChangeSenderDomain.Size = new System.Drawing.Size(529, 23);
            this.pnlChangeSenderDomain.TabIndex = 3;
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
            // lblDifferentSender
            // 
            this.lblDifferentSender.AutoSize = true;
            this.lblDifferentSender.Location = new System.Drawing.Point(0, 0);
            this.lblDifferentSender.Name = "lblDifferentSender";
            this.lblDifferentSender.Size = new System.Drawing.Size(96, 13);
            this.lblDifferentSender.TabIndex = 0;
            this.lblDifferentSender.Text = "New email address";
            // 
            // txtDifferentSender
            // 
            this.txtDifferentSender.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDifferentSender.BackColor = System.Drawing.SystemColors.Window;
            this.txtDifferentSender.Location = new System.Drawing.Point(145, 0);
            this.txtDifferentSender.Name = "txtDifferentSender";
            this.txtDifferentSender.Size = new System.Drawing.Size(366, 21);
            this.txtDifferentSender.TabIndex = 1;
            this.txtDifferentSender.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.OriginalMessageCorrespondentTemplate>.ContentChangeEvent(this.txtSenderAddress_ContentChange);
            // 
            // pnlDifferentSender
            // 
            this.pnlDifferentSender.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDifferentSender.Controls.Add(this.lblDifferentSender);
            this.pnlDifferentSender.Controls.Add(this.txtDifferentSender);
            this.pnlDifferentSender.Location = new System.Drawing.Point(60, 30);
            this.pnlDifferentSender.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDifferentSender.Name = "pnlDifferentSender";
            this.pnlDifferentSender.Size = new System.Drawing.Size(529, 24);
            this.pnlDifferentSender.TabIndex = 1;
            // 
            // cbDifferentDomain
            // 
            this.cbDifferentDomain.AntiAlias = false;
            this.cbDifferentDomain.AutoSize = true;
            this.cbDifferentDomain.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbDifferentDomain.Location = new System.Drawing.Point(40, 75);
            this.cbDifferentDomain.Name = "cbDifferentDomain";
            this.cbDifferentDomain.Size = new System.Drawing.Size(461, 15);
            this.cbDifferentDomain.TabIndex = 2;
            this.cbDifferentDomain.TabStop = false;
            this.cbDifferentDomain.Tag = "UpdateDomain";
            this.cbDifferentDomain.Text = "Change only the sender's domain (e.g. <u><i>joe@domain.com</i></u> becomes <u><i>joe@anydomain.com</i></u>)";
            this.cbDifferentDomain.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbDifferentDomain.CheckedChanged += new System.EventHandler(this.SenderOption_CheckedChanged);
            // 
            // ModifySenderPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbDifferentSender);
            this.Controls.Add(this.pnlChangeSenderDomain);
            this.Controls.Add(this.pnlDifferentSender);
            this.Controls.Add(this.cbDifferentDomain);
            this.Name = "ModifySenderPage";
            this.Size = new System.Drawing.Size(593, 128);
            this.pnlChangeSenderDomain.ResumeLayout(false);
            this.pnlChangeSenderDomain.PerformLayout();
            this.pnlDifferentSender.ResumeLayout(false);
            this.pnlDifferentSender.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Melmeto.Common.UI.MelmetoCheckBoxX cbDifferentSender;
        private AROriginalMessageSingleLineTemplateEditor txtChangeSenderDomain;
        private System.Windows.Forms.Panel pnlChangeSenderDomain;
        private System.Windows.Forms.Label lblDifferentDomain;
        private System.Windows.Forms.Label lblDifferentSender;
        private AROriginalMessageResolverTemplateEditor txtDifferentSender;
        private System.Windows.Forms.Panel pnlDifferentSender;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbDifferentDomain;
    }
}
