/*
 * Borderless, always-on-top splash form. On a 50 ms timer its progress bar fills evenly over a
 * requested time and then completes. Callers poll ProgressCompleted and IsDismissed instead of
 * handling events. In interactive mode a Continue button replaces the bar and sets the dismissed
 * flag. A left-button drag anywhere on the form moves the window, and a close by the user also
 * exits the application.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Melmeto.Common.Win32;
using Melmeto.Common.UI;
using System.Drawing;
using Melmeto.IdentityManager.AgentConsole.Properties;

namespace Melmeto.IdentityManager.AgentConsole
{
    public sealed class Splash : TransparentBitmapForm
    {
        /// <summary>
        /// Win32 non-client left-button-down message and the caption hit-test code, sent together
        /// to imitate a title-bar drag.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HT_CAPTION = 0x2;

        private readonly Timer _progressTimer = new Timer();

        private IContainer components;

        /// <summary>
        /// Time the bar takes to reach full, set one second shorter than the requested duration.
        /// </summary>
        private int _animationDurationInms;
        private bool _isDismissed;
        private DateTime _progressAnimationStartTime;
        private bool _progressCompleted;
        private Label labelCopyright;
        private Button buttonContinue;
        private Label productStatus;
        private ProgressBar progressBar;

        public Splash()
        {
            InitializeComponent();
            _progressTimer.Tick += ProgressTimerTick;
        }

        public void AnimateProgressBar(int timeToAnimateInms)
        {
            progressBar.Value = 0;
            progressBar.Maximum = 100;
            _progressTimer.Interval = 50;
            _progressAnimationStartTime = DateTime.Now;
            // Example: a request of 4000 ms gives 3000 ms to fill, so the bar stays full for about
            // a second before the tick handler ends at just over 4000 ms.
            _animationDurationInms = timeToAnimateInms - 1000; // lag progress bar free running by a second
            _progressTimer.Start();
        }

        public bool IsDismissed()
        {
            return _isDismissed;
        }

        public bool ProgressCompleted()
        {
            return _progressCompleted;
        }

        public void SetEnableContinue(bool enableContinue)
        {
            buttonContinue.Enabled = enableContinue;
        }

        public void SetProductStatusText(string productStatusText)
        {
            productStatus.Text = productStatusText;
        }

        public void SetShowContinue(bool showContinue)
        {
            buttonContinue.Visible = showContinue;
            progressBar.Visible = !showContinue;
        }

        protected override void OnMouseDown(MouseEventArgs eventArgs)
        {
            base.OnMouseDown(eventArgs);
            if (eventArgs.Button == MouseButtons.Left)
            {
                // Releasing mouse capture lets the synthetic caption click below start the window
                // manager's move loop.
                NativeMethods.ReleaseCapture();
                // Convert mouse click to an HTCAPTION event - this results in mouse dragging operation.
                NativeMethods.SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        private void ButtonContinueClick(object sender, EventArgs eventArgs)
        {
            // Only sets the flag; SplashManager polls it and closes the form.
            _isDismissed = true;
        }

        private void ProgressTimerTick(object sender, EventArgs eventArgs)
        {
            TimeSpan elapsed = (DateTime.Now - _progressAnimationStartTime);
            // Example with 3000 ms: at 1500 ms elapsed the value is 100 * 1500 / 3000 = 50. After
            // 3000 ms, Math.Min holds it at 100.
            progressBar.Value = Math.Min(progressBar.Maximum, (int)(progressBar.Maximum * elapsed.TotalMilliseconds / _animationDurationInms));
            progressBar.Refresh();
            // The animation finishes only after the extra second, so completion arrives at the
            // full requested duration.
            if (elapsed.TotalMilliseconds > _animationDurationInms + 1000) // lag progress bar free running by a second
            {
                progressBar.Value = progressBar.Maximum;
                progressBar.Refresh();
                _progressTimer.Stop();
                // SplashManager's wait loop reads this flag.
                _progressCompleted = true;
            }
        }

        private void SplashFormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close started by the user exits the application; closes from code or from
            // Windows shutdown are left alone.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // The flag is set before exiting so any loop polling IsDismissed can end.
                _isDismissed = true;
                Application.Exit();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies the form's localized layout from resources, adds the four controls and hooks the
        /// Continue click and FormClosing handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof (Splash));
            labelCopyright = new Label();
            buttonContinue = new Button();
            productStatus = new Label();
            progressBar = new ProgressBar();
            SuspendLayout();
            // 
            // labelCopyright
            // 
            resources.ApplyResources(labelCopyright, "labelCopyright");
            labelCopyright.BackColor = Color.Transparent;
            labelCopyright.ForeColor = Color.White;
            labelCopyright.Name = "labelCopyright";
            // 
            // buttonContinue
            // 
            buttonContinue.BackColor = Color.Transparent;
            resources.ApplyResources(buttonContinue, "buttonContinue");
            buttonContinue.Name = "buttonContinue";
            buttonContinue.UseVisualStyleBackColor = false;
            buttonContinue.Click += ButtonContinueClick;
            // 
            // productStatus
            // 
            resources.ApplyResources(productStatus, "productStatus");
            productStatus.BackColor = Color.Transparent;
            productStatus.ForeColor = Color.White;
            productStatus.Name = "productStatus";
            // 
            // progressBar
            // 
            resources.ApplyResources(progressBar, "progressBar");
            progressBar.Name = "progressBar";
            // 
            // Splash
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Silver;
            ControlBox = false;
            Controls.Add(progressBar);
            Controls.Add(productStatus);
            Controls.Add(buttonContinue);
            Controls.Add(labelCopyright);
            Icon = Resources.EAMIconTransparent;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Melmeto Email Alias Manager for Exchange";
            Text = "Melmeto Email Alias Manager for Exchange";
            TopMost = true;
            FormClosing += SplashFormClosing;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
