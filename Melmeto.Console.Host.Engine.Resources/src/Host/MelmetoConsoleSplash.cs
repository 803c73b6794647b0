// Own engine code: the console's splash with the licence state; products derive
// from it and give the image (SplashImage).
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Melmeto.Common.UI;
using Melmeto.Console.Host.Interfaces;
using Localize = Melmeto.Console.Host.Engine.Resources.Localize;

namespace Melmeto.Console.Host.Engine
{
    /// <summary>
    /// The splash the console shows while it starts. It shows the licence state and, once the
    /// start is done, lets the user continue (a valid licence or a running trial), or cancel.
    /// Licence activation and trial extension are not available here and refuse.
    /// </summary>
    public class MelmetoConsoleSplash : SplashFormBase, IMelmetoSplashForm
    {
        protected LabelX lblLicenseText;
        protected LabelX lblCopyright;
        protected ButtonX btnActivateLicense;
        protected ButtonX btnExtendTrial;
        protected ButtonX btnPurchase;
        protected ButtonX btnContinue;
        protected ButtonX btnCancel;
        protected ProgressBar pbSplash;

        /// <summary>
        /// Starts unset; Continue or Cancel sets it once a choice is made.
        /// </summary>
        private readonly ManualResetEvent m_FormComplete = new ManualResetEvent(false);
        private bool m_ActivateTrial;
        private bool m_Terminate;
        /// <summary>
        /// Null means the state is not yet known and counts as not expired.
        /// </summary>
        private bool? m_TrialExpired;
        private bool? m_GracePeriodExpired;

        public MelmetoConsoleSplash()
        {
            // An ordinary window: the layered window of the base shows nothing without Win32.
            SupportsAlphaBlendedTransparency = false;
            RefreshInterval = 0;
            lblLicenseText = new LabelX { Location = new Point(24, 300), Size = new Size(520, 34), BackColor = Color.Transparent };
            lblCopyright = new LabelX { Location = new Point(24, 370), Size = new Size(520, 17), BackColor = Color.Transparent };
            // The year comes from the local clock when the splash is built.
            lblCopyright.Text = string.Format(Localize.MelmetoConsoleSplash_lblCopyright_Text, DateTime.Now.Year);
            // The buttons share the row at y 338, spaced 106 pixels apart (100 wide plus 6); the
            // last ends at 548, inside the 576-pixel client width.
            btnActivateLicense = NewButton(Localize.MelmetoConsoleSplash_btnActivateLicense_Text, 24);
            btnExtendTrial = NewButton(Localize.MelmetoConsoleSplash_btnExtendTrial_Text, 130);
            btnPurchase = NewButton(Localize.MelmetoConsoleSplash_btnPurchase_Text, 236);
            btnContinue = NewButton(Localize.MelmetoConsoleSplash_btnContinue_Text, 342);
            btnCancel = NewButton(Localize.MelmetoConsoleSplash_btnCancel_Text, 448);
            pbSplash = new ProgressBar { Location = new Point(24, 280), Size = new Size(520, 12) };
            // These three buttons only show a message; they neither close the splash nor set the
            // event.
            btnActivateLicense.Click += delegate { RefuseLicensing(btnActivateLicense.Text); };
            btnExtendTrial.Click += delegate { RefuseLicensing(btnExtendTrial.Text); };
            btnPurchase.Click += delegate { RefuseLicensing(btnPurchase.Text); };
            btnContinue.Click += delegate { Complete(true, false); };
            btnCancel.Click += delegate { Complete(false, true); };
            Controls.AddRange(new Control[] { lblLicenseText, lblCopyright, btnActivateLicense, btnExtendTrial, btnPurchase, btnContinue, btnCancel, pbSplash });
            ClientSize = new Size(576, 402);
            Text = Localize.MelmetoConsole_Text;
            // The start shows only the progress bar; the buttons appear once LicenseText is set.
            ShowChoice(false);
        }

        private static ButtonX NewButton(string text, int x)
        {
            return new ButtonX { Text = text, Location = new Point(x, 338), Size = new Size(100, 23) };
        }

