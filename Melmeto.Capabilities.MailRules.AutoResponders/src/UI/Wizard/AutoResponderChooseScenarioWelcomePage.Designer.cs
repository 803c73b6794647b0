namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    partial class AutoResponderChooseScenarioWelcomePage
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
            this.SuspendLayout();
            // 
            // pageTitle
            // 
            this.pageTitle.Text = "Welcome";
            // 
            // pageDescription
            // 
            this.pageDescription.Size = new System.Drawing.Size(458, 16);
            this.pageDescription.Text = "Welcome to the Melmeto Auto Responder New Policy Scenario Wizard";
            // 
            // AutoResponderChooseScenarioWelcomePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Description = "Welcome to the Melmeto Auto Responder New Policy Scenario Wizard";
            this.Name = "AutoResponderChooseScenarioWelcomePage";
            this.Title = "Welcome";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
