/*
 * Builds and shares, per directory group, a flattened set of every group nested beneath it, and
 * answers whether a user belongs to a group through its primary group, directly, or through any
 * nested group. Create keys instances by the group's distinguished name in one process-wide
 * Enterprise Library cache manager, which event subscribers may supply and which is otherwise
 * built in memory with absolute expiry. The private constructor walks child groups recursively
 * into a dictionary, and only instances whose walk succeeded are stored. Instances can be written
 * as XML, root group first and then the nested-group dictionary.
 */
#region -- using --

using System.Collections.Specialized;

using Melmeto.Common;

using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;

using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.BackingStoreImplementations;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;
using Microsoft.Practices.EnterpriseLibrary.Caching.Instrumentation;

#endregion

namespace Melmeto.DirectoryServices
{
    public class DirectoryGroupCache : IXmlSerializable
    {
        /// <summary>
        /// Subscribers are offered a chance to supply the cache manager; GetGroupCacheManager
        /// raises this with a null sender and uses whatever CacheManager they set on the arguments.
        /// </summary>
        public static event EventHandler<CacheManagerArgs> AcquireGroupCache
        {
            add
            {
                s_AcquireGroupCache.AddHandler(value);
            }
            remove
            {
                s_AcquireGroupCache.RemoveHandler(value);
            }
        }

        private static void OnAcquireGroupCache(CacheManagerArgs e)
        {
            s_AcquireGroupCache.Raise(null, e);
        }

        /// <summary>
        /// Expiry given to each instance when it is added to the cache manager; defaults to 15
        /// minutes and is changed through TimeOut.
        /// </summary>
        private static TimeSpan _cacheTimeout = TimeSpan.FromMinutes(15);

        /// <summary>
        /// Holds the shared cache manager produced by GetGroupCacheManager; every instance and
        /// every Create call reads it through GroupCacheManager.
        /// </summary>
        private static readonly Melmeto.Common.Lazy<ICacheManager> s_GroupCache = new Melmeto.Common.Lazy<ICacheManager>(GetGroupCacheManager, true);
        private static readonly EventRaiser<CacheManagerArgs> s_AcquireGroupCache = EventRaiser<CacheManagerArgs>.Create(EventRaiserMode.Weak);
        /// <summary>
        /// Guards the lookup-then-add in Create and the one-time creation of s_GroupSerializer.
        /// </summary>
        private static readonly Object s_Padlock = new Object();

        // serialization support
        private static XmlSerializer s_GroupSerializer;

        /// <summary>
        /// Nested groups keyed by distinguished name; it starts empty and is replaced only after a
        /// complete successful walk, so a failed walk leaves it empty and deep checks then find no
        /// subgroup members.
        /// </summary>
        private Dictionary<string, LocalDirectoryGroup> groupCache = new Dictionary<string, LocalDirectoryGroup>();

        // used for serialization
        public DirectoryGroupCache()
        {
        }

        /// <summary>
        /// CacheRoot is set before the walk so it is still available for XML output when the walk
        /// fails and CacheValid stays false.
        /// </summary>
        private DirectoryGroupCache(LocalDirectoryGroup cacheRoot)
        {
            CacheRoot = cacheRoot;
            CacheGroups(cacheRoot);
        }

        /// <summary>
        /// Defaults to false; only CacheGroups sets it true, after the whole hierarchy has been
        /// read.
        /// </summary>
        private Boolean cacheSuccessful;

        /// <summary>
        /// Throws when the group has no distinguished name, because that value is the cache key.
        /// </summary>
        internal static DirectoryGroupCache Create(LocalDirectoryGroup theGroup)
        {
            if (!theGroup.PropertyValues.ContainsKey(DirectoryAttributes.DistinguishedName))
            {
                throw new InvalidOperationException(String.Format("Groups must have their distinguished name to be able to cache their child group membership data. The group {0} did not have this information", theGroup.CN));
            }

            // Only the first distinguished-name value is used as the key.
            String key = theGroup.PropertyValues[DirectoryAttributes.DistinguishedName][0].ToString();

            // The lookup, the possibly slow directory walk and the add all run under one lock, so
            // concurrent callers for the same group end up sharing one stored instance instead of
            // each building and adding their own.
            lock (s_Padlock)
            {
                DirectoryGroupCache returnValue = (DirectoryGroupCache)GroupCacheManager[key];

                if (returnValue == null)
                {
                    returnValue = new DirectoryGroupCache(theGroup);

                    // A failed walk is still returned to this caller but not stored, so the next
                    // Create for the same key reads the directory again.
                    if (returnValue.CacheValid)
                    {
                        // AbsoluteTime takes the timeout as it is at this moment; a later TimeOut
                        // change affects only items added afterwards.
                        GroupCacheManager.Add(key, returnValue, CacheItemPriority.Normal, null, new AbsoluteTime(_cacheTimeout));
                    }
                }

                return returnValue;
            }
        }

