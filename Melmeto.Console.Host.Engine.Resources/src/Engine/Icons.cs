// Own engine code: the console's shared icons (Melmeto.Console.Resources.Icons), read from Engine/Icons.resx.
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Melmeto.Console.Resources
{
    /// <summary>
    /// The icons the console and its plug-ins share.
    /// </summary>
    public static class Icons
    {
        /// <summary>
        /// Created on the first read of ResourceManager and then reused by every icon getter.
        /// </summary>
        private static ResourceManager s_ResourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (s_ResourceManager == null)
                    s_ResourceManager = new ResourceManager("Melmeto.Console.Host.Engine.Resources.Engine.Icons", typeof(Icons).Assembly);
                return s_ResourceManager;
            }
        }

        /// <summary>
        /// Passed to each lookup. When it is null, ResourceManager.GetObject uses the current UI
        /// culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        private static Icon Get(string name)
        {
            // Every icon property calls this on each read, so each read is a fresh resource
            // lookup. A missing name yields null, and a resource that is not an Icon fails the
            // cast.
            return (Icon)ResourceManager.GetObject(name, Culture);
        }

        public static Icon Activity { get { return Get("Activity"); } }
        public static Icon Clock { get { return Get("Clock"); } }
        public static Icon DisabledModifier { get { return Get("DisabledModifier"); } }
        public static Icon Error { get { return Get("Error"); } }
        public static Icon Melmeto { get { return Get("Melmeto"); } }
        public static Icon Preferences { get { return Get("Preferences"); } }
        public static Icon Settings { get { return Get("Settings"); } }
        public static Icon UACShield { get { return Get("UACShield"); } }
        public static Icon ok { get { return Get("ok"); } }
    }
}
