using System;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    /// <summary>
    /// Enum representing deployment options for signatures
    /// </summary>
    [Flags]
    public enum DeploymentMode
    {
        /// <summary>
        /// Do not deploy
        /// </summary>
        None = 0,
        /// <summary>
        /// Enable signature deployment for Outlook
        /// </summary>
        Outlook = 2,
        /// <summary>
        /// Enable signature deployment for Outlook Web Access
        /// </summary>
        OWA = 4
    }
}
