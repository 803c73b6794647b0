/*
 * Own helper, written from its callers (Options and Signatures panels call icon.ToSmallBitmap()): the
 * extension form of IconLibrary.ToSmallBitmap(Icon), which 028 holds as a plain static method.
 */
using System.Drawing;
using Melmeto.Common.UI;

namespace Melmeto.Connectors.OutlookSettings
{
    internal static class IconExtensions
    {
        public static Bitmap ToSmallBitmap(this Icon icon)
        {
            return IconLibrary.ToSmallBitmap(icon);
        }
    }
}
