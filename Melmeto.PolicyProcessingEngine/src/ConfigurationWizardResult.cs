using System;
using System.Linq;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Flags denoting the results from running the configuration wizard.
    /// </summary>
    [Flags]
    public enum ConfigurationWizardResult
    {
        /// <summary>
        /// These are flag values, so a result may combine LaunchConsole and NewPolicy.
        /// </summary>
        None = 0x00,
        LaunchConsole = 0x01,
        NewPolicy = 0x02,
    }
}
