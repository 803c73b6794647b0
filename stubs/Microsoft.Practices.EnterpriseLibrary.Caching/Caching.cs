// Stands in for Enterprise Library Caching (Microsoft.Practices.EnterpriseLibrary.Caching): a small
// in-memory cache with absolute-time expiry, removal callbacks and a poll timer, only the members
// 009 Melmeto.DirectoryServices calls. Written for this repository.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Practices.EnterpriseLibrary.Caching
{
    /// <summary>
    /// Holds cache items in one locked dictionary. CacheManager forwards each data call to Cache,
    /// and ExpirationPollTimer's timer calls BackgroundScheduler, then ExpirationTask, then
    /// Cache.RemoveExpired, which drops the items whose expirations report true. Replacement by
    /// Add, Remove, Flush and each expiry call the item's refresh action after the lock is
    /// released.
    /// </summary>
    public enum CacheItemPriority { None = 0, Low = 1, Normal = 2, High = 3, NotRemovable = 4 }

    public enum CacheItemRemovedReason { Expired, Removed, Scavenged, Unknown = 9999 }

    public interface ICacheItemExpiration
    {
        bool HasExpired();
        void Notify();
        void Initialize(CacheItem owningCacheItem);
    }

    public interface ICacheItemRefreshAction
    {
        void Refresh(string removedKey, object expiredValue, CacheItemRemovedReason removalReason);
    }

    public interface IBackingStore : IDisposable
    {
        int Count { get; }
        void Add(CacheItem newCacheItem);
        void Remove(string key);
        void UpdateLastAccessedTime(string key, DateTime timestamp);
        void Flush();
        Hashtable Load();
    }

    public interface ICacheManager
    {
        int Count { get; }
        object this[string key] { get; }
        void Add(string key, object value);
        void Add(string key, object value, CacheItemPriority scavengingPriority, ICacheItemRefreshAction refreshAction, params ICacheItemExpiration[] expirations);
        bool Contains(string key);
        object GetData(string key);
        void Remove(string key);
        void Flush();
    }

    public class CacheItem
    {
        public CacheItem(string key, object value, CacheItemPriority scavengingPriority, ICacheItemRefreshAction refreshAction, params ICacheItemExpiration[] expirations)
        {
            Key = key;
            Value = value;
            ScavengingPriority = scavengingPriority;
            RefreshAction = refreshAction;
            Expirations = expirations ?? new ICacheItemExpiration[0];
            LastAccessedTime = DateTime.Now;
            foreach (ICacheItemExpiration expiration in Expirations)
            {
                expiration.Initialize(this);
            }
        }

        public string Key { get; private set; }
        public object Value { get; private set; }
        public CacheItemPriority ScavengingPriority { get; private set; }
        public ICacheItemRefreshAction RefreshAction { get; private set; }
        public DateTime LastAccessedTime { get; internal set; }

        public ICacheItemExpiration[] GetExpirations() { return Expirations; }

        internal ICacheItemExpiration[] Expirations;

        internal bool HasExpired()
        {
            foreach (ICacheItemExpiration expiration in Expirations)
            {
                if (expiration.HasExpired())
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>The in-memory store; the backing store only receives copies.</summary>
    public class Cache : IDisposable
    {
        private readonly Dictionary<string, CacheItem> items = new Dictionary<string, CacheItem>();
        private readonly IBackingStore backingStore;

        /// <summary>
        /// Starts empty and ignores the instrumentation provider, whereas Enterprise Library's
        /// Cache takes its starting items from the backing store's Load and reports to the
        /// provider.
        /// </summary>
        public Cache(IBackingStore backingStore, Instrumentation.CachingInstrumentationProvider instrumentationProvider)
        {
            this.backingStore = backingStore;
        }

        public int Count { get { lock (items) { return items.Count; } } }

        public void Add(string key, object value, CacheItemPriority scavengingPriority, ICacheItemRefreshAction refreshAction, ICacheItemExpiration[] expirations)
        {
            if (key == null) throw new ArgumentNullException("key");
            CacheItem item = new CacheItem(key, value, scavengingPriority, refreshAction, expirations);
            CacheItem old;
            lock (items)
            {
                items.TryGetValue(key, out old);
                items[key] = item;
            }
            if (backingStore != null) backingStore.Add(item);
            if (old != null) Notify(old, CacheItemRemovedReason.Removed);
        }

        public object GetData(string key)
        {
            CacheItem item;
            lock (items)
            {
                if (!items.TryGetValue(key, out item)) return null;
                if (item.HasExpired())
                {
                    items.Remove(key);
                }
                else
                {
                    item.LastAccessedTime = DateTime.Now;
                    foreach (ICacheItemExpiration expiration in item.Expirations) expiration.Notify();
                    return item.Value;
                }
            }
            Notify(item, CacheItemRemovedReason.Expired);
            return null;
        }

        public bool Contains(string key)
        {
            lock (items)
            {
                CacheItem item;
                return items.TryGetValue(key, out item) && !item.HasExpired();
            }
        }

        public void Remove(string key)
        {
            CacheItem item;
            lock (items)
            {
                if (!items.TryGetValue(key, out item)) return;
                items.Remove(key);
            }
            if (backingStore != null) backingStore.Remove(key);
            Notify(item, CacheItemRemovedReason.Removed);
        }

        public void Flush()
        {
            List<CacheItem> removed;
            lock (items)
            {
                removed = new List<CacheItem>(items.Values);
                items.Clear();
            }
            if (backingStore != null) backingStore.Flush();
            foreach (CacheItem item in removed) Notify(item, CacheItemRemovedReason.Removed);
        }

        /// <summary>Drops the expired items (run by the poll timer).</summary>
        public void RemoveExpired()
        {
            List<CacheItem> expired = new List<CacheItem>();
            lock (items)
            {
                foreach (CacheItem item in items.Values)
                {
                    if (item.HasExpired()) expired.Add(item);
                }
                foreach (CacheItem item in expired) items.Remove(item.Key);
            }
            foreach (CacheItem item in expired) Notify(item, CacheItemRemovedReason.Expired);
        }

        /// <summary>
        /// Runs the refresh action synchronously on the calling thread, so an exception from it
        /// reaches the caller of Add, Remove, Flush, GetData or the poll sweep; Enterprise Library
        /// invokes refresh actions on a thread pool thread.
        /// </summary>
        private static void Notify(CacheItem item, CacheItemRemovedReason reason)
        {
            if (item.RefreshAction != null)
            {
                item.RefreshAction.Refresh(item.Key, item.Value, reason);
            }
        }

        public void Dispose()
        {
            if (backingStore != null) backingStore.Dispose();
        }
    }

    public class ExpirationTask
    {
        public ExpirationTask(Cache cacheOperations, Instrumentation.CachingInstrumentationProvider instrumentationProvider)
        {
            Cache = cacheOperations;
        }

        internal Cache Cache { get; private set; }

        public void DoExpirations() { Cache.RemoveExpired(); }
    }

    /// <summary>Scavenging by count is not needed by the callers: the limits are kept only.</summary>
    public class ScavengerTask
    {
        /// <summary>
        /// Ignores all its arguments, so no item is ever scavenged however many are added;
        /// Enterprise Library removes the given number of lowest-priority items once the maximum
        /// count is passed.
        /// </summary>
        public ScavengerTask(int numberToRemoveWhenScavenging, int maximumElementsInCacheBeforeScavenging, Cache cacheOperations, Instrumentation.CachingInstrumentationProvider instrumentationProvider)
        {
        }
    }

    public class BackgroundScheduler
    {
        public BackgroundScheduler(ExpirationTask expirationTask, ScavengerTask scavengerTask, Instrumentation.CachingInstrumentationProvider instrumentationProvider)
        {
            ExpirationTask = expirationTask;
        }

        internal ExpirationTask ExpirationTask { get; private set; }

        /// <summary>
        /// Runs the expiration sweep at once on the timer's thread pool thread and never scavenges;
        /// Enterprise Library's scheduler queues its tasks to its own background thread.
        /// </summary>
        public void ExpirationTimeoutExpired(object notUsed) { ExpirationTask.DoExpirations(); }
    }

    public class ExpirationPollTimer : IDisposable
    {
        private readonly int pollPeriod;
        private Timer timer;

        public ExpirationPollTimer(int expirationPollFrequencyInMilliSeconds)
        {
            if (expirationPollFrequencyInMilliSeconds < 100) throw new ArgumentException("The poll frequency must be at least 100 ms.");
            pollPeriod = expirationPollFrequencyInMilliSeconds;
        }

        public void StartPolling(TimerCallback callbackMethod)
        {
            if (callbackMethod == null) throw new ArgumentNullException("callbackMethod");
            StopPolling();
            timer = new Timer(callbackMethod, null, pollPeriod, pollPeriod);
        }

        public void StopPolling()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        public void Dispose() { StopPolling(); }
    }

    public class CacheManager : ICacheManager, IDisposable
    {
        private readonly Cache realCache;
        private readonly ExpirationPollTimer pollTimer;

        public CacheManager(Cache realCache, BackgroundScheduler scheduler, ExpirationPollTimer pollTimer)
        {
            this.realCache = realCache;
            this.pollTimer = pollTimer;
            if (pollTimer != null && scheduler != null)
            {
                pollTimer.StartPolling(scheduler.ExpirationTimeoutExpired);
            }
        }

        public int Count { get { return realCache.Count; } }

        public object this[string key] { get { return GetData(key); } }

        public void Add(string key, object value)
        {
            Add(key, value, CacheItemPriority.Normal, null);
        }

        public void Add(string key, object value, CacheItemPriority scavengingPriority, ICacheItemRefreshAction refreshAction, params ICacheItemExpiration[] expirations)
        {
            realCache.Add(key, value, scavengingPriority, refreshAction, expirations);
        }

        public bool Contains(string key) { return realCache.Contains(key); }

        public object GetData(string key) { return realCache.GetData(key); }

        public void Remove(string key) { realCache.Remove(key); }

        public void Flush() { realCache.Flush(); }

        public void Dispose()
        {
            if (pollTimer != null) pollTimer.Dispose();
            realCache.Dispose();
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching.Expirations
{
    /// <summary>Expires at a fixed point in time.</summary>
    public class AbsoluteTime : ICacheItemExpiration
    {
        private readonly DateTime absoluteExpirationTime;

        public AbsoluteTime(DateTime absoluteTime)
        {
            if (absoluteTime <= DateTime.Now) throw new ArgumentOutOfRangeException("absoluteTime", "The expiration time must be in the future.");
            absoluteExpirationTime = absoluteTime.ToUniversalTime();
        }

        public AbsoluteTime(TimeSpan timeFromNow) : this(DateTime.Now + timeFromNow)
        {
        }

        public DateTime AbsoluteExpirationTime { get { return absoluteExpirationTime; } }

        public bool HasExpired() { return DateTime.UtcNow >= absoluteExpirationTime; }

        public void Notify() { }

        public void Initialize(CacheItem owningCacheItem) { }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching.BackingStoreImplementations
{
    /// <summary>Keeps nothing: the cache lives in memory only.</summary>
    public class NullBackingStore : IBackingStore
    {
        public int Count { get { return 0; } }
        public void Add(CacheItem newCacheItem) { }
        public void Remove(string key) { }
        public void UpdateLastAccessedTime(string key, DateTime timestamp) { }
        public void Flush() { }
        public Hashtable Load() { return new Hashtable(); }
        public void Dispose() { }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching.Instrumentation
{
    /// <summary>Performance counters and WMI are not kept: the settings are only stored.</summary>
    public class CachingInstrumentationProvider
    {
        public CachingInstrumentationProvider(string instanceName, bool performanceCountersEnabled, bool wmiEnabled, string applicationInstanceName)
        {
            InstanceName = instanceName;
        }

        public string InstanceName { get; private set; }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching.Configuration
{
    /// <summary>Configuration element type of a backing store (named by attribute only).</summary>
    public class CacheStorageData
    {
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    /// <summary>Names the configuration element type of a provider (Enterprise Library Common).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class ConfigurationElementTypeAttribute : Attribute
    {
        public ConfigurationElementTypeAttribute(Type configurationType)
        {
            ConfigurationType = configurationType;
        }

        public Type ConfigurationType { get; private set; }
    }
}
