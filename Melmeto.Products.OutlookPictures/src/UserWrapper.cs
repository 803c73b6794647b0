/*
 * Matches a photo or a directory entry to exactly one directory object and records how the match
 * went. Name lookups escape the hint, search by ambiguous name resolution plus an optional extra
 * attribute, limit results to groups, contacts, users and inetOrgPerson objects, then settle on no
 * match, one match, a single exact CN match, or an ambiguous set. Assigning DistinguishedName
 * instead searches by the entry's object GUID. ResolutionType, LDEResolved and AmbiguousSet carry
 * the outcome, and whether the match already has a photo decides between Resolved and
 * ResolvedWithExistingImage.
 */
using System;
using System.Collections.Specialized;
using System.DirectoryServices;
using System.Linq;
using System.Text;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.Products.OutlookPictures.UI;

namespace Melmeto.Products.OutlookPictures
{
    public class UserWrapper : LocalDirectoryEntryPresentation
    {
        #region properties
        /// <summary>
        /// Holds the DirectoryEntry given to DistinguishedName; while it is null, the Filter setter
        /// adds the object-class restriction.
        /// </summary>
        private DirectoryEntry _distingushedName;
        private bool _overwriteImage;
        private ResolutionStatus _resolutionType;
        private LocalDirectoryEntrySet _results;
        private LocalDirectoryEntrySet _ambiguousSet;
        private LocalDirectoryEntry _ldeResolved;
        private PictureWrapper _picture;
        /// <summary>
        /// Attributes to load; the first, DisplayName, is also the sort key for results.
        /// </summary>
        private StringCollection _properties = new StringCollection();
        private string _filter = string.Empty;

        private string TargetAttribute { get; set; }

        public static string UsersContactsGroupsAndInetOrgPerson
        {
            get
            {
                return StandardQueries.OR("(objectclass=group)",
                       StandardQueries.OR(StandardQueries.Contacts,
                       StandardQueries.OR(StandardQueries.Users,
                       "(objectclass=inetOrgPerson)")));
            }

        }

        /// <summary>
        /// Presence filter: "thumbnailPhoto" gives "(thumbnailPhoto=*)".
        /// </summary>
        public static string HasThumbnailPhoto(string targetAttribute)
        {
            return string.Format("({0}=*)", targetAttribute);
        }

        private string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;

