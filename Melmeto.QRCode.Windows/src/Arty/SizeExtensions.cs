/*
 * Size helpers for scaling: uniform fitting into a rectangle, and scaling with each side forced to
 * a given parity.
 */
using System.Drawing;

namespace Melmeto.QRCode.Windows.Arty
{
    public static class SizeExtensions
    {
        /// <summary>
        /// Divides by the larger size-to-box ratio so both sides fit, anchored at the box's
        /// top-left; e.g. 200x100 into 100x100 gives ratios 2 and 1, so 100x50.
        /// </summary>
        public static Rectangle FitInto(this Size sizeToFit, Rectangle boundingBoxToFitInto)
        {
            var widthRatio = (double) sizeToFit.Width/(double) boundingBoxToFitInto.Width;
            var heightRatio = (double) sizeToFit.Height/(double) boundingBoxToFitInto.Height;

            var greater = System.Math.Max(widthRatio, heightRatio);

            return new Rectangle(boundingBoxToFitInto.Left, boundingBoxToFitInto.Top, (int)(sizeToFit.Width / greater), (int)(sizeToFit.Height / greater));
        }

        /// <summary>
        /// Adds one when the parity differs, so the result is never below the input.
        /// </summary>
        public static int MatchParity(bool isEven, int intToChange)
        {
            if (isEven)
            {
                if (1 == intToChange % 2)
                {
                    intToChange++;
                }
            }
            else if (intToChange % 2 == 0)
            {
                intToChange++;
            }
            return intToChange;
        }

        /// <summary>
        /// Truncates each scaled side, then bumps it to the requested parity; e.g. 15x10 at 0.5
        /// with even gives 7x5, then 8x6.
        /// </summary>
        public static Size ScaleAndMatchParity(this Size startSize, double scaleFactor, bool even)
        {
            var s = startSize;
            s.Width = (int) (startSize.Width*scaleFactor);
            s.Width = MatchParity(even, s.Width);
            s.Height = (int) (startSize.Height*scaleFactor);
            s.Height = MatchParity(even, s.Height);
            return s;
        }
    }
}
