/*
 * Read-only settings: include and exclude pattern lists, plus a flag for including AD proxy
 * addresses.
 */
using System.Collections.Generic;

namespace Melmeto.EAM.OutlookSupport.Configuration
{
    public interface ISettings
    {
        IEnumerable<string> IncludePatterns { get; }

        IEnumerable<string> ExcludePatterns { get; }

        bool IncludeADProxyAddresses { get; }
    }
}