                // The object-class restriction is added only for name searches; GUID searches set
                // DistinguishedName first, so their filter is used as given.
                if (DistinguishedName == null && !string.IsNullOrEmpty(_filter))
                {
                    _filter =
                        StandardQueries.AND(_filter, UsersContactsGroupsAndInetOrgPerson);
                }
            }
        }

        public string ExtraMatchingAttribute { get; set; }

        #endregion properties

        #region DirectoryEntry constructors
        /// <summary>
        /// Reads the entry's existing photo and account status through PictureWrapper; no search
        /// runs, so ResolutionType keeps its default.
        /// </summary>
        public UserWrapper(LocalDirectoryEntry lde, string targetAttribute, string extraMatchingAttribute)
            :this(lde, new PictureWrapper(lde, targetAttribute), targetAttribute, extraMatchingAttribute)

        {
            TargetAttribute = targetAttribute;
            ExtraMatchingAttribute = extraMatchingAttribute;
        }

        public UserWrapper(LocalDirectoryEntry lde, PictureWrapper pictureWrapper, string targetAttribute, string extraMatchingAttribute)
            : base(lde)
        {
            Picture = pictureWrapper;
            TargetAttribute = targetAttribute;
            ExtraMatchingAttribute = extraMatchingAttribute;
        }

        public System.DirectoryServices.DirectoryEntry DistinguishedName
        {
            get
            {
                return _distingushedName;
            }
            set
            {
                // Must be stored before ResolveFile, so the Filter setter sees a non-null value
                // and skips the object-class clause.
                _distingushedName = value;
                ResolveFile(_distingushedName);
            }
        }
        #endregion DirectoryEntry constructors

        #region Image constructors
        /// <summary>
        /// The hint is the file name without folder or extension: "C:\Photos\Sales Team.jpg"
        /// searches for "Sales Team". Resolution already ran in the chained constructor, so only
        /// FileName is new here.
        /// </summary>
        public UserWrapper(string imageFilename, string targetAttribute, string extraMatchingAttribute)
            : this(System.IO.Path.GetFileNameWithoutExtension(imageFilename), new PictureWrapper(imageFilename), targetAttribute, extraMatchingAttribute)
        {
            FileName = imageFilename;
            TargetAttribute = targetAttribute;
            ExtraMatchingAttribute = extraMatchingAttribute;
        }
        #endregion Image constructors

        #region AD constructor
        public UserWrapper(string hint, PictureWrapper picture, string targetAttribute, string extraMatchingAttribute)
            : base(null)
        {
            Picture = picture;
            // TargetAttribute and ExtraMatchingAttribute must be set before ResolveUser, because
            // SetProperties reads both.
            TargetAttribute = targetAttribute;
            ExtraMatchingAttribute = extraMatchingAttribute;
            // An empty or null hint skips the directory query.
            if (string.IsNullOrEmpty(hint))
            {
                _resolutionType = ResolutionStatus.NotResolved;
            }
            else
            {
                ResolveUser(hint, extraMatchingAttribute);
            }
        }

        #endregion AD constructor

        #region Resolve methods
        private void ResolveFile(DirectoryEntry nameToFind)
        {
            SetProperties();
            // Expects at least one objectGuid value, read as the GUID's bytes.
            Filter = StandardQueries.ObjectWithGuid(LocalDirectoryEntry.Create(nameToFind).ObjectGuid);
            SearchAD();
        }

        private void ResolveUser(string hint, string extraMatchingAttribute)
        {
            SetProperties();
            SetFilter(hint, extraMatchingAttribute);
            SearchAD(hint);
        }

        private void SetProperties()
        {
            // Filled once; later resolutions on the same instance reuse the list, so a changed
            // TargetAttribute or ExtraMatchingAttribute is not picked up.
            if (_properties.Count == 0)
            {
                _properties.Add(DirectoryAttributes.DisplayName);
                _properties.Add(TargetAttribute);
                _properties.Add(DirectoryAttributes.Name);
                _properties.Add(DirectoryAttributes.GroupType);
                _properties.Add("department");
                _properties.Add("jobTitle");
                _properties.Add("title");

                if (!string.IsNullOrEmpty(ExtraMatchingAttribute))
                {
                    _properties.Add(ExtraMatchingAttribute);
                }
            }
        }

        private void SetFilter(string hint, string extraMatchingAttribute)
        {
            // Example: hint "Sales (EU)" gives "(anr=Sales \28EU\29)"; with extra attribute
            // employeeID it is ORed with "(employeeID=Sales \28EU\29)", and the Filter setter then
            // ANDs in the object classes.
            string escapedHint = EscapeFilterValue(hint);
            string anrOption = string.Format("(anr={0})", escapedHint);

            if (string.IsNullOrEmpty(extraMatchingAttribute))
            {
                Filter = anrOption;
            }
            else
            {
                string attributeOption = string.Format("({0}={1})", extraMatchingAttribute, escapedHint);

                Filter = StandardQueries.OR(anrOption, attributeOption);
            }
        }

        private void SearchAD()
        {
            SearchAD(string.Empty);
        }

        private void SearchAD(string hint)
        {
            // Searches below ADBrowser.LDESearchRoot, loading only _properties and sorting
            // ascending by display name.
            _results =
                LocalDirectoryEntrySet.Create(
                    UI.ADBrowser.LDESearchRoot,
                    Filter,
                    _properties,
                    true,
                    new SortOption(_properties[0], SortDirection.Ascending));

            // No results leave no match, one is taken as it is, and several are narrowed to a
            // single exact CN match or else kept as ambiguous.
            if (_results.Count == 0)
            {
                _resolutionType = ResolutionStatus.NotResolved;
            }
            else if (_results.Count == 1)
            {
                ResolveSearchADResolved(_results[0]);
            }
            else if (_results.Count > 1)
            {
                // GUID searches pass an empty hint, so with several results they always end
                // ambiguous.
                LocalDirectoryEntry perfectMatch = FindExactMatch(hint);

                if (perfectMatch == null)
                {
                    ResolveSearchADAmbiguous();
                }
                else
                {
                    ResolveSearchADResolved(perfectMatch);
                }
            }
        }

        private void ResolveSearchADAmbiguous()
        {
            _resolutionType = ResolutionStatus.Ambiguous;
            _ambiguousSet = _results;
        }

        private void ResolveSearchADResolved(LocalDirectoryEntry resolved)
        {
            // Resolved when the match has no photo yet or overwriting was chosen before the
            // search; otherwise ResolvedWithExistingImage.
            if (resolved.PropertyValues[TargetAttribute].Count == 0
                || _overwriteImage)
            {
                _resolutionType = ResolutionStatus.Resolved;
            }
            else
            {
                _resolutionType = ResolutionStatus.ResolvedWithExistingImage;
            }
            // Keeps its own LocalDirectoryEntry built from the search result.
            _ldeResolved = new LocalDirectoryEntry(resolved);
        }
        #endregion Resolve methods

        #region Helper methods
        private LocalDirectoryEntry FindExactMatch(string hint)
        {
            LocalDirectoryEntry exactMatch = null;

            // Case-insensitive CN comparison in the current culture; two or more equal CNs give
            // null, so the caller reports the set as ambiguous.
            if (!string.IsNullOrEmpty(hint))
            {
                var comparer = StringComparer.CurrentCultureIgnoreCase;

                var exactMatchSet =
                    _results.Where(entry => comparer.Equals(entry.CN, hint));

                if (exactMatchSet.Count() == 1)
                {
                    exactMatch = exactMatchSet.ElementAt(0);
                }
            }
            return exactMatch;
        }

        /// <summary>
        /// Escapes LDAP filter special characters as a backslash plus two hex digits, so "a*b"
        /// becomes "a\2ab"; null becomes an empty string and every other character passes through.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            var escaped = new StringBuilder();
            foreach (char c in value ?? string.Empty)
            {
                switch (c)
                {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '*': escaped.Append(@"\2a"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }

        #endregion Helper methods
        #region properties
        public bool OverwriteImage
        {
            get
            {
                return _overwriteImage;
            }
            set
            {
                _overwriteImage = value;
                // Setting either true or false marks the wrapper Resolved, even when the search
                // found nothing or several entries.
                _resolutionType = ResolutionStatus.Resolved;
            }
        }
        public string FileName
        {
            get;
            set;
        }
        public ResolutionStatus ResolutionType
        {
            get
            {
                return _resolutionType;
            }
        }

        public LocalDirectoryEntry LDEResolved
        {
            get
            {
                return _ldeResolved;
            }
            // Can be replaced from outside without changing ResolutionType; the two are not kept
            // in step here.
            set
            {
                _ldeResolved = value;
            }
        }

        public LocalDirectoryEntrySet AmbiguousSet
        {
            get
            {
                // Set only in the ambiguous case, where it is the full result set.
                return _ambiguousSet;
            }
        }

        public PictureWrapper Picture
        {
            get
            {
                return _picture;
            }
            set
            {
                _picture = value;
            }
        }
        #endregion properties
    }
}
