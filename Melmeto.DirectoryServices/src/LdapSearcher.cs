/*
 * Runs LDAP searches through Novell.Directory.Ldap and returns the entries found, all read into
 * memory. FindAll turns the search root's path into a base DN, maps the scope, adds the sort
 * attribute to the requested ones, and searches on a connection from LdapDirectory that it closes
 * before returning. Any sorting happens afterwards, on the collected entries. Each entry becomes
 * an LdapSearchResult, which looks up its attributes by name. The list then goes to
 * LdapSearchResultCollection for counting, indexing and enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.DirectoryServices;
using Novell.Directory.Ldap;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// The directory searcher LocalDirectoryEntrySet runs its searches with (its file names it
    /// DirectorySearcher): the members of System.DirectoryServices.DirectorySearcher that the set
    /// uses, over Novell.Directory.Ldap. Mono's DirectorySearcher lacks Tombstone and Sort and hands
    /// binary values back as text. Sorting is done here on the results.
    /// </summary>
    public sealed class LdapSearcher : IDisposable
    {
        /// <summary>
        /// One collection lasts for the searcher's lifetime; callers fill it through
        /// PropertiesToLoad, which has no setter.
        /// </summary>
        private readonly StringCollection _propertiesToLoad = new StringCollection();

        public LdapSearcher()
        {
            // Subtree is the starting scope, matching the framework searcher's default.
            SearchScope = SearchScope.Subtree;
        }

        public LdapSearcher(DirectoryEntry searchRoot)
            : this()
        {
            SearchRoot = searchRoot;
        }

        /// <summary>Takes over the search root of a framework searcher (null: the domain).</summary>
        public static implicit operator LdapSearcher(DirectorySearcher searcher)
        {
            // Only the search root carries over; filter, properties to load, scope and sort start
            // from this class's defaults.
            return new LdapSearcher(searcher == null ? null : searcher.SearchRoot);
        }

        public DirectoryEntry SearchRoot { get; set; }
        public StringCollection PropertiesToLoad { get { return _propertiesToLoad; } }
        public int PageSize { get; set; }
        public bool Tombstone { get; set; }
        public bool CacheResults { get; set; }
        public string Filter { get; set; }
        public SearchScope SearchScope { get; set; }
        public SortOption Sort { get; set; }

        public LdapSearchResultCollection FindAll()
        {
            string baseDN = LdapDirectory.DistinguishedNameFromPath(SearchRoot == null ? null : SearchRoot.Path);
            // Base and OneLevel map to their LDAP scopes; every other value searches the whole
            // subtree.
            int scope = SearchScope == SearchScope.Base ? LdapConnection.SCOPE_BASE
                : SearchScope == SearchScope.OneLevel ? LdapConnection.SCOPE_ONE : LdapConnection.SCOPE_SUB;
            List<string> attributes = new List<string>();
            foreach (string property in PropertiesToLoad)
            {
                attributes.Add(property);
            }
            // The sort below needs the sort key on each entry, so it is requested even when the
            // caller did not list it; the Contains check is case-sensitive.
            if (Sort != null && !String.IsNullOrEmpty(Sort.PropertyName) && !attributes.Contains(Sort.PropertyName))
            {
                attributes.Add(Sort.PropertyName);
            }

            List<LdapSearchResult> results = new List<LdapSearchResult>();
            LdapConnection connection = LdapDirectory.Connect();
            try
            {
                // The connection's constraints are copied, so changing the limits here leaves the
                // connection's own defaults alone.
                LdapSearchConstraints constraints = new LdapSearchConstraints(connection.SearchConstraints);
                // Zero lifts the client-side limit on how many entries come back.
                constraints.MaxResults = 0;
                constraints.BatchSize = 0;
                // An empty filter matches every object. A null attribute array asks for all
                // attributes instead of none, and false asks for values, not just attribute names.
                LdapSearchResults found = connection.Search(baseDN, scope, LdapDirectory.NormalizeFilter(String.IsNullOrEmpty(Filter) ? "(objectClass=*)" : Filter),
                    attributes.Count == 0 ? null : attributes.ToArray(), false, constraints);
                while (found.hasMore())
                {
                    LdapEntry entry;
                    try
                    {
                        // A continuation reference surfaces as an LdapReferralException from
                        // next(); it is skipped so the search goes on with the remaining entries
                        // instead of failing.
                        entry = found.next();
                    }
                    catch (LdapReferralException)
                    {
                        continue;
                    }
                    results.Add(new LdapSearchResult(entry));
                }
            }
            finally
            {
                // The connection closes before sorting, so every entry the loop kept is already in
                // memory.
                LdapDirectory.Close(connection);
            }

            if (Sort != null && !String.IsNullOrEmpty(Sort.PropertyName))
            {
                string property = Sort.PropertyName;
                int direction = Sort.Direction == SortDirection.Descending ? -1 : 1;
                // A stable sort, like the server's: entries without the value come last.
                LdapSearchResult[] sorted = results.ToArray();
                // Each entry's key is its first value as text; an entry without the attribute gets
                // null.
                string[] keys = Array.ConvertAll(sorted, r => r.FirstString(property));
                int[] order = new int[sorted.Length];
                for (int i = 0; i < order.Length; i++)
                {
                    order[i] = i;
                }
                // Array.Sort alone is not stable, so ties and pairs of nulls fall back to the
                // original index. The direction multiplies only the text comparison, which ignores
                // case under the current culture. Example, keys b, null, a: ascending gives a, b,
                // null; descending gives b, a, null.
                Array.Sort(order, (a, b) =>
                {
                    int c;
                    if (keys[a] == null || keys[b] == null)
                    {
                        c = keys[a] == null ? (keys[b] == null ? 0 : 1) : -1;
                        return c != 0 ? c : a.CompareTo(b);
                    }
                    c = direction * String.Compare(keys[a], keys[b], StringComparison.CurrentCultureIgnoreCase);
                    return c != 0 ? c : a.CompareTo(b);
                });
                results = new List<LdapSearchResult>();
                foreach (int i in order)
                {
                    results.Add(sorted[i]);
                }
            }
            return new LdapSearchResultCollection(results);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>One entry a search found, with its values as the server sent them.</summary>
    public sealed class LdapSearchResult
    {
        internal LdapSearchResult(LdapEntry entry)
        {
            Entry = entry;
        }

        internal LdapEntry Entry { get; private set; }

        public string DistinguishedName { get { return Entry.DN; } }

        public string Path { get { return LdapDirectory.LdapPath(Entry.DN); } }

        internal LdapAttribute GetAttribute(string name)
        {
            // A linear scan with a case-insensitive name match, so the spelling in the request
            // need not match the server's.
            foreach (LdapAttribute attribute in Entry.getAttributeSet())
            {
                if (String.Equals(attribute.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return attribute;
                }
            }
            return null;
        }

        internal string FirstString(string name)
        {
            LdapAttribute attribute = GetAttribute(name);
            // Null both for a missing attribute and for one with no values; a multi-valued
            // attribute yields only its first value, decoded as text.
            return attribute == null || attribute.size() == 0 ? null : attribute.StringValueArray[0];
        }
    }

    public sealed class LdapSearchResultCollection : IEnumerable<LdapSearchResult>, IDisposable
    {
        /// <summary>
        /// Keeps the list FindAll hands over as it is.
        /// </summary>
        private readonly List<LdapSearchResult> _results;

        internal LdapSearchResultCollection(List<LdapSearchResult> results)
        {
            _results = results;
        }

        public int Count { get { return _results.Count; } }

        public LdapSearchResult this[int index] { get { return _results[index]; } }

        public IEnumerator<LdapSearchResult> GetEnumerator()
        {
            return _results.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }
}
