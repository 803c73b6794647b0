using Melmeto.Common.UI.DotNetBar.Controls;

namespace Melmeto.Connectors.MailRules.Conditions.Header.UI
{
    partial class HeaderNamePanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblMessageHeader;
        private TextBoxX txtMessageHeader;
        #region Component Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblMessageHeader = new System.Windows.Forms.Label();
            this.txtMessageHeader = new Melmeto.Common.UI.DotNetBar.Controls.TextBoxX();
            this.SuspendLayout();
            // 
            // lblMessageHeader
            // 
            this.lblMessageHeader.AutoSize = true;
            this.lblMessageHeader.Location = new System.Drawing.Point(4, 10);
            this.lblMessageHeader.Name = "lblMessageHeader";
            this.lblMessageHeader.Size = new System.Drawing.Size(88, 13);
            this.lblMessageHeader.TabIndex = 0;
            this.lblMessageHeader.Text = "Message Header";
            // 
            // txtMessageHeader
            // 
            this.txtMessageHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this.txtMessageHeader.Border.Class = "TextBoxBorder";
            this.txtMessageHeader.Location = new System.Drawing.Point(7, 27);
            this.txtMessageHeader.Name = "txtMessageHeader";
            this.txtMessageHeader.Size = new System.Drawing.Size(395, 20);
            this.txtMessageHeader.TabIndex = 1;
            this.txtMessageHeader.TextChanged += new System.EventHandler(this.txtMessageHeader_TextChanged);
            // 
            // HeaderNamePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtMessageHeader);
            this.Controls.Add(this.lblMessageHeader);
            this.Name = "HeaderNamePanel";
            this.Size = new System.Drawing.Size(405, 114);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
