/*
 * Carries the pattern manager evicted from the shared cache to CacheItemExpired handlers; a null
 * manager is rejected at construction.
 */
using System;

namespace Melmeto.Data.Converters.DOM
{
    internal sealed class ReplySeparatorPatternManagerCacheEventArgs : EventArgs
    {
        public ReplySeparatorPatternManagerCacheEventArgs(ReplySeparatorPatternManager manager)
        {
            if (manager == null) { throw new ArgumentNullException("manager"); }

            Manager = manager;
        }

        public ReplySeparatorPatternManager Manager { get; private set; }
    }
}
