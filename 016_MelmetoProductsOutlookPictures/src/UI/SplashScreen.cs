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
            Controls.Add(new Label
            {
                Text = "Melmeto Outlook Photos",
                Font = new Font(Font.FontFamily, 16f, FontStyle.Bold),
                TextAlign = ContentAlignment.MiddleCenter,
                Dock = DockStyle.Fill
            });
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
