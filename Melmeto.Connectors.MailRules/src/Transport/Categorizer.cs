/*
 * Classifies mail recipients as external or as directory-backed users, and keeps in memory each
 * address's serial number, mailbox location, selected directory properties and the member lists of
 * expanded groups. Categorize maps an SMTP address to a serial through GetLocation and
 * GetSerialNumber. Lookup and LookupBatch then query the directory by proxy address to settle the
 * location and fill the cached properties, and the group methods expand groups and remember their
 * member serials. The constructor starts a background search that fills the internal-domain set,
 * and until it finishes every domain counts as internal. A timer-driven GarbageCollect takes the
 * writer lock, expires stale users and trims the cache to size, raising CategorizerItemRemoved so
 * that the lookup and group tables drop the same serials. Callers hold collection off by
 * bracketing their work with LockCategorizer and UnlockCategorizer.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.DirectoryServices;
using System.IO;
using System.Threading;
using System.Xml;
using Melmeto.Common;
using Melmeto.Diagnostics;
using Melmeto.DirectoryServices;
using Microsoft.Win32;
// The internal domain search runs through 009's LdapSearcher, as LocalDirectoryEntrySet's do: Mono's DirectorySearcher fails.
using DirectorySearcher = Melmeto.DirectoryServices.LdapSearcher;
using SearchResultCollection = Melmeto.DirectoryServices.LdapSearchResultCollection;
using SearchResult = Melmeto.DirectoryServices.LdapSearchResult;

#endregion

namespace Melmeto.Connectors.MailRules.Transport
{
    /// <summary>
    /// A utility class that holds known information about users.
    /// </summary>
    public class Categorizer : IDisposable
    {        
        /// <summary>
        /// Assigned to CategorizerSerial for every user judged external. EnsurePropertiesAvailable
        /// and Lookup skip users that carry it, and CategorizeMailUser maps it straight to
        /// MailboxLocation.External without reading LookupData.
        /// </summary>
        private const int ExternalSerial = -1;

        /// <summary>
        /// Delegate and async handle for the background CacheInternalDomains run.
        /// WaitForInternalDomainCacheCompletion needs both to call EndInvoke, and it clears the
        /// handle afterwards.
        /// </summary>
        private Categorizer.CacheInternalDomainsFn _cacheInternalDomainsFn;
        private IAsyncResult _cacheInternalDomainsResult;
        /// <summary>
        /// Count of user entries in _catData. GetSerialNumber raises it atomically when it adds a
        /// user, and PurgeOldData, DoTrimData and TrimDomain lower it. TrimData compares it against
        /// MaxSize.
        /// </summary>
        private int _cacheSize;
        /// <summary>
        /// Maps a requested property name, compared case-insensitively, to its slot in each
        /// CategorizerData.Properties array. Slots are handed out in request order: 0, 1, 2 and so
        /// on.
        /// </summary>
        private readonly Dictionary<string, int> _cachedProperties = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps domain part to local part to CategorizerData, with case-insensitive keys at both
        /// levels. The same CategorizerData objects are also indexed by serial in _catLookup.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, CategorizerData>> _catData = new Dictionary<string, Dictionary<string, CategorizerData>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps a serial back to its CategorizerData, which holds the address, location and cached
        /// properties. Entries leave it through the CategorizerItemRemoved handler.
        /// </summary>
        private readonly Dictionary<long, CategorizerData> _catLookup = new Dictionary<long, CategorizerData>();
        /// <summary>
        /// Callers fill this through ConditionRequiredProperties, and RequiredProperties adds its
        /// names to every directory query.
        /// </summary>
        private readonly StringCollection _conditionRequiredProperties = new StringCollection();
        /// <summary>
        /// Maps a group's serial to the serials of its members, as last expanded by
        /// CategorizeUncachedGroup.
        /// </summary>
        private readonly Dictionary<long, List<long>> _groupData = new Dictionary<long, List<long>>();
        /// <summary>
        /// StopInternalDomainCacheCompletion sets this event, and CacheInternalDomains polls it
        /// after each search result so it can end early.
        /// </summary>
        private readonly ManualResetEvent _internalDomainCacheStopEvent = new ManualResetEvent(false);
        /// <summary>
        /// Holds the domain parts seen in directory SMTP proxies, each mapped to
        /// DomainLocation.Internal. Once _internalDomainsCached is true, GetLocation treats any
        /// domain missing from here as External.
        /// </summary>
        private readonly Dictionary<string, DomainLocation> _internalDomains = new Dictionary<string, DomainLocation>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// LockCategorizer takes the reader lock and GarbageCollect takes the writer lock, so a
        /// collection waits while any caller holds the categorizer locked.
        /// </summary>
        private readonly ReaderWriterLock _lock = new ReaderWriterLock();
        private Timer _garbageCollectionTimer;
        /// <summary>
        /// Becomes true after the domain search ends, even when it was stopped early, or inside
        /// LogFault. Until then GetLocation reports every domain as Internal.
        /// </summary>
        private bool _internalDomainsCached;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="maxSize">The maximum number of users to cache.</param>
        /// <param name="timeout">The tiem after which a user is considered stale (milliseconds).</param>
        /// <param name="operationMaster">An operation master instance</param>
        public Categorizer(int maxSize, int timeout, OperationMaster operationMaster)
        {
            ExDebug.Print("cat", () => "+Categorizer");
            MaxSize = maxSize;
            Timeout = timeout;
            OperationMaster = operationMaster;
            // With the default latency the first tick comes 900 seconds later, so the removal
            // handler wired below is in place before any collection can raise
            // CategorizerItemRemoved.
            StartGarbageCollection();
            // This handler keeps LookupData and GroupData in step with the entries that garbage
            // collection removes from Data.
            CategorizerItemRemoved += Categorizer_CategorizerItemRemoved;
            // Runs CacheInternalDomains in the background and returns at once, so categorization
            // can start before the internal-domain set is known.
            StartInternalDomainCacheCompletion();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected Categorizer()
        {
            // This constructor starts no timer and no domain search, and wires no removal handler.
            // As a result GetLocation reports every domain as Internal and no garbage collection
            // runs.
            ExDebug.Print("cat", () => "+(sub)Categorizer");
        }

        /// <summary>
        /// Provides a Notification when an item is removed from the cache.
        /// </summary>
        public event CategorizerItemRemovedHandler CategorizerItemRemoved;

        /// <summary>
        /// Tells serializers to include cached property data in serialized users.
        /// </summary>
        public bool CachedPropertiesRequested
        {
            get
            {
                // Becomes true as soon as RequestCachedProperty has added one name. Nothing in
                // this class ever removes a name.
                bool result = CachedProperties.Count > 0;
                ExDebug.Print("cat", () => "CachedPropertiesRequested=" + result);
                return result;
            }
        }

        /// <summary>
        /// The list of properties that the categorizer needs categorize.
        /// </summary>
        public StringCollection ConditionRequiredProperties
        {
            get
            {
                ExDebug.Print("cat", () => "ConditionRequiredProperties.Count=" + _conditionRequiredProperties.Count);
                // Returns the live collection, so callers add condition properties by changing it,
                // and RequiredProperties picks them up on the next query.
                return _conditionRequiredProperties;
            }
        }

        /// <summary>
        /// The maximum cache size.
        /// </summary>
        public int MaxSize { get; set; }

        /// <summary>
        /// An operation master instance.
        /// </summary>
        public OperationMaster OperationMaster { get; private set; }

        /// <summary>
        /// Exposes the required directory properties.
        /// </summary>
        public StringCollection RequiredProperties
        {
            get
            {
                ExDebug.Print("cat", () => "RequiredProperties.Get");
                // A new collection is built on every call, so GroupRequiredProperties can add Mail
                // to its copy without changing later queries. Names are not de-duplicated. The
                // four base attributes feed LookupBatch's proxy matching and the mailbox-location
                // rule in UpdateCachedProperties.
                StringCollection requiredProperties = new StringCollection {
					DirectoryAttributes.ProxyAddresses,
					DirectoryAttributes.MemberOf,
					DirectoryAttributes.HomeExchangeServer,
					DirectoryAttributes.msExchVersion
				};

                foreach (string conditionProperty in ConditionRequiredProperties)
                {
                    requiredProperties.Add(conditionProperty);
                }

                foreach (string cachedProperty in CachedProperties.Keys)
                {
                    requiredProperties.Add(cachedProperty);
                }

                ExDebug.Print("cat", () => "RequiredProperties.Get=" + requiredProperties);
                return requiredProperties;
            }
        }

        /// <summary>
        /// The time after which a user is considered stale.
        /// </summary>
        public int Timeout { get; set; }

        private int CacheSize
        {
            get
            {
                return _cacheSize;
            }
            set
            {
                _cacheSize = value;
            }
        }

        private Dictionary<string, int> CachedProperties
        {
            get
            {
                return _cachedProperties;
            }
        }

        private ReaderWriterLock CategorizerLock
        {
            get
            {
                return _lock;
            }
        }

        private Dictionary<string, Dictionary<string, CategorizerData>> Data
        {
            get
            {
                return _catData;
            }
        }

        /// <summary>
        /// The frequency of garbage collection.
        /// </summary>
        private static int GarbageCollectionLatency
        {
            get
            {
                using (RegistryKey regKey = Common.Information.ReadOnlyLocalMachineRegistryRoot)
                {
                    // The registry value is in seconds, so the default 900 gives 900000 ms between
                    // collections. It is read once, when StartGarbageCollection creates the timer.
                    int result = (int)regKey.GetValue("GarbageCollectionLatency", 900) * 1000;
                    ExDebug.Print("cat", () => "GarbageCollectionLatency.Get=" + result);
                    return result;
                }
            }
        }

        /// <summary>
        /// The amount of time to wait to lock the categorizer for garbage collection.
        /// </summary>
        private static int GarbageCollectionTimeout
        {
            get
            {
                using (RegistryKey regKey = Common.Information.ReadOnlyLocalMachineRegistryRoot)
                {
                    // Converts seconds to milliseconds: the default 120 gives a 120000 ms wait for
                    // the writer lock. It is read fresh on every collection.
                    int result = (int)regKey.GetValue("GarbageCollectionTimeout", 120) * 1000;
                    ExDebug.Print("cat", () => "GarbageCollectionTimeout.Get=" + result);
                    return result;
                }
            }
        }

        private Dictionary<long, List<long>> GroupData
        {
            get
            {
                ExDebug.Print("cat", () => "GroupData.Get.Count=" + _groupData.Count);
                return _groupData;
            }
        }

        /// <summary>
        /// Gets the group required properties.
        /// </summary>
        /// <value>The group required properties.</value>
        private StringCollection GroupRequiredProperties
        {
            get
            {
                StringCollection requiredProperties = RequiredProperties;
                // BuildGroup builds each member's address from its Mail attribute, so member
                // queries need Mail on top of the usual properties.
                requiredProperties.Add(DirectoryAttributes.Mail);
                ExDebug.Print("cat", () => "GroupRequiredProperties.Get=" + requiredProperties);
                return requiredProperties;
            }
        }

        private Dictionary<long, CategorizerData> LookupData
        {
            get
            {
                ExDebug.Print("cat", () => "LookupData.Get.Count=" + _catLookup.Count);
                return _catLookup;
            }
        }

        /// <summary>
        /// Categorizes the specified mail user.
        /// </summary>
        /// <param name="mailUser">A mail user.</param>
        public virtual void Categorize(Messaging.MailUser mailUser)
        {
            ExDebug.Print("cat", () => "Categorize...");
            // The start time is used only for the elapsed time reported in the debug output below.
            DateTime timeBefore = DateTime.Now;
            if (null == mailUser)
            {
                ExDebug.Print("cat", () => "Categorize - null mailUser");
                return;
            }

            // Only SMTP addresses can be resolved by domain. Any other address type is categorized
            // as external without a directory lookup.
            Messaging.SmtpMailAddress smtpAddress = mailUser.MailAddress as Messaging.SmtpMailAddress;
            if (smtpAddress != null)
            {
                CategorizeSMTP(mailUser, smtpAddress);
            }
            else
            {
                CategorizeMailUser(mailUser, ExternalSerial);
            }

            TimeSpan elapsed = DateTime.Now - timeBefore;
            ExDebug.Print("cat", () => "Categorize done in " + elapsed.TotalMilliseconds + " ms");
        }

        private void CategorizeSMTP(Messaging.MailUser mailUser, Messaging.SmtpMailAddress smtpAddress)
        {
            ExDebug.Print("cat", () => "CategorizeSMTP...");
            // If the domain cache is not ready yet, GetLocation answers Internal. The address then
            // gets a serial, and LookupBatch may later find no directory entry for it and mark it
            // External.
            DomainLocation domainLocation = GetLocation(smtpAddress.DomainPart);
            switch (domainLocation)
            {
                case DomainLocation.Internal:
                    // GetSerialNumber creates and registers a new CategorizerData the first time
                    // it sees an address. Repeat calls for the same address, in any letter case,
                    // therefore share one serial.
                    CategorizeMailUser(mailUser, GetSerialNumber(smtpAddress.DomainPart, smtpAddress.LocalPart));
                    break;
                default:
                    CategorizeMailUser(mailUser, ExternalSerial);
                    break;
            }
        }

        /// <summary>
        /// Categorizes the specified group from the cache.
        /// </summary>
        /// <param name="group"> The group. </param>
        /// <returns> null if no cache available </returns>
        public List<Messaging.MailUser> CategorizeCachedGroup(Messaging.MailUser group)
        {
            ExDebug.Print("cat", () => "CategorizeCachedGroup...");
            // Works on a copy of the member list, so GroupData is not locked while the members are
            // rebuilt.
            List<long> cachedSerials = GetGroupCacheSerials(group);
            if (null == cachedSerials)
            {
                ExDebug.Print("cat", () => "CategorizeCachedGroup - null cachedSerials");
                return null;
            }
            ExDebug.Print("cat", () => "CategorizeCachedGroup - cachedSerials.Count=" + cachedSerials.Count);
            List<Messaging.MailUser> members = new List<Messaging.MailUser>(cachedSerials.Count);
            foreach (long memberSerial in cachedSerials)
            {
                Messaging.SmtpMailAddress address = null;
                ExDebug.Print("cat", () => "locking LookupData...");
                lock (LookupData)
                {
                    ExDebug.Print("cat", () => "locked LookupData");
                    // If any member's serial has been dropped from LookupData, for example by
                    // garbage collection, the whole cached result is abandoned. The null tells
                    // CategorizeGroup to expand the group from the directory again.
                    if (!LookupData.ContainsKey(memberSerial))
                    {
                        ExDebug.Print("cat", () => "CategorizeCachedGroup - LookupData does not contain memberSerial " + memberSerial);
                        return null;
                    }

                    // Rebuilds the member's address as LocalName@Domain from the cached data, so
                    // this step needs no directory access.
                    address = Messaging.SmtpMailAddress.Create(string.Format("{0}@{1}", LookupData[memberSerial].LocalName, LookupData[memberSerial].Domain));
                    ExDebug.Print("cat", () => "address=" + address);
                }

                ExDebug.Print("cat", () => "unlocked LookupData");
                Messaging.MailUser map = Messaging.MailUser.Create(address);
                // Passing the member's serial directly skips the domain check, and the mailbox
                // location comes from LookupData.
                CategorizeMailUser(map, memberSerial);
                members.Add(map);
            }

            return members;
        }

        /// <summary>
        /// Categorizes the specified group.
        /// </summary>
        /// <param name="group">The group.</param>
        public List<Messaging.MailUser> CategorizeGroup(Messaging.MailUser group)
        {
            ExDebug.Print("cat", () => "CategorizeGroup...");
            List<Messaging.MailUser> users;
            if (IsGroupCategorized(group))
            {
                // The cached path returns null when a member has left LookupData. The group is
                // then expanded again from the directory, which also replaces its entry in
                // GroupData.
                users = CategorizeCachedGroup(group) ?? CategorizeUncachedGroup(group);
            }
            else
            {
                users = CategorizeUncachedGroup(group);
            }

            return users;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            ExDebug.Print("cat", () => "Dispose");
            // The domain search is stopped and waited for before the collection timer is disposed.
            StopInternalDomainCacheCompletion();
            StopGarbageCollection();
        }

        /// <summary>
        /// Ensure that, if cached, looked-up properties are available for the mail user.
        /// </summary>
        /// <param name="mailUser">The mail user.</param>
        public void EnsurePropertiesAvailable(Messaging.MailUser mailUser)
        {
            ExDebug.Print("cat", () => "EnsurePropertiesAvailable");
            // External users have no directory entry to read properties from, so they never need a
            // lookup.
            if (ExternalSerial == mailUser.CategorizerSerial)
            {
                ExDebug.Print("cat", () => "external");
                return;
            }

            if (!CachedPropertiesRequested)
            {
                ExDebug.Print("cat", () => "no cached properties requested");
                return;
            }

            bool lookupRequired;
            ExDebug.Print("cat", () => "locking LookupData...");
            lock (LookupData)
            {
                ExDebug.Print("cat", () => "locked LookupData");
                CategorizerData data;
                // A lookup is needed only when LookupData knows the serial and its Properties
                // array is still null. That means no LookupBatch has filled the entry since it was
                // created.
                lookupRequired = LookupData.TryGetValue(mailUser.CategorizerSerial, out data) && null == data.Properties;
            }

            ExDebug.Print("cat", () => "unlocked LookupData");

            if (!lookupRequired)
            {
                ExDebug.Print("cat", () => "no lookup");
                return;
            }

            List<Messaging.MailUser> list = new List<Messaging.MailUser>
			{
				mailUser
			};
            // A one-user batch produces a single filter term without the OR wrapper.
            LookupBatch(list);
        }

        /// <summary>
        /// Ensures the properties available.
        /// </summary>
        /// <param name="mailUsers">The mail users.</param>
        public void EnsurePropertiesAvailable(IEnumerable<Messaging.MailUser> mailUsers)
        {
            ExDebug.Print("cat", () => "EnsurePropertiesAvailable<sequence>");
            List<Messaging.MailUser> lookupRequired = new List<Messaging.MailUser>();
            foreach (Messaging.MailUser mailUser in mailUsers)
            {
                if (ExternalSerial == mailUser.CategorizerSerial)
                {
                    ExDebug.Print("cat", () => "external");
                    continue;
                }

                // Leaves the whole method, before any lookup, the first time a non-external user
                // is seen while no cached properties are requested. In that state no user would
                // need a lookup anyway.
                if (!CachedPropertiesRequested)
                {
                    ExDebug.Print("cat", () => "no cached properties requested");
                    return;
                }

                bool lookupNeeded;
                ExDebug.Print("cat", () => "locking LookupData...");
                lock (LookupData)
                {
                    ExDebug.Print("cat", () => "locked LookupData");
                    CategorizerData data;
                    lookupNeeded = LookupData.TryGetValue(mailUser.CategorizerSerial, out data) && null == data.Properties;
                }

                ExDebug.Print("cat", () => "unlocked LookupData");

                if (lookupNeeded)
                {
                    lookupRequired.Add(mailUser);
                }
            }

            // All collected users go to a single LookupBatch call, which ORs them into one filter.
            // An empty list returns at once.
            LookupBatch(lookupRequired);
        }

        /// <summary>
        /// Gets a cached property from the categorizer for the specified user.
        /// </summary>
        /// <param name="mailUser">The mail user.</param>
        /// <param name="propertyName">The property name.</param>
        /// <returns>A cached property (string, byte[], object[]) if cached, else null</returns>
        public virtual object GetCachedProperty(Messaging.MailUser mailUser, string propertyName)
        {
            ExDebug.Print("cat", () => "GetCachedProperty " + propertyName);
            ExDebug.Print("cat", () => "locking LookupData...");
            try
            {
                lock (LookupData)
                {
                    ExDebug.Print("cat", () => "locked LookupData");
                    // A serial that garbage collection has already dropped from LookupData yields
                    // null, the same as a property that was never cached.
                    if (!LookupData.ContainsKey(mailUser.CategorizerSerial))
                    {
                        ExDebug.Print("cat", () => "serial not in lookup");
                        return null;
                    }

                    if (null == LookupData[mailUser.CategorizerSerial].Properties)
                    {
                        ExDebug.Print("cat", () => "looked up properties null");
                        return null;
                    }

                    if (!CachedProperties.ContainsKey(propertyName))
                    {
                        ExDebug.Print("cat", () => "looked up properties don't include " + propertyName);
                        return null;
                    }

                    // Properties was sized to the number of requested properties at lookup time,
                    // so a property requested later has a slot past its end. For example, a user
                    // cached with 2 properties gives null for a third request, whose index is 2,
                    // because 2 >= 2; this lasts until a fresh lookup.
                    if (CachedProperties[propertyName] >= LookupData[mailUser.CategorizerSerial].Properties.Length)
                    {
                        ExDebug.Print("cat", () => "looked up property list isn't longer than cached one");
                        return null;
                    }

                    ExDebug.Print("cat", () => "hit!");
                    // Returns whatever UpdateCachedProperty stored: a single value, or CRLF-joined
                    // text for multi-valued strings. A property that had no value on the entry
                    // gives null.
                    return LookupData[mailUser.CategorizerSerial].Properties[CachedProperties[propertyName]];
                }
            }
            finally
            {
                ExDebug.Print("cat", () => "unlocked LookupData");
            }
        }

        /// <summary>
        /// Determines whether the specified group is categorized.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns>
        /// <c>true</c> if the specified group is categorized; otherwise, <c>false</c>.
        /// </returns>
        public bool IsGroupCategorized(Messaging.MailUser group)
        {
            ExDebug.Print("cat", () => "IsGroupCategorized ");

            ExDebug.Print("cat", () => "locking LookupData...");
            try
            {
                // An entry in GroupData means CategorizeUncachedGroup expanded this group and no
                // removal has dropped it since.
                lock (GroupData)
                {
                    ExDebug.Print("cat", () => "locked LookupData");
                    return GroupData.ContainsKey(group.CategorizerSerial);
                }
            }
            finally
            {
                ExDebug.Print("cat", () => "unlocked LookupData");
            }
        }

        /// <summary>
        /// Locks the categorizer.
        /// </summary>
        public void LockCategorizer()
        {
            ExDebug.Print("cat", () => "LockCategorizer...");
            // Waits without a time limit. While any reader lock is held, GarbageCollect waits for
            // its writer lock. ReaderWriterLock locks belong to a thread, so each call must be
            // paired with UnlockCategorizer on the same thread.
            CategorizerLock.AcquireReaderLock(System.Threading.Timeout.Infinite);
            ExDebug.Print("cat", () => "LockCategorizer... locked");
        }

        /// <summary>
        /// Looks up the specified mail users in directory services and
        /// updates the servers collections.
        /// </summary>
        /// <param name="mailUsers">The mail users.</param>
        public void Lookup(IEnumerable<Messaging.MailUser> mailUsers)
        {
            ExDebug.Print("cat", () => "Lookup<sequence>");
            List<Messaging.MailUser> batch = new List<Messaging.MailUser>();
            foreach (Messaging.MailUser mailUser in mailUsers)
            {
                // Users that already carry a directory entry need no query. These include group
                // members built by BuildGroup and users matched in an earlier batch.
                if (null != mailUser.DirectoryEntry)
                {
                    ExDebug.Print("cat", () => "skip (null DE)");
                    continue;
                }

                if (ExternalSerial == mailUser.CategorizerSerial)
                {
                    ExDebug.Print("cat", () => "skip (external)");
                    continue;
                }

                // A serial of 0 is treated as not yet categorized. Categorize assigns a serial,
                // and users it finds to be external are kept out of the batch.
                if (0 == mailUser.CategorizerSerial)
                {
                    ExDebug.Print("cat", () => "uncategorized...");
                    Categorize(mailUser);
                    if (ExternalSerial == mailUser.CategorizerSerial)
                    {
                        continue;
                    }
                }

                batch.Add(mailUser);
                // Caps each batch at 20 users, so a directory filter ORs at most 20 address terms.
                // Any remainder is sent after the loop.
                if (batch.Count >= 20)
                {
                    LookupBatch(batch);
                    batch.Clear();
                }
            }

            if (batch.Count > 0)
            {
                LookupBatch(batch);
            }

            ExDebug.Print("cat", () => "Lookup<sequence> done");
        }

        /// <summary>
        /// Requests a cached property from the categoriser.
        /// The next time a user is looked up, the categorizer will
        /// fetch that property for the user along with the proxies.
        /// </summary>
        /// <param name="property">The property.</param>
        public void RequestCachedProperty(string property)
        {
            ExDebug.Print("cat", () => "RequestCachedProperty" + (property ?? "<null>"));
            if (String.IsNullOrEmpty(property))
            {
                return;
            }

            // Indexes follow the order of first request and are never reused: requesting a, then
            // b, then a again gives a→0 and b→1. Entries looked up before a request keep their
            // shorter arrays (see GetCachedProperty).
            if (!CachedProperties.ContainsKey(property))
            {
                CachedProperties[property] = CachedProperties.Count;
            }
        }

        /// <summary>
        /// Unlocks the categorizer.
        /// </summary>
        public void UnlockCategorizer()
        {
            ExDebug.Print("cat", () => "UnlockCategorizer...");
            // Must be called once for each LockCategorizer call, on the same thread.
            CategorizerLock.ReleaseReaderLock();
            ExDebug.Print("cat", () => "categorizer unlocked");
        }

        /// <summary>
        /// Writes the current Categorizer instance to a log file.
        /// </summary>
        /// <param name="logPath">The log path.</param>
        public void Write(string logPath)
        {
            ExDebug.Print("cat", () => "Write " + logPath);
            // FileMode.Create truncates an existing file, and FileShare.None blocks other opens
            // while the file is being written.
            using (Stream logStream = new FileStream(logPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                Write(logStream);
            }
        }

        /// <summary>
        /// Writes the current instance to a stream.
        /// </summary>
        /// <param name="logStream">The log stream.</param>
        public void Write(Stream logStream)
        {
            ExDebug.Print("cat", () => "Write logStream");
            // Disposing the XmlWriter flushes its output into the stream before the caller closes
            // the stream.
            using (XmlWriter writer = XmlWriter.Create(logStream))
            {
                Write(writer);
            }
        }

        /// <summary>
        /// Writes the current instance to XML.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        public void Write(XmlWriter writer)
        {
            ExDebug.Print("cat", () => "Write XmlWriter");
            // The output is one Categorizer element that holds CatData, LookupData, GroupData,
            // InternalDomains, CachedProperties and ConditionRequiredProperties, in that order.
            writer.WriteStartElement("Categorizer");
            WriteCategorizationData(writer);
            WriteDictionaryField(writer, "LookupData", _catLookup);
            WriteDictionaryField(writer, "GroupData", _groupData);
            WriteDictionaryField(writer, "InternalDomains", _internalDomains);
            WriteDictionaryField(writer, "CachedProperties", _cachedProperties);
            WriteConditionRequiredProperties(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a named dictionary to XML.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The dictionary to write.</param>
        private static void WriteDictionaryField<TKey, TValue>(XmlWriter writer, string name, Dictionary<TKey, TValue> value)
        {
            ExDebug.Print("cat", () => "Write WriteDictionaryField");
            writer.WriteStartElement(name);
            // DictionarySerializer formats the dictionary's entries inside the named element.
            DictionarySerializer<TKey, TValue> catDataFormatter = new DictionarySerializer<TKey, TValue>();
            catDataFormatter.Serialize(value, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds the group.
        /// </summary>
        /// <param name="mailUser">The mail user.</param>
        private List<Messaging.MailUser> BuildGroup(Messaging.MailUser mailUser)
        {
            ExDebug.Print("cat", () => "BuildGroup");
            DateTime timeBefore = DateTime.Now;
            // The mail user must already carry a LocalDirectoryGroup entry. Its members are read
            // with GroupRequiredProperties, so each member comes with Mail and the lookup
            // attributes.
            LocalDirectoryGroup directoryGroup = mailUser.DirectoryEntry as LocalDirectoryGroup;
            LocalDirectoryEntrySet members = directoryGroup.GetMembers(string.Empty, GroupRequiredProperties, true, null);
            List<Messaging.MailUser> users = new List<Messaging.MailUser>();
            foreach (LocalDirectoryEntry entry in members)
            {
                // Members without a Mail value are left out of the result, and so also out of the
                // group's cached serial list.
                if (entry.PropertyValues[DirectoryAttributes.Mail].Count > 0)
                {
                    Messaging.MailUser user = Messaging.MailUser.Create(Messaging.SmtpMailAddress.Create(entry.PropertyValues[DirectoryAttributes.Mail][0].ToString()));
                    // Categorize runs before the entry is attached. Because the entry is then
                    // attached, Lookup later skips these users, so their MailboxLocation stays
                    // whatever Categorize found in LookupData.
                    Categorize(user);
                    user.DirectoryEntry = entry;
                    users.Add(user);
                }
            }

            TimeSpan elapsed = DateTime.Now - timeBefore;
            ExDebug.Print("cat", () => "BuildGroup done in " + elapsed.TotalMilliseconds + " ms");
            return users;
        }

        /// <summary>
        /// Caches the internal domains.
        /// </summary>
        private void CacheInternalDomains()
        {
            ExDebug.Print("cat", () => "CacheInternalDomains");
            DateTime timeBefore = DateTime.Now;
            int count = 0;
            while (true)
            {
                try
                {
                    // The first attempt uses the forest's normal searcher, and every retry asks
                    // for a rediscovered one.
                    using (DirectorySearcher searcher = count == 0 ? LocalDirectoryForest.DirectorySearcher : LocalDirectoryForest.RediscoveredDirectorySearcher)
                    {
                        {
                            // Results come back in pages of 1000, tombstoned objects are excluded,
                            // and results are not cached.
                            searcher.PageSize = 1000;
                            searcher.Tombstone = false;
                            searcher.CacheResults = false;
                            // Builds the lowercased type prefix, "smtp:" from MailSystemType.SMTP.
                            // It is used both in the filter and to pick the SMTP proxies out of
                            // each multi-valued attribute.
                            string pattern = string.Format("{0}:", Messaging.MailSystemType.SMTP.ToString()).ToLower();

                            // The trailing * makes this a prefix match, so any object with at
                            // least one SMTP proxy is returned, whatever its object class.
                            searcher.Filter = string.Format("{0}={1}*", DirectoryAttributes.ProxyAddresses, pattern);

                            searcher.SearchScope = SearchScope.Subtree;
                            searcher.PropertiesToLoad.Add(DirectoryAttributes.ProxyAddresses);

                            ExDebug.Print("cat", () => "CacheInternalDomains - finding...");
                            {
                                DateTime findBefore = DateTime.Now;
                                SearchResultCollection entries = searcher.FindAll();
                                TimeSpan findElapsed = DateTime.Now - findBefore;
                                int entryCount = 0;
                                using (entries)
                                {
                                    foreach (SearchResult result in entries)
                                    {
                                        entryCount++;
                                        foreach (string value in LocalDirectoryEntry.Create(result, searcher.PropertiesToLoad).PropertyValues[DirectoryAttributes.ProxyAddresses])
                                        {
                                            // Proxies are lowercased before the prefix test so
                                            // that "SMTP:" and "smtp:" both match. The text after
                                            // the first colon is then parsed to get the domain
                                            // part.
                                            string proxy = value.ToLower();
                                            if (!proxy.StartsWith(pattern))
                                            {
                                                continue;
                                            }

                                            Messaging.SmtpMailAddress smtpAddress = Messaging.SmtpMailAddress.Create(proxy.Split(':')[1]);
                                            // Uses assignment rather than Add, so a domain seen in
                                            // many proxies is stored once and no duplicate-key
                                            // exception is thrown.
                                            _internalDomains[smtpAddress.DomainPart] = DomainLocation.Internal;
                                        }

                                        // Checked once per directory entry. Stopping early leaves
                                        // a partial domain set, which is still marked as cached
                                        // below.
                                        if (_internalDomainCacheStopEvent.WaitOne(0, false))
                                        {
                                            ExDebug.Print("cat", () => "*** STOP SIGNAL ***");
                                            break;
                                        }
                                    }
                                }

                                if (OperationMaster != null)
                                {
                                    LogOperation();
                                }

                                ExDebug.Print("cat", () => "CacheInternalDomains - found " + entryCount + " entries in " + findElapsed.TotalMilliseconds + " ms (and OperationMaster is " + (OperationMaster == null ? "NULL" : "not-null") + ")");
                            }

                            // From here on, GetLocation answers External for any domain not in the
                            // set.
                            _internalDomainsCached = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    ExDebug.Print("cat", () => "FAULT: " + e);
                    // Backs off for count² × 500 ms, that is 500, 2000, 4500 and then 8000 ms
                    // before attempts 2 to 5. After the fifth failure the fault is logged.
                    if (count < 4)
                    {
                        count++;
                        int sleepTime = count * count * 500;
                        ExDebug.Print("cat", () => "sleeping for " + sleepTime + " ms before retry...");
                        Thread.Sleep(sleepTime);
                        ExDebug.Print("cat", () => "retrying...");
                        continue;
                    }

                    ExDebug.Print("cat", () => "too many retries");
                    if (OperationMaster != null)
                    {
                        // Without an OperationMaster, LogFault is not called and the cache flag
                        // stays false, so every domain keeps being treated as Internal.
                        LogFault(e);
                    }
                }
                finally
                {
                    TimeSpan elapsed = DateTime.Now - timeBefore;
                    ExDebug.Print("cat", () => "CacheInternalDomains done in " + elapsed.TotalMilliseconds + " ms");
                }

                // The loop ends here after a success or after the final failure; only the continue
                // above starts another attempt. The finally block runs on every attempt, so
                // elapsed time is printed after each one.
                break;
            }
        }

        /// <summary>
        /// Logs a fault with the operation master.
        /// </summary>
        /// <param name="e">The exception to log.</param>
        private void LogFault(Exception e)
        {
            ExDebug.Print("cat", () => "LogFault");
            Operation operation = OperationMaster.CreateNew("Categorizer Internal Domain Cache Failure");
            // The operation records that categorization goes on with whatever domains were
            // gathered before the failure.
            operation.Warning(string.Format("Message categorization may operate at slightly reduced performance. {0}{1}", Environment.NewLine, e.Message));
            operation.SetComplete();
            ExDebug.Print("cat", () => "CACHE ONLINE (partial)");
            // Marks the cache ready with whatever domains were gathered before the failure. From
            // then on, addresses in domains not collected are treated as External.
            _internalDomainsCached = true;
            ExDebug.Print("cat", () => "logFault done");
        }

        /// <summary>
        /// Logs a normal operation info item.
        /// </summary>
        private void LogOperation()
        {
            ExDebug.Print("cat", () => "LogOperation entries/keys = " + _internalDomains.Count + "/" + _internalDomains.Keys.Count);
            Operation operation = OperationMaster.CreateNew("Categorizer internal domain cache complete");
            System.Text.StringBuilder idList = new System.Text.StringBuilder();
            // The domain list is written to the operation log, so the domains taken as internal
            // can be checked there.
            idList.Append(string.Format("The following domains were identified as possibly internal (including contact domains).{0}Mail Addresses for domains not in this list will be assumed to be definitely external.{0}{0}", Environment.NewLine, Environment.NewLine));
            foreach (string key in _internalDomains.Keys)
            {
                idList.Append(string.Format("{0}{1}", key, Environment.NewLine));
            }

            operation.Info(idList.ToString());
            operation.SetComplete();
            ExDebug.Print("cat", () => "LogOperation done");
        }

        /// <summary>
        /// Increments the cacheSize variable.
        /// </summary>
        private void CacheSizeIncremented()
        {
            ExDebug.Print("cat", () => "CacheSizeIncremented...");
            // Interlocked keeps the count right when GetSerialNumber runs at the same moment on
            // several caller threads.
            Interlocked.Increment(ref _cacheSize);
            ExDebug.Print("cat", () => "CacheSizeIncremented... done");
        }

        /// <summary>
        /// Categorizes the mail user.
        /// </summary>
        /// <param name="mailUser">The mail user.</param>
        /// <param name="serialNumber">The directory service serial number (-1 for external).</param>
        private void CategorizeMailUser(Messaging.MailUser mailUser, long serialNumber)
        {
            ExDebug.Print("cat", () => "CategorizeMailUser...");
            // The serial is stored even for external users, so later calls recognise them by
            // ExternalSerial.
            mailUser.CategorizerSerial = serialNumber;
            ExDebug.Print("cat", () => "locking LookupData...");
            lock (LookupData)
            {
                ExDebug.Print("cat", () => "locked LookupData...");
                if (ExternalSerial == serialNumber)
                {
                    ExDebug.Print("cat", () => "external");
                    mailUser.MailboxLocation = Messaging.MailboxLocation.External;
                }
                else if (LookupData.ContainsKey(serialNumber))
                {
                    ExDebug.Print("cat", () => "found");
                    // A serial known to LookupData takes its stored location. That is External or
                    // Unknown from GetSerialNumber until UpdateCachedProperties sets a
                    // server-based value.
                    mailUser.MailboxLocation = LookupData[serialNumber].MailboxLocation;
                }
                else
                {
                    ExDebug.Print("cat", () => "dont-know");
                    // Covers serials missing from LookupData, such as ones dropped by garbage
                    // collection.
                    mailUser.MailboxLocation = Messaging.MailboxLocation.Unknown;
                }
            }

            ExDebug.Print("cat", () => "unlocked LookupData");
        }

        /// <summary>
        /// Categorizes an uncached group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns></returns>
        private List<Messaging.MailUser> CategorizeUncachedGroup(Messaging.MailUser group)
        {
            {
                ExDebug.Print("cat", () => "CategorizeUncachedGroup...");
                List<Messaging.MailUser> members = BuildGroup(group);
                ExDebug.Print("cat", () => "locking GroupData...");
                lock (GroupData)
                {
                    ExDebug.Print("cat", () => "locked GroupData, " + members.Count + " members");
                    // Replaces any earlier list for this group with the fresh member serials, in
                    // the order BuildGroup returned them.
                    GroupData[group.CategorizerSerial] = new List<long>(members.Count);
                    foreach (Messaging.MailUser member in members)
                    {
                        GroupData[group.CategorizerSerial].Add(member.CategorizerSerial);
                    }
                }

                ExDebug.Print("cat", () => "unlocked GroupData");
                return members;
            }
        }

        /// <summary>
        /// Handles the CategorizerItemRemoved event of the Categorizer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The event args returned.</param>
        private void Categorizer_CategorizerItemRemoved(object sender, CategorizerItemEventArgs eventArgs)
        {
            ExDebug.Print("cat", () => "Categorizer_CategorizerItemRemoved");
            ExDebug.Print("cat", () => "locking LookupData...");
            lock (LookupData)
            {
                ExDebug.Print("cat", () => "locked LookupData");
                // Removes the serial from LookupData at the same point its entry leaves Data.
                LookupData.Remove(eventArgs.Serial);
            }

            ExDebug.Print("cat", () => "unlocked LookupData");
            ExDebug.Print("cat", () => "locking GroupData...");
            lock (GroupData)
            {
                ExDebug.Print("cat", () => "locked GroupData...");
                // If the serial is a group, its member list is removed. Otherwise the first group
                // whose list contained the serial is dropped as a whole, so it is expanded afresh
                // next time. The loop breaks right after the removal, because a Dictionary cannot
                // be enumerated further once it has changed.
                if (GroupData.ContainsKey(eventArgs.Serial))
                {
                    GroupData.Remove(eventArgs.Serial);
                }
                else
                {
                    foreach (KeyValuePair<long, List<long>> keyValue in GroupData)
                    {
                        if (keyValue.Value.Remove(eventArgs.Serial))
                        {
                            GroupData.Remove(keyValue.Key);
                            break;
                        }
                    }
                }
            }

            ExDebug.Print("cat", () => "unlocked GroupData");
        }

        /// <summary>
        /// Carries out garbage collection of cached data.
        /// </summary>
        /// <param name="stateInfo">Unused.</param>
        private void GarbageCollect(object stateInfo)
        {
            ExDebug.Print("cat", () => "GarbageCollect");
            Operation operation = new Operation
            {
                Caption = "Categorizer garbage collection is running"
            };
            bool hasDetail = false;
            try
            {
                // AcquireWriterLock throws when the timeout elapses. The catch then reports the
                // failure and skips this cycle, and the next timer tick tries again.
                CategorizerLock.AcquireWriterLock(GarbageCollectionTimeout);
            }
            catch (Exception)
            {
                operation.Info("Unable to lock the categorizer for garbage collection after waiting for 60 seconds.");
                operation.SetComplete();
                if (OperationMaster != null)
                {
                    OperationMaster.CreateNew(operation);
                }
                ExDebug.Print("cat", () => "GarbageCollect could not lock");
                return;
            }

            try
            {
                hasDetail = PurgeOldData(operation);
                // TrimData comes first in the ||, so it runs even when purging has already
                // produced detail.
                hasDetail = (TrimData(operation)) || hasDetail;
            }
            catch (Exception problem)
            {
                hasDetail = true;
                operation.Error(problem.Message, problem.ToString());
            }
            finally
            {
                // The writer lock is released before the operation is handed on. An operation is
                // published only when something was purged, trimmed or failed.
                CategorizerLock.ReleaseWriterLock();
                if (hasDetail && OperationMaster != null)
                {
                    operation.SetComplete();
                    OperationMaster.CreateNew(operation);
                }
            }

            ExDebug.Print("cat", () => "GarbageCollect done");
        }

        /// <summary>
        /// Gets the group cache serials.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns></returns>
        private List<long> GetGroupCacheSerials(Messaging.MailUser group)
        {
            ExDebug.Print("cat", () => "GetGroupCacheSerials");
            ExDebug.Print("cat", () => "locking GroupData...");
            try
            {
                lock (GroupData)
                {
                    ExDebug.Print("cat", () => "locked GroupData...");
                    // IsGroupCategorized locks GroupData again. Monitor locks can be re-entered by
                    // the thread that holds them, so this nested call does not block.
                    if (!IsGroupCategorized(group))
                    {
                        return null;
                    }

                    // Returns a copy, so the caller can enumerate it after the lock is released
                    // while removals change the stored list.
                    return new List<long>(GroupData[group.CategorizerSerial]);
                }
            }
            finally
            {
                ExDebug.Print("cat", () => "unlocked GroupData");
            }
        }

        /// <summary>
        /// Gets the domain location.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <returns></returns>
        private DomainLocation GetLocation(string domain)
        {
            ExDebug.Print("cat", () => "GetLocation " + domain);
            // Before the background search finishes, every domain counts as Internal, so no
            // recipient is classed External too early. LookupBatch later marks addresses that have
            // no directory entry as External.
            if (!_internalDomainsCached)
            {
                ExDebug.Print("cat", () => "dont-know (=internal) [CACHE NOT READY]");
                return DomainLocation.Internal;
            }

            ExDebug.Print("cat", () => "locking _internalDomains...");
            try
            {
                lock (_internalDomains)
                {
                    ExDebug.Print("cat", () => "locked _internalDomains");
                    if (_internalDomains.ContainsKey(domain))
                    {
                        ExDebug.Print("cat", () => "internal");
                        // Returns the stored value, which CacheInternalDomains always sets to
                        // Internal.
                        return _internalDomains[domain];
                    }

                    ExDebug.Print("cat", () => "external");
                    return DomainLocation.External;
                }
            }
            finally
            {
                ExDebug.Print("cat", () => "unlocked _internalDomains");
            }
        }

        /// <summary>
        /// Gets the serial number for the Categorizations.
        /// If the user does not exist in the Categorizations, a new entry is created
        /// and added to the servers list.
        /// </summary>
        /// <param name="domainPart">The domain part of the address.</param>
        /// <param name="localPart">The local part of the address.</param>
        /// <returns></returns>
        private long GetSerialNumber(string domainPart, string localPart)
        {
            ExDebug.Print("cat", () => "GetSerialNumber " + domainPart + " " + localPart);
            ExDebug.Print("cat", () => "locking Data...");
            try
            {
                // Locks are taken in this order here: Data, then _internalDomains inside
                // GetLocation, then LookupData. Other paths lock LookupData alone.
                lock (Data)
                {
                    ExDebug.Print("cat", () => "locked Data");
                    if (!Data.ContainsKey(domainPart))
                    {
                        Data[domainPart] = new Dictionary<string, CategorizerData>(StringComparer.OrdinalIgnoreCase);
                    }

                    if (!Data[domainPart].ContainsKey(localPart))
                    {
                        // Users in a known-external domain start as External. All others start as
                        // Unknown until a directory lookup decides.
                        CategorizerData newData = new CategorizerData(localPart, domainPart, GetLocation(domainPart) == DomainLocation.External ? Messaging.MailboxLocation.External : Messaging.MailboxLocation.Unknown);

                        Data[domainPart][localPart] = newData;
                        ExDebug.Print("cat", () => "locking LookupData...");
                        lock (LookupData)
                        {
                            ExDebug.Print("cat", () => "locked LookupData");
                            LookupData[newData.Serial] = newData;
                        }

                        ExDebug.Print("cat", () => "unlocked LookupData");
                        // Counts only newly created users; a repeat address returns its existing
                        // serial below without changing CacheSize.
                        CacheSizeIncremented();
                    }

                    return Data[domainPart][localPart].Serial;
                }
            }
            finally
            {
                ExDebug.Print("cat", () => "unlocked Data");
            }
        }

        /// <summary>
        /// Looks up and categorizes a batch of up to 20 users by querying AD for information
        /// about some or all of the member's aliases.
        /// </summary>
        /// <param name="batch">batch</param>
        private void LookupBatch(List<Messaging.MailUser> batch)
        {
            ExDebug.Print("cat", () => "LookupBatch of " + batch.Count);
            // An empty batch would build an empty filter, so it returns before any query.
            if (batch.Count <= 0)
            {
                return;
            }

            System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();
            Dictionary<string, List<Messaging.MailUser>> addressHash = new Dictionary<string, List<Messaging.MailUser>>(StringComparer.OrdinalIgnoreCase);
            // A single user gives a bare (attribute=type:address) term. Two or more terms are
            // wrapped as (|(...)(...)), so an entry matching any one of them is returned.
            if (batch.Count > 1)
            {
                queryBuilder.Append("(|");
            }

            foreach (Messaging.MailUser mailUser in batch)
            {
                // The address is escaped for the LDAP filter. addressHash groups the batch's users
                // by address, ignoring case, so users sharing an address are all updated by a
                // single match.
                queryBuilder.Append(string.Format("({0}={1}:{2})", DirectoryAttributes.ProxyAddresses, mailUser.MailAddress.Type.ToString(), LocalDirectoryEntrySet.EscapeForLDAPQuery(mailUser.MailAddress.Address, true)));
                if (!addressHash.ContainsKey(mailUser.MailAddress.Address))
                {
                    addressHash[mailUser.MailAddress.Address] = new List<Messaging.MailUser>();
                }

                addressHash[mailUser.MailAddress.Address].Add(mailUser);
            }

            if (batch.Count > 1)
            {
                queryBuilder.Append(")");
            }

            ExDebug.Print("cat", () => "creating set...");
            LocalDirectoryEntrySet entrySet = LocalDirectoryEntrySet.Create(queryBuilder.ToString(), RequiredProperties, null);
            ExDebug.Print("cat", () => "created set");
            foreach (LocalDirectoryEntry entry in entrySet)
            {
                // Each returned entry's proxies are scanned for the first one naming a
                // still-pending address. parts[1] is the text after the first colon: for example,
                // "SMTP:a@x" gives "a@x". Proxies without a colon are skipped.
                for (int i = 0; i < entry.PropertyValues[DirectoryAttributes.ProxyAddresses].Count; i++)
                {
                    string proxy = entry.PropertyValues[DirectoryAttributes.ProxyAddresses][i].ToString();
                    string[] parts = proxy.Split(':');
                    if (parts.Length <= 1)
                    {
                        continue;
                    }

                    string address = parts[1];
                    if (addressHash.ContainsKey(address))
                    {
                        foreach (Messaging.MailUser mapped in addressHash[address])
                        {
                            // Each matched user gets the entry, the cached properties and the
                            // server-based location. The address is then removed so no later entry
                            // can claim it, and scanning of this entry stops at its first match.
                            mapped.DirectoryEntry = entry;
                            UpdateCachedProperties(mapped);
                        }

                        addressHash.Remove(address);
                        break;
                    }
                }
            }

            ExDebug.Print("cat", () => "categorizing...");
            // Addresses that no directory entry claimed are categorized as external.
            foreach (string unknown in addressHash.Keys)
            {
                foreach (Messaging.MailUser directoryUnknown in addressHash[unknown])
                {
                    CategorizeMailUser(directoryUnknown, ExternalSerial);
                }
            }

            ExDebug.Print("cat", () => "batch done");
        }

        /// <summary>
        /// Notifies interested parties that a serial number is being removed from the cache.
        /// </summary>
        /// <param name="serialNumber">The serial number being removed.</param>
        private void NotifyRemove(long serialNumber)
        {
            ExDebug.Print("cat", () => "NotifyRemove " + serialNumber);
            // Raised synchronously. The handler wired in the constructor removes the serial from
            // LookupData and GroupData on the collecting thread, while the writer lock is held.
            if (CategorizerItemRemoved != null)
            {
                CategorizerItemRemoved(this, new CategorizerItemEventArgs(serialNumber));
            }
        }

        /// <summary>
        /// Purges domains that don't cache any users.
        /// </summary>
        /// <returns>
        /// <c>true</c> if something was purged; otherwise, <c>false</c>.
        /// </returns>
        private bool PurgeEmptyDomains()
        {
            ExDebug.Print("cat", () => "PurgeEmptyDomains");
            {
                bool result = false;
                // Names are gathered first and removed after the loop, because Data cannot change
                // while it is being enumerated.
                List<string> purgeList = new List<string>();
                foreach (KeyValuePair<string, Dictionary<string, CategorizerData>> entry in Data)
                {
                    if (0 == entry.Value.Count)
                    {
                        purgeList.Add(entry.Key);
                    }
                }

                result = purgeList.Count > 0;
                foreach (string purgeName in purgeList)
                {
                    Data.Remove(purgeName);
                }

                ExDebug.Print("cat", () => "PurgeEmptyDomains done");
                return result;
            }
        }

        /// <summary>
        /// Purges the old data.
        /// </summary>
        /// <param name="operation">The current operation.</param>
        /// <returns>
        /// <c>true</c> if detail is added to the operation; otherwise, <c>false</c>.
        /// </returns>
        private bool PurgeOldData(Operation operation)
        {
            ExDebug.Print("cat", () => "PurgeOldData");
            bool hasDetail = false;
            OperationDetail detail = operation.Info("Purging old data from the cache");
            foreach (KeyValuePair<string, Dictionary<string, CategorizerData>> entry in Data)
            {
                Dictionary<string, CategorizerData> purgeList = new Dictionary<string, CategorizerData>();
                // TickCount is in milliseconds and is read once per domain; a user's age is
                // nowTime − CacheTime. For example, with Timeout 300000, CacheTime 100000 and
                // nowTime 450000, the age is 350000 > 300000, so the user is purged.
                int nowTime = Environment.TickCount;
                foreach (KeyValuePair<string, CategorizerData> user in entry.Value)
                {
                    if (nowTime - user.Value.CacheTime > Timeout)
                    {
                        purgeList[user.Key] = user.Value;
                    }
                }

                // Stale users are collected first and removed afterwards, because the inner
                // dictionary is being enumerated. Each removal lowers CacheSize and raises
                // NotifyRemove.
                hasDetail = purgeList.Count > 0 || hasDetail;
                foreach (KeyValuePair<string, CategorizerData> purge in purgeList)
                {
                    detail.Info(string.Format("The cached data for <{0}@{1}> has timed out and is being removed.", purge.Key, entry.Key));
                    CacheSize--;
                    NotifyRemove(purge.Value.Serial);
                    entry.Value.Remove(purge.Key);
                }
            }

            ExDebug.Print("cat", () => "PurgeOldData done");
            // PurgeEmptyDomains comes first in the ||, so it always runs and removes the domains
            // this purge has emptied.
            return PurgeEmptyDomains() || hasDetail;
        }

        /// <summary>
        /// Starts the garbage collection.
        /// </summary>
        private void StartGarbageCollection()
        {
            ExDebug.Print("cat", () => "StartGarbageCollection");
            // Disposing any previous timer first keeps a single collection schedule.
            StopGarbageCollection();
            // The due time and the period both equal the latency. Each tick runs GarbageCollect on
            // a thread-pool thread.
            _garbageCollectionTimer = new Timer(new TimerCallback(GarbageCollect), null, GarbageCollectionLatency, GarbageCollectionLatency);
        }

        private void StartInternalDomainCacheCompletion()
        {
            ExDebug.Print("cat", () => "StartInternalDomainCacheCompletion");
            _cacheInternalDomainsFn = CacheInternalDomains;
            // BeginInvoke queues CacheInternalDomains on a pool thread. The handle is kept so that
            // Dispose can wait for the search to end.
            _cacheInternalDomainsResult = _cacheInternalDomainsFn.BeginInvoke(null, null);
        }

        /// <summary>
        /// Stops the garbage collection.
        /// </summary>
        private void StopGarbageCollection()
        {
            ExDebug.Print("cat", () => "StopGarbageCollection");
            if (null != _garbageCollectionTimer)
            {
                _garbageCollectionTimer.Dispose();
                _garbageCollectionTimer = null;
            }
        }

        private void StopInternalDomainCacheCompletion()
        {
            ExDebug.Print("cat", () => "StopInternalDomainCacheCompletion");
            // Signals first, so the search stops at its next entry, and then blocks until the
            // background run returns.
            _internalDomainCacheStopEvent.Set();
            WaitForInternalDomainCacheCompletion();
        }

        /// <summary>
        /// Trims the cache data.
        /// </summary>
        /// <param name="operation">The current operation.</param>
        /// <returns>
        /// <c>true</c> if detail is added to the operation; otherwise, <c>false</c>.
        /// </returns>
        private bool TrimData(Operation operation)
        {
            ExDebug.Print("cat", () => "TrimData");
            bool hasDetail = false;
            // Trimming starts only once CacheSize exceeds MaxSize. At or below that, only an info
            // line is added and false is returned, so the operation is not published for that
            // alone.
            if (CacheSize > MaxSize)
            {
                hasDetail = DoTrimData(operation);
            }
            else
            {
                operation.Info("Cache is within size specification");
            }

            return hasDetail;
        }

        /// <summary>
        /// Trims the cache data.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <returns></returns>
        private bool DoTrimData(Operation operation)
        {
            ExDebug.Print("cat", () => "DoTrimData");
            OperationDetail detail = operation.Info("Cache is being trimmed to 75% of the specified maximum");
            // Integer arithmetic: MaxSize 1000 gives 3000 / 4 = 750.
            int targetSize = 3 * MaxSize / 4;
            List<DomainPopularity> popularity = new List<DomainPopularity>();
            foreach (KeyValuePair<string, Dictionary<string, CategorizerData>> entry in Data)
            {
                popularity.Add(new DomainPopularity(entry.Key, entry.Value.Count));
            }

            // The order comes from DomainPopularity's own comparison. Every domain but the last in
            // that order may be dropped whole, while the last one is only trimmed user by user.
            popularity.Sort();
            for (int i = 0; i < popularity.Count - 1; i++)
            {
                DomainPopularity purge = popularity[i];
                CacheSize -= purge.Popularity;
                foreach (CategorizerData data in Data[purge.DomainName].Values)
                {
                    NotifyRemove(data.Serial);
                }

                Data.Remove(purge.DomainName);
                detail.Info(string.Format("Removing all cached data for the <{0}> domain", purge.DomainName));
                // Stops once the size falls below the target. For example, with MaxSize 1000,
                // CacheSize 1100 and target 750, dropping domains of 300 and then 500 users leaves
                // 800 and then 300, so the loop stops after the second domain.
                if (targetSize > CacheSize)
                {
                    break;
                }
            }

            // If dropping whole domains was not enough, users of the last domain are removed one
            // at a time until the target is met.
            if (CacheSize > targetSize)
            {
                OperationDetail trimDetail = detail.Info(string.Format("Removing cache data in least recently used order for the <{0}> domain to meet the target size", popularity[popularity.Count - 1].DomainName));
                TrimDomain(popularity[popularity.Count - 1].DomainName, targetSize, trimDetail);
            }

            ExDebug.Print("cat", () => "DoTrimData done");
            return true;
        }

        /// <summary>
        /// Trims a domains cached data.
        /// </summary>
        /// <param name="domainName">Name of the domain.</param>
        /// <param name="requiredSize">The required size.</param>
        /// <param name="detail">The operation detail.</param>
        private void TrimDomain(string domainName, int requiredSize, OperationDetail detail)
        {
            ExDebug.Print("cat", () => "TrimDomain");
            List<UserAge> domainAges = new List<UserAge>();
            foreach (KeyValuePair<string, CategorizerData> user in Data[domainName])
            {
                domainAges.Add(new UserAge(user.Key, user.Value.CacheTime, user.Value.Serial));
            }

            // UserAge's comparison sets the removal order. Each removal logs the user, lowers
            // CacheSize and raises NotifyRemove.
            domainAges.Sort();
            foreach (UserAge user in domainAges)
            {
                detail.Info(string.Format("Removing cached data for <{0}>", user.Name));
                CacheSize--;
                NotifyRemove(user.Serial);
                Data[domainName].Remove(user.Name);
                // The size is checked after each removal, so at least one user is removed on every
                // call.
                if (requiredSize >= CacheSize)
                {
                    break;
                }
            }

            ExDebug.Print("cat", () => "TrimDomain done");
        }

        /// <summary>
        /// Updates the cached properties.
        /// </summary>
        /// <param name="user">The user.</param>
        private void UpdateCachedProperties(Messaging.MailUser user)
        {
            ExDebug.Print("cat", () => "UpdateCachedProperties");
            // Users that LookupBatch did not match have no entry here, so they keep their existing
            // categorization.
            if (null == user.DirectoryEntry)
            {
                ExDebug.Print("cat", () => "UpdateCachedProperties - DE null");
                return;
            }

            // The array is sized to the properties requested so far, and its slots follow
            // CachedProperties' indexes. Every property of the entry is offered to
            // UpdateCachedProperty, which keeps only the requested ones.
            object[] properties = new object[CachedProperties.Count];
            foreach (string propertyName in user.DirectoryEntry.PropertyValues.Keys)
            {
                UpdateCachedProperty(user, propertyName, properties);
            }

            ExDebug.Print("cat", () => "locking LookupData...");
            lock (LookupData)
            {
                ExDebug.Print("cat", () => "locked LookupData");
                LookupData[user.CategorizerSerial].Properties = properties;
                // A home server together with a version attribute gives E2007_E2010, a home server
                // without it gives E2003, and no home server gives External. The result is written
                // to both the user and the cache, so CategorizeMailUser later returns it for this
                // serial without a lookup.
                if (user.DirectoryEntry.PropertyValues[DirectoryAttributes.HomeExchangeServer].Count > 0)
                {
                    if (user.DirectoryEntry.PropertyValues[DirectoryAttributes.msExchVersion].Count > 0)
                    {
                        user.MailboxLocation = LookupData[user.CategorizerSerial].MailboxLocation = Messaging.MailboxLocation.E2007_E2010;
                    }
                    else
                    {
                        user.MailboxLocation = LookupData[user.CategorizerSerial].MailboxLocation = Messaging.MailboxLocation.E2003;
                    }
                }
                else
                {
                    user.MailboxLocation = LookupData[user.CategorizerSerial].MailboxLocation = Messaging.MailboxLocation.External;
                }
            }

            ExDebug.Print("cat", () => "unlocked LookupData");
        }

        /// <summary>
        /// Updates a cached property on the user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="data">The data.</param>
        private void UpdateCachedProperty(Messaging.MailUser user, string propertyName, object[] data)
        {
            ExDebug.Print("cat", () => "UpdateCachedProperty " + propertyName);
            if (!CachedProperties.ContainsKey(propertyName))
            {
                ExDebug.Print("cat", () => "skip (property not found)");
                return;
            }

            // A property present with no values leaves its slot null, and GetCachedProperty then
            // returns null for it.
            if (0 == user.DirectoryEntry.PropertyValues[propertyName].Count)
            {
                ExDebug.Print("cat", () => "skip (property has no value)");
                return;
            }

            // Multi-valued strings are joined with CRLF, so values "a" and "b" become "a\r\nb".
            // Other multi-valued types keep only their first value.
            if (user.DirectoryEntry.PropertyValues[propertyName].Count > 1)
            {
                if (user.DirectoryEntry.PropertyValues[propertyName][0] is string)
                {
                    System.Text.StringBuilder allValues = new System.Text.StringBuilder();
                    for (int i = 0; i < user.DirectoryEntry.PropertyValues[propertyName].Count; i++)
                    {
                        if (i > 0)
                        {
                            allValues.Append("\r\n");
                        }

                        allValues.Append(user.DirectoryEntry.PropertyValues[propertyName][i]);
                    }

                    data[CachedProperties[propertyName]] = allValues.ToString();
                    return;
                }

                data[CachedProperties[propertyName]] = user.DirectoryEntry.PropertyValues[propertyName][0];
            }
            else
            {
                data[CachedProperties[propertyName]] = user.DirectoryEntry.PropertyValues[propertyName][0];
            }
        }

        private void WaitForInternalDomainCacheCompletion()
        {
            ExDebug.Print("cat", () => "WaitForInternalDomainCacheCompletion");
            // The handle is null when no search was ever started (the protected constructor) or it
            // was already waited for, so a repeated Dispose returns here.
            if (_cacheInternalDomainsResult == null)
            {
                return;
            }

            // EndInvoke blocks until CacheInternalDomains returns.
            _cacheInternalDomainsFn.EndInvoke(_cacheInternalDomainsResult);
            _cacheInternalDomainsResult = null;
        }

        /// <summary>
        /// Writes the Categorization data to the XmlWriter.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        private void WriteCategorizationData(XmlWriter writer)
        {
            ExDebug.Print("cat", () => "WriteCategorizationData");
            // Written element by element rather than through WriteDictionaryField: each domain
            // gives a Key element followed by a Value element that holds that domain's users.
            writer.WriteStartElement("CatData");
            DictionarySerializer<string, CategorizerData> catDataFormatter = new DictionarySerializer<string, CategorizerData>();
            foreach (string key in _catData.Keys)
            {
                writer.WriteStartElement("Key");
                writer.WriteValue(key);
                writer.WriteEndElement();
                writer.WriteStartElement("Value");
                catDataFormatter.Serialize(_catData[key], writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the condition required properties to the XML writer.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        private void WriteConditionRequiredProperties(XmlWriter writer)
        {
            ExDebug.Print("cat", () => "WriteConditionRequiredProperties");
            writer.WriteStartElement("ConditionRequiredProperties");
            writer.WriteValue(_conditionRequiredProperties);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Delegate to execute a cache completion asynchronously.
        /// </summary>
        public delegate void CacheInternalDomainsFn();

        /// <summary>
        /// Signature for CategorizerItemRemoved handlers. The event args carry the serial of the
        /// entry being removed.
        /// </summary>
        public delegate void CategorizerItemRemovedHandler(object sender, CategorizerItemEventArgs eventArgs);
    }
}
