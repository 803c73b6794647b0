/*
 * Carries the settings for one directory search: the entry to start from, an LDAP filter string,
 * whether to search below the root's immediate level, and a sort option. The parameterless
 * constructor lets XmlSerializer build it, and because SearchRoot is excluded from XML only the
 * query, depth flag and sort option round-trip.
 */
using System.DirectoryServices;
using System.Xml.Serialization;

namespace Melmeto.DirectoryServices
{
    #region -- DirectorySearchParameters class --

    public class DirectorySearchParameters
    {
        private LocalDirectoryEntry _searchRoot;
        private string _ldapQuery;
        private bool _deep;
        private SortOption _sortOption;

        /// <summary>
        /// Assigns through the properties, so the result matches setting each property in turn.
        /// </summary>
        public DirectorySearchParameters(LocalDirectoryEntry searchRoot, string ldapQuery, bool deep, SortOption sortOption)
        {
            SearchRoot = searchRoot;
            LDAPQuery = ldapQuery;
            Deep = deep;
            SortOption = sortOption;
        }

        public DirectorySearchParameters()
        {
            // parameterless constructor required by XmlSerializer
        }

        public SortOption SortOption
        {
            get
            {
                return _sortOption;
            }
            set
            {
                _sortOption = value;
            }
        }

        public string LDAPQuery
        {
            get
            {
                return _ldapQuery;
            }
            set
            {
                _ldapQuery = value;
            }
        }

        public bool Deep
        {
            get
            {
                return _deep;
            }
            set
            {
                _deep = value;
            }
        }

        /// <summary>
        /// Not written to XML, so a deserialized instance has a null SearchRoot until a caller sets
        /// one.
        /// </summary>
        [XmlIgnore]
        public LocalDirectoryEntry SearchRoot
        {
            get
            {
                return _searchRoot;
            }
            set
            {
                _searchRoot = value;
            }
        }
    }

    #endregion // DirectorySearchParameters class
}
