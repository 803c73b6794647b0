/*
 * Declares read-only settings; OverrideSpecification reads IncludePatterns and ExcludePatterns
 * from it once, when it builds its filters.
 */
using System.Collections.Generic;

namespace Melmeto.EAM.OutlookSupport.Configuration
{
    public interface ISettings
    {
        IEnumerable<string> ExcludePatterns { get; }


        IEnumerable<string> ExtraAddresses { get; }

        IEnumerable<string> ExtraDomains { get; }

        bool IncludeADProxyAddresses { get; }
        IEnumerable<string> IncludePatterns { get; }
    }
}
