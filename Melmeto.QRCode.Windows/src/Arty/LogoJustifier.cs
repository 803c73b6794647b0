/*
 * Pads an image with a background colour so its width and height become an odd whole number of
 * scaled cells, keeping the image centred. CalculateJustifiedImageSize computes the padded size.
 * CreateJustifiedImage draws the original at the centring offsets given by GetOffsetPixelCount.
 * RoundUpToOdd supplies the odd cell counts.
 */
using System;
using System.Drawing;

namespace Melmeto.QRCode.Windows.Arty
{
    internal static class LogoJustifier
    {
        internal static Size CalculateJustifiedImageSize(int originalWidth, int originalHeight, int cellSizePixels, float scalingApplied)
        {
            if (0 >= originalWidth)
            {
                throw new ArgumentException("originalWidth must be > 0");
            }

            if (0 >= originalHeight)
            {
                throw new ArgumentException("originalHeight must be > 0");
            }

            if (0 > cellSizePixels)
            {
                throw new ArgumentException("cellSizePixels must be >= 0");
            }

            var scaledCellSizePixels = scalingApplied * cellSizePixels;

            // Counts how many scaled cells the width needs, rounds that up to odd and converts
            // back to pixels, e.g. 110 pixels with 20-pixel cells gives 5.5, then 7, then 140; 100
            // pixels gives exactly 5, so 100.
            var newWidth = (int)(RoundUpToOdd(originalWidth / (double)scaledCellSizePixels) * scaledCellSizePixels);
            // The original width's evenness is passed on, which keeps the later centring offset a
            // whole pixel when the parities end up equal.
            newWidth = SizeExtensions.MatchParity(originalWidth % 2 == 0, newWidth);

            var newHeight = (int)(RoundUpToOdd(originalHeight / (double)scaledCellSizePixels) * scaledCellSizePixels);
            newHeight = SizeExtensions.MatchParity(originalHeight % 2 == 0, newHeight);

            return new Size(newWidth, newHeight);
        }

        internal static Bitmap CreateJustifiedImage(int cellSizePixels,
                                                    Bitmap originalImage,
                                                    Color backColor,
                                                    float scalingApplied)
        {
            if (null != originalImage)
            {
                var size = CalculateJustifiedImageSize(originalImage.Width, originalImage.Height, cellSizePixels, scalingApplied);
                // If the padded size were smaller than the image, GetOffsetPixelCount would throw
                // here.
                var xOffset = GetOffsetPixelCount(size.Width, originalImage.Width);
                var yOffset = GetOffsetPixelCount(size.Height, originalImage.Height);

                var justifiedImage = new Bitmap(size.Width, size.Height);

                using (var graphics = Graphics.FromImage(justifiedImage))
                {
                    graphics.Clear(backColor);
                    graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bicubic;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                    // The image is drawn at the offsets with no explicit destination size, over
                    // the backColor fill.
                    graphics.DrawImage(originalImage, xOffset, yOffset);
                }

                return justifiedImage;
            }

            // A null image yields null rather than a padded blank.
            return null;
        }

        internal static int GetOffsetPixelCount(int largerSize, int smallerSize)
        {
            if (smallerSize > largerSize)
            {
                throw new ArgumentException("smallerSize cannot be greater than largerSize");
            }

            // Integer division truncates, so an odd difference puts the extra pixel on the right
            // or bottom, e.g. 31 gives 15.
            return (largerSize - smallerSize) / 2;
        }

        internal static int RoundUpToOdd(double number)
        {
            // Ceiling first, then an even result is bumped up by one, e.g. 4.0 gives 5, 4.2 gives
            // 5 and 5.0 stays 5.
            int nextInt = (int)Math.Ceiling(number);

            if (0 == nextInt % 2)
            {
                nextInt += 1;
            }

            return nextInt;
        }
    }
}
