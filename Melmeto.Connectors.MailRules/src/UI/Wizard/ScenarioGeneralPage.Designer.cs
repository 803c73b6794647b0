namespace Melmeto.Connectors.MailRules.UI.Wizard
{
	partial class ScenarioGeneralPage
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ScenarioGeneralPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ScenarioWelcomePage";
			this.Size = new System.Drawing.Size(396, 265);
			this.ResumeLayout(false);
		}
	}
}
