using System;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Signifies where a feature is made available.
    /// </summary>
    [Flags]
    public enum FeatureVisibility
    {
        None = 0x00,
        Console = 0x01,
        Connector = 0x02,
        Capability = 0x04,
        Policy = 0x08,
        /// <summary>
        /// All is 0x0F, the union of the four single flags. Adding a flag means updating All as
        /// well.
        /// </summary>
        All = 0x0F,
    }
}
