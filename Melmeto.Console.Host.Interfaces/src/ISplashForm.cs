namespace Melmeto.Console.Host.Interfaces
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Splash form displayed while loading console application.
    /// </summary>
    public interface ISplashForm : IDisposable, ISynchronizeInvoke
    {
        /// <summary>
        /// Gets a value indicating whether a splash form support progress or not.
        /// </summary>
        bool SupportProgress { get; }

        /// <summary>
        /// Gets the lower bound of the progress.
        /// </summary>
        int ProgressMinimum { get; set; }

        /// <summary>
        /// Gets the upper bound of the progress.
        /// </summary>
        int ProgressMaximum { get; set; }

        /// <summary>
        ///  Gets the amount by which a call to the <see cref="ISplashForm.UpdateProgress"/>.
        /// </summary>
        int ProgressInterval { get; set; }

        /// <summary>
        /// Gets a <see cref="Form"/> object associated with a <see cref="ISplashForm"/> interface.
        /// </summary>
        Form Form { get; }

        /// <summary>
        /// Resets the progress indicator.
        /// </summary>
        void ResetProgress();

        /// <summary>
        /// Updates the progress indicator specified value.
        /// </summary>
        /// <param name="progressValue">The specified value to update.</param>
        /// <param name="message">Message to show.</param>
        void UpdateProgress(int progressValue, string message);
    }
}
