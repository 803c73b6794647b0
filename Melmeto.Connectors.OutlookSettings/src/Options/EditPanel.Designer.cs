namespace Melmeto.Connectors.OutlookSettings.Options
{
    partial class EditPanel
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
            this.cbEnabled = new Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX();
            this.generalLabel = new Melmeto.Common.UI.IconLabel();
            this.SuspendLayout();
            // 
            // cbEnabled
            // 
            this.cbEnabled.AntiAlias = false;
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(23, 25);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(235, 15);
            this.cbEnabled.TabIndex = 1;
            this.cbEnabled.Text = "&Enable Microsoft Outlook Options Policies";
            this.cbEnabled.TextColor = System.Drawing.SystemColors.WindowText;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.cbEnabled_CheckedChanged);
            // 
            // generalLabel
            // 
            this.generalLabel.Location = new System.Drawing.Point(3, 0);
            this.generalLabel.Name = "generalLabel";
            this.generalLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.generalLabel.Size = new System.Drawing.Size(400, 18);
            this.generalLabel.TabIndex = 0;
            this.generalLabel.Text = "&General";
            // 
            // EditPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.generalLabel);
            this.Controls.Add(this.cbEnabled);
            this.Name = "EditPanel";
            this.Size = new System.Drawing.Size(403, 264);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        
        private Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX cbEnabled;
        private Melmeto.Common.UI.IconLabel generalLabel;
    }
}
