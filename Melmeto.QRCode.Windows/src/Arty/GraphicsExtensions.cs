/*
 * Graphics helpers used by the logo compositor and the renderer. DrawImageCentred draws a bitmap
 * scaled by a factor and centred in an area. It can first resize the image to multiples of 16
 * pixels. HighQualityForDrawing raises compositing and smoothing quality.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Melmeto.QRCode.Windows.Forms;

namespace Melmeto.QRCode.Windows.Arty
{
    internal static class GraphicsExtensions
    {
        public static void DrawImageCentred(this Graphics inGraphics, Bitmap inImageToDraw, float scaling, Size graphicsSize, bool twoStepResize = true)
        {
            // Adding 0.5 before truncating rounds to the nearest pixel, e.g. area 100, image 41,
            // scaling 1 gives (100 - 41) / 2 = 29.5, which becomes 30.
            var offsetX = (int)(0.5 + GetOffset(graphicsSize.Width, inImageToDraw.Width, scaling));
            var offsetY = (int)(0.5 + GetOffset(graphicsSize.Height, inImageToDraw.Height, scaling));

            // The area is shrunk by the offset on both sides, so in that example the image is
            // drawn 40 pixels wide; rounding can stretch or squeeze it by a pixel.
            var destinationRect = new Rectangle(offsetX, offsetY, graphicsSize.Width - 2 * offsetX, graphicsSize.Height - 2 * offsetY);

            Bitmap resizedImage = null;
            if (twoStepResize)
            {
                // Rounds the scaled size up to a multiple of 16 and always adds at least one step,
                // e.g. 41 gives 3.56, truncated to 3, so 48; exactly 32 also gives 48.
                var resizedWidth = 16 * (int)(1.0f + inImageToDraw.Width * scaling / 16.0f);
                var resizedHeight = 16 * (int)(1.0f + inImageToDraw.Height * scaling / 16.0f);

                inImageToDraw = resizedImage = inImageToDraw.HighQualityResize(new Size(resizedWidth, resizedHeight));
            }

            inGraphics.PixelOffsetMode = PixelOffsetMode.Half;
            inGraphics.DrawImage(inImageToDraw, destinationRect);
            // Only the intermediate copy is disposed; the caller's bitmap is left as it was.
            resizedImage?.Dispose();
        }

        public static void HighQualityForDrawing(this Graphics inGraphics)
        {
            inGraphics.CompositingQuality = CompositingQuality.HighQuality;
            inGraphics.SmoothingMode = SmoothingMode.HighQuality;
        }

        private static float GetOffset(float larger, float smaller, float scaling)
        {
            // This is half the difference between the area and the scaled image, and it is
            // negative when the scaled image is larger than the area.
            return ((larger - (scaling * smaller)) / 2.0f);
        }
    }
}
