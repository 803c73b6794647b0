using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace Melmeto.Common
{
    /// <exclude/>
    [Serializable]
    public class ColorInfo : IComparable, ICloneable
    {
        [DefaultValue(null)]
        public string Color { get; set; }

        public ColorInfo()
        {
        }

        public ColorInfo(Color color)
        {
            Color = ColorTranslator.ToHtml(color);
        }

        public ColorInfo(string color)
        {
            Color = color;
        }

        /// <summary>
        /// Converts this <see cref="ColorInfo"/> to a <see cref="Color"/>.
        /// </summary>
        /// <returns>The corresponding color.</returns>
        public Color ToColor()
        {
            return string.IsNullOrEmpty(Color) ? System.Drawing.Color.Empty : ColorTranslator.FromHtml(Color);
        }

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the comparands.</returns>
        public int CompareTo(object obj)
        {
            if (obj != null)
            {
                var value = obj as ColorInfo;

                // Empty color always comes first
                if (value.IsEmpty != IsEmpty)
                    return IsEmpty ? -1 : 1;

                // Both are empty, so they are identical.
                if (IsEmpty)
                    return 0;

                return string.Compare(Color, value.Color, StringComparison.Ordinal);
            }

            return 1;
        }

        public static ColorInfo FromColor(Color color)
        {
            return new ColorInfo(color);
        }

        /// <summary>
        /// Creates a deep clone of this item.
        /// </summary>
        /// <returns>A deep clone of this item</returns>
        public object Clone()
        {
            return new ColorInfo { Color = Color };
        }

        /// <summary>
        /// Returns true if the color isn't set, which essentially means the same 
        /// thing as Color.Empty.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Color); }
        }
    }
}
