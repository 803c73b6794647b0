/*
 * Holds one photo's bytes, taken from a file, a stream, an image or a directory entry's photo
 * attribute, and renders them to a new PNG or JPEG stream at a requested size. ManipulateImage
 * does the work: it picks rectangles from the orientation and the fill or fit choice, draws onto a
 * white 32-bit bitmap with optional greyscale, and stamps a prohibited-sign badge in the
 * bottom-right corner for disabled accounts. SetADStatus must run before a render for that badge
 * to reflect the account, and the resized badge bitmaps are shared by all instances behind a lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

using Melmeto.Common.Extensions;
using Melmeto.Common.Imaging;
using Melmeto.Common.Imaging.Icons;
using Melmeto.DirectoryServices;

namespace Melmeto.Products.OutlookPictures
{
    public class PictureWrapper : ImageHolder
    {
        /// <summary>
        /// One icon source for every badge; resized bitmaps of it are cached in _modifiers.
        /// </summary>
        private static VistaIcon _iconModifier = new VistaIcon(Icons.sign_forbidden);
        /// <summary>
        /// Guards every lookup and add on the shared _modifiers cache, and every draw from its
        /// bitmaps.
        /// </summary>
        private static object _theDoor = new object();
        /// <summary>
        /// Badge bitmaps keyed by target picture size; entries are added and reused but never
        /// removed or disposed here, so each distinct size keeps one bitmap for the life of the
        /// process.
        /// </summary>
        private static Dictionary<Size, Bitmap> _modifiers = new Dictionary<Size, Bitmap>();

        /// <summary>
        /// True means the account is enabled. It is false until SetADStatus runs, and false draws
        /// the badge whenever a render asks for the disabled modifier, so pictures built without
        /// SetADStatus show it.
        /// </summary>
        public bool ADAccountStatus { get; set; }

        public string DisplayDimensions
        {
            get
            {
                // Placeholder silhouettes show no dimensions or size text.
                if (IsDefaultImage) return string.Empty;
                return string.Format("Dimensions: {0} x {1}", Size.Width, Size.Height);
            }
        }

        public string DisplaySize
        {
            get
            {
                if (IsDefaultImage) return string.Empty;
                // Bytes of the stored stream, not of a render: 51,200 bytes gives 50 KB, 1,500
                // bytes gives 1.46 KB.
                return string.Format("Size: {0} KB", Math.Round((decimal)BackingStream.Length / 1024, 2));
            }
        }

        public bool IsDefaultImage { get; private set; }

        public bool IsImageValid
        {
            get
            {
                // Decodes the bytes and touches RawFormat to force a read; only
                // OutOfMemoryException and NullReferenceException count as invalid, and any other
                // exception leaves the getter.
                bool valid = false;
                try
                {
                    using (Image image = CreateObject())
                    {
                        var format = image.RawFormat;
                        image.ToString();
                        valid = true;
                    }
                }
                catch (OutOfMemoryException)
                {
                }
                catch (NullReferenceException)
                {
                }
                return valid;
            }
        }


        /// <summary>
        /// Gates greyscale: true only for pictures from a file path or an Image, so photos from a
        /// stream or the directory are never greyed.
        /// </summary>
        private bool _manipulate = true;
        public PictureWrapper(string filePath)
            : base(new Uri(filePath))
        {
            IsDefaultImage = false;
            _manipulate = true;
        }

        /// <summary>
        /// Loads the first value of the photo attribute as raw bytes; an entry without one gets the
        /// silhouette for its object type. The account status is read either way.
        /// </summary>
        public PictureWrapper(LocalDirectoryEntry lde, string targetAttribute)
        {
            _manipulate = false;
            IsDefaultImage = false;

            // set the image out of the picture attributes
            if (lde.PropertyValues[targetAttribute].Count > 0)
            {
                BackingStream = new MemoryStream((byte[])lde.PropertyValues[targetAttribute][0]);
            }
            else
            {
                SetSilhouetteImage(lde.ObjectType);
            }

            SetADStatus(lde);
        }

        /// <summary>
        /// Groups get the group silhouette and every other object type the person one;
        /// IsDefaultImage then blanks the display texts.
        /// </summary>
        public void SetSilhouetteImage(ObjectType objType = ObjectType.Person)
        {
            BackingStream = Program.DirectResources.GetStream(objType == ObjectType.Group ? "resources/group%20silhouette.png" : "resources/silhouette.png");
            IsDefaultImage = true;
        }

        /// <summary>
        /// Takes the bytes from the caller but still reads the entry's account status for the
        /// badge.
        /// </summary>
        public PictureWrapper(LocalDirectoryEntry lde, Stream imageStream)
            : base(imageStream, Size.Empty, null, null)
        {
            _manipulate = false;
            IsDefaultImage = false;

            SetADStatus(lde);
        }

        public PictureWrapper(Stream imageStream)
            : base(imageStream, Size.Empty, null, null)
        {
            IsDefaultImage = false;
            _manipulate = false;
        }


        public PictureWrapper(Image image)
            : base(image)
        {
            IsDefaultImage = false;
            _manipulate = true;
        }

        /// <summary>
        /// Square images count as Landscape, because only width &lt; height gives Portrait.
        /// </summary>
        public enum Orientation
        {
            Portrait,
            Landscape
        }

        /// <summary>
        /// Returns null if drawing runs out of memory; otherwise a new stream that the caller owns.
        /// </summary>
        private MemoryStream ManipulateImage(
            Size size,
            bool keepSize,
            LandscapeMode landscapeMode,
            PortraitMode portraitMode,
            bool greyScale,
            bool showDisabled,
            ImageFormatsAvailiable saveImageAs,
            bool disableAllProcessing
            )
        {
            int calculatedStartX = 0;

            using (Image image = CreateObject())
            {
                // Bypasses size, greyscale, badge and output format: the decoded image is written
                // back in its own format.
                if (disableAllProcessing)
                {
                    var ms = new MemoryStream();
                    image.Save(ms, image.RawFormat);
                    return ms;
                }

                // Renders at the source dimensions, a 1:1 copy plus any greyscale or badge.
                if (keepSize)
                {
                    size.Width = image.Width;
                    size.Height = image.Height;
                }

                // sourcePosition is where the picture lands on the new bitmap and targetPosition
                // is the region read from the image, matching the DrawImage overload below.
                Rectangle sourcePosition = new Rectangle();
                Rectangle targetPosition = new Rectangle();

                Orientation original = image.Width < image.Height ? Orientation.Portrait : Orientation.Landscape;

                if (keepSize)
                {
                    sourcePosition = new Rectangle(0, 0, size.Width, size.Height);
                    targetPosition = new Rectangle(0, 0, image.Width, image.Height);
                }
                else
                {
                    if (original == Orientation.Landscape)
                    {
                        if (landscapeMode == LandscapeMode.Fill)
                        {
                            // Centred square crop: a 400 x 300 image gives startX 50 and reads
                            // 50..350 by 0..300, then stretches it over the whole target.
                            calculatedStartX = Math.Abs(image.Width - image.Height) / 2;
                            sourcePosition = new Rectangle(0, 0, size.Width, size.Height);
                            targetPosition = new Rectangle(calculatedStartX, 0, Math.Min(image.Width, image.Height), Math.Min(image.Width, image.Height));
                        }
                        else
                        {
                            // Letterbox: 400 x 300 into 96 x 96 gives factor 0.75, newHeight 72
                            // and a destination of 0, 12, 96, 72, leaving white bands of 12 pixels
                            // above and below.
                            float factor = (float)image.Height / (float)image.Width;
                            int newHeight = (int)(size.Height * factor);
                            sourcePosition = new Rectangle(0, (size.Height - newHeight) / 2, size.Width, newHeight);
                            targetPosition = new Rectangle(0, 0, image.Width, image.Height);
                        }
                    }
                    else if (original == Orientation.Portrait)
                    {
                        if (portraitMode == PortraitMode.Fill)
                        {
                            // Takes the top square of the portrait, not a centred one: 300 x 400
                            // reads 0..300 by 0..300 and drops the bottom 100 rows.
                            sourcePosition = new Rectangle(0, 0, size.Width, size.Height);
                            targetPosition = new Rectangle(0, 0, Math.Min(image.Width, image.Height), Math.Min(image.Width, image.Height));
                        }
                        else
                        {
                            // Pillarbox: 300 x 400 into 96 x 96 gives factor 0.75, newWidth 72 and
                            // a destination of 12, 0, 72, 96.
                            float factor = (float)image.Width / (float)image.Height;
                            int newWidth = (int)(size.Width * factor);
                            sourcePosition = new Rectangle((size.Width - newWidth) / 2, 0, newWidth, size.Height);
                            targetPosition = new Rectangle(0, 0, image.Width, image.Height);
                        }
                    }
                }

                using (Bitmap bmp = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb))
                {
                    using (Graphics graph = Graphics.FromImage(bmp))
                    {
                        // White fills the bands left by Fit and shows through transparent parts of
                        // the source.
                        graph.FillRectangle(Brushes.White, 0, 0, size.Width, size.Height);

                        using (ImageAttributes attributes = new ImageAttributes())
                        {
                            graph.InterpolationMode = InterpolationMode.HighQualityBicubic;

                            if (_manipulate)
                            {
                                if (greyScale)
                                {
                                    attributes.SetColorMatrix(ImageManipulator.GrayScaleMatrix);
                                }
                            }

                            try
                            {
                                // Draws the targetPosition region of the image, scaled into
                                // sourcePosition on the bitmap, through the colour attributes.
                                graph.DrawImage(image,
                                                sourcePosition,
                                                targetPosition.Left,
                                                targetPosition.Top,
                                                targetPosition.Width,
                                                targetPosition.Height,
                                                GraphicsUnit.Pixel,
                                                attributes);
                            }
                            catch (OutOfMemoryException)
                            {
                                // The using blocks dispose the bitmap, graphics and attributes on
                                // this early return.
                                return null;
                            }
                        }
                    }

                    #region show a red prohibited sign
                    // Both sides are plain bools, so the non-short-circuit & gives the same result
                    // as &&.
                    if (!ADAccountStatus & showDisabled)
                    {
                        Bitmap badge;

                        lock (_theDoor)
                        {
                            if (!_modifiers.ContainsKey(size))
                            {
                                // The badge is a quarter of each side from 48 pixels up and half
                                // below that: 96 x 96 gets 24 x 24, 32 x 32 gets 16 x 16.
                                _modifiers.Add(
                                    size,
                                    _iconModifier.ToBitmap(new Size(size.Width >= 48 ? size.Width / 4 : size.Width / 2, size.Height >= 48 ? size.Height / 4 : size.Height / 2)));
                            }
                            // The cached bitmap is shared by every render of this size, so it is
                            // drawn from but not disposed.
                            badge = _modifiers[size];
                            // Bottom-right corner: a 96 x 96 picture with a 24 x 24 badge places it
                            // at 72, 72.
                            var insertFix = new Point(size.Width - badge.Width, size.Height - badge.Height);
                            using (Graphics badger = Graphics.FromImage(bmp))
                            {
                                badger.DrawImageUnscaled(badge, insertFix);
                                badger.Flush();
                            }
                        }
                    }
                    #endregion

                    var adjustedStream = new MemoryStream();
                    // Any format other than PNG, including Original, is encoded as JPEG on this
                    // path.
                    bmp.Save(adjustedStream, saveImageAs == ImageFormatsAvailiable.PNG ? ImageFormat.Png : ImageFormat.Jpeg);

                    return adjustedStream;
                }
            }
        }

        /// <summary>
        /// Only users are looked up; groups, contacts and users whose entry cannot be read keep
        /// flags at 0 and count as enabled.
        /// </summary>
        internal void SetADStatus(LocalDirectoryEntry lde)
        {
            int flags = 0;
            if (lde.ObjectType == ObjectType.Person)
            {
                try
                {
                    using (DirectoryEntry userDE = lde.GetDirectoryEntry())
                    {
                        if (userDE.Properties["userAccountControl"].Value != null)
                        {
                            flags = Convert.ToInt32(userDE.Properties["userAccountControl"].Value);
                        }
                    }
                }
                catch (COMException)
                {
                    // this exception is normally on Global Catalog when the domain does not contain some attributes
                }
            }
            // Bit 0x0002 of userAccountControl is the account-disabled flag: 514 marks the account
            // disabled, 512 enabled.
            if (Convert.ToBoolean(flags & 0x0002))
            {
                ADAccountStatus = false;
            }
            else
            {
                ADAccountStatus = true;
            }
        }

        public MemoryStream GetImageStream(Size size)
        {
            // Preview defaults: Fit for both orientations, no greyscale, badge on, PNG, processing
            // enabled.
            return ManipulateImage(size, false, LandscapeMode.Fit, PortraitMode.Fit, false, true, ImageFormatsAvailiable.PNG, false);
        }

        public MemoryStream GetImageStream(PictureParms parms)
        {
            return ManipulateImage(
                parms.Size,
                parms.KeepSize,
                parms.LandscapeMode,
                parms.PortraitMode,
                parms.Greyscale,
                parms.ApplyDisabledModifier,
                parms.ImageFormat,
                parms.DisableAllPreprocessing
                );
        }
    }
}
