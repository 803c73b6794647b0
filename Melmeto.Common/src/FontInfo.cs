using System;
using System.Drawing;

namespace Melmeto.Common
{
    /// <exclude/>
    [Serializable]
    public class FontInfo : IComparable, ICloneable
    {
        private string m_Name;
        private float m_Size;
        private FontStyle m_Style;

        /// <summary>
            /// Gets or sets name.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
            /// Gets or sets size.
        /// </summary>
        public float Size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        /// <summary>
            /// Gets or sets style.
        /// </summary>
        public FontStyle Style
        {
            get { return m_Style; }
            set { m_Style = value; }
        }

        public FontInfo()
        {
            Name = "Arial";
            Size = 10;
            Style = FontStyle.Regular;
        }

        public FontInfo(Font font)
        {
            Name = font.Name;
            Size = font.Size;
            Style = font.Style;
        }

        public static FontInfo FromFont(Font font)
        {
            return new FontInfo(font);
        }

        public static FontInfo Empty
        {
            get
            {
                return new FontInfo
                    {
                        Name = string.Empty,
                        Size = 0,
                        Style = FontStyle.Regular
                    };
            }
        }

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>A 32-bit signed integer that indicates the relative order of the comparands.</returns>
        public int CompareTo(object obj)
        {
            var compareTo = obj as FontInfo;
            if (compareTo != null && compareTo.Name == Name && compareTo.Size == Size && compareTo.Style == Style)
                return 0;

            return 1;
        }

        /// <summary>
            /// Converts the model to a font.
        /// </summary>
        public Font ToFont()
        {
            return new Font(Name, Size, Style);
        }

        /// <summary>
        /// Creates a deep clone of this item.
        /// </summary>
        /// <returns>A deep clone of this item</returns>
        public object Clone()
        {
            return new FontInfo { Name = Name, Size = Size, Style = Style };
        }
    }
}
