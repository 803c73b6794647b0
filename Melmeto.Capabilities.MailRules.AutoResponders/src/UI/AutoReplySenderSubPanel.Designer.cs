namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    partial class AutoReplySenderSubPanel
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
            this.pnlReplyTo = new System.Windows.Forms.Panel();
            this.txtReplyToAddress = new Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseResolverTemplateEditor(); 
            this.cbReplyToAddress = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbReplyToIsSender = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.pnlSenderProperties = new System.Windows.Forms.Panel();
            this.txtSenderAddress = new Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseResolverTemplateEditor(); 
            this.cbSenderAddress = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbSenderIsOriginalRecipient = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.pnlReplyTo.SuspendLayout();
            this.pnlSenderProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlReplyTo
            // 
            this.pnlReplyTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlReplyTo.Controls.Add(this.txtReplyToAddress);
            this.pnlReplyTo.Controls.Add(this.cbReplyToAddress);
            this.pnlReplyTo.Controls.Add(this.cbReplyToIsSender);
            this.pnlReplyTo.Location = new System.Drawing.Point(0, 49);
            this.pnlReplyTo.Margin = new System.Windows.Forms.Padding(0);
            this.pnlReplyTo.Name = "pnlReplyTo";
            this.pnlReplyTo.Size = new System.Drawing.Size(721, 47);
            this.pnlReplyTo.TabIndex = 5;
            // 
            // txtReplyToAddress
            // 
            this.txtReplyToAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReplyToAddress.BackColor = System.Drawing.SystemColors.Window;
            this.txtReplyToAddress.Location = new System.Drawing.Point(293, 25);
            this.txtReplyToAddress.Name = "txtReplyToAddress";
            this.txtReplyToAddress.Size = new System.Drawing.Size(404, 21);
            this.txtReplyToAddress.TabIndex = 6;
            this.txtReplyToAddress.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseCorrespondentTemplate>.ContentChangeEvent(this.txtReplyToAddress_ContentChange);
            // 
            // cbReplyToAddress
            // 
            this.cbReplyToAddress.AntiAlias = false;
            this.cbReplyToAddress.AutoSize = true;
            this.cbReplyToAddress.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbReplyToAddress.Location = new System.Drawing.Point(0, 28);
            this.cbReplyToAddress.Name = "cbReplyToAddress";
            this.cbReplyToAddress.RadioGroup = null;
            this.cbReplyToAddress.Size = new System.Drawing.Size(139, 15);
            this.cbReplyToAddress.TabIndex = 1;
            this.cbReplyToAddress.TabStop = false;
            this.cbReplyToAddress.Tag = "SpecifiedAddress";
            this.cbReplyToAddress.Text = "Reply-To email address";
            this.cbReplyToAddress.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbReplyToAddress.CheckedChanged += new System.EventHandler(this.ReplyToOption_CheckedChanged);
            // 
            // cbReplyToIsSender
            // 
            this.cbReplyToIsSender.AntiAlias = false;
            this.cbReplyToIsSender.AutoSize = true;
            this.cbReplyToIsSender.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbReplyToIsSender.Location = new System.Drawing.Point(0, 3);
            this.cbReplyToIsSender.Name = "cbReplyToIsSender";
            this.cbReplyToIsSender.RadioGroup = null;
            this.cbReplyToIsSender.Size = new System.Drawing.Size(285, 15);
            this.cbReplyToIsSender.TabIndex = 0;
            this.cbReplyToIsSender.TabStop = false;
            this.cbReplyToIsSender.Tag = "IsSender";
            this.cbReplyToIsSender.Text = "Reply-To should be the same as the sender\'s address";
            this.cbReplyToIsSender.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbReplyToIsSender.CheckedChanged += new System.EventHandler(this.ReplyToOption_CheckedChanged);
            // 
            // pnlSenderProperties
            // 
            this.pnlSenderProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlSenderProperties.Controls.Add(this.txtSenderAddress);
            this.pnlSenderProperties.Controls.Add(this.cbSenderAddress);
            this.pnlSenderProperties.Controls.Add(this.cbSenderIsOriginalRecipient);
            this.pnlSenderProperties.Location = new System.Drawing.Point(0, 0);
            this.pnlSenderProperties.Margin = new System.Windows.Forms.Padding(0);
            this.pnlSenderProperties.Name = "pnlSenderProperties";
            this.pnlSenderProperties.Size = new System.Drawing.Size(721, 48);
            this.pnlSenderProperties.TabIndex = 4;
            // 
            // txtSenderAddress
            // 
            this.txtSenderAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSenderAddress.BackColor = System.Drawing.SystemColors.Window;
            this.txtSenderAddress.Location = new System.Drawing.Point(293, 25);
            this.txtSenderAddress.Name = "txtSenderAddress";
            this.txtSenderAddress.Size = new System.Drawing.Size(404, 21);
            this.txtSenderAddress.TabIndex = 5;
            this.txtSenderAddress.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseCorrespondentTemplate>.ContentChangeEvent(this.txtSenderAddress_ContentChange);
            // 
            // cbSenderAddress
            // 
            this.cbSenderAddress.AntiAlias = false;
            this.cbSenderAddress.AutoSize = true;
            this.cbSenderAddress.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbSenderAddress.Location = new System.Drawing.Point(0, 28);
            this.cbSenderAddress.Name = "cbSenderAddress";
            this.cbSenderAddress.RadioGroup = null;
            this.cbSenderAddress.Size = new System.Drawing.Size(130, 15);
            this.cbSenderAddress.TabIndex = 4;
            this.cbSenderAddress.TabStop = false;
            this.cbSenderAddress.Tag = "SpecifiedAddress";
            this.cbSenderAddress.Text = "Auto-response is from";
            this.cbSenderAddress.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSenderAddress.CheckedChanged += new System.EventHandler(this.FromOption_CheckedChanged);
            // 
            // cbSenderIsOriginalRecipient
            // 
            this.cbSenderIsOriginalRecipient.AntiAlias = false;
            this.cbSenderIsOriginalRecipient.AutoSize = true;
            this.cbSenderIsOriginalRecipient.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbSenderIsOriginalRecipient.Location = new System.Drawing.Point(0, 3);
            this.cbSenderIsOriginalRecipient.Name = "cbSenderIsOriginalRecipient";
            this.cbSenderIsOriginalRecipient.RadioGroup = null;
            this.cbSenderIsOriginalRecipient.Size = new System.Drawing.Size(240, 15);
            this.cbSenderIsOriginalRecipient.TabIndex = 2;
            this.cbSenderIsOriginalRecipient.TabStop = false;
            this.cbSenderIsOriginalRecipient.Tag = "OriginalMessageRecipient";
            this.cbSenderIsOriginalRecipient.Text = "Auto-response is from the message recipient";
            this.cbSenderIsOriginalRecipient.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSenderIsOriginalRecipient.CheckedChanged += new System.EventHandler(this.FromOption_CheckedChanged);
            // 
            // AutoReplySenderSubPanel
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlReplyTo);
            this.Controls.Add(this.pnlSenderProperties);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AutoReplySenderSubPanel";
            this.Size = new System.Drawing.Size(721, 96);
            this.pnlReplyTo.ResumeLayout(false);
            this.pnlReplyTo.PerformLayout();
            this.pnlSenderProperties.ResumeLayout(false);
            this.pnlSenderProperties.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlReplyTo;
        private ARAutoResponseResolverTemplateEditor txtReplyToAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbReplyToAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbReplyToIsSender;
        private System.Windows.Forms.Panel pnlSenderProperties;
        private ARAutoResponseResolverTemplateEditor txtSenderAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbSenderAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbSenderIsOriginalRecipient;
    }
}
