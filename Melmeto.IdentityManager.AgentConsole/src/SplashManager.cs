/*
 * Shows a Splash at startup and later blocks until it may close, pumping messages itself.
 * CommenceSplash must run before ConcludeSplash because only CommenceSplash creates the form. A
 * non-interactive splash animates its bar for the minimum duration and closes once the bar
 * completes. An interactive splash shows a disabled Continue button, which ConcludeSplash enables
 * before waiting for the user.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Melmeto.IdentityManager.AgentConsole
{
    public sealed class SplashManager
    {
        /// <summary>
        /// Milliseconds the non-interactive progress bar runs, so that splash stays on screen at
        /// least this long.
        /// </summary>
        private const int SplashMinimumDuration = 4000;

        private bool _isInteractive;

        private string _productStatusText;

        private Splash _splashForm;

        private DateTime _splashStartTime;

        internal void CommenceSplash(bool isSplashInteractive, string productStatusText)
        {
            _productStatusText = productStatusText;
            _isInteractive = isSplashInteractive;
            ShowSplash();
        }

        internal void ConcludeSplash()
        {
            if (_isInteractive)
            {
                _splashForm.SetEnableContinue(true);
            }
            else
            {
                // Wait here until the progress bar has expired
                do
                {
                    Thread.Sleep(100);
                    // The loop blocks the UI thread, so DoEvents is what keeps the timer ticking
                    // and the form painting.
                    Application.DoEvents();
                } while (!_splashForm.ProgressCompleted());
            }

            CloseSplash();
        }

        private void AnimateProgressBar(int timeToAnimateInms)
        {
            _splashForm.AnimateProgressBar(timeToAnimateInms);
        }

        private void CloseSplash()
        {
            if (!_isInteractive)
            {
                _splashForm.Hide();
                _splashForm.Dispose();
                _splashForm = null;
                return;
            }

            // Waits for Continue or a user close. Each pass pumps messages so the click can be
            // handled.
            while (!_splashForm.IsDismissed())
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            _splashForm.Hide();
            _splashForm.Dispose();
            // Once the reference is cleared, another splash needs a new CommenceSplash call.
            _splashForm = null;
        }

        private void ShowSplash()
        {
            _splashForm = new Splash();
            _splashForm.SetProductStatusText(_productStatusText);
            _splashForm.SetEnableContinue(false);
            _splashForm.SetShowContinue(_isInteractive);
            _splashForm.Show();
            if (!_isInteractive)
            {
                AnimateProgressBar(SplashMinimumDuration);
            }
            _splashStartTime = DateTime.Now;
        }
    }
}
