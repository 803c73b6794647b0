using Melmeto.Common.UI.Wizard;

namespace Melmeto.Connectors.OutlookSettings
{
    partial class OutlookSignaturePreviewWizardPage : WizardPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
    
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

        private System.ComponentModel.IContainer components;

        private SignaturePreviewPanel _signaturePreviewPanel;


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._signaturePreviewPanel = new Melmeto.Connectors.OutlookSettings.SignaturePreviewPanel();
            this.SuspendLayout();
            // 
            // _signaturePreviewPanel
            // 
            this._signaturePreviewPanel.Location = new System.Drawing.Point(4, 49);
            this._signaturePreviewPanel.Name = "_signaturePreviewPanel";
            this._signaturePreviewPanel.Size = new System.Drawing.Size(452, 365);
            this._signaturePreviewPanel.TabIndex = 22;
            // 
            // OutlookSignaturePreviewWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._signaturePreviewPanel);
            this.Name = "OutlookSignaturePreviewWizardPage";
            this.Controls.SetChildIndex(this._signaturePreviewPanel, 0);
            this.Controls.SetChildIndex(this.pageTitle, 0);
            this.Controls.SetChildIndex(this.pageDescription, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
