/*
 * A background worker that shows its progress in a dialog over the window given by handle: the
 * first line (Line1), a progress bar (a marquee with the Marquee flag, none with NoProgressBar)
 * and a status line, either the message passed to UpdateProgress or ProgressTemplate formatted
 * with the percentage. With CanCancel the dialog's Cancel button asks the work to stop
 * (CancellationPending). When the work completes the dialog closes by itself with
 * AutoCloseDialog; otherwise it stays, showing "Completed", until the user closes it.
 */
namespace Melmeto.Common.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    public class BackgroundWorkerWithProgress : BackgroundWorker
    {
        private readonly IntPtr ownerHandle;
        private readonly ProgressDialogFlags flags;
        private Form dialog;
        private Label line1Label;
        private Label statusLabel;
        private ProgressBar progressBar;
        private Button cancelButton;

        public BackgroundWorkerWithProgress(IntPtr ownerHandle, ProgressDialogFlags flags)
        {
            this.ownerHandle = ownerHandle;
            this.flags = flags;
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = (flags & ProgressDialogFlags.CanCancel) != 0;
        }

        public string Line1 { get; set; }

        /// <summary>
        /// Status text for a percentage, a composite format such as "Processed {0:n0}%".
        /// </summary>
        public string ProgressTemplate { get; set; }

        public void UpdateProgress(int percent)
        {
            UpdateProgress(percent, null);
        }

        public void UpdateProgress(int percent, string message)
        {
            ReportProgress(Math.Max(0, Math.Min(100, percent)), message);
        }

        protected override void OnProgressChanged(ProgressChangedEventArgs e)
        {
            ShowDialog();
            if (progressBar.Style != ProgressBarStyle.Marquee)
                progressBar.Value = e.ProgressPercentage;
            string message = e.UserState as string;
            statusLabel.Text = !string.IsNullOrEmpty(message) ? message
                : (ProgressTemplate != null ? string.Format(CultureInfo.CurrentCulture, ProgressTemplate, e.ProgressPercentage) : string.Empty);
            base.OnProgressChanged(e);
        }

        protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            if (dialog != null)
            {
                if ((flags & ProgressDialogFlags.AutoCloseDialog) != 0 || e.Cancelled)
                {
                    dialog.Close();
                }
                else
                {
                    if (progressBar.Style != ProgressBarStyle.Marquee)
                        progressBar.Value = 100;
                    statusLabel.Text = "Completed";
                    cancelButton.Text = "Close";
                    cancelButton.Visible = true;
                }
            }
            base.OnRunWorkerCompleted(e);
        }

        private void ShowDialog()
        {
            if (dialog != null)
                return;

            dialog = new MelmetoForm
            {
                Text = Application.ProductName,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = (flags & ProgressDialogFlags.NoMinimize) == 0,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(380, 120)
            };
            line1Label = new Label { Text = Line1, Location = new Point(12, 10), Size = new Size(356, 18), AutoEllipsis = true };
            progressBar = new ProgressBar
            {
                Location = new Point(12, 34),
                Size = new Size(356, 18),
                Style = (flags & ProgressDialogFlags.Marquee) != 0 ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous,
                Visible = (flags & ProgressDialogFlags.NoProgressBar) == 0
            };
            statusLabel = new Label { Location = new Point(12, 58), Size = new Size(356, 18), AutoEllipsis = true };
            cancelButton = new Button { Text = "Cancel", Location = new Point(293, 86), Visible = WorkerSupportsCancellation };
            cancelButton.Click += delegate
            {
                if (IsBusy)
                {
                    CancelAsync();
                    cancelButton.Enabled = false;
                }
                else
                {
                    dialog.Close();
                }
            };
            dialog.Controls.AddRange(new Control[] { line1Label, progressBar, statusLabel, cancelButton });
            dialog.FormClosed += delegate { dialog.Dispose(); };

            Control owner = ownerHandle != IntPtr.Zero ? Control.FromHandle(ownerHandle) : null;
            Form ownerForm = owner != null ? owner.FindForm() : null;
            if (ownerForm != null)
                dialog.Show(ownerForm);
            else
                dialog.Show();
        }
    }
}
