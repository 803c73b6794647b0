using System;
using System.IO;
using Melmeto.Compression.FileSystem;

namespace Melmeto.Compression.Zip
{
    /// <summary>
    /// A zip file item filter that filters an item based on its entire file path.
    /// </summary>
    internal class FullNameFilter : Filter
    {
        private string m_fullName;
        private bool m_caseSensitive;

        /// <summary>
        /// Gets the full name of the zip file the the filter filters on.
        /// </summary>
        public string FullName
        {
            get { return m_fullName; }
        }
        /// <summary>
        /// Gets whether the filter filters item name comparisons in a 
        /// case sensitve or insensitive manner.
        /// </summary>
        public bool CaseSensitive
        {
            get { return m_caseSensitive; }
        }


        /// <summary>
        /// Initializes a new instance of FullNameFilter that applies to files.
        /// </summary>
        /// <param name="fullName">The full path and file name to match items against.</param>
        public FullNameFilter(String fullName) : this(fullName, FilterScope.File) { }
        
        
        /// <summary>
        /// Initializes a new instance of FullNameFilter.
        /// </summary>
        /// <param name="fullName">
        /// The full path and file name to match items against.
        /// A preceding '>' character indictaes that the file names in zip files are case sensitive. 
        /// Omit the first character to make file names case-insensitive.
        /// </param>
        /// <param name="scope">Indicates the type of items the filter applies to.</param>
        /// <exception cref="ArgumentNullException"><paramref name="fullName"/> is a null reference</exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="fullName"/> is empty or consists only of whitespace characters.
        /// <para/>
        /// -or-<para/>
        /// <paramref name="fullName"/> is a relative path.
        /// </exception>
        public FullNameFilter(String fullName, FilterScope scope) : base(scope)
        {
            if (fullName == null)
                throw new ArgumentNullException("fullName");
            
            // Only trailing whitespace is trimmed, so leading spaces stay part of the name. The
            // relative-path check below then rejects them, because GetFullPath changes such a
            // string.
            fullName = fullName.TrimEnd(); // remove trailing whitespace
            
            // The emptiness test runs before the '>' prefix is stripped. Because of that, a lone
            // ">" passes this test, reaches GetFullPath as an empty string, and throws
            // ArgumentException from there.
            if (fullName.Length == 0)
                throw new ArgumentException("The full name is an empty string, or contains only whitespace.", "fullName");
            
            // determine case sensitivity
            if (fullName.StartsWith(">"))
            {
                m_caseSensitive = true;
                // Only one leading '>' is removed. With ">>C:\a", the remaining ">C:\a" goes on to
                // the path check.
                fullName = fullName.Remove(0, 1);
            }

            try
            {
                // A name is accepted only if GetFullPath gives back exactly the same string, so
                // the test is stricter than rooted versus relative. For example, "C:\a\..\b"
                // becomes "C:\b" and is rejected, and so is anything with the wrong separators.
                // Invalid path characters make GetFullPath throw ArgumentException, which is not
                // caught here and so reaches the caller.
                if (Path.GetFullPath(fullName) != fullName)
                    throw new ArgumentException("The full name cannot be a relative path.", "fullName");
            }
            catch (PathTooLongException e)
            {
                // Too-long names are reported as a file-system IO error with no item attached,
                // rather than as an argument error, so callers must catch both kinds.
                throw new FileSystemIOException("The item's full name is too long : " + fullName, (FileSystemItem)null, e);
            }
            
            m_fullName = fullName;
        }


        /// <summary>
        /// Determines whether a zip file item matches the filter.
        /// </summary>
        /// <param name="item">The item to compare against the the filter.</param>
        /// <returns>true if the item matches the filter, false otherwise</returns>
        public override bool IsItemMatching(FileSystemItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // An item outside the filter's scope, such as a folder when the scope is files, counts
            // as matching. The filter therefore lets through anything it does not apply to instead
            // of rejecting it.
            if (!IsItemInScope(item))
                return true;

            // String.Compare here uses the current culture. Case-insensitive matching can
            // therefore differ between machines with different culture settings.
            int result = String.Compare(item.FullName, FullName, !CaseSensitive);
            return (result == 0);
        }
    }
}
