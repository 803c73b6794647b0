/*
 * Holds icons under keys and turns them into image lists for list and tree views, and converts
 * icons to bitmaps of the standard sizes (small 16, medium 24, large 32), picking the best image
 * the icon holds for the size. ApplyModifier lays an overlay (new, delete, edit ...) over a base
 * icon.
 */
namespace Melmeto.Common.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Melmeto.Common.Imaging.Icons;

    public class IconLibrary : Component
    {
        private static readonly Size MediumIconSize = new Size(24, 24);

        private readonly IconCollection icons;
        private ImageList smallImageList;
        private ImageList largeImageList;

        public IconLibrary()
        {
            icons = new IconCollection(this);
        }

        public IconLibrary(IContainer container) : this()
        {
            if (container != null)
                container.Add(this);
        }

        /// <summary>
        /// The icons in the order they were added; an icon's index is its image index in the
        /// image lists.
        /// </summary>
        public IconCollection Icons
        {
            get { return icons; }
        }

        public ImageList SmallImageList
        {
            get
            {
                if (smallImageList == null)
                    smallImageList = BuildImageList(SystemInformation.SmallIconSize);
                return smallImageList;
            }
        }

        public ImageList LargeImageList
        {
            get
            {
                if (largeImageList == null)
                    largeImageList = BuildImageList(SystemInformation.IconSize);
                return largeImageList;
            }
        }

        private ImageList BuildImageList(Size size)
        {
            ImageList list = new ImageList();
            list.ColorDepth = ColorDepth.Depth32Bit;
            list.ImageSize = size;
            foreach (Icon icon in icons.Values)
                list.Images.Add(ToBitmap(icon, size));
            return list;
        }

        internal void OnIconAdded(Icon icon)
        {
            if (smallImageList != null)
                smallImageList.Images.Add(ToBitmap(icon, smallImageList.ImageSize));
            if (largeImageList != null)
                largeImageList.Images.Add(ToBitmap(icon, largeImageList.ImageSize));
        }

        internal void OnIconsCleared()
        {
            if (smallImageList != null)
                smallImageList.Images.Clear();
            if (largeImageList != null)
                largeImageList.Images.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (smallImageList != null)
                    smallImageList.Dispose();
                if (largeImageList != null)
                    largeImageList.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Conversions

        public static Bitmap ToSmallBitmap(Icon icon)
        {
            return ToBitmap(icon, SystemInformation.SmallIconSize);
        }

        public static Bitmap ToMediumBitmap(Icon icon)
        {
            return ToBitmap(icon, MediumIconSize);
        }

        public static Bitmap ToLargeBitmap(Icon icon)
        {
            return ToBitmap(icon, SystemInformation.IconSize);
        }

        /// <summary>
        /// The icon's image of the requested size, or its nearest image scaled to it; null for no
        /// icon.
        /// </summary>
        public static Bitmap ToBitmap(Icon icon, Size size)
        {
            if (icon == null)
                return null;

            Bitmap source;
            try
            {
                source = VistaIcon.ToBitmap(icon, size);
            }
            catch (Exception)
            {
                source = new Icon(icon, size).ToBitmap();
            }

            if (source.Size == size)
                return source;

            Bitmap result = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(source, new Rectangle(Point.Empty, size));
            }
            source.Dispose();
            return result;
        }

        /// <summary>
        /// The base icon at the given size with the modifier icon drawn over it.
        /// </summary>
        public static Icon ApplyModifier(Icon icon, Icon modifier, Size size)
        {
            using (Bitmap baseImage = ToBitmap(icon, size))
            using (Bitmap modifierImage = ToBitmap(modifier, size))
            using (Bitmap combined = (Bitmap)ApplyModifier(baseImage, modifierImage, size))
            {
                return Icon.FromHandle(combined.GetHicon());
            }
        }

        /// <summary>
        /// A new image of the given size: the base image with the modifier drawn over it.
        /// </summary>
        public static Image ApplyModifier(Image image, Image modifier, Size size)
        {
            Bitmap result = new Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                if (image != null)
                    g.DrawImage(image, new Rectangle(Point.Empty, size));
                if (modifier != null)
                    g.DrawImage(modifier, new Rectangle(Point.Empty, size));
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Icons by key, in insertion order.
        /// </summary>
        public class IconCollection : IEnumerable<KeyValuePair<object, Icon>>
        {
            private readonly IconLibrary owner;
            private readonly List<object> keys = new List<object>();
            private readonly Dictionary<object, Icon> icons = new Dictionary<object, Icon>();

            internal IconCollection(IconLibrary owner)
            {
                this.owner = owner;
            }

            public int Count
            {
                get { return keys.Count; }
            }

            public Icon this[object key]
            {
                get { return icons[key]; }
            }

            internal IEnumerable<Icon> Values
            {
                get
                {
                    foreach (object key in keys)
                        yield return icons[key];
                }
            }

            public void Add(object key, Icon icon)
            {
                icons.Add(key, icon);
                keys.Add(key);
                owner.OnIconAdded(icon);
            }

            public bool Contains(object key)
            {
                return icons.ContainsKey(key);
            }

            /// <summary>
            /// The image index of the key, or -1 when it is not held.
            /// </summary>
            public int IndexOf(object key)
            {
                return key == null ? -1 : keys.IndexOf(key);
            }

            public void Clear()
            {
                keys.Clear();
                icons.Clear();
                owner.OnIconsCleared();
            }

            public IEnumerator<KeyValuePair<object, Icon>> GetEnumerator()
            {
                foreach (object key in keys)
                    yield return new KeyValuePair<object, Icon>(key, icons[key]);
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
