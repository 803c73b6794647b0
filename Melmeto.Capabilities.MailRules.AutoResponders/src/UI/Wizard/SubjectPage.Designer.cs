namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    partial class SubjectPage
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
            this.cbOriginalSubjectPrependText = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.txtOriginalSubjectPrepend = new Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseSingleLineTemplateEditor();
            this.cbOriginalSubject = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.cbUseSubject = new Melmeto.Common.UI.MelmetoCheckBoxX();
            this.txtSubject = new Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseSingleLineTemplateEditor();
            this.SuspendLayout();
            // 
            // cbOriginalSubjectPrependText
            // 
            this.cbOriginalSubjectPrependText.AntiAlias = false;
            this.cbOriginalSubjectPrependText.AutoSize = true;
            this.cbOriginalSubjectPrependText.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbOriginalSubjectPrependText.Location = new System.Drawing.Point(40, 4);
            this.cbOriginalSubjectPrependText.Name = "cbOriginalSubjectPrependText";
            this.cbOriginalSubjectPrependText.Size = new System.Drawing.Size(263, 15);
            this.cbOriginalSubjectPrependText.TabIndex = 0;
            this.cbOriginalSubjectPrependText.TabStop = false;
            this.cbOriginalSubjectPrependText.Text = "Use the original subject and prepend this text to it";
            this.cbOriginalSubjectPrependText.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbOriginalSubjectPrependText.CheckedChanged += new System.EventHandler(this.cbOriginalSubjectPrependText_CheckedChanged);
            // 
            // txtOriginalSubjectPrepend
            // 
            this.txtOriginalSubjectPrepend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOriginalSubjectPrepend.BackColor = System.Drawing.SystemColors.Window;
            this.txtOriginalSubjectPrepend.Location = new System.Drawing.Point(310, 4);
            this.txtOriginalSubjectPrepend.Name = "txtOriginalSubjectPrepend";
            this.txtOriginalSubjectPrepend.Size = new System.Drawing.Size(232, 21);
            this.txtOriginalSubjectPrepend.TabIndex = 1;
            this.txtOriginalSubjectPrepend.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseTemplate>.ContentChangeEvent(this.txtOriginalSubjectPrepend_ContentChange);
            // 
            // cbOriginalSubject
            // 
            this.cbOriginalSubject.AntiAlias = false;
            this.cbOriginalSubject.AutoSize = true;
            this.cbOriginalSubject.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbOriginalSubject.Location = new System.Drawing.Point(40, 35);
            this.cbOriginalSubject.Name = "cbOriginalSubject";
            this.cbOriginalSubject.Size = new System.Drawing.Size(137, 15);
            this.cbOriginalSubject.TabIndex = 2;
            this.cbOriginalSubject.TabStop = false;
            this.cbOriginalSubject.Text = "Use the original subject";
            this.cbOriginalSubject.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbOriginalSubject.CheckedChanged += new System.EventHandler(this.cbOriginalSubject_CheckedChanged);
            // 
            // cbUseSubject
            // 
            this.cbUseSubject.AntiAlias = false;
            this.cbUseSubject.AutoSize = true;
            this.cbUseSubject.CheckBoxStyle = Melmeto.Common.UI.DotNetBar.eCheckBoxStyle.RadioButton;
            this.cbUseSubject.Location = new System.Drawing.Point(40, 66);
            this.cbUseSubject.Name = "cbUseSubject";
            this.cbUseSubject.Size = new System.Drawing.Size(100, 15);
            this.cbUseSubject.TabIndex = 3;
            this.cbUseSubject.TabStop = false;
            this.cbUseSubject.Text = "Use this subject";
            this.cbUseSubject.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbUseSubject.CheckedChanged += new System.EventHandler(this.cbUseSubject_CheckedChanged);
            // 
            // txtSubject
            // 
            this.txtSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSubject.BackColor = System.Drawing.SystemColors.Window;
            this.txtSubject.Location = new System.Drawing.Point(310, 66);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(232, 21);
            this.txtSubject.TabIndex = 4;
            this.txtSubject.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseTemplate>.ContentChangeEvent(this.txtSubject_ContentChange);
            // 
            // SubjectPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtSubject);
            this.Controls.Add(this.cbUseSubject);
            this.Controls.Add(this.cbOriginalSubject);
            this.Controls.Add(this.txtOriginalSubjectPrepend);
            this.Controls.Add(this.cbOriginalSubjectPrependText);
            this.Name = "SubjectPage";
            this.Size = new System.Drawing.Size(570, 87);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Melmeto.Common.UI.MelmetoCheckBoxX cbOriginalSubjectPrependText;
        private Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseSingleLineTemplateEditor txtOriginalSubjectPrepend;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbOriginalSubject;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbUseSubject;
        private Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseSingleLineTemplateEditor txtSubject;
    }
}
