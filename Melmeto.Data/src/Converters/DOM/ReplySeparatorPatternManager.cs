/*
 * Builds and caches regular expressions made by joining separator patterns with alternation,
 * optionally extending the pattern of an existing manager. Create joins the patterns, looks the
 * full pattern up in a static, ordinally keyed cache of at most four managers, and on a miss
 * constructs a manager, evicting the oldest by creation time and raising CacheItemExpired outside
 * the lock. A new manager starts with an interpreted Regex and, unless compilation is disabled,
 * gives a dispatcher the work of building a compiled Regex, which then replaces Pattern under a
 * per-instance lock and raises CompiledExpressionAvailable. The shared Empty manager matches
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Melmeto.Common.Extensions;

namespace Melmeto.Data.Converters.DOM
{
    internal class ReplySeparatorPatternManager
    {
        /// <summary>
        /// Shared sentinel compared by reference in Create and BuildFullPattern; its pattern field
        /// stays null, so only its overridden Match and ToString may be used.
        /// </summary>
        internal static readonly ReplySeparatorPatternManager Empty = new EmptyPatternManager();
        private const RegexOptions BaseOptions = RegexOptions.Multiline;
        /// <summary>
        /// Eviction keeps the cached manager count at or below this bound.
        /// </summary>
        internal const int MaxCacheSize = 4;

        private static readonly SortedList<string, ReplySeparatorPatternManager> CachedManagers = new SortedList<string, ReplySeparatorPatternManager>(MaxCacheSize, StringComparer.Ordinal);
        private static readonly object CachePadlock = new object();
        private Regex _pattern;
        private readonly object _padlock = new object();
        /// <summary>
        /// Creation time decides which cached manager is evicted first.
        /// </summary>
        private readonly DateTime _utcCreated = DateTime.UtcNow;

        protected ReplySeparatorPatternManager()
        { }

        private ReplySeparatorPatternManager(ReplySeparatorPatternManagerOptions options, string pattern, IBackgroundDispatcher dispatcher)
        {
            // The interpreted Regex is usable at once while the compiled one is built in the
            // background.
            _pattern = new Regex(pattern, BaseOptions);

            if ((options & ReplySeparatorPatternManagerOptions.DisableCompilation) == 0)
            {
                // Matches made before the compiled Regex arrives use the interpreted one.
                dispatcher.Dispatch(() => CreateCompiledExpression(pattern));
            }
        }

        /// <summary>
        /// Static, so evictions from any Create call reach every subscriber; the sender is always
        /// null.
        /// </summary>
        public static event EventHandler<ReplySeparatorPatternManagerCacheEventArgs> CacheItemExpired;

        /// <summary>
        /// Raised on the dispatcher's thread once Pattern holds the compiled Regex, never when
        /// compilation is disabled; since compilation starts in the constructor, it may fire before
        /// a caller subscribes.
        /// </summary>
        public event EventHandler<EventArgs> CompiledExpressionAvailable;

        /// <summary>
        /// The lock makes the swap to the compiled Regex done on another thread visible to readers.
        /// </summary>
        public Regex Pattern
        {
            get
            {
                lock (_padlock)
                {
                    return _pattern;
                }
            }
            private set
            {
                lock (_padlock)
                {
                    _pattern = value;
                }
            }
        }

        public static ReplySeparatorPatternManager Create(ReplySeparatorPatternManagerOptions options, params string[] patterns)
        {
            return Create(options, (IEnumerable<string>)patterns);
        }

        public static ReplySeparatorPatternManager Create(ReplySeparatorPatternManagerOptions options, IEnumerable<string> patterns)
        {
            return Create(options, patterns, Empty);
        }

        public static ReplySeparatorPatternManager Create(ReplySeparatorPatternManagerOptions options,
            IEnumerable<string> patterns, ReplySeparatorPatternManager patternManagerBase)
        {
            return Create(options, patterns, patternManagerBase, null);
        }

        public static ReplySeparatorPatternManager Create(ReplySeparatorPatternManagerOptions options,
            IEnumerable<string> patterns, ReplySeparatorPatternManager patternManagerBase, IBackgroundDispatcher dispatcher)
        {
            if (patterns == null) { throw new ArgumentNullException("patterns"); }

            // Null dispatcher and base fall back to a thread-pool dispatcher and Empty.
            dispatcher = dispatcher ?? new ThreadPoolBackgroundManager();
            patternManagerBase = patternManagerBase ?? Empty;

            // Materialised once so the sequence is enumerated a single time, then counted and
            // joined.
            var candidatePatterns = patterns.ToArray();

            // With no patterns and no base there is nothing to match, so Empty is returned without
            // touching the cache.
            if (candidatePatterns.Count() == 0 && patternManagerBase == Empty) { return Empty; }

            // The full pattern string is also the cache key.
            var fullPattern = BuildFullPattern(candidatePatterns, patternManagerBase);
            ReplySeparatorPatternManager matchingManager;

            bool cacheHit;
            // Lookup and insert take the lock separately, so two threads may both miss;
            // CreateCachedPatternManager checks again under the lock.
            lock (CachePadlock)
            {
                cacheHit = CachedManagers.TryGetValue(fullPattern, out matchingManager);
            }

            if (!cacheHit)
            {
                matchingManager = CreateCachedPatternManager(options, fullPattern, dispatcher);
            }

            return matchingManager;
        }

        public static void ResetCache()
        {
            lock (CachePadlock)
            {
                CachedManagers.Clear();
            }
        }

        /// <summary>
        /// Searches input from beginning for length characters with whichever Regex is current.
        /// </summary>
        public virtual Match Match(string input, int beginning, int length)
        {
            return Pattern.Match(input, beginning, length);
        }

        /// <summary>
        /// Gives the full pattern text, which BuildFullPattern reuses when extending this manager
        /// and which equals the cache key used at eviction, even after the compiled Regex replaces
        /// the interpreted one.
        /// </summary>
        public override string ToString()
        {
            return Pattern.ToString();
        }

        /// <summary>
        /// With base pattern "a" and patterns {"b","c"} the result is "(a|b|c)"; parentheses depend
        /// only on the new pattern count, so base "a" plus one pattern "b" gives "a|b", and one
        /// pattern with Empty as base gives just that pattern.
        /// </summary>
        private static string BuildFullPattern(IList<string> patterns, ReplySeparatorPatternManager patternManagerBase)
        {
            var fullPattern = patternManagerBase != Empty
                ? (new[] { patternManagerBase.ToString() }).Concat(patterns).Join("|")
                : patterns.Join("|");

            if (patterns.Count > 1) { fullPattern = "(" + fullPattern + ")"; }
            return fullPattern;
        }

        /// <summary>
        /// Evicts before a new manager is built; the event is raised after the lock is released, so
        /// handlers run without holding the cache lock.
        /// </summary>
        private static void CheckCacheLimitReached()
        {
            ReplySeparatorPatternManager expiredManager = null;
            lock (CachePadlock)
            {
                if (CachedManagers.Count == MaxCacheSize)
                {
                    expiredManager = UnsafeExpireOldestCacheMember();
                }
            }

            if (expiredManager != null)
            {
                OnCacheItemExpired(new ReplySeparatorPatternManagerCacheEventArgs(expiredManager));
            }
        }

        private static ReplySeparatorPatternManager CreateCachedPatternManager(ReplySeparatorPatternManagerOptions options,
            string pattern, IBackgroundDispatcher dispatcher)
        {
            // The lock is released between this check and the insert below, so the count is
            // checked again there.
            CheckCacheLimitReached();

            // Built outside the lock; if another thread cached this pattern meanwhile, this
            // instance is discarded though its background compilation may already be queued.
            var manager = new ReplySeparatorPatternManager(options, pattern, dispatcher);
            ReplySeparatorPatternManager expiredManager = null;

            lock (CachePadlock)
            {
                ReplySeparatorPatternManager existingManager;
                if (CachedManagers.TryGetValue(pattern, out existingManager)) { return existingManager; }
                if (CachedManagers.Count >= MaxCacheSize) { expiredManager = UnsafeExpireOldestCacheMember(); }
                CachedManagers.Add(pattern, manager);
            }

            if (expiredManager != null)
            {
                OnCacheItemExpired(new ReplySeparatorPatternManagerCacheEventArgs(expiredManager));
            }

            return manager;
        }

        private static void OnCacheItemExpired(
            ReplySeparatorPatternManagerCacheEventArgs replySeparatorPatternManagerCacheEventArgs)
        {
            var handler = CacheItemExpired;
            if (handler != null) { handler(null, replySeparatorPatternManagerCacheEventArgs); }
        }

        /// <summary>
        /// Caller must hold CachePadlock and call this only when the cache is full, so First always
        /// finds an element; removal uses ToString because it equals the key.
        /// </summary>
        private static ReplySeparatorPatternManager UnsafeExpireOldestCacheMember()
        {
            var itemToRemove = CachedManagers.Values.OrderBy(manager => manager._utcCreated).First();
            CachedManagers.Remove(itemToRemove.ToString());
            return itemToRemove;
        }

        /// <summary>
        /// Runs on the dispatcher's thread; Pattern is replaced only after the warm-up match, and
        /// listeners are told afterwards.
        /// </summary>
        private void CreateCompiledExpression(string pattern)
        {
            var compiledExpression = new Regex(pattern, BaseOptions | RegexOptions.Compiled);
            compiledExpression.Match("<HTML><HEAD></HEAD><BODY><P>Test Body</P></BODY></HTML>"); // pre-JIT the Regex
            Pattern = compiledExpression;
            OnCompiledExpressionAvailable(EventArgs.Empty);
        }

        private void OnCompiledExpressionAvailable(EventArgs eventArgs)
        {
            var handler = CompiledExpressionAvailable;
            if (handler != null) { handler(this, eventArgs); }
        }

        private sealed class EmptyPatternManager : ReplySeparatorPatternManager
        {
            public override Match Match(string input, int beginning, int length)
            {
                return System.Text.RegularExpressions.Match.Empty;
            }

            public override string ToString()
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Default dispatcher: queues each action on the thread pool and returns at once.
        /// </summary>
        private sealed class ThreadPoolBackgroundManager : IBackgroundDispatcher
        {
            public void Dispatch(Action dispatchAction)
            {
                ThreadPool.QueueUserWorkItem(state => dispatchAction());
            }
        }
    }
}
