using System;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// Communicates the hard platform requirements that a <see cref="CapabilityImplementation"/>
    /// enforces, and that all <see cref="Policy"/>s therein share.
    /// </summary>
    [Flags]
    public enum PlatformRequirements
    {
        /// <summary>Exchange 2003</summary>
        E2K3 = 0x01,
        /// <summary>Exchange 2007</summary>
        E2K7 = 0x02,
        /// <summary>Internet Information Server 6</summary>
        IIS6 = 0x04,
        /// <summary>None</summary>
        None = 0x00,
        /// <summary>Windows Vista</summary>
        Vista = 0x08,
        /// <summary>MAPI</summary>
        MAPI = 0x10,
    }
}
