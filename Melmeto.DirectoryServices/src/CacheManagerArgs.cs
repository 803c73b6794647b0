/*
 * Event data holding an Enterprise Library cache manager that either side may read or replace.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Caching;

namespace Melmeto.DirectoryServices
{
    public sealed class CacheManagerArgs : EventArgs
    {
        public CacheManagerArgs()
        {
        }

        public ICacheManager CacheManager { get; set; }
    }
}
