namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    partial class AutoReplyContentSubPanel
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoReplyContentSubPanel));
			this.lblSubject = new System.Windows.Forms.Label();
			this.cbAttachOriginalMessage = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.cbAttachFiles = new Melmeto.Common.UI.MelmetoCheckBoxX();
			this.pnlAttachments = new Melmeto.Common.UI.DotNetBar.PanelEx();
			this.btnAttachmentsList = new Melmeto.Common.UI.DotNetBar.ButtonX();
			this.attAttachmentsList = new Melmeto.Messaging.UI.AttachmentsListEditor();
			this.ofdAttachments = new System.Windows.Forms.OpenFileDialog();
			this.txtSubject = new Melmeto.Capabilities.MailRules.AutoResponders.UI.ARAutoResponseSingleLineTemplateEditor();
			this.pnlAttachments.SuspendLayout();
			this.SuspendLayout();
			this.lblSubject.AutoSize = true;
			this.lblSubject.Location = new System.Drawing.Point(16, 3);
			this.lblSubject.Name = "lblSubject";
			this.lblSubject.Size = new System.Drawing.Size(112, 13);
			this.lblSubject.TabIndex = 0;
			this.lblSubject.Text = "Auto-response subject";
			this.cbAttachOriginalMessage.AntiAlias = false;
			this.cbAttachOriginalMessage.AutoSize = true;
			this.cbAttachOriginalMessage.Location = new System.Drawing.Point(0, 28);
			this.cbAttachOriginalMessage.Name = "cbAttachOriginalMessage";
			this.cbAttachOriginalMessage.Size = new System.Drawing.Size(158, 15);
			this.cbAttachOriginalMessage.TabIndex = 2;
			this.cbAttachOriginalMessage.Text = "Attach the original message";
			this.cbAttachOriginalMessage.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbAttachOriginalMessage.CheckedChanged += new System.EventHandler(this.cbAttachOriginalMessage_CheckedChanged);
			this.cbAttachFiles.AntiAlias = false;
			this.cbAttachFiles.AutoSize = true;
			this.cbAttachFiles.Location = new System.Drawing.Point(0, 49);
			this.cbAttachFiles.Name = "cbAttachFiles";
			this.cbAttachFiles.Size = new System.Drawing.Size(106, 15);
			this.cbAttachFiles.TabIndex = 3;
			this.cbAttachFiles.Text = "Attach these files";
			this.cbAttachFiles.TextColor = System.Drawing.SystemColors.WindowText;
			this.cbAttachFiles.CheckedChanged += new System.EventHandler(this.cbAttachFiles_CheckedChanged);
			this.pnlAttachments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlAttachments.Controls.Add(this.btnAttachmentsList);
			this.pnlAttachments.Controls.Add(this.attAttachmentsList);
			this.pnlAttachments.Location = new System.Drawing.Point(293, 44);
			this.pnlAttachments.Name = "pnlAttachments";
			this.pnlAttachments.Size = new System.Drawing.Size(405, 25);
			this.pnlAttachments.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.pnlAttachments.Style.BackColor1.Color = System.Drawing.SystemColors.Window;
			this.pnlAttachments.Style.BackColor2.Alpha = (byte)(0);
			this.pnlAttachments.Style.BackColor2.Color = System.Drawing.SystemColors.Window;
			this.pnlAttachments.Style.Border = Melmeto.Common.UI.DotNetBar.eBorderType.SingleLine;
			this.pnlAttachments.Style.BorderColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarDockedBorder;
			this.pnlAttachments.Style.ForeColor.ColorSchemePart = Melmeto.Common.UI.DotNetBar.eColorSchemePart.BarText;
			this.pnlAttachments.Style.GradientAngle = 90;
			this.pnlAttachments.TabIndex = 14;
			this.btnAttachmentsList.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnAttachmentsList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAttachmentsList.ColorTable = Melmeto.Common.UI.DotNetBar.eButtonColor.OrangeWithBackground;
			this.btnAttachmentsList.Location = new System.Drawing.Point(386, 2);
			this.btnAttachmentsList.Name = "btnAttachmentsList";
			this.btnAttachmentsList.Shape = new Melmeto.Common.UI.DotNetBar.RoundRectangleShapeDescriptor();
			this.btnAttachmentsList.Size = new System.Drawing.Size(17, 17);
			this.btnAttachmentsList.TabIndex = 1;
			this.btnAttachmentsList.Click += new System.EventHandler(this.btnAttachmentsList_Click);
			this.attAttachmentsList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.attAttachmentsList.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.attAttachmentsList.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.attAttachmentsList.Location = new System.Drawing.Point(1, 1);
			this.attAttachmentsList.MaximumNumberOfLines = 1;
			this.attAttachmentsList.Name = "attAttachmentsList";
			this.attAttachmentsList.PageMargins.Bottom = 0;
			this.attAttachmentsList.PageMargins.Left = 0;
			this.attAttachmentsList.PageMargins.Right = 0;
			this.attAttachmentsList.PageMargins.Top = 0;
			this.attAttachmentsList.ReadOnly = false;
			this.attAttachmentsList.Rtf = resources.GetString("attAttachmentsList.Rtf");
			this.attAttachmentsList.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.attAttachmentsList.SelectedRtf = resources.GetString("attAttachmentsList.SelectedRtf");
			this.attAttachmentsList.Size = new System.Drawing.Size(383, 19);
			this.attAttachmentsList.TabIndex = 0;
			this.attAttachmentsList.TabStop = false;
			this.ofdAttachments.Filter = "All files (*.*)|*.*";
			this.ofdAttachments.Multiselect = true;
			this.ofdAttachments.Title = "Insert file attachments";
			this.txtSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtSubject.BackColor = System.Drawing.SystemColors.Window;
			this.txtSubject.Location = new System.Drawing.Point(293, 0);
			this.txtSubject.Name = "txtSubject";
			this.txtSubject.Size = new System.Drawing.Size(405, 21);
			this.txtSubject.TabIndex = 1;
			this.txtSubject.ContentChange += new Melmeto.Common.UI.Editors.Lightweight_Editors.LightweightEditorBase<Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseTemplate>.ContentChangeEvent(this.txtSubject_ContentChange);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pnlAttachments);
			this.Controls.Add(this.cbAttachFiles);
			this.Controls.Add(this.cbAttachOriginalMessage);
			this.Controls.Add(this.txtSubject);
			this.Controls.Add(this.lblSubject);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "AutoReplyContentSubPanel";
			this.Size = new System.Drawing.Size(721, 69);
			this.pnlAttachments.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSubject;
        private ARAutoResponseSingleLineTemplateEditor txtSubject;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbAttachOriginalMessage;
        private Melmeto.Common.UI.MelmetoCheckBoxX cbAttachFiles;
        private Melmeto.Common.UI.DotNetBar.PanelEx pnlAttachments;
        private Melmeto.Common.UI.DotNetBar.ButtonX btnAttachmentsList;
        private Melmeto.Messaging.UI.AttachmentsListEditor attAttachmentsList;
        private System.Windows.Forms.OpenFileDialog ofdAttachments;
    }
}
