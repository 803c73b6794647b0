/*
 * Colour transformations used when photos are rendered.
 */
using System.Drawing.Imaging;

namespace Melmeto.Products.OutlookPictures
{
    public static class ImageManipulator
    {
        /// <summary>
        /// Turns colour into grey by luminance (0.3 R + 0.59 G + 0.11 B), keeping alpha.
        /// </summary>
        public static ColorMatrix GrayScaleMatrix
        {
            get
            {
                return new ColorMatrix(new[]
                {
                    new[] { 0.3f, 0.3f, 0.3f, 0f, 0f },
                    new[] { 0.59f, 0.59f, 0.59f, 0f, 0f },
                    new[] { 0.11f, 0.11f, 0.11f, 0f, 0f },
                    new[] { 0f, 0f, 0f, 1f, 0f },
                    new[] { 0f, 0f, 0f, 0f, 1f }
                });
            }
        }
    }
}
