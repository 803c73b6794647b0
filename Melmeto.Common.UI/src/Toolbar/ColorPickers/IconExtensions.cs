/*
 * Own helper, written from its caller (LogoColorPicker calls icon.ToSmallBitmap()): the extension
 * form of IconLibrary.ToSmallBitmap(Icon).
 */
using System.Drawing;

namespace Melmeto.Common.UI.Toolbar.ColorPickers
{
    internal static class IconExtensions
    {
        public static Bitmap ToSmallBitmap(this Icon icon)
        {
            return IconLibrary.ToSmallBitmap(icon);
        }
    }
}
