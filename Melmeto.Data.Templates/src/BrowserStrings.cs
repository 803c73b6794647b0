/*
 * Holds the fixed list of browser user-agent strings offered by BrowserIdEditor, each with a
 * display key and icon, and looks entries up by key.
 */
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Data.Templates.Resources;

namespace Melmeto.Data.Templates
{
    public static class BrowserStrings
    {
        public static string DefaultKey = "IE8 on Windows 7";
        public static string DefaultValue = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0)";
        private static readonly Bitmap _defaultIcon = Icons.IE7_8_16;

        /// <summary>
        /// Static initializers run in textual order, so DefaultKey, DefaultValue and the default
        /// icon are already set when this list is built, which copies their values at that moment.
        /// </summary>
        public static List<BrowserString> Items = new List<BrowserString>
            {
                new BrowserString {Key = "IE6 on Windows XP", Value = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)", Icon = Icons.IE6_16},
                new BrowserString {Key = "IE7 on Windows Vista", Value = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0)", Icon = Icons.IE7_8_16},
                new BrowserString {Key = DefaultKey, Value = DefaultValue, Icon = _defaultIcon},
                new BrowserString {Key = "IE9 on Windows 7", Value = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0)", Icon = Icons.IE9_16}
            };

        public struct BrowserString
        {
            public Bitmap Icon;
            public string Key;
            public string Value;
        }

        /// <summary>
        /// Returns the first entry whose key contains the text, ignoring case; e.g. "windows 7"
        /// finds the IE8 entry, which precedes IE9. No match gives a default struct with null Key,
        /// Value and Icon.
        /// </summary>
        public static BrowserString FindBrowserString(string substring)
        {
            string searchString = substring.ToUpper();
            foreach (BrowserString bs in Items)
            {
                if (bs.Key.ToUpper().Contains(searchString))
                {
                    return bs;
                }
            }
            return new BrowserString();
        }
        
        /// <summary>
        /// Exact, case-sensitive key match; a miss gives the same empty struct.
        /// </summary>
        public static BrowserString GetBrowserString(string key)
        {
            foreach (BrowserString bs in Items)
            {
                if (bs.Key == key)
                {
                    return bs;
                }
            }
            return new BrowserString();
        }
    }
}