        private LocalDirectoryGroup.Membership CheckGroupMembership(String userGroupDN, String testGroupDN, Boolean fDeep)
        {
            LocalDirectoryGroup.Membership fMember = LocalDirectoryGroup.Membership.NonMember;

            // see if it is the user's primary group
            if (userGroupDN == testGroupDN)
            {
                fMember = LocalDirectoryGroup.Membership.MemberOfGroup;
            }
            else
            {
                if (fDeep)
                {
                    // do a deep check across all subgroups under this group
                    if (GroupCache.ContainsKey(userGroupDN))
                    {
                        fMember = LocalDirectoryGroup.Membership.MemberOfSubGroup;
                    }
                    else
                    {
                        fMember = LocalDirectoryGroup.Membership.NonMember;
                    }
                }
            }

            return fMember;
        }

        /// <summary>
        /// Returns every cached nested group whatever ldg is; ldg only supplies the property list
        /// for the new set.
        /// </summary>
        internal LocalDirectoryEntrySet GetSubGroups(LocalDirectoryGroup ldg)
        {
            LocalDirectoryEntrySet subGroups = LocalDirectoryEntrySet.Create(ldg.RequiredProperties);

            foreach (LocalDirectoryGroup group in GroupCache.Values)
            {
                subGroups.Add(group);
            }

            return subGroups;
        }

