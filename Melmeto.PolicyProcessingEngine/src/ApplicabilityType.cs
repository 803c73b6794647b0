using System;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Signifies the method by which it is decided whether a <see cref="Policy"/> applies.
    /// </summary>
    [Flags]
    public enum ApplicabilityType
    {
        /// <summary>No specific method of policy testing.</summary>
        None = 0x00,
        /// <summary>The policy applies based upon a date and time pattern.</summary>
        DatePattern = 0x01
    }
}
