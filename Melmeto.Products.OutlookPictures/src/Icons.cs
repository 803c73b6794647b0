/*
 * The program's icons (Icons.resx; blank placeholders), read through a resource manager like a
 * Designer resource class, and the bitmap conversions the ribbon uses on them.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;
using Melmeto.Common.UI;

namespace Melmeto.Products.OutlookPictures
{
    internal static class Icons
    {
        /// <summary>
        /// Cached manager, created on the first read of ResourceManager and reused for every later
        /// lookup.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the embedded resource's namespace-qualified name in
                // this assembly, or GetObject throws MissingManifestResourceException on the first
                // lookup.
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Melmeto.Products.OutlookPictures.Icons", typeof(Icons).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Left null unless set, in which case ResourceManager looks up resources for the current
        /// UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        private static Icon Get(string name)
        {
            // A name absent from the resources yields null; a resource of another type makes this
            // cast throw InvalidCastException.
            return (Icon)ResourceManager.GetObject(name, Culture);
        }

        /// <summary>
        /// Each property does a fresh lookup on every read, passing a key that must match the
        /// resource name exactly, case included.
        /// </summary>
        internal static Icon Product { get { return Get("Product"); } }
        internal static Icon about { get { return Get("about"); } }
        internal static Icon arrow_right_green { get { return Get("arrow_right_green"); } }
        internal static Icon book_blue_edit { get { return Get("book_blue_edit"); } }
        internal static Icon book_blue_view { get { return Get("book_blue_view"); } }
        internal static Icon error { get { return Get("error"); } }
        internal static Icon id_card_add { get { return Get("id_card_add"); } }
        internal static Icon id_card_add_many { get { return Get("id_card_add_many"); } }
        internal static Icon id_card_delete { get { return Get("id_card_delete"); } }
        internal static Icon monitor_rgb { get { return Get("monitor_rgb"); } }
        internal static Icon painting { get { return Get("painting"); } }
        internal static Icon refresh { get { return Get("refresh"); } }
        internal static Icon sign_forbidden { get { return Get("sign_forbidden"); } }
        internal static Icon sign_stop { get { return Get("sign_stop"); } }
        internal static Icon sign_warning { get { return Get("sign_warning"); } }
    }

    /// <summary>
    /// The icon-to-bitmap conversions of IconLibrary as extension methods, as the ribbon code calls them.
    /// </summary>
    internal static class IconExtensions
    {
        /// <summary>
        /// Forwards to IconLibrary so callers can write icon.ToSmallBitmap(); the large variant
        /// below forwards the same way.
        /// </summary>
        public static Bitmap ToSmallBitmap(this Icon icon)
        {
            return IconLibrary.ToSmallBitmap(icon);
        }

        public static Bitmap ToLargeBitmap(this Icon icon)
        {
            return IconLibrary.ToLargeBitmap(icon);
        }
    }
}
