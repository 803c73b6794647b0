/*
 * Maps items to directory entries, finds missing entries with batched LDAP searches and keeps the
 * found entries in an Enterprise Library cache keyed by each item's key. Derived classes supply
 * the filter for a batch, the pairing of search results with items, key extraction, and the
 * handling of items that are not found or must be classified. Public methods take the inherited
 * read, upgradable or write lock around cache and item updates and raise their events after
 * releasing the write lock. Every entry added to the cache carries a refresh action, so the
 * cache's removals come back as CacheItemRemoved.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Microsoft.Practices.EnterpriseLibrary.Caching;

namespace Melmeto.DirectoryServices
{
    public abstract class CategorizerBase<TKey, TItem> : CategorizerRoot
        where TItem : class, ICategorizable<TKey>
    {
        protected CategorizerBase()
            : this(null)
        {
        }
        protected CategorizerBase(LocalDirectoryEntry root)
            : base(root)
        {
            // One shared refresh action, passed with every Cache.Add so that removals are
            // forwarded to OnCacheItemRemoved.
            this.m_ItemRemoved = new CachedItemRemoved(this);
        }

        #region Events

        public event EventHandler<CachedItemRemovedEventArgs> CacheItemRemoved
        {
            add { this.m_CacheItemRemoved.AddHandler(value); }
            remove { this.m_CacheItemRemoved.RemoveHandler(value); }
        }
        public event EventHandler<CategorizedItemEventArgs<TKey, TItem>> ItemClassified
        {
            add { this.m_ItemClassified.AddHandler(value); }
            remove { this.m_ItemClassified.RemoveHandler(value); }
        }
        public event EventHandler<CategorizedItemEventArgs<TKey, TItem>> ItemLookup
        {
            add { this.m_ItemLookup.AddHandler(value); }
            remove { this.m_ItemLookup.RemoveHandler(value); }
        }

        #endregion

        #region Public

        public void AssociateItemEntry(TItem item, LocalDirectoryEntry entry)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (entry == null)
            {
                throw new ArgumentNullException("entry");
            }

            this.AcquireWriteLock();
            try
            {
                // The key is derived from the entry, so UpdateCategorizedItem overwrites any key
                // the item already had.
                var categorizedItem = new CategorizedItem<TKey, TItem>(item, GetEntryKey(entry, item), entry);

                this.UpdateCategorizedItem(categorizedItem);
            }
            finally
            {
                this.ReleaseWriteLock();
            }
        }
        public void Classify(TItem item)
        {
            if (item == null)
            {
                return;
            }

            this.AcquireWriteLock();
            try
            {
                this.ClassifyImpl(item);
            }
            finally
            {
                this.ReleaseWriteLock();
            }

            // Raised after the write lock is released, so handlers run without it held.
            this.OnItemClassified(new CategorizedItemEventArgs<TKey, TItem>(item));
        }
        public bool Contains(TKey key)
        {
            this.AcquireReadLock();
            try
            {
                var cacheKey = GetCacheKey(key);
                // A default key has no cache key and gives false without consulting the cache.
                return !string.IsNullOrEmpty(cacheKey) && this.ContainsInternal(cacheKey);
            }
            finally
            {
                this.ReleaseReadLock();
            }
        }
        public virtual object GetCachedProperty(TItem item, string propertyName)
        {
            if (item == null)
            {
                return null;
            }
            // An empty name also throws ArgumentNullException, not only a null one.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            this.AcquireReadLock();
            try
            {
                // Uses the entry already on the item and falls back to the cached one; a cache
                // read also stores its result on the item.
                var entry = this.GetAssociatedEntry(item);
                return this.GetEntryValue(entry, propertyName);
            }
            finally
            {
                this.ReleaseReadLock();
            }
        }
        public void Lookup(IEnumerable<TItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // The upgradable lock lets LookupBatch take the write lock for each batch while the
            // read side stays held between checks.
            this.AcquireUpgradableReadLock();
            try
            {
                var batch = new List<TItem>(20);
                foreach (var item in items)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    // Only items that have no entry, either on the item or in the cache, and that
                    // ShouldLookup accepts are searched for.
                    if (GetAssociatedEntry(item) == null && this.ShouldLookup(item))
                    {
                        batch.Add(item);
                    }

                    // Batches hold at most 20 items, so 45 eligible items give searches of 20 and
                    // 20, then 5 after the loop.
                    if (batch.Count >= 20)
                    {
                        this.LookupBatch(batch);
                        batch.Clear();
                    }
                }

                if (batch.Count > 0)
                {
                    this.LookupBatch(batch);
                }
            }
            finally
            {
                this.ReleaseUpgradableReadLock();
            }
        }
        public void Lookup(TItem item)
        {
            if (item == null)
            {
                return;
            }

            // Goes through the batch path, so a single item is skipped if it already has an entry
            // or ShouldLookup rejects it.
            this.Lookup(new[] { item });
        }

        #endregion

        #region Protected

        protected virtual bool ContainsInternal(string cacheKey)
        {
            return this.Cache.Contains(cacheKey);
        }
        protected virtual LocalDirectoryEntry GetDataInternal(TItem item, string cacheKey)
        {
            // A key missing from the cache gives null, and that null is also written onto the
            // item.
            var result = (LocalDirectoryEntry)Cache.GetData(cacheKey);
            item.DirectoryEntry = result;
            return result;
        }

        [DebuggerStepThrough]
        protected TKey GetEntryKey(LocalDirectoryEntry entry)
        {
            // Passes a null item, so implementations of the two-argument overload must accept one.
            return this.GetEntryKey(entry, null);
        }
        protected abstract void ClassifyExternal(TItem item);
        protected abstract void ClassifyImpl(TItem item);
        protected abstract string GetBatchLDAP(IEnumerable<TItem> items);
        protected abstract IEnumerable<CategorizedItem<TKey, TItem>> GetCategorizedItems(IEnumerable<TItem> items, LocalDirectoryEntrySet itemSet);
        protected abstract TKey GetEntryKey(LocalDirectoryEntry entry, TItem item);
        protected virtual ICacheItemExpiration[] GetItemExpirationPolicies()
        {
            // By default, items are cached with no expiration policy.
            return new ICacheItemExpiration[0];
        }

        protected virtual void OnCacheItemRemoved(CachedItemRemovedEventArgs e)
        {
            m_CacheItemRemoved.Raise(this, e);
        }
        protected virtual void OnItemClassified(CategorizedItemEventArgs<TKey, TItem> e)
        {
            m_ItemClassified.Raise(this, e);
        }
        protected virtual void OnItemLookup(CategorizedItemEventArgs<TKey, TItem> e)
        {
            m_ItemLookup.Raise(this, e);
        }

        protected virtual void UpdateCategorizedItem(CategorizedItem<TKey, TItem> categorizedItem)
        {
            // The item's key and entry are set before caching, so GetAssociatedEntry later finds
            // the entry on the item without reading the cache.
            categorizedItem.Item.Key = categorizedItem.Key;
            categorizedItem.Item.DirectoryEntry = categorizedItem.Entry;
            this.Cache.Add(GetCacheKey(categorizedItem.Key), categorizedItem.Entry, CacheItemPriority.Normal, this.m_ItemRemoved, GetItemExpirationPolicies());
        }

        protected abstract bool ShouldLookup(TItem item);

        #endregion

        #region Private

        private static string GetCacheKey(TKey key)
        {
            // An int key of 0, its default, gives no cache key, while 42 gives "42"; a null
            // reference key also gives none.
            return !EqualityComparer<TKey>.Default.Equals(key, default(TKey)) ? key.ToString() : string.Empty;
        }

        private LocalDirectoryEntry GetAssociatedEntry(TItem item)
        {
            var entry = item.DirectoryEntry;
            if (entry == null)
            {
                var cacheKey = GetCacheKey(item.Key);
                if (!string.IsNullOrEmpty(cacheKey))
                {
                    entry = this.GetDataInternal(item, cacheKey);
                }
            }

            return entry;
        }
        private object GetEntryValue(LocalDirectoryEntry entry, string propertyName)
        {
            object result = null;
            if (entry != null && entry.PropertyValues.ContainsKey(propertyName))
            {
                var values = entry.PropertyValues[propertyName];
                if (values.Count > 0)
                {
                    if (values[0] is string)
                    {
                        // String values are joined with Environment.NewLine, so ["a", "b"] gives
                        // a, a line break and b; for other types only the first value is returned.
                        result = values.Count >= 1 ? values.Cast<string>().Join(Environment.NewLine) : values[0].ToString();
                    }
                    else
                    {
                        result = values[0];
                    }
                }
            }
            return result;
        }
        private void LookupBatch(IList<TItem> items)
        {
            var cachedItems = new HashSet<TItem>();

            this.AcquireWriteLock();
            try
            {
                // One search under Root covers the whole batch and asks only for the required
                // properties.
                var itemsQuery = this.GetBatchLDAP(items);
                var itemSet = LocalDirectoryEntrySet.Create(this.Root, itemsQuery, GetRequiredProperties().ToStringCollection(), true, null);

                foreach (var categorizedItem in this.GetCategorizedItems(items, itemSet))
                {
                    // When no entry is found, the item goes to ClassifyExternal and is neither
                    // cached nor reported through ItemLookup.
                    if (categorizedItem.Entry == null)
                    {
                        this.ClassifyExternal(categorizedItem.Item);
                    }
                    else
                    {
                        UpdateCategorizedItem(categorizedItem);
                        // A set is used, so an item paired more than once still gets one
                        // ItemLookup event.
                        cachedItems.Add(categorizedItem.Item);
                    }
                }
            }
            finally
            {
                this.ReleaseWriteLock();
            }

            // ItemLookup is raised here, outside the write lock but still inside Lookup's
            // upgradable read lock.
            foreach (var cachedItem in cachedItems)
            {
                OnItemLookup(new CategorizedItemEventArgs<TKey, TItem>(cachedItem));
            }
        }

        #endregion

        /// <summary>
        /// Refresh action that the cache calls when it removes an entry; the stored value is cast
        /// back to LocalDirectoryEntry and forwarded with the key and reason as CacheItemRemoved.
        /// </summary>
        private sealed class CachedItemRemoved : ICacheItemRefreshAction
        {
            public CachedItemRemoved(CategorizerBase<TKey, TItem> parentCategorizer)
            {
                this.m_ParentCategorizer = parentCategorizer;
            }

            [DebuggerStepThrough]
            public void Refresh(string removedKey, object expiredValue, CacheItemRemovedReason removalReason)
            {
                this.m_ParentCategorizer.OnCacheItemRemoved(new CachedItemRemovedEventArgs(removedKey, (LocalDirectoryEntry)expiredValue, removalReason));
            }

            private readonly CategorizerBase<TKey, TItem> m_ParentCategorizer;
        }

        private readonly EventRaiser<CachedItemRemovedEventArgs> m_CacheItemRemoved = EventRaiser<CachedItemRemovedEventArgs>.Create(EventRaiserMode.Current);
        private readonly EventRaiser<CategorizedItemEventArgs<TKey, TItem>> m_ItemClassified = EventRaiser<CategorizedItemEventArgs<TKey, TItem>>.Create(EventRaiserMode.Current);
        private readonly EventRaiser<CategorizedItemEventArgs<TKey, TItem>> m_ItemLookup = EventRaiser<CategorizedItemEventArgs<TKey, TItem>>.Create(EventRaiserMode.Current);
        private readonly CachedItemRemoved m_ItemRemoved;
    }
}
