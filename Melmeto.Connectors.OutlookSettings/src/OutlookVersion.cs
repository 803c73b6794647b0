using System;
using System.Diagnostics.CodeAnalysis;
using Melmeto.Common;

namespace Melmeto.Connectors.OutlookSettings
{
    /// <summary>
    /// Enumeration representing each Outlook version
    /// </summary>
    [Serializable]
    public enum OutlookVersion
    {
        /// <summary>
        /// Outlook 97
        /// </summary>
        [EnumDescription("Outlook 97")]
        Outlook97,
        /// <summary>
        /// Outlook 2000
        /// </summary>
        [EnumDescription("Outlook 2000")]
        Outlook2000,
        /// <summary>
        /// Outlook 2002
        /// </summary>
        [EnumDescription("Outlook 2002")]
        Outlook2002,
        /// <summary>
        /// Outlook 2003
        /// </summary>
        [EnumDescription("Outlook 2003")]
        Outlook2003,
        /// <summary>
        /// Outlook 2007
        /// </summary>
        [EnumDescription("Outlook 2007")]
        Outlook2007,
        /// <summary>
        /// Outlook 2010
        /// </summary>
        [EnumDescription("Outlook 2010")]
        Outlook2010
    }
}
