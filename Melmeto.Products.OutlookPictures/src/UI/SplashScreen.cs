/*
 * The splash window shown while the browser is built: the product name on a plain panel; it
 * reports no progress.
 */
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Console.Host.Interfaces;

namespace Melmeto.Products.OutlookPictures.UI
{
    public class SplashScreen : Form, ISplashForm
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.FromArgb(194, 217, 247);
            ClientSize = new Size(400, 200);
            // The name is drawn once, into the background picture, while the form is made: Mono
            // draws text (libgdiplus over Pango) unsafely across threads, and this form's thread
            // draws no text once the browser is being built on the main thread.
            var picture = new Bitmap(ClientSize.Width, ClientSize.Height);
            using (var graphics = Graphics.FromImage(picture))
            using (var font = new Font(Font.FontFamily, 16f, FontStyle.Bold))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                graphics.DrawString("Melmeto Outlook Photos", font, Brushes.Black, new RectangleF(PointF.Empty, picture.Size), format);
            }
            BackgroundImage = picture;
        }

        public bool SupportProgress
        {
            get { return false; }
        }

        public int ProgressMinimum { get; set; }

        public int ProgressMaximum { get; set; }

        public int ProgressInterval { get; set; }

        public Form Form
        {
            get { return this; }
        }

        public void ResetProgress()
        {
        }

        public void UpdateProgress(int progressValue, string message)
        {
        }
    }
}
