namespace Melmeto.Console.Host.Interfaces
{
    using System.Threading;

    /// <summary>
    /// Defined configurable splash screen.
    /// </summary>
    public interface IMelmetoSplashForm : ISplashForm
    {
        /// <summary>
        /// Gets a value indicating whether user selected to activate a trial version.
        /// </summary>
        bool ActivateTrial { get; }

        /// <summary>
        /// Gets an <see cref="EventWaitHandle"/> singals when splash form completed and performed necessary setup operations.
        /// </summary>
        EventWaitHandle FormComplete { get; }

        /// <summary>
        /// Gets or sets a value indicating whether grace period expired.
        /// </summary>
        bool? GracePeriodExpired { get; set; }

        /// <summary>
        /// Gets or sets a license text.
        /// </summary>
        string LicenseText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether trial expired.
        /// </summary>
        bool? TrialExpired { get; set; }

        /// <summary>
        /// Gets a value indicating whether user wants to terminate the console application.
        /// </summary>
        bool Terminate { get; }
    }
}
