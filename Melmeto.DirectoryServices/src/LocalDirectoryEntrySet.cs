/*
 * Holds a set of LocalDirectoryEntry objects, keyed by object GUID, that is filled in one of three
 * ways: by running an LDAP search through the aliased LdapSearcher, by adding entries one at a
 * time, or by reading XML written earlier. A private dictionary from GUID to entry mirrors the
 * CollectionBase list. The insert, remove and clear hooks keep the two in step and raise
 * EntryAdded and EntryRemoved, while Add turns away entries with no GUID, non-entities and
 * duplicates. A search picks its root from the given entry, the static Root or the forest
 * searcher, raises EntryFound for each entry it adds, and retries failed attempts with growing
 * delays. The set operations build new sets through Add, and BuilderLDAPQuery turns a set back
 * into a filter so a later search can be narrowed to its members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Melmeto.Common;
using Melmeto.DirectoryServices.Resources;
// The searches run through LdapSearcher (LDAP over Novell.Directory.Ldap): Mono's DirectorySearcher
// lacks Tombstone and Sort and returns binary values (objectGUID) as text.
using DirectorySearcher = Melmeto.DirectoryServices.LdapSearcher;
using SearchResultCollection = Melmeto.DirectoryServices.LdapSearchResultCollection;
using SearchResult = Melmeto.DirectoryServices.LdapSearchResult;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// Class that contains a set of local directory entries
    /// </summary>
    public class LocalDirectoryEntrySet : CollectionBase, IXmlSerializable, IComparable, ICloneable, IEnumerable<LocalDirectoryEntry>
    {

        /// <summary>
        /// The root is used to adjust the search root when set.
        /// </summary>
        public static LocalDirectoryEntry Root { get; set; }

        /// <summary>
        /// Cached search root bound to the rootDSE default naming context. RootDSESearchRoot
        /// rebuilds it when it is null or too old, and DoSearch sets it to null under _rootDSELock
        /// after a failed attempt to force that rebuild.
        /// </summary>
        private static DirectoryEntry _rootDSESearchRoot = new DirectoryEntry();
        /// <summary>
        /// Environment.TickCount value taken when _rootDSESearchRoot was last rebuilt; the getter
        /// compares it with the current tick count to age the cache.
        /// </summary>
        private static int birthday;
        /// <summary>
        /// Guards _rootDSESearchRoot and birthday, both in the RootDSESearchRoot getter and where
        /// DoSearch clears the cache after a failure.
        /// </summary>
        private static readonly Object _rootDSELock = new Object();

        /// <summary>
        /// Query, root, depth and sort of the search this set last ran. When set, WriteXml saves
        /// these instead of the member list, and ReadXml restores them and searches again.
        /// </summary>
        private DirectorySearchParameters _searchParameters;
        /// <summary>
        /// One serializer shared by every instance, created on first access through Serializer.
        /// </summary>
        private static XmlSerializer _xmlSerializer;
        /// <summary>
        /// Index from object GUID to entry that mirrors the list. OnInsertComplete fills it,
        /// OnRemoveComplete and OnClearComplete empty it, and Contains and CanAdd look up GUIDs in
        /// it.
        /// </summary>
        private Dictionary<Guid, LocalDirectoryEntry> directoryEntryMap = new Dictionary<Guid, LocalDirectoryEntry>();
        /// <summary>
        /// Attribute names that searches load. It grows as entries with new property names are
        /// added, and AddRequiredProperties replaces it with the searcher's own collection.
        /// </summary>
        private StringCollection requiredProperties = new StringCollection();

        /// <summary>
        /// Create an instance of the LocalDirectoryEntrySet class.
        /// </summary>
        public LocalDirectoryEntrySet()
        {
        }
        /// <summary>
        /// Names the root element DirectoryEntrySet, so Save writes documents with that root and
        /// Create(Stream) expects them.
        /// </summary>
        private static XmlSerializer CreateSerializer()
        {
            return XmlSerializationFactory.Create(typeof(LocalDirectoryEntrySet), new XmlRootAttribute("DirectoryEntrySet"));
        }

        /// <summary>
        /// Built the first time it is read and reused by every later Save and Create(Stream).
        /// </summary>
        private static XmlSerializer Serializer
        {
            get
            {
                if (_xmlSerializer == null)
                {
                    _xmlSerializer = CreateSerializer();
                }
                return _xmlSerializer;
            }
        }

        /// <summary>
        /// Save the collection to the specified stream.
        /// </summary>
        /// <param name="stream"></param>
        public void Save(Stream stream)
        {
            // XmlSerializer calls back into WriteXml because the type implements IXmlSerializable.
            Serializer.Serialize(stream, this);
        }

        /// <summary>
        /// Adds the caller's names as given, then appends each
        /// LocalDirectoryEntry.UniversalProperties name not already present. Every set built this
        /// way therefore loads the universal properties, even when the caller passes null.
        /// </summary>
        protected void PopulateRequiredProperties(StringCollection requiredProperties)
        {
            if (requiredProperties != null)
            {
                foreach (string s in requiredProperties)
                {
                    RequiredProperties.Add(s);
                }
            }

            foreach (string s in LocalDirectoryEntry.UniversalProperties)
            {
                if (!RequiredProperties.Contains(s))
                {
                    RequiredProperties.Add(s);
                }
            }
        }

        /// <summary>
        /// Create an empty LocalDirectoryEntrySet for adding LDEs
        /// </summary>
        /// <returns></returns>
        public static LocalDirectoryEntrySet Create()
        {
            // The cast picks the StringCollection overload, so the new set holds only the
            // universal properties and runs no search.
            return Create((StringCollection)null);
        }

        /// <summary>
        /// Create a LocalDirectoryEntrySet from a stream previously
        /// saved to via the Save() method.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static LocalDirectoryEntrySet Create(Stream stream)
        {
            // Deserialization runs ReadXml, which queries the directory again: it either reruns
            // the saved search or looks up the saved member GUIDs.
            return LocalDirectoryEntrySet.Serializer.Deserialize(stream) as LocalDirectoryEntrySet;
        }

        /// <summary>
        /// Builds an empty set whose required properties are the caller's names plus the universal
        /// ones; no search is run.
        /// </summary>
        public static LocalDirectoryEntrySet Create(StringCollection requiredProperties)
        {
            // Create a new set
            LocalDirectoryEntrySet set = new LocalDirectoryEntrySet();

            // Populate required properties
            set.PopulateRequiredProperties(requiredProperties);
            return set;
        }

        /// <summary>
        /// Create a set by searching below the specified search root.
        /// </summary>
        /// <param name="requiredProperties"></param>
        /// <param name="deep"></param>
        /// <returns></returns>
        public static LocalDirectoryEntrySet Create(LocalDirectoryEntry searchRoot, string ldapQuery, StringCollection requiredProperties, bool deep, SortOption sortOption, int maxResults)
        {
            // Create a new set
            LocalDirectoryEntrySet set = new LocalDirectoryEntrySet();

            // Populate required properties
            set.PopulateRequiredProperties(requiredProperties);
            // Results are added straight into the new set, so it is full when Create returns. A
            // search that still fails after its retries throws out of Create.
            set.DoSearch(searchRoot, ldapQuery, deep, sortOption, maxResults);
            return set;
        }

        /// <summary>
        /// Create a search on the forest.
        /// </summary>
        /// <param name="requiredProperties"></param>
        /// <param name="deep"></param>
        /// <returns></returns>
        public static LocalDirectoryEntrySet Create(LocalDirectoryEntry searchRoot, string ldapQuery, StringCollection requiredProperties, bool deep, SortOption sortOption)
        {
            // int.MaxValue takes away any practical limit on how many results are read.
            return Create(searchRoot, ldapQuery, requiredProperties, deep, sortOption, int.MaxValue);
        }


        /// <summary>
        /// Create a clone of the original LocalDirectoryEntrySet.
        /// </summary>
        /// <param name="searchRoot"></param>
        /// <param name="originalLDESet"></param>
        /// <param name="ldapQuery"></param>
        /// <param name="requiredProperties"></param>
        /// <param name="sortOption"></param>
        /// <returns></returns>
        public static LocalDirectoryEntrySet Create(LocalDirectoryEntry searchRoot, LocalDirectoryEntrySet originalLDESet, string ldapQuery, StringCollection requiredProperties, SortOption sortOption)
        {
            LocalDirectoryEntrySet lde;
            // Narrows a search to the members of an existing set by ANDing the original's
            // distinguished-name filter with the new query. For two members and the query
            // (objectClass=user) the filter becomes (&(|(attr=a)(attr=b))(objectClass=user)). An
            // empty original gives an empty set without any search, so the result stays inside the
            // original's membership.
            if (!originalLDESet.IsEmptySet)
            {
                StringBuilder sb = new StringBuilder("(&");
                sb.Append(originalLDESet.BuilderLDAPQuery);
                sb.Append(ldapQuery);
                sb.Append(")");
                // The search is always deep here and has no result limit.
                lde = Create(searchRoot, sb.ToString(), requiredProperties, true, sortOption, int.MaxValue);
            }
            else
            {
                lde = Create(requiredProperties);
            }
            return lde;
        }


        /// <summary>
        /// Search across the forest.
        /// </summary>
        /// <param name="originalLDESet"></param>
        /// <param name="ldapQuery"></param>
        /// <param name="requiredProperties"></param>
        /// <param name="sortOption"></param>
        /// <returns></returns>
        public static LocalDirectoryEntrySet Create(LocalDirectoryEntrySet originalLDESet, string ldapQuery, StringCollection requiredProperties, SortOption sortOption)
        {
            // A null search root makes DoSearch fall back to Root or to the forest searcher.
            return Create(null, originalLDESet, ldapQuery, requiredProperties, sortOption);
        }

        /// <summary>
        /// Searches the whole forest deeply from a null root, with no result limit.
        /// </summary>
        public static LocalDirectoryEntrySet Create(string ldapQuery, StringCollection requiredProperties, SortOption sortOption)
        {
            return Create(null, ldapQuery, requiredProperties, true, sortOption);
        }

        /// <summary>
        /// Returns true only when the filter has at least one parenthesis, no prefix has more
        /// closing than opening parentheses, and the totals match. For example (a)) fails at its
        /// second closing parenthesis, and a filter with no parentheses at all also fails.
        /// </summary>
        private static bool BalanceParentheses(string filter)
        {
            int left = 0;
            int right = 0;

            foreach (char c in filter)
            {
                switch (c)
                {
                    case '(':
                        left++;
                        break;
                    case ')':
                        right++;
                        break;
                }
                // Testing after every character catches a closing parenthesis that comes before
                // its opener, as in )(, even though the final counts would be equal.
                if (right > left)
                {
                    return false;
                }
            }

            if (left > 0)
            {
                return (left == right);
            }

            return false;
        }

        /// <summary>
        /// Strips every whitespace character, spaces inside values included, so the later checks
        /// see cn=John Smith as cn=JohnSmith. The stripped text is used only for validation.
        /// </summary>
        private static string RemoveWhitespace(string filter)
        {
            Regex r = new Regex(@"\s*");
            return r.Replace(filter, String.Empty);
        }

        /// <summary>
        /// Checks the specified LDAP query clause is syntactically correct.
        /// </summary>
        /// <param name="s">The clause.</param>
        /// <returns>A localized error message if the clause is not correct;
        /// otherwise <see langword="string.Empty" />.</returns>
        /// <see cref="https://msdn.microsoft.com/en-us/library/aa366476.aspx" />
        /// <see cref="https://technet.microsoft.com/en-gb/library/cc978012.aspx" />
        private static string CheckClause(string s)
        {
            // Missing equal/matching operator?
            int operatorPosition = s.IndexOfAny(new char[] { '=', '<', '>' });
            // Checks one comparison, such as cn=abc, whose parentheses are already stripped. A
            // clause with none of =, < or > has no condition. Forms like ~= still pass, because
            // their = is found.
            if (operatorPosition == -1)
            {
                return Localize.LocalDirectoryEntrySet_CheckClause_The_ldap_query_contains_a_clause_without_a_condition;
            }

            // Missing name of the object to find?
            if (operatorPosition == 0)
            {
                return Localize.LocalDirectoryEntrySet_CheckClause_The_ldap_query_contains_a_clause_that_does_not_specify_a_field_to_search;
            }

            // Value to match out of bounds?
            if (s.IndexOf("<=", StringComparison.Ordinal) != -1 && operatorPosition >= s.Length - 2)
            {
                return Localize.LocalDirectoryEntrySet_CheckClause_The_ldap_query_contains_a_clause_that_does_not_specify_a_value_to_find;
            }
            // A two-character operator needs at least one character after it. In cn<= the operator
            // starts at 2, which equals Length minus 2, so the value counts as missing; in cn<=5
            // the operator also starts at 2 but Length minus 2 is 3, so it passes.
            if (s.IndexOf(">=", StringComparison.Ordinal) != -1 && operatorPosition >= s.Length - 2)
            {
                return Localize.LocalDirectoryEntrySet_CheckClause_The_ldap_query_contains_a_clause_that_does_not_specify_a_value_to_find;
            }
            // A single-character operator needs something after it: cn= has its = at 2 with Length
            // 3 and fails, while cn=a passes.
            if (operatorPosition >= s.Length - 1)
            {
                return Localize.LocalDirectoryEntrySet_CheckClause_The_ldap_query_contains_a_clause_that_does_not_specify_a_value_to_find;
            }

            // All tests passed, yay.
            return String.Empty;
        }

        /// <summary>
        /// The prefix characters of LDAP compound filters: NOT, AND and OR.
        /// </summary>
        private static bool IsLogicalOperator(char c)
        {
            switch (c)
            {
                case '!':
                case '&':
                case '|':
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Validates the clause that starts at the specified position.
        /// </summary>
        /// <param name="clause"></param>
        /// <param name="pos"></param>
        /// <returns>Returns a string that indicates an error if validation fails; returns an empty string if
        /// successful.</returns>
        private static string ProcessClause(string clause, ref int pos)
        {
            // Recursive descent over the whitespace-free filter. The method moves pos past each
            // clause it accepts, so the caller can tell how much of the string one top-level
            // clause covered.
            if (clause[pos] != '(')
            {
                return Localize.LocalDirectoryEntrySet_ProcessClause_An_ldap_clause_must_begin_with_an_opening_parenthesis;
            }
            ++pos;
            // A logical operator starts a compound clause, and each sub-clause is validated
            // recursively until the closing parenthesis is reached. Any other character starts a
            // simple comparison.
            if (IsLogicalOperator(clause[pos]))
            {
                ++pos;
                do
                {
                    string sz = ProcessClause(clause, ref pos);
                    if (!String.IsNullOrEmpty(sz))
                    {
                        return sz;
                    }
                }
                while (pos < clause.Length && clause[pos] != ')');
                // Steps past the compound clause's own closing parenthesis.
                ++pos;
            }
            else
            {
                // Takes the text up to the next closing parenthesis as one comparison. For (cn=a),
                // with pos at the c, CheckClause sees cn=a and pos moves just past the ).
                int nextRightParen = clause.IndexOf(')', pos);
                string sz = CheckClause(clause.Substring(pos, nextRightParen - pos));
                pos = nextRightParen + 1;
                if (!String.IsNullOrEmpty(sz))
                {
                    return sz;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Check that the specified LDAP query string is syntactically correct.
        /// </summary>
        /// <param name="filter">The LDAP query.</param>
        /// <returns>A localized message if the LDAP query is incorrect; otherwise <see langword="string.Empty" />.</returns>
        public static string ValidateFilter(string filter)
        {
            // Uses the normal level, which also rejects doubled opening parentheses.
            return ValidateFilter(filter, LdapValidationLevel.Normal);
        }

        public static string ValidateFilter(string filter, LdapValidationLevel validationLevel)
        {
            // Null and empty filters get the blank-query message before any other check runs.
            if (string.IsNullOrEmpty(filter))
                return Localize.LocalDirectoryEntrySet_ValidateFilter_An_ldap_query_string_cannot_be_blank;
            filter = RemoveWhitespace(filter);
            // A doubled opening parenthesis, as in (&((cn=a))), is reported as unnecessary unless
            // the caller asked for it to be ignored.
            if (validationLevel != LdapValidationLevel.IgnoreAdditionalParenthesis &&
                filter.IndexOf("((", StringComparison.Ordinal) != -1)
            {
                return Localize.LocalDirectoryEntrySet_ValidateFilter_Your_ldap_query_contains_unnecessary_parentheses;
            }
            if (!BalanceParentheses(filter))
            {
                return Localize.LocalDirectoryEntrySet_ValidateFilter_Opening_and_closing_parentheses_are_not_correctly_matched;
            }
            // Walks the first top-level clause. For (&(cn=a)(sn=b)) the walk sees the & at 1,
            // checks cn=a and then sn=b, and ends with pos at 15, the full length, so the filter
            // passes.
            int pos = 0;
            string result = ProcessClause(filter, ref pos);
            // With extra parentheses allowed, a doubled parenthesis ends the walk early, so the
            // rest is checked only at the normal level.
            if (String.IsNullOrEmpty(result) && pos < filter.Length && validationLevel != LdapValidationLevel.IgnoreAdditionalParenthesis)
            {
                // Text left over after the first clause is reported as mismatched parentheses. For
                // example, in (cn=a)(sn=b) the walk stops at 6 of 12 characters.
                return Localize.LocalDirectoryEntrySet_ValidateFilter_Opening_and_closing_parentheses_are_not_correctly_matched;
            }
            return result;
        }

        /// <summary>
        /// Handler signatures for EntryFound, EntryAdded and EntryRemoved; each handler receives
        /// this set as the sender.
        /// </summary>
        public delegate void DirectoryEntryFound
            (object sender, DirectoryEntryFoundEventArgs eventArgs);
        public delegate void DirectoryEntryAdded
            (object sender, DirectoryEntrySetChangeEventArgs eventArgs);
        public delegate void DirectoryEntryRemoved
            (object sender, DirectoryEntrySetChangeEventArgs eventArgs);

        /// <summary>
        /// This event is raised when a new lde is supplied via a DirectorySearch
        /// </summary>
        public event DirectoryEntryFound EntryFound;
        /// <summary>
        /// Raised from OnInsertComplete once an entry is in both the list and the GUID map.
        /// </summary>
        public event DirectoryEntryAdded EntryAdded;
        /// <summary>
        /// Raised from OnRemoveComplete for a mapped entry, and from OnClearComplete for each entry
        /// that was in the map.
        /// </summary>
        public event DirectoryEntryRemoved EntryRemoved;

        /// <summary>
        /// Test that the lde can be added to the collection
        /// </summary>
        /// <param name="lde"></param>
        /// <returns></returns>
        private bool CanAdd(LocalDirectoryEntry lde)
        {
            // The same acceptance test that OnInsertComplete applies after an insert. Checking it
            // first lets Add return false without inserting and then backing out.
            bool bCanAdd = false;

            // Entries have to have an object guid and not already in the collection
            if (lde.HasObjectGuid && !lde.IsNonEntity)
            {
                Guid guid = lde.ObjectGuid;
                if (!DirectoryEntryMap.ContainsKey(guid))
                {
                    bCanAdd = true;
                }
            }
            return bCanAdd;
        }

        /// <summary>
        /// Add a LocalDirectoryEntry to the collection
        /// </summary>
        /// <param name="lde"></param>
        /// <returns></returns>
        public bool Add(LocalDirectoryEntry lde)
        {
            if (lde == null)
            {
                throw new ArgumentNullException("lde");
            }

            bool bCanAdd;
            // Only the GUID test runs under the lock on this set; the insert itself happens after
            // the lock is released.
            lock (this)
            {
                bCanAdd = CanAdd(lde);
            }

            if (bCanAdd)
            {
                // List.Add runs OnValidate, OnInsert and OnInsertComplete, and the last of these
                // maps the GUID and raises EntryAdded.
                List.Add(lde);

                // Each property name the entry carries becomes a required property, so later
                // searches through this set load it too.
                foreach (string property in lde.PropertyValues.Keys)
                {
                    if (!RequiredProperties.Contains(property))
                    {
                        RequiredProperties.Add(property);
                    }
                }
            }
            return bCanAdd;
        }

        /// <summary>
        /// Remove a LocalDirectoryEntry from the collection
        /// </summary>
        /// <param name="lde"></param>
        /// <returns></returns>
        public bool Remove(LocalDirectoryEntry lde)
        {
            if (lde == null)
            {
                throw new ArgumentNullException("lde");
            }

            bool bCanRemove = false;
            // Membership is judged by GUID through the map.
            if (Contains(lde))
            {
                bCanRemove = true;
            }

            if (bCanRemove)
            {
                // List.Remove leads to OnRemoveComplete, which drops the GUID from the map and
                // raises EntryRemoved.
                List.Remove(lde);
            }
            return bCanRemove;
        }

        /// <summary>
        /// Get the LocalDirectoryEntry at the specified index.
        /// </summary>
        public LocalDirectoryEntry this[int index]
        {
            get
            {
                LocalDirectoryEntry lde;
                lock (this)
                {
                    // An index at or past Count raises IndexOutOfRangeException here.
                    if (index >= List.Count)
                    {
                        throw new IndexOutOfRangeException();
                    }

                    lde = ((LocalDirectoryEntry)List[index]);
                }
                return lde;
            }
        }

        /// <summary>
        /// Returns true if this set contains the corresponding entry based on its guid.
        /// </summary>
        /// <param name="lde"></param>
        /// <returns></returns>
        public bool Contains(LocalDirectoryEntry lde)
        {
            if (lde == null)
            {
                throw new ArgumentNullException("lde");
            }
            // A lookup by ObjectGuid, so two different instances with the same GUID count as the
            // same member.
            return DirectoryEntryMap.ContainsKey(lde.ObjectGuid);
        }

        /// <summary>
        /// Returns true if the set is empty
        /// </summary>
        public bool IsEmptySet
        {
            // The narrowing Create overload and BuilderLDAPQuery use this to skip work on an empty
            // set.
            get { return (List.Count == 0); }
        }

        /// <summary>
        /// Returns the set that is the intersection of two sets.
        /// </summary>
        /// <param name="otherLDESet"></param>
        /// <returns></returns>
        public LocalDirectoryEntrySet Intersection(LocalDirectoryEntrySet otherLDESet)
        {
            // The result starts with no required properties of its own; Add gives it the property
            // names of the entries it receives.
            LocalDirectoryEntrySet intersectionSet = new LocalDirectoryEntrySet();
            LocalDirectoryEntrySet smallerSet;
            LocalDirectoryEntrySet largerSet;

            // Iterating the smaller set keeps the number of lookups to its size: sets of 3 and
            // 1000 entries take 3 GUID lookups into the larger one. The result keeps the smaller
            // set's order.
            if (Count > otherLDESet.Count)
            {
                smallerSet = otherLDESet;
                largerSet = this;
            }
            else
            {
                smallerSet = this;
                largerSet = otherLDESet;
            }

            foreach (LocalDirectoryEntry lde in smallerSet)
            {
                if (largerSet.Contains(lde))
                {
                    intersectionSet.Add(lde);
                }
            }
            return intersectionSet;
        }

        /// <summary>
        /// Returns the set that is the union of two sets.
        /// </summary>
        /// <param name="otherLDESet"></param>
        /// <returns></returns>
        public LocalDirectoryEntrySet Union(LocalDirectoryEntrySet otherLDESet)
        {
            // This set's entries come first. Add drops any entry of the other set whose GUID is
            // already present, so each GUID appears once.
            LocalDirectoryEntrySet unionSet = new LocalDirectoryEntrySet();

            foreach (LocalDirectoryEntry lde in this)
            {
                unionSet.Add(lde);
            }

            foreach (LocalDirectoryEntry lde in otherLDESet)
            {
                unionSet.Add(lde);
            }

            return unionSet;
        }

        /// <summary>
        /// Returns an LDAP query string that is in effect a union function clause for all the
        /// distinguished names in the set.
        /// </summary>
        public string BuilderLDAPQuery
        {
            get
            {
                // Builds one equality test on the distinguished name per member. One member gives
                // (attr=value), two or more are wrapped as (|(attr=a)(attr=b)), and an empty set
                // gives an empty string.
                StringBuilder sb = new StringBuilder();
                if (!IsEmptySet)
                {
                    if (Count > 1)
                    {
                        sb.Append("(");
                        sb.Append("|");
                    }
                    foreach (LocalDirectoryEntry lde in this)
                    {
                        sb.Append("(");
                        sb.Append(DirectoryAttributes.DistinguishedName);
                        sb.Append("=");
                        // Reads the first loaded value of the distinguished-name property, so
                        // every member needs that property loaded.
                        string distinguishedName = (string)lde.PropertyValues[DirectoryAttributes.DistinguishedName][0];
                        // Escaping asterisks as well keeps a * in a name from acting as a
                        // wildcard.
                        sb.Append(EscapeForLDAPQuery(distinguishedName, true));
                        sb.Append(")");
                    }
                    if (Count > 1)
                    {
                        sb.Append(")");
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Returns the live collection rather than a copy; callers that change it change what this
        /// set loads next.
        /// </summary>
        public StringCollection RequiredProperties
        {
            get { return requiredProperties; }
        }

        /// <summary>
        /// Returns the set that is the difference of two sets.
        /// </summary>
        /// <param name="otherLDESet"></param>
        /// <returns></returns>
        public LocalDirectoryEntrySet Difference(LocalDirectoryEntrySet otherLDESet)
        {
            // Keeps this set's order and drops every entry whose GUID appears in the other set.
            LocalDirectoryEntrySet differenceSet = new LocalDirectoryEntrySet();
            foreach (LocalDirectoryEntry lde in this)
            {
                if (!otherLDESet.Contains(lde))
                {
                    differenceSet.Add(lde);
                }
            }

            return differenceSet;
        }

        /// <summary>
        /// EscapeForLDAPQuery
        /// </summary>
        /// <param name="query"></param>
        /// <param name="asterisk"></param>
        /// <returns></returns>
        public static string EscapeForLDAPQuery(string query, bool asterisk)
        {
            // Null and empty input come back unchanged.
            if (String.IsNullOrEmpty(query))
            {
                return query;
            }

            // Replaces filter special characters with a backslash and two hex digits. With
            // asterisk true, a*(b) becomes a\2a\28b\29; the slash is escaped as well.
            StringBuilder strbuild = new StringBuilder();

            foreach (char c in query)
            {
                switch (c)
                {
                    case '*':
                        // When asterisk is false, a * passes through unchanged and still acts as a
                        // wildcard in the filter.
                        if (asterisk)
                        {
                            strbuild.Append("\\2a");
                        }
                        else
                        {
                            strbuild.Append(c);
                        }
                        break;

                    case '\\':
                        strbuild.Append("\\5c");
                        break;

                    case '(':
                        strbuild.Append("\\28");
                        break;

                    case ')':
                        strbuild.Append("\\29");
                        break;

                    case '\0':
                        strbuild.Append("\\00");
                        break;

                    case '/':
                        strbuild.Append("\\2f");
                        break;

                    default:
                        strbuild.Append(c);
                        break;
                }
            }
            return strbuild.ToString();
        }

        public static DirectoryEntry RootDSESearchRoot
        {
            get
            {
                lock(_rootDSELock)
                {                    
                    // Rebuilt when missing or when more than 300000 ms of Environment.TickCount
                    // have passed since the last build; callers inside that window share one
                    // DirectoryEntry.
                    if (_rootDSESearchRoot == null || (Environment.TickCount - birthday > 300000))
                    {
                        try
                        {
                            string cachedValue;
                            // The rootDSE entry is read only for its defaultNamingContext and is
                            // disposed at once. The search root is a new entry bound to that
                            // naming context.
                            using (DirectoryEntry patheticInvalidNamingContextPiece_of_shitThing = new DirectoryEntry("LDAP://rootDSE"))
                            {
                                cachedValue =
                                    (string) patheticInvalidNamingContextPiece_of_shitThing.Properties["defaultNamingContext"].Value;
                            }

                            _rootDSESearchRoot = new DirectoryEntry("LDAP://" + cachedValue);

                            birthday = Environment.TickCount;
                        }
                        catch (System.Exception)
                        {
                            // On any failure the getter returns null, and the next call tries
                            // again because a null cache always triggers a rebuild.
                            _rootDSESearchRoot = null;
                        }
                    }
                    return _rootDSESearchRoot;
                }
            }
        }

        /// <summary>
        /// Performs the specific directory search
        /// </summary>
        /// <param name="SearchRoot"></param>
        /// <param name="ldapQuery"></param>
        /// <param name="deep"></param>
        /// <param name="sortOption"></param>
        /// <param name="maxResults"></param>
        protected void DoSearch(LocalDirectoryEntry SearchRoot, string ldapQuery, bool deep, SortOption sortOption, int maxResults)
        {
            // The first attempt can be followed by up to four retries, five attempts in all, and
            // the last failure is rethrown.
            int retryCount = 0;
            bool allGood = false;

            do
            {
                // Create the search root
                try
                {
                    // Recorded on every attempt so WriteXml can save the search instead of the
                    // member list.
                    this._searchParameters =
                        new DirectorySearchParameters(SearchRoot, ldapQuery, deep, sortOption);

                    DirectorySearcher searcher;

                    // With no usable root entry, the static Root is used if set. Otherwise the
                    // first attempt uses the forest searcher and the retries switch to the
                    // rediscovered one.
                    if (SearchRoot == null || SearchRoot.IsNonEntity)
                    {
                        // Use Root lde if available
                        if (Root != null)
                        {
                            searcher = new DirectorySearcher(Root.GetDirectoryEntry());
                        }

                        // Use the RootDSE derived searchroot
                        else if (retryCount == 0)
                            searcher = LocalDirectoryForest.DirectorySearcher;
                        else
                            searcher = LocalDirectoryForest.RediscoveredDirectorySearcher;
                    }
                    else if (SearchRoot == null)
                    {
                        searcher = new DirectorySearcher(RootDSESearchRoot);
                    }
                    else
                    {
                        // A real entry searches from its own directory entry.
                        searcher = new DirectorySearcher(SearchRoot.GetDirectoryEntry());
                    }

                    // Disposing the searcher at the end of each attempt also covers attempts that
                    // throw.
                    using (searcher)
                    {
                        // Loads the required properties and makes RequiredProperties refer to the
                        // searcher's collection.
                        AddRequiredProperties(searcher);
                        // With a page size set, the server returns results in pages of up to 1000,
                        // so large result sets are read across several pages.
                        searcher.PageSize = 1000; // max
                        // Leaves deleted objects out of the results.
                        searcher.Tombstone = false; // default here
                        searcher.CacheResults = false; // because retrieval is enumerable so no polling required
                        searcher.Filter = ldapQuery;
                        // Subtree covers everything below the root; OneLevel returns only the
                        // root's immediate children.
                        if (deep)
                        {
                            searcher.SearchScope = SearchScope.Subtree;
                        }
                        else
                        {
                            searcher.SearchScope = SearchScope.OneLevel;
                        }
                        if (sortOption != null)
                        {
                            searcher.Sort = sortOption;
                        }

                        using(SearchResultCollection results = searcher.FindAll())
                        {
                            int numFound = 0;
                            foreach (SearchResult searchResult in results)
                            {
                                LocalDirectoryEntry entry = LocalDirectoryEntry.Create(searchResult, searcher.PropertiesToLoad);
                                // Only results that Add accepts raise EntryFound, and a handler
                                // can set CancelSearch to stop reading further results.
                                if (Add(entry))
                                {
                                    DirectoryEntryFoundEventArgs deEventArgs = new DirectoryEntryFoundEventArgs(entry);
                                    OnEntryFound(deEventArgs);

                                    if (deEventArgs.CancelSearch)
                                    {
                                        break;
                                    }
                                }
                                // numFound counts every result read, including those Add refused.
                                // Because the limit is checked after a result is handled, a
                                // maxResults of zero or less still reads one result.
                                numFound++;
                                if (numFound >= maxResults)
                                {
                                    break;
                                }
                            }
                        }                        
                    }
                    // Entries added before a failure stay in the set. A retry does not duplicate
                    // them, because Add refuses GUIDs it already holds.
                    allGood = true;
                }
                catch(System.Exception)
                {
                    // Before each retry the cached rootDSE root is cleared and the loop waits
                    // retryCount squared times 500 ms: 500, 2000, 4500 and then 8000 ms.
                    if (retryCount < 4)
                    {
                        retryCount++;

                        lock (_rootDSELock)
                        {
                            _rootDSESearchRoot = null;
                        }

                        Thread.Sleep(retryCount*retryCount*500);

                        continue;
                    }
                    throw;
                }

            } while (!allGood);
        }

        /// <summary>
        /// Calls to methods marked Conditional("VERBOSE") are compiled only when that symbol is
        /// defined.
        /// </summary>
        [Conditional("VERBOSE")]
        private static void DebugPrintSearchComplete()
        {
        }

        [Conditional("VERBOSE")]
        private static void DebugPrintHitCount(string ldapQuery, int count)
        {
        }

        [Conditional("VERBOSE")]
        private static void DebugPrintEntryFound(LocalDirectoryEntry lde)
        {
        }

        [Conditional("VERBOSE")]
        private static void DebugPrintSearcherPath(DirectorySearcher directorySearcher)
        {
        }

        [Conditional("VERBOSE")]
        private static void DebugPrintRetrySearch(LocalDirectoryEntry SearchRoot, string ldapQuery, bool deep, int retryCount)
        {
        }

        [Conditional("VERBOSE")]
        private static void DebugPrintDoSearch(LocalDirectoryEntry SearchRoot, string ldapQuery, bool deep, int maxResults)
        {
        }

        /// <summary>
        /// Add the required properties to the collection
        /// </summary>
        /// <param name="directorySearcher"></param>
        protected void AddRequiredProperties(DirectorySearcher directorySearcher)
        {
            // Merges RequiredProperties into the searcher's PropertiesToLoad without duplicates,
            // then points requiredProperties at that collection, so later additions through Add go
            // into the searcher's list object.
            foreach (string property in RequiredProperties)
            {
                if (!directorySearcher.PropertiesToLoad.Contains(property))
                {
                    directorySearcher.PropertiesToLoad.Add(property);
                }
            }
            requiredProperties = directorySearcher.PropertiesToLoad;
        }

        protected Dictionary<Guid, LocalDirectoryEntry> DirectoryEntryMap
        {
            get { return directoryEntryMap; }
        }

        /// <summary>
        /// Override to respond to clear operations
        /// </summary>
        protected override void OnClearComplete()
        {
            // CollectionBase has already emptied the list, so EntryRemoved handlers see an empty
            // set. The map still holds the old entries and is cleared only after the events.
            base.OnClearComplete();
            foreach(LocalDirectoryEntry lde in DirectoryEntryMap.Values)
            {
                OnEntryRemoved(new DirectoryEntrySetChangeEventArgs(lde));
            }
            DirectoryEntryMap.Clear();
        }

        /// <summary>
        /// Override to limit inserted entries.
        /// </summary>
        protected override void OnValidate(object value)
        {
            // base.OnValidate rejects null, and the type test then accepts only
            // LocalDirectoryEntry or a subclass, which the casts in the indexer and
            // OnInsertComplete depend on.
            base.OnValidate(value);
            Type typeLdeSet = typeof(LocalDirectoryEntry);
            Type typeOfValue = value.GetType();

            if (typeOfValue != typeLdeSet && 
                !typeOfValue.IsSubclassOf(typeLdeSet))
            {
                throw new ArgumentException(
                    String.Format("Attempting to add object of type '{0}' that is not LocalDirectoryEntry or subclass", typeOfValue.FullName),
                    "value");
            }
        }

        /// <summary>
        /// Handlers run synchronously, on the thread that changed the set.
        /// </summary>
        protected virtual void OnEntryAdded(DirectoryEntrySetChangeEventArgs e)
        {
            if (EntryAdded != null)
            {
                EntryAdded(this, e);
            }
        }

        protected virtual void OnEntryRemoved(DirectoryEntrySetChangeEventArgs e)
        {
            if (EntryRemoved != null)
            {
                EntryRemoved(this, e);
            }
        }

        protected virtual void OnEntryFound(DirectoryEntryFoundEventArgs e)
        {
            if (EntryFound != null)
            {
                EntryFound(this, e);
            }
        }

        /// <summary>
        /// Overriden to prevent replacement based on index. Not useful to us.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // Replacing by index is refused; no hook here would swap the old and new GUIDs in the
            // map.
            throw new NotSupportedException("Set not supported in this collection");
        }

        /// <summary>
        /// Only allows entries to be appended to the end of the list.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        protected override void OnInsert(int index, object value)
        {
            // Only appends are allowed: an insert at index Count works, any other index throws, so
            // list order stays insertion order.
            if (index != InnerList.Count)
            {
                throw new NotSupportedException("Insertion to arbitrary point in list not supported");
            }
            base.OnInsert(index, value);
        }

        /// <summary>
        /// Caches the Guid after insertion for fast search. The insertion backs out by removing the new
        /// entry for this set.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);

            bool addedEntry = false;
            LocalDirectoryEntry lde = (LocalDirectoryEntry)value;
            lock (this)
            {
                // An entry that reaches the list without passing CanAdd fails this test and is
                // taken back out; a second insert of a known GUID through the IList interface is
                // one such case.
                if (lde.HasObjectGuid && !lde.IsNonEntity)
                {
                    Guid guid = lde.ObjectGuid;
                    if (!DirectoryEntryMap.ContainsKey(guid))
                    {
                        DirectoryEntryMap[guid] = lde;
                        addedEntry = true;
                    }
                }
            }

            if (addedEntry)
            {
                OnEntryAdded(new DirectoryEntrySetChangeEventArgs(lde));
            }
            else
            {
                // Removing through InnerList skips the remove hooks, so no EntryRemoved is raised
                // for the rejected entry.
                InnerList.RemoveAt(index);
            }
        }

        /// <summary>
        /// Remove the guid from the search
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);

            bool removedEntry = false;
            LocalDirectoryEntry lde = (LocalDirectoryEntry)value;
            // Only entries that were mapped raise EntryRemoved.
            if (DirectoryEntryMap.ContainsKey(lde.ObjectGuid))
            {
                DirectoryEntryMap.Remove(lde.ObjectGuid);
                removedEntry = true;
            }

            if (removedEntry)
            {
                OnEntryRemoved(new DirectoryEntrySetChangeEventArgs(lde));
            }
        }

        #region IXmlSerializable Members

        /// <summary>
        /// IXmlSerializable method
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            // The XML layout is defined entirely by ReadXml and WriteXml, so no schema is
            // returned.
            return null;
        }

        /// <summary>
        /// Reads the required property names from the XML.
        /// </summary>
        /// <param name="reader"></param>
        private void ReadRequiredProperties(XmlReader reader)
        {
            // Reads each RequiredProperty element under the current RequiredProperties element and
            // adds names not already present. Disposing the subtree reader leaves the outer reader
            // on that element's end tag, and the Read after it moves on to the next sibling.
            using (XmlReader requiredPropertiesReader = reader.ReadSubtree())
            {
                if (requiredPropertiesReader.ReadToDescendant("RequiredProperty"))
                {
                    // ReadElementContentAsString moves past each element, so the loop stops at the
                    // first node that is not a RequiredProperty.
                    while (requiredPropertiesReader.Name == "RequiredProperty")
                    {
                        string s = requiredPropertiesReader.ReadElementContentAsString();
                        if (!RequiredProperties.Contains(s))
                        {
                            RequiredProperties.Add(s);
                        }
                    }
                }
            }
            reader.Read();
        }

        private void ReadMembers(XmlReader reader)
        {
            using (XmlReader membersReader = reader.ReadSubtree())
            {
                // Builds one GUID query per Member element and ORs them when there is more than
                // one; a single member's query is used bare.
                if (membersReader.ReadToDescendant("Member"))
                {
                    int countMembers = 0;
                    StringBuilder stringBuilder = new StringBuilder();

                    while (membersReader.Name == "Member")
                    {
                        stringBuilder.Append(StandardQueries.ObjectWithGuid(new Guid(membersReader.ReadElementContentAsString())));
                        countMembers++;
                    }

                    string query = string.Empty;
                    if (countMembers > 1)
                    {
                        query = string.Format("(|{0})", stringBuilder);
                    }
                    else
                    {
                        query = stringBuilder.ToString();
                    }

                    // Runs a deep forest-wide search for those GUIDs, then moves the hits into
                    // this set.
                    LocalDirectoryEntrySet lde = Create(query, RequiredProperties, null);
                    foreach (LocalDirectoryEntry entry in lde)
                    {
                        Add(entry);
                    }
                    // Clearing empties only the temporary set; the entries stay in this set.
                    lde.Clear();
                }
            }
            reader.Read();
        }


        /// <summary>
        /// IXmlSerializable method
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            // The layout matches WriteXml: the root start tag, a RequiredProperties element, then
            // either DirectorySearchParameters with an optional SearchRoot or a Members list, then
            // the end tag.
            reader.ReadStartElement();
            // Required properties are read first so that the search or member lookup below loads
            // them.
            ReadRequiredProperties(reader);

            if (reader.Name == "DirectorySearchParameters")
            {
                // Rebuild the content from search query
                XmlSerializer serializer = XmlSerializationFactory.Create(typeof(DirectorySearchParameters));
                this._searchParameters = serializer.Deserialize(reader) as DirectorySearchParameters;

                if (reader.Name == "SearchRoot")
                {
                    reader.ReadStartElement();
                    this._searchParameters.SearchRoot = LocalDirectoryEntry.Create(reader);
                    reader.ReadEndElement();
                }

                // The saved search is rerun with no result limit, so the set reflects the
                // directory at load time rather than the saved membership.
                DoSearch(_searchParameters.SearchRoot, _searchParameters.LDAPQuery, _searchParameters.Deep, _searchParameters.SortOption, int.MaxValue);
            }
            else
            {
                ReadMembers(reader);
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// IXmlSerializable method
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("RequiredProperties");
            // Collects the property names found on the members, without duplicates, through the
            // dictionary keys; the RequiredProperties collection itself is not written.
            Dictionary<string, bool> properties = new Dictionary<string, bool>();
            foreach (LocalDirectoryEntry lde in this)
            {
                foreach (string propertyName in lde.PropertyValues.Keys)
                {
                    properties[propertyName] = true;
                }
            }

            foreach (string property in properties.Keys)
            {
                writer.WriteElementString("RequiredProperty", property);
            }
            writer.WriteEndElement();

            // A set that came from a search saves its parameters and its optional root entry. Any
            // other set saves its member GUIDs, which ReadMembers looks up again on load.
            if (_searchParameters != null)
            {
                XmlSerializer serializer = XmlSerializationFactory.Create(_searchParameters.GetType());
                serializer.Serialize(writer, _searchParameters);

                if (_searchParameters.SearchRoot != null)
                {
                    writer.WriteStartElement("SearchRoot");
                    _searchParameters.SearchRoot.Save(writer);
                    writer.WriteEndElement();
                }
            }
            else
            {
                writer.WriteStartElement("Members");
                foreach (LocalDirectoryEntry lde in this)
                {
                    writer.WriteElementString("Member", lde.ObjectGuid.ToString());
                }
                writer.WriteEndElement();
            }
            writer.Flush();
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// IComparable method to compare LocalDirectoryEntry sets.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>0 if equal, 1 if this set is larger, otherwise -1</returns>
        public int CompareTo(object obj)
        {
            // Null and non-set objects compare as smaller. Sets of equal size are compared entry
            // by entry in list order with Equals, and any mismatch gives -1, so the same members
            // in a different order do not give 0.
            LocalDirectoryEntrySet otherSet = obj as LocalDirectoryEntrySet;
            if (otherSet == null)
            {
                return -1;
            }

            // Check for collection size equality
            if (otherSet.Count > Count)
            {
                return -1;
            }
            else if (Count > otherSet.Count)
            {
                return 1;
            }

            // Check individual entries
            for (int i = 0; i < Count; i++)
            {
                if (!this[i].Equals(otherSet[i]))
                {
                    return -1;
                }
            }
            return 0;
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The clone shares the same search parameters object and the same entry instances;
            // only the list, the map and the required-property collection are new.
            LocalDirectoryEntrySet clone = new LocalDirectoryEntrySet();
            clone._searchParameters = this._searchParameters;
            foreach (string s in RequiredProperties)
            {
                clone.RequiredProperties.Add(s);
            }
            foreach (LocalDirectoryEntry lde in this)
            {
                clone.Add(lde);
            }

            return clone;
        }

        #endregion

        #region IEnumerable<LocalDirectoryEntry> Members

        IEnumerator<LocalDirectoryEntry> IEnumerable<LocalDirectoryEntry>.GetEnumerator()
        {
            // Used when the set is treated as IEnumerable<LocalDirectoryEntry>, as LINQ does. A
            // plain foreach over the set binds to CollectionBase's public enumerator instead.
            // Entries come out in insertion order.
            foreach (LocalDirectoryEntry lde in InnerList)
            {
                yield return lde;
            }
        }

        #endregion
    }
}
