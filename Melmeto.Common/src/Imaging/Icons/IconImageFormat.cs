/*
 * Describes an icon image by size and bits per pixel, and maps bit depths to GDI+ pixel formats
 * and display text. PossibleImageFormats crosses five depths with seven sizes to give 35 formats.
 * CompareTo orders formats by largest area first, then by highest depth.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace Melmeto.Common.Imaging.Icons
{
    /// <summary>
    /// Simple representation of common icon image formats
    /// </summary>
    public class IconImageFormat : IComparable, IComparable<IconImageFormat>
    {
        /// <summary>
        /// Members start at 0 and run from largest to smallest, in the same order as PossibleSizes,
        /// so each value matches its index in that array.
        /// </summary>
        public enum CommonIconSizes
        {
            Icon256x256 = 0,
            Icon128x128,
            Icon64x64,
            Icon48x48,
            Icon32x32,
            Icon24x24,
            Icon16x16
        }

        /// <summary>
        /// Ordered from deepest to shallowest. These are the only depths that
        /// PixelFormatFromBitsPerPixel maps and HumanReadableBitsPerPixel names.
        /// </summary>
        public static int[] PossibleBitsPerPixel = new int[] { 32, 24, 8, 4, 1 };

        public static Size[] PossibleSizes = new Size[]{
            new Size(256, 256),
            new Size(128, 128),
            new Size(64, 64),
            new Size(48, 48),
            new Size(32, 32),
            new Size(24, 24),
            new Size(16, 16)
        };

        private int _bitsPerPixel;
        private Size _imageSize;

        /// <summary>
        /// Leaves Size at 0 by 0 and BitsPerPixel at 0 until they are set.
        /// </summary>
        public IconImageFormat()
        {
        }

        public IconImageFormat(Size size, int bitsPerPixel)
        {
            this.Size = size;
            this.BitsPerPixel = bitsPerPixel;
        }

        public IconImageFormat(IconImageFormat other)
        {
            this.Size = other.Size;
            this.BitsPerPixel = other.BitsPerPixel;
        }

        /// <summary>
        /// Builds a new array on each read, with depth as the outer loop. The first seven entries
        /// are 32-bit sizes from 256 down to 16, the next seven are 24-bit, and so on.
        /// </summary>
        public static IconImageFormat[] PossibleImageFormats
        {
            get
            {
                List<IconImageFormat> result = new List<IconImageFormat>();
                foreach (var bpp in PossibleBitsPerPixel)
                {
                    foreach (var size in PossibleSizes)
                    {
                        result.Add(new IconImageFormat(size, bpp));
                    }
                }
                return result.ToArray();
            }
        }

        public virtual int BitsPerPixel
        {
            get
            {
                return _bitsPerPixel;
            }
            set
            {
                _bitsPerPixel = value;
            }
        }

        public virtual Size Size
        {
            get
            {
                return _imageSize;
            }
            set
            {
                _imageSize = value;
            }
        }

        /// <summary>
        /// True for any depth except 32; for example, 24 and 8 both give true.
        /// </summary>
        public bool BitmapIsTransparent
        {
            get
            {
                return this.BitsPerPixel != 32;
            }
        }

        public bool BitmapIsIndexed
        {
            get
            {
                // Depths 1, 4 and 8 give true; 24 and 32 give false.
                return this.BitsPerPixel < 16;
            }
        }

        public bool BitmapIsPng
        {
            get
            {
                // Checks only the width, so any 256-pixel-wide format counts, whatever its height
                // or depth.
                return Size.Width == 256;
            }
        }

        public Bitmap NewBitmap() {
            // Any depth other than the five listed reaches the Bitmap constructor as
            // PixelFormat.Undefined.
            return new Bitmap(Size.Width, Size.Height, PixelFormatFromBitsPerPixel(BitsPerPixel));
        }        

        public static string HumanReadableBitsPerPixel(int bpp)
        {
            switch (bpp)
            {
                case 1:
                    return "Monochrome (1bit)";
                case 4:
                    return "16 colours (4bit)";
                case 8:
                    return "256 colours (8bit)";
                case 24:
                    return "True colours (24bit)";
                case 32:
                    return "RGB/A [Vista] (32bit)";
                default:
                    // Unlisted depths still get text; for example, 16 gives "Unknown format
                    // (16bit)".
                    return String.Format("Unknown format ({0}bit)", bpp);
            }
        }

        /// <summary>
        /// For the five listed depths this is the inverse of BitsPerPixelFromPixelFormat. Anything
        /// else maps to Undefined, which maps back to 0.
        /// </summary>
        public static PixelFormat PixelFormatFromBitsPerPixel(int bpp)
        {
            switch (bpp)
            {
                case 1:
                    return PixelFormat.Format1bppIndexed;
                case 4:
                    return PixelFormat.Format4bppIndexed;
                case 8:
                    return PixelFormat.Format8bppIndexed;
                case 24:
                    return PixelFormat.Format24bppRgb;
                case 32:
                    return PixelFormat.Format32bppArgb;
                default:
                    return PixelFormat.Undefined;
            }
        }

        public static int BitsPerPixelFromPixelFormat(PixelFormat pixelFormat)
        {
            if (pixelFormat == PixelFormat.Format32bppArgb)
                return 32;

            if (pixelFormat == PixelFormat.Format24bppRgb)
                return 24;

            if (pixelFormat == PixelFormat.Format8bppIndexed)
                return 8;

            if (pixelFormat == PixelFormat.Format4bppIndexed)
                return 4;

            if (pixelFormat == PixelFormat.Format1bppIndexed)
                return 1;

            // Every other format returns 0, including Format32bppRgb and the 16-bit formats.
            return 0;
        }

        public int CompareTo(object obj)
        {
            // obj must be an IconImageFormat: the as cast turns anything else into null, and the
            // typed overload then reads Size from it.
            return this.CompareTo(obj as IconImageFormat);
        }

        public int CompareTo(IconImageFormat other)
        {
            int result = 0;

            // Subtracting this from other puts larger formats first in an ascending sort. For
            // example, this 32x32 (area 1024) against other 48x48 (2304) gives 1280, so this sorts
            // after. Equal areas fall back to depth, with the higher depth first.
            result = (other.Size.Width * other.Size.Height) - (this.Size.Width * this.Size.Height);

            if (result == 0)
                result = other.BitsPerPixel - this.BitsPerPixel;

            return result;
        }

        public override string ToString()
        {
            // For example, 48x48 at 8 bits prints "48x48 256 colours (8bit)".
            return String.Format("{0}x{1} {2}", Size.Width, Size.Height, HumanReadableBitsPerPixel(BitsPerPixel));
        }
    }
}
