/*
 * Returns a new bitmap of the requested size with the source stretched to fill it using
 * high-quality bicubic sampling. The source bitmap is left untouched. A null source, or a target
 * with any side under 1 pixel, yields null.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Melmeto.QRCode.Windows.Forms
{
    internal static class BitmapExtensions
    {
        internal static Bitmap HighQualityResize(this Bitmap originalBitmap, Size newSize)
        {
            if (null == originalBitmap)
            {
                return null;
            }

            if(1 > newSize.Width || 1 > newSize.Height)
            {
                return null;
            }

            var newBitmap = new Bitmap(newSize.Width, newSize.Height);

            using (var graphics = Graphics.FromImage(newBitmap))
            {
                var destRect = new Rectangle(0, 0, newSize.Width, newSize.Height);
                var srcRect = new Rectangle(0, 0, originalBitmap.Width, originalBitmap.Height);
                
                // The transparent clear means any pixels the draw does not fully cover keep zero
                // alpha.
                graphics.Clear(Color.Transparent);
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
                graphics.CompositingQuality = CompositingQuality.HighQuality;

                // DrawImage's three-point form takes upper-left, upper-right and lower-left
                // corners; these describe an unrotated rectangle of the new size.
                var parallelogram = new[] 
                {
                    new Point(0,0),
                    new Point(destRect.Width, 0),
                    new Point(0, destRect.Height)
                };

                var imageAttributes = new ImageAttributes();
                // With TileFlipXY, bicubic sampling near the source edges reads mirrored pixels
                // instead of blending in empty surroundings, which avoids a faint border.
                imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
                
                graphics.DrawImage(originalBitmap, 
                    parallelogram, 
                    srcRect, 
                    GraphicsUnit.Pixel, 
                    imageAttributes);
                imageAttributes.Dispose();
            }

            return newBitmap;
        }
    }
}
