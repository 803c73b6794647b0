/*
 * Immutable event data for an entry leaving the cache: the cache key, the directory entry it held
 * and the cache's removal reason. CategorizerBase builds one in its refresh action and raises it
 * as CacheItemRemoved.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Caching;

namespace Melmeto.DirectoryServices
{
    public sealed class CachedItemRemovedEventArgs : EventArgs
    {
        public CachedItemRemovedEventArgs(string key, LocalDirectoryEntry entry, CacheItemRemovedReason reason)
        {
            this.m_Key = key;
            this.m_Entry = entry;
            this.m_Reason = reason;
        }

        public string Key
        {
            get { return this.m_Key; }
        }
        public LocalDirectoryEntry Entry
        {
            get { return this.m_Entry; }
        }
        public CacheItemRemovedReason Reason
        {
            get { return this.m_Reason; }
        }

        private readonly string m_Key;
        private readonly LocalDirectoryEntry m_Entry;
        private readonly CacheItemRemovedReason m_Reason;
    }
}