        /// <summary>
        /// Compares the user's first primaryGroupID value with the group's token; any exception
        /// while reading either value, including a null user value, yields false instead of
        /// propagating.
        /// </summary>
        private Boolean GroupIDMatch(LocalDirectoryEntry user, LocalDirectoryGroup group)
        {
            try
            {
                Object userGroupID = user.PropertyValues[DirectoryAttributes.PrimaryGroupID][0];
                Object groupID = group.PrimaryGroupToken;

                return userGroupID.Equals(groupID);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks in order: primary group ID match, direct membership of the group, and, only when
        /// deep is true, direct membership of any cached nested group; the first hit decides, and
        /// MemberOfSubGroup can come only from the last step.
        /// </summary>
        internal LocalDirectoryGroup.Membership CheckMembership(LocalDirectoryEntry user, LocalDirectoryGroup group, Boolean deep)
        {
            LocalDirectoryGroup.Membership fMember;

            if (GroupIDMatch(user, group))
            {
                return LocalDirectoryGroup.Membership.MemberOfGroup;
            }

            // use the cache to determine if the user is a member
            fMember = LocalDirectoryGroup.Membership.NonMember;

            // get a global lock on the cache as accessing the groupCache object will not be threadsafe otherwise
            lock (this)
            {
                fMember = LocalDirectoryGroup.Membership.NonMember;

                // make sure it is a direct member first
                if (group.IsDirectMember(user))
                {
                    fMember = LocalDirectoryGroup.Membership.MemberOfGroup;
                }
                else
                {
                    // determine if it is a deep search and therefore if the cached groups can be checked...
                    if (deep)
                    {
                        // do a deep check across all subgroups under this group
                        if (GroupCache.Values.Any(subGroup => subGroup.IsDirectMember(user)))
                        {
                            fMember = LocalDirectoryGroup.Membership.MemberOfSubGroup;
                        }
                    }
                }
            }

            return fMember;
        }

        /// <summary>
        /// Builds a new collection on every read, so a caller that alters it does not change what
        /// later callers or CacheGroups request.
        /// </summary>
        public static StringCollection RequiredProperties
        {
            get
            {
                var _requiredProperties = new StringCollection
                {
                             DirectoryAttributes.MemberOf,
                             DirectoryAttributes.CN,
                             DirectoryAttributes.DistinguishedName,
                             DirectoryAttributes.PrimaryGroupToken,
                             DirectoryAttributes.msExchDynamicDLFilter,
                             DirectoryAttributes.msExchDynamicDLBaseDN
                };

                return _requiredProperties;
            }
        }

        /// <summary>
        /// Depth-first walk that records each descendant once by distinguished name and recurses
        /// only into newly seen groups, so shared children are read once and cycles end. Example:
        /// with A containing B, B containing C and C containing A, walking from A adds B, then C,
        /// then A itself, and stops when A's child B is already present; without a cycle the root
        /// is never added.
        /// </summary>
        private static void CacheGroups(LocalDirectoryGroup cacheRoot, Dictionary<string, LocalDirectoryGroup> groupCache)
        {
            var children = cacheRoot.GetChildGroups(RequiredProperties);

            foreach (LocalDirectoryGroup descendant in children)
            {
                if (!groupCache.ContainsKey(descendant.DistinguishedName))
                {
                    // more than one group could contain this group as a child so only recache
                    // if the group is not already in the cache. Plus, this avoids cyclic 
                    // recursions.
                    groupCache[descendant.DistinguishedName] = descendant;

                    // recache the child for this group
                    CacheGroups(descendant, groupCache);
                }
            }
        }

        /// <summary>
        /// Writes the nested-group dictionary inside a DirectoryGroupCache element through
        /// DictionarySerializer.
        /// </summary>
        private void WriteGroupCache(XmlWriter writer)
        {
            writer.WriteStartElement("DirectoryGroupCache");
            var dictionarySerializer = new DictionarySerializer<string, LocalDirectoryGroup>();
            dictionarySerializer.Serialize(groupCache, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Created once under s_Padlock and reused by every later call.
        /// </summary>
        private static XmlSerializer GroupSerializer
        {
            get
            {
                lock (s_Padlock)
                {
                    return s_GroupSerializer ?? (s_GroupSerializer = new XmlSerializer(typeof(LocalDirectoryGroup)));
                }
            }
        }

        private void WriteCacheRoot(XmlWriter writer)
        {
            writer.WriteStartElement("CacheRoot");
            GroupSerializer.Serialize(writer, CacheRoot);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads and writes under the instance lock, the same lock CacheGroups holds while it sets
        /// this value.
        /// </summary>
        internal Boolean CacheValid
        {
            get
            {
                lock (this)
                {
                    return cacheSuccessful;
                }
            }
            set
            {
                lock (this)
                {
                    cacheSuccessful = value;
                }
            }
        }

        /// <summary>
        /// The group the walk started from; it is what WriteCacheRoot serializes.
        /// </summary>
        private LocalDirectoryGroup CacheRoot { get; set; }

        /// <summary>
        /// Builds the default manager: an in-memory cache with instrumentation named LDGroupCache,
        /// a background scheduler running expiration and scavenging, and an expiration poll every
        /// 10 minutes, which is 600000 milliseconds.
        /// </summary>
        private static ICacheManager CreateGroupCacheManager()
        {
            var provider = new CachingInstrumentationProvider("LDGroupCache", false, false, typeof(DirectoryGroupCache).Namespace);
            var cache = new Cache(new NullBackingStore() /* will fall back to default in-memory store */, provider);
            var expirationTask = new ExpirationTask(cache, provider);

            return new CacheManager(
                cache,
                new BackgroundScheduler(
                    expirationTask,
                    new ScavengerTask(10, 100, cache, provider),
                    provider
                ),
                new ExpirationPollTimer((int)(TimeSpan.FromMinutes(10).TotalMilliseconds))
            );
        }

        /// <summary>
        /// If no subscriber sets CacheManager on the arguments, the default manager is built
        /// instead.
        /// </summary>
        private static ICacheManager GetGroupCacheManager()
        {
            var eventArguments = new CacheManagerArgs();
            OnAcquireGroupCache(eventArguments);

            return eventArguments.CacheManager ?? CreateGroupCacheManager();
        }


        /// <summary>
        /// The value is in minutes, so 30 gives a 30-minute expiry; there is no getter.
        /// </summary>
        public static int TimeOut { set => _cacheTimeout = TimeSpan.FromMinutes(value); }

        /// <summary>
        /// Builds into a fresh dictionary and swaps it in only after the whole walk succeeds, so a
        /// partial result is never visible; any exception is swallowed and leaves CacheValid false.
        /// </summary>
        private void CacheGroups(LocalDirectoryGroup cacheRoot)
        {
            lock (this)
            {
                Dictionary<string, LocalDirectoryGroup> newCache = new Dictionary<string, LocalDirectoryGroup>();

                try
                {
                    CacheGroups(cacheRoot, newCache);

                    GroupCache = newCache;

                    CacheValid = true;
                }
                catch (Exception)
                {
                }
            }
        }

        private Dictionary<string, LocalDirectoryGroup> GroupCache
        {
            get
            {
                return groupCache;
            }
            set
            {
                groupCache = value;
            }
        }

        private static ICacheManager GroupCacheManager
        {
            get
            {
                return s_GroupCache.Value;
            }
        }

        /// <summary>
        /// An empty path is rejected just like null; FileMode.Create replaces any existing file,
        /// and the file is closed once writing ends.
        /// </summary>
        public static void WriteCache(String logPath)
        {
            if (String.IsNullOrEmpty(logPath))
            {
                throw new ArgumentNullException("logPath");
            }

            using (FileStream fileStream = new FileStream(logPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                WriteCache(fileStream);
            }
        }

        /// <summary>
        /// The XmlWriter is disposed after writing; with default settings it leaves logStream
        /// itself open for the caller.
        /// </summary>
        public static void WriteCache(Stream logStream)
        {
            if (logStream == null)
            {
                throw new ArgumentNullException("logStream");
            }

            using (XmlWriter writer = XmlWriter.Create(logStream))
            {
                WriteCache(writer);
            }
        }

        public static void WriteCache(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
        }

        #region IXmlSerializable Members

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes CacheRoot first, then the nested-group dictionary; reading back is not supported,
        /// as ReadXml throws.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            WriteCacheRoot(writer);
            WriteGroupCache(writer);
        }

        #endregion
    }
}
