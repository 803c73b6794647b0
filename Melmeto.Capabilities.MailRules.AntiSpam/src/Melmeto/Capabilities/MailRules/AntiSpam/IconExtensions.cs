using System.Drawing;
using Melmeto.Common.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    /// <summary>
    /// The icon-to-bitmap conversions of IconLibrary as extension methods, as the panels call them.
    /// </summary>
    internal static class IconExtensions
    {
        public static Bitmap ToSmallBitmap(this Icon icon)
        {
            return IconLibrary.ToSmallBitmap(icon);
        }
    }
}
