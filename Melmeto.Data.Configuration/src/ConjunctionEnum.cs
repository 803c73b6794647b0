/*
 * Connective that ExpandConditions writes, by member name, between successive SQL conditions.
 */
using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Configuration
{
    public enum ConjunctionEnum
    {
        [PublicAPI] None,
        [PublicAPI] And,
        [PublicAPI] Or
    }
}
