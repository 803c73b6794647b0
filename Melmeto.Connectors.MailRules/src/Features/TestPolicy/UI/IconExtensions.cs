using System.Drawing;
using Melmeto.Common.UI;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI
{
    /// <summary>
    /// The icon conversions the Test Policy panels call on icons.
    /// </summary>
    internal static class IconExtensions
    {
        public static Bitmap ToLargeBitmap(this Icon icon)
        {
            return IconLibrary.ToLargeBitmap(icon);
        }
    }
}
