/*
 * Renders an IconHolder to a bitmap of the requested size by reading its backing stream through
 * VistaIcon. If a modifier is set, it renders the modifier recursively at the same size and draws
 * it unscaled at the top-left corner. A null holder yields null.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Common.Imaging.Icons
{
    public static class IconHolderExtensions
    {
        public static Bitmap ToBitmap(this IconHolder iconHolder, Size imageSize)
        {
            if (iconHolder == null)
                return null;

            VistaIcon mainIcon = new VistaIcon(iconHolder.BackingStream);
            Bitmap mainBitmap = mainIcon.ToBitmap(imageSize);

            if (iconHolder.Modifier != null)
            {
                using (var graphics = Graphics.FromImage(mainBitmap))
                using (var modifierBitmap = iconHolder.Modifier.ToBitmap(imageSize))
                {
                    graphics.DrawImageUnscaled(modifierBitmap, Point.Empty);
                    graphics.Flush();
                }
            }

            return mainBitmap;
        }
    }
}
