namespace Melmeto.Console.Host.Interfaces
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Specifies configuration data for the console application.
    /// </summary>
    public interface IConsoleStartupInfo
    {
        /// <summary>
        /// Gets the list of the user added controls.
        /// </summary>
        IList<Control> Controls { get; }

        /// <summary>
        /// Gets or sets a license text.
        /// </summary>
        string LicenseText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether trial expired.
        /// </summary>
        bool? TrialExpired { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether grace period expired.
        /// </summary>
        bool? GracePeriodExpired { get; set; }
    }
}
