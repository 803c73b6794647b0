namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    partial class AutomaticReplySenderPage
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
            this.txtSenderAddress = new Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseResolverTemplateEditor();
            this.cbThisAddress = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbOriginalRecipient = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.SuspendLayout();
            // 
            // txtSenderAddress
            // 
            this.txtSenderAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSenderAddress.BackColor = System.Drawing.SystemColors.Window;
            this.txtSenderAddress.Location = new System.Drawing.Point(259, 35);
            this.txtSenderAddress.Name = "txtSenderAddress";
            this.txtSenderAddress.Size = new System.Drawing.Size(265, 21);
            this.txtSenderAddress.TabIndex = 2;
            this.txtSenderAddress.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseCorrespondentTemplate>.ContentChangeEvent(this.txtSenderAddress_ContentChange);
            // 
            // cbThisAddress
            // 
            this.cbThisAddress.AntiAlias = false;
            this.cbThisAddress.AutoSize = true;
            this.cbThisAddress.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbThisAddress.Location = new System.Drawing.Point(40, 35);
            this.cbThisAddress.Name = "cbThisAddress";
            this.cbThisAddress.Size = new System.Drawing.Size(115, 15);
            this.cbThisAddress.TabIndex = 1;
            this.cbThisAddress.TabStop = false;
            this.cbThisAddress.Tag = "SpecifiedAddress";
            this.cbThisAddress.Text = "This email address";
            this.cbThisAddress.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbThisAddress.CheckedChanged += new System.EventHandler(this.SenderOption_CheckedChanged);
            // 
            // cbOriginalRecipient
            // 
            this.cbOriginalRecipient.AntiAlias = false;
            this.cbOriginalRecipient.AutoSize = true;
            this.cbOriginalRecipient.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbOriginalRecipient.Checked = true;
            this.cbOriginalRecipient.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOriginalRecipient.CheckValue = "Y";
            this.cbOriginalRecipient.Location = new System.Drawing.Point(40, 0);
            this.cbOriginalRecipient.Name = "cbOriginalRecipient";
            this.cbOriginalRecipient.Size = new System.Drawing.Size(203, 15);
            this.cbOriginalRecipient.TabIndex = 0;
            this.cbOriginalRecipient.Tag = "OriginalMessageRecipient";
            this.cbOriginalRecipient.Text = "The original recipient of the message";
            this.cbOriginalRecipient.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbOriginalRecipient.CheckedChanged += new System.EventHandler(this.SenderOption_CheckedChanged);
            // 
            // AutomaticReplySenderPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtSenderAddress);
            this.Controls.Add(this.cbThisAddress);
            this.Controls.Add(this.cbOriginalRecipient);
            this.Name = "AutomaticReplySenderPage";
            this.Size = new System.Drawing.Size(553, 56);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseResolverTemplateEditor txtSenderAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbThisAddress;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbOriginalRecipient;
    }
}
