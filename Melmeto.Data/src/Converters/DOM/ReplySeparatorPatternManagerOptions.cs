/*
 * Flags for pattern managers; DisableCompilation keeps only the interpreted Regex.
 */
using System;

namespace Melmeto.Data.Converters.DOM
{
    [Flags]
    public enum ReplySeparatorPatternManagerOptions
    {
        None = 0,
        DisableCompilation = 1
    }
}
