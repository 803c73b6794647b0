namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.UI {
    partial class NotificationPanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) {
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.lblRecipientBody = new System.Windows.Forms.Label();
            this.lblSenderBody = new System.Windows.Forms.Label();
            this.lblRecipientFrom = new System.Windows.Forms.Label();
            this.lblSenderFrom = new System.Windows.Forms.Label();
            this.lblRecipientCc = new System.Windows.Forms.Label();
            this.lblSenderCc = new System.Windows.Forms.Label();
            this.lblRecipientSubject = new System.Windows.Forms.Label();
            this.lblSenderSubject = new System.Windows.Forms.Label();
            this.drSenderFrom = new Melmeto.Capabilities.MailRules.ImageAnalyzer.UI.IASingleLineCorrespondentEditor();
            this.drRecipientFrom = new Melmeto.Capabilities.MailRules.ImageAnalyzer.UI.IASingleLineCorrespondentEditor();
            this.drRecipientCc = new Melmeto.Capabilities.MailRules.ImageAnalyzer.UI.IASingleLineCorrespondentEditor();
            this.drSenderCc = new Melmeto.Capabilities.MailRules.ImageAnalyzer.UI.IASingleLineCorrespondentEditor();
            this.txtRecipientSubject = new Melmeto.Capabilities.MailRules.ImageAnalyzer.UI.IASingleLineTemplateEditor();
            this.txtSubjectFrom = new Melmeto.Capabilities.MailRules.ImageAnalyzer.UI.IASingleLineTemplateEditor();
            this.txtRecipientBody = new Melmeto.Capabilities.MailRules.ImageAnalyzer.UI.IATemplateEditor();
            this.txtBodyFrom = new Melmeto.Capabilities.MailRules.ImageAnalyzer.UI.IATemplateEditor();
            this.cbSendRecipient = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.cbAttachOriginal = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.cbSendSender = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.headerNotification = new Melmeto.Common.UI.IconLabel();
            this.SuspendLayout();
            // 
            // lblRecipientBody
            // 
            this.lblRecipientBody.AutoSize = true;
            this.lblRecipientBody.Location = new System.Drawing.Point( 80, 336 );
            this.lblRecipientBody.Name = "lblRecipientBody";
            this.lblRecipientBody.Size = new System.Drawing.Size( 34, 13 );
            this.lblRecipientBody.TabIndex = 54;
            this.lblRecipientBody.Text = "Body:";
            // 
            // lblSenderBody
            // 
            this.lblSenderBody.AutoSize = true;
            this.lblSenderBody.Location = new System.Drawing.Point( 80, 120 );
            this.lblSenderBody.Name = "lblSenderBody";
            this.lblSenderBody.Size = new System.Drawing.Size( 34, 13 );
            this.lblSenderBody.TabIndex = 44;
            this.lblSenderBody.Text = "Body:";
            // 
            // lblRecipientFrom
            // 
            this.lblRecipientFrom.AutoSize = true;
            this.lblRecipientFrom.Location = new System.Drawing.Point( 80, 265 );
            this.lblRecipientFrom.Name = "lblRecipientFrom";
            this.lblRecipientFrom.Size = new System.Drawing.Size( 33, 13 );
            this.lblRecipientFrom.TabIndex = 48;
            this.lblRecipientFrom.Text = "From:";
            // 
            // lblSenderFrom
            // 
            this.lblSenderFrom.AutoSize = true;
            this.lblSenderFrom.Location = new System.Drawing.Point( 80, 49 );
            this.lblSenderFrom.Name = "lblSenderFrom";
            this.lblSenderFrom.Size = new System.Drawing.Size( 33, 13 );
            this.lblSenderFrom.TabIndex = 38;
            this.lblSenderFrom.Text = "From:";
            // 
            // lblRecipientCc
            // 
            this.lblRecipientCc.AutoSize = true;
            this.lblRecipientCc.Location = new System.Drawing.Point( 80, 289 );
            this.lblRecipientCc.Name = "lblRecipientCc";
            this.lblRecipientCc.Size = new System.Drawing.Size( 23, 13 );
            this.lblRecipientCc.TabIndex = 50;
            this.lblRecipientCc.Text = "Cc:";
            // 
            // lblSenderCc
            // 
            this.lblSenderCc.AutoSize = true;
            this.lblSenderCc.Location = new System.Drawing.Point( 80, 72 );
            this.lblSenderCc.Name = "lblSenderCc";
            this.lblSenderCc.Size = new System.Drawing.Size( 23, 13 );
            this.lblSenderCc.TabIndex = 40;
            this.lblSenderCc.Text = "Cc:";
            // 
            // lblRecipientSubject
            // 
            this.lblRecipientSubject.AutoSize = true;
            this.lblRecipientSubject.Location = new System.Drawing.Point( 80, 312 );
            this.lblRecipientSubject.Name = "lblRecipientSubject";
            this.lblRecipientSubject.Size = new System.Drawing.Size( 46, 13 );
            this.lblRecipientSubject.TabIndex = 52;
            this.lblRecipientSubject.Text = "Subject:";
            // 
            // lblSenderSubject
            // 
            this.lblSenderSubject.AutoSize = true;
            this.lblSenderSubject.Location = new System.Drawing.Point( 80, 96 );
            this.lblSenderSubject.Name = "lblSenderSubject";
            this.lblSenderSubject.Size = new System.Drawing.Size( 46, 13 );
            this.lblSenderSubject.TabIndex = 42;
            this.lblSenderSubject.Text = "Subject:";
            // 
            // drSenderFrom
            // 
            this.drSenderFrom.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.drSenderFrom.BackColor = System.Drawing.SystemColors.Window;
            this.drSenderFrom.Location = new System.Drawing.Point( 132, 46 );
            this.drSenderFrom.Name = "drSenderFrom";
            this.drSenderFrom.Size = new System.Drawing.Size( 505, 21 );
            this.drSenderFrom.TabIndex = 39;
            this.drSenderFrom.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates.IACorrespondentTemplate>.ContentChangeEvent( this.drSenderFrom_ContentChange );
            // 
            // drRecipientFrom
            // 
            this.drRecipientFrom.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.drRecipientFrom.BackColor = System.Drawing.SystemColors.Window;
            this.drRecipientFrom.Location = new System.Drawing.Point( 132, 263 );
            this.drRecipientFrom.Name = "drRecipientFrom";
            this.drRecipientFrom.Size = new System.Drawing.Size( 505, 21 );
            this.drRecipientFrom.TabIndex = 49;
            this.drRecipientFrom.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates.IACorrespondentTemplate>.ContentChangeEvent( this.drRecipientFrom_ContentChange );
            // 
            // drRecipientCc
            // 
            this.drRecipientCc.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.drRecipientCc.BackColor = System.Drawing.SystemColors.Window;
            this.drRecipientCc.Location = new System.Drawing.Point( 132, 286 );
            this.drRecipientCc.Name = "drRecipientCc";
            this.drRecipientCc.Size = new System.Drawing.Size( 505, 21 );
            this.drRecipientCc.TabIndex = 51;
            this.drRecipientCc.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates.IACorrespondentTemplate>.ContentChangeEvent( this.drRecipientCc_ContentChange );
            // 
            // drSenderCc
            // 
            this.drSenderCc.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.drSenderCc.BackColor = System.Drawing.SystemColors.Window;
            this.drSenderCc.Location = new System.Drawing.Point( 132, 69 );
            this.drSenderCc.Name = "drSenderCc";
            this.drSenderCc.Size = new System.Drawing.Size( 505, 21 );
            this.drSenderCc.TabIndex = 41;
            this.drSenderCc.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates.IACorrespondentTemplate>.ContentChangeEvent( this.drSenderCc_ContentChange );
            // 
            // txtRecipientSubject
            // 
            this.txtRecipientSubject.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.txtRecipientSubject.BackColor = System.Drawing.SystemColors.Window;
            this.txtRecipientSubject.Location = new System.Drawing.Point( 132, 310 );
            this.txtRecipientSubject.Name = "txtRecipientSubject";
            this.txtRecipientSubject.Size = new System.Drawing.Size( 505, 21 );
            this.txtRecipientSubject.TabIndex = 53;
            this.txtRecipientSubject.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates.IATemplate>.ContentChangeEvent( this.txtRecipientSubject_TextChanged );
            // 
            // txtSubjectFrom
            // 
            this.txtSubjectFrom.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.txtSubjectFrom.BackColor = System.Drawing.SystemColors.Window;
            this.txtSubjectFrom.Location = new System.Drawing.Point( 132, 92 );
            this.txtSubjectFrom.Name = "txtSubjectFrom";
            this.txtSubjectFrom.Size = new System.Drawing.Size( 505, 21 );
            this.txtSubjectFrom.TabIndex = 43;
            this.txtSubjectFrom.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates.IATemplate>.ContentChangeEvent( this.txtSubjectFrom_TextChanged );
            // 
            // txtRecipientBody
            // 
            this.txtRecipientBody.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.txtRecipientBody.Location = new System.Drawing.Point( 132, 334 );
            this.txtRecipientBody.Name = "txtRecipientBody";
            this.txtRecipientBody.Size = new System.Drawing.Size( 505, 105 );
            this.txtRecipientBody.TabIndex = 55;
            this.txtRecipientBody.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates.IATemplate>.ContentChangeEvent( this.txtRecipientBody_ContentChange );
            // 
            // txtBodyFrom
            // 
            this.txtBodyFrom.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.txtBodyFrom.Location = new System.Drawing.Point( 132, 117 );
            this.txtBodyFrom.Name = "txtBodyFrom";
            this.txtBodyFrom.Size = new System.Drawing.Size( 505, 98 );
            this.txtBodyFrom.TabIndex = 45;
            this.txtBodyFrom.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates.IATemplate>.ContentChangeEvent( this.txtBodyFrom_ContentChange );
            // 
            // cbSendRecipient
            // 
            this.cbSendRecipient.AntiAlias = false;
            this.cbSendRecipient.AutoSize = true;
            this.cbSendRecipient.Location = new System.Drawing.Point( 48, 242 );
            this.cbSendRecipient.Name = "cbSendRecipient";
            this.cbSendRecipient.Size = new System.Drawing.Size( 248, 15 );
            this.cbSendRecipient.TabIndex = 47;
            this.cbSendRecipient.Text = "Send the following message to the recipient(s)";
            this.cbSendRecipient.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSendRecipient.CheckedChanged += new System.EventHandler( this.cbSendRecipient_CheckedChanged );
            // 
            // cbAttachOriginal
            // 
            this.cbAttachOriginal.AntiAlias = false;
            this.cbAttachOriginal.AutoSize = true;
            this.cbAttachOriginal.Location = new System.Drawing.Point( 132, 221 );
            this.cbAttachOriginal.Name = "cbAttachOriginal";
            this.cbAttachOriginal.Size = new System.Drawing.Size( 205, 15 );
            this.cbAttachOriginal.TabIndex = 46;
            this.cbAttachOriginal.Text = "Attach a copy of the original message";
            this.cbAttachOriginal.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbAttachOriginal.CheckedChanged += new System.EventHandler( this.cbAttachOriginal_CheckedChanged );
            // 
            // cbSendSender
            // 
            this.cbSendSender.AntiAlias = false;
            this.cbSendSender.AutoSize = true;
            this.cbSendSender.Location = new System.Drawing.Point( 48, 25 );
            this.cbSendSender.Name = "cbSendSender";
            this.cbSendSender.Size = new System.Drawing.Size( 227, 15 );
            this.cbSendSender.TabIndex = 37;
            this.cbSendSender.Text = "Send the following message to the sender";
            this.cbSendSender.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbSendSender.CheckedChanged += new System.EventHandler( this.cbSendSender_CheckedChanged );
            // 
            // headerNotification
            // 
            this.headerNotification.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
            | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.headerNotification.Location = new System.Drawing.Point( 4, 4 );
            this.headerNotification.Name = "headerNotification";
            this.headerNotification.Padding = new System.Windows.Forms.Padding( 20, 0, 0, 0 );
            this.headerNotification.Size = new System.Drawing.Size( 633, 18 );
            this.headerNotification.TabIndex = 36;
            this.headerNotification.Text = "Notifications";
            // 
            // NotificationPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.drSenderFrom );
            this.Controls.Add( this.drRecipientFrom );
            this.Controls.Add( this.drRecipientCc );
            this.Controls.Add( this.drSenderCc );
            this.Controls.Add( this.txtRecipientSubject );
            this.Controls.Add( this.txtSubjectFrom );
            this.Controls.Add( this.txtRecipientBody );
            this.Controls.Add( this.txtBodyFrom );
            this.Controls.Add( this.lblRecipientBody );
            this.Controls.Add( this.lblSenderBody );
            this.Controls.Add( this.lblRecipientFrom );
            this.Controls.Add( this.lblSenderFrom );
            this.Controls.Add( this.lblRecipientCc );
            this.Controls.Add( this.lblSenderCc );
            this.Controls.Add( this.lblRecipientSubject );
            this.Controls.Add( this.lblSenderSubject );
            this.Controls.Add( this.cbSendRecipient );
            this.Controls.Add( this.cbAttachOriginal );
            this.Controls.Add( this.cbSendSender );
            this.Controls.Add( this.headerNotification );
            this.Name = "NotificationPanel";
            this.Size = new System.Drawing.Size( 662, 483 );
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion

        private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbSendRecipient;
        private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbAttachOriginal;
        private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbSendSender;
        private Melmeto.Common.UI.IconLabel headerNotification;
        private IASingleLineCorrespondentEditor drSenderFrom;
        private IASingleLineCorrespondentEditor drRecipientFrom;
        private IASingleLineCorrespondentEditor drRecipientCc;
        private IASingleLineCorrespondentEditor drSenderCc;
        private IASingleLineTemplateEditor txtRecipientSubject;
        private IASingleLineTemplateEditor txtSubjectFrom;
        private IATemplateEditor txtRecipientBody;
        private IATemplateEditor txtBodyFrom;
        private System.Windows.Forms.Label lblRecipientBody;
        private System.Windows.Forms.Label lblSenderBody;
        private System.Windows.Forms.Label lblRecipientFrom;
        private System.Windows.Forms.Label lblSenderFrom;
        private System.Windows.Forms.Label lblRecipientCc;
        private System.Windows.Forms.Label lblSenderCc;
        private System.Windows.Forms.Label lblRecipientSubject;
        private System.Windows.Forms.Label lblSenderSubject;
    }
}
