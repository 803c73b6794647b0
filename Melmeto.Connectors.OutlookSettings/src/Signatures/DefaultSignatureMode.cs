using System;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    /// <summary>
    /// How the signature should be applied by default.
    /// </summary>
    [Flags]
    public enum DefaultSignatureMode
    {
        /// <summary>
        /// No default, let the user choose.
        /// </summary>
        None = 0,
        /// <summary>
        /// For new messages only.
        /// </summary>
        NewMessages = 2,
        /// <summary>
        /// For replies and forwards only.
        /// </summary>
        RepliesAndForwards = 4,
        /// <summary>
        /// For Outlook Web Access.
        /// </summary>
        OWA = 8
    }
}