        /// <summary>
        /// The product's splash image.
        /// </summary>
        protected virtual Image SplashImage
        {
            get { return null; }
        }

        protected override void OnLoad(EventArgs e)
        {
            Image image = SplashImage;
            // An image the product has already set takes precedence over SplashImage.
            if (image != null && BackgroundImage == null)
                BackgroundImage = image;
            base.OnLoad(e);
        }

        private void ShowChoice(bool show)
        {
            // The buttons and the progress bar are never shown together.
            btnActivateLicense.Visible = btnExtendTrial.Visible = btnPurchase.Visible = btnContinue.Visible = btnCancel.Visible = show;
            pbSplash.Visible = !show;
        }

        private void RefuseLicensing(string what)
        {
            // Ampersands that mark access keys are removed from the button text before it is
            // shown.
            MessageBox.Show(this, string.Format("{0}: licence activation is not available on this computer. The trial licence stays in force.", what.Replace("&", string.Empty)),
                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void Complete(bool activateTrial, bool terminate)
        {
            // The choice is stored before the event is set, so a thread woken by FormComplete
            // reads the final values.
            m_ActivateTrial = activateTrial;
            m_Terminate = terminate;
            m_FormComplete.Set();
        }

        /// <summary>
        /// Shows the licence state and the choice. Continue stays off when the trial or the grace
        /// period has expired.
        /// </summary>
        private void UpdateLicenseState()
        {
            lblLicenseText.Text = LicenseText;
            // Either flag set to true counts as expired; false or null does not. Example: trial
            // null and grace period true disables Continue.
            bool expired = m_TrialExpired == true || m_GracePeriodExpired == true;
            ShowChoice(true);
            btnContinue.Enabled = !expired;
            // When expired, Enter is not bound to Continue, while Escape still maps to Cancel.
            if (!expired)
                AcceptButton = btnContinue;
            CancelButton = btnCancel;
        }

        #region IMelmetoSplashForm Members

        public bool ActivateTrial
        {
            get { return m_ActivateTrial; }
        }

        public EventWaitHandle FormComplete
        {
            get { return m_FormComplete; }
        }

        /// <summary>
        /// Setting this flag or TrialExpired does not update the buttons; it takes effect on the
        /// next LicenseText set, so set the flags first.
        /// </summary>
        public bool? GracePeriodExpired
        {
            get { return m_GracePeriodExpired; }
            set { m_GracePeriodExpired = value; }
        }

        public string LicenseText
        {
            get { return lblLicenseText.Text; }
            set
            {
                // Invoke waits, so the caller continues only after the label and buttons are
                // updated on the UI thread.
                if (InvokeRequired)
                {
                    Invoke((MethodInvoker)delegate { LicenseText = value; });
                    return;
                }
                lblLicenseText.Text = value;
                // Every set also shows the choice buttons, which hides the progress bar.
                UpdateLicenseState();
            }
        }

        public bool? TrialExpired
        {
            get { return m_TrialExpired; }
            set { m_TrialExpired = value; }
        }

        public bool Terminate
        {
            get { return m_Terminate; }
        }

        #endregion

        public override bool SupportProgress
        {
            get { return true; }
        }

        public override void UpdateProgress(int progressValue, string message)
        {
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so progress calls from a worker thread do not block
                // on the UI.
                BeginInvoke((MethodInvoker)delegate { UpdateProgress(progressValue, message); });
                return;
            }
            // The value is clamped to the bar's range. Example: with a range of 0 to 100, 130
            // shows as 100 and -5 shows as 0.
            pbSplash.Value = Math.Max(pbSplash.Minimum, Math.Min(pbSplash.Maximum, progressValue));
            // A message replaces the licence text in the label; a null or empty one leaves the
            // label as it is.
            if (!string.IsNullOrEmpty(message))
                lblLicenseText.Text = message;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_FormComplete.Close();
            base.Dispose(disposing);
        }
    }
}
