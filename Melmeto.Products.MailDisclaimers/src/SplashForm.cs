using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Console.Host.Engine;
using Melmeto.Products.MailDisclaimers.Resources;

namespace Melmeto.Products.MailDisclaimers
{
	public class SplashForm : MelmetoConsoleSplash
	{
		private IContainer components;

		public SplashForm()
		{
			InitializeComponent();

			// Chained assignment, evaluated right to left, gives all three colors the same White
			// value.
			lblLicenseText.ForeColor =
				lblLicenseText.BackgroundStyle.TextColor =
				lblCopyright.ForeColor = 
				Color.White;

			// nudge the controls down a bit
			int nudge = 15;
			// Runs after InitializeComponent, so the offset adds to the designer positions.
			// pbSplash, placed at (280, 335), ends at (280, 350).
			btnActivateLicense.Location = new Point(btnActivateLicense.Location.X, btnActivateLicense.Location.Y + nudge);
			btnExtendTrial.Location = new Point(btnExtendTrial.Location.X, btnExtendTrial.Location.Y + nudge);
			btnPurchase.Location = new Point(btnPurchase.Location.X, btnPurchase.Location.Y + nudge);
			btnContinue.Location = new Point(btnContinue.Location.X, btnContinue.Location.Y + nudge);
			pbSplash.Location = new Point(pbSplash.Location.X, pbSplash.Location.Y + nudge);
			lblLicenseText.Location = new Point(lblLicenseText.Location.X, lblLicenseText.Location.Y + nudge);
			lblCopyright.Location = new Point(lblCopyright.Location.X, lblCopyright.Location.Y + nudge);
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
		}

        protected override Image SplashImage
        {
            // The base splash draws this product's image rather than a default one.
            get { return Products.MailDisclaimers.Resources.Icons.Splash; }
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
			this.SuspendLayout();
			// 
			// pbSplash
			// 
			this.pbSplash.Location = new System.Drawing.Point(280, 335);
			this.pbSplash.Size = new System.Drawing.Size(264, 17);
			// 
			// SplashForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(576, 402);
			this.Icon = Melmeto.Products.MailDisclaimers.Resources.Icons.Connector;
			this.Name = "SplashForm";
			this.Text = "Melmeto Mail Disclaimers";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
