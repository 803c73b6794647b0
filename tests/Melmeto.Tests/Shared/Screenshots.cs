using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Melmeto.Tests.Shared
{
	/// <summary>
	/// Screenshots of what the tests show, saved as PNG files in the folder MELMETO_SCREENSHOTS names (else the temp folder).
	/// A copy of the screen: Mono's DrawToBitmap leaves out child controls.
	/// </summary>
	internal static class Screenshots
	{
		public static string Folder
		{
			get { return Environment.GetEnvironmentVariable("MELMETO_SCREENSHOTS") ?? Path.GetTempPath(); }
		}

		/// <summary>Lets the test's message loop finish pending painting.</summary>
		public static void Pump()
		{
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Saves the control as it shows on the screen, once pending painting is done; returns the file.
		/// </summary>
		public static string Save(Control control, string folder, string name)
		{
			Pump();
			return SaveArea(control.RectangleToScreen(control.ClientRectangle), Path.Combine(folder, name + ".png"));
		}

		/// <summary>Saves that area of the screen to the file; returns the file.</summary>
		public static string SaveArea(Rectangle area, string file)
		{
			using (var bitmap = new Bitmap(area.Width, area.Height))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					graphics.CopyFromScreen(area.Location, Point.Empty, area.Size);
				bitmap.Save(file, ImageFormat.Png);
			}
			return file;
		}
	}
}
