/*
 * First page of the anti-spam first-use wizard (missing from the first commit; written from its
 * caller, Wizard.cs): a title page with a progress bar the wizard shows while it loads the server
 * data on leaving this page.
 */
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Capabilities.MailRules.AntiSpam.FirstUseWizard
{
    public class WelcomePage : TitleWizardPage
    {
        private readonly ProgressBar progressBar;

        public WelcomePage()
        {
            this.Title = "Welcome";
            this.Description = "Welcome to the Melmeto Anti-spam Setup Wizard";
            this.progressBar = new ProgressBar
            {
                Style = ProgressBarStyle.Marquee,
                Location = new System.Drawing.Point(15, 90),
                Size = new System.Drawing.Size(432, 16),
                Visible = false
            };
            this.Controls.Add(this.progressBar);
        }

        /// <summary>
        /// Shows or hides the progress bar.
        /// </summary>
        public void ShowProgressBar(bool show)
        {
            this.progressBar.Visible = show;
        }
    }
}
