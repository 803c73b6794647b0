/*
 * Splash form shown while the product loads in the console. It inherits its layout and labels from
 * MelmetoConsoleSplash and adds only the product image, white label text and disposal of its own
 * component container.
 */
using System.ComponentModel;
using Melmeto.Console.Host.Engine;
using DevExpress.LookAndFeel;

namespace Melmeto.Products.ImageAnalyzer
{
	/// <summary>
	/// Melmeto Console Splash form for use with the Image Analyzer Product
	/// </summary>
	public class SplashForm : MelmetoConsoleSplash
	{
		private IContainer components;
		public SplashForm()
		{
			InitializeComponent();

			// A single chained assignment sets both labels' fore colours and the license label's
			// background-style text colour to White.
			this.lblLicenseText.ForeColor = this.lblLicenseText.BackgroundStyle.TextColor = lblCopyright.ForeColor = System.Drawing.Color.White;
		}

		/// <summary>
		/// The splash image specific to this product. This is displayed inside this form.
		/// 
		/// </summary>
		protected override System.Drawing.Image SplashImage
		{
			get
			{
				// Each read fetches the bitmap from the resource manager again rather than caching
				// it.
				return Resources.Icons.Splash;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is created in InitializeComponent, so it is set after construction; the
			// base Dispose runs in every case.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Text = "SplashForm";
		}
    }
}
