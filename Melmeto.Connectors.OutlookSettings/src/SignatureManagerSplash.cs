using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Melmeto.Connectors;
using Melmeto.Connectors.OutlookSettings.Resources;
using Melmeto.Console.Host.Engine;

namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// Signature Manage splash screen control
    /// </summary>
	public class SignatureManagerSplash : MelmetoConsoleSplash
	{
		private System.ComponentModel.IContainer components;

		public SignatureManagerSplash()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            lblLicenseText.ForeColor = Color.White;
            lblCopyright.ForeColor = Color.White;
		}

        protected override Image  SplashImage
        {
	        get { return Icons.SplashScreen;  }
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released on explicit disposal. The base class always
			// gets its call.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignatureManagerSplash));
            this.SuspendLayout();
            // 
            // SignatureManagerSplash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(576, 402);
            this.Name = "SignatureManagerSplash";
            this.Text = "Melmeto Signature Manager";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
