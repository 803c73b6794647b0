using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Melmeto.Tests.ImageAnalyzer
{
	/// <summary>
	/// Screenshots of what the tests show, saved as PNG files in the folder MELMETO_SCREENSHOTS names (else the temp folder).
	/// </summary>
	internal static class Screenshots
	{
		public static string Folder
		{
			get { return Environment.GetEnvironmentVariable("MELMETO_SCREENSHOTS") ?? Path.GetTempPath(); }
		}

		/// <summary>
		/// Saves the control as it shows on the screen, once pending painting is done; returns the file.
		/// </summary>
		public static string Save(Control control, string folder, string name)
		{
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			string file = Path.Combine(folder, name + ".png");
			Rectangle bounds = control.RectangleToScreen(control.ClientRectangle);
			using (var bitmap = new Bitmap(bounds.Width, bounds.Height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
				bitmap.Save(file, ImageFormat.Png);
			}
			return file;
		}
	}
}
