using System;
using System.Drawing;
using Melmeto.Common.Imaging;

namespace Melmeto.Common
{
    /// <exclude/>
    [Serializable]
    public class FontData : IComparable, ICloneable
    {
        private FontInfo m_Font;
        private ColorInfo m_Color;
        private static FontData m_Default;

        /// <summary>
        /// Gets or sets font.
        /// </summary>
        public FontInfo Font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        /// <summary>
        /// Gets or sets color.
        /// </summary>
        public ColorInfo Color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public FontData()
        {
        }

        public FontData(FontInfo font) : this()
        {
            Font = font;
        }

        public FontData(FontInfo font, Color color)
            : this(font)
        {
            Color = ColorInfo.FromColor(color);
        }

        /// <summary>
        ///     Gets the default font, this is Arial, Black.
        /// </summary>
        public static FontData Default
        {
            get
            {
                if (m_Default == null)
                {
                    m_Default = new FontData(new FontInfo(new Font("Arial", 10)), System.Drawing.Color.Black);
                }
                return m_Default;
            }
        }

        /// <summary>
        /// Returns a string representation of the font, e.g. if you are using Times New Roman, 
        /// 10 pt, Red and are Bold it would return something like Times New Roman, 10pt, Red.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            var colorInfo = Color.ToColor();
            var closestColorMatch = ColorModel.GetNearestColor(colorInfo);
            var colorName = closestColorMatch.IsNamedColor && closestColorMatch.R.Equals(colorInfo.R) && closestColorMatch.G.Equals(colorInfo.G)
                            && closestColorMatch.B.Equals(colorInfo.B)
                                ? ColorModel.GetNearestColorName(closestColorMatch, ColorModel.ColorNameGuides.None)
                                : Color.Color;

            float fontSize;
            using (var font = Font.ToFont())
            {
                fontSize = font.SizeInPoints;
            }

            var returnString = string.Format("{0}, {1}pt, {2}", Font.Name, Math.Round(fontSize, 0, MidpointRounding.AwayFromZero),
                                             colorName);

            if (Font.Style != FontStyle.Regular)
            {
                var styleString = string.Empty;
                if ((Font.Style & FontStyle.Bold) == FontStyle.Bold)
                {
                    styleString = "Bold";
                }
                if ((Font.Style & FontStyle.Italic) == FontStyle.Italic)
                {
                    if (styleString != string.Empty)
                    {
                        styleString += ", ";
                    }
                    styleString += "Italic";
                }
                if ((Font.Style & FontStyle.Strikeout) == FontStyle.Strikeout)
                {
                    if (styleString != string.Empty)
                    {
                        styleString += ", ";
                    }
                    styleString += "Strikeout";
                }

                if ((Font.Style & FontStyle.Underline) == FontStyle.Underline)
                {
                    if (styleString != string.Empty)
                    {
                        styleString += ", ";
                    }
                    styleString += "Underline";
                }

                if (styleString != string.Empty)
                {
                    returnString += ", " + styleString;
                }
            }

            return returnString;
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
                var value = obj as FontData;
                if (value != null)
                {
                    if (value.Font.CompareTo(Font) == 0 && value.Color.CompareTo(Color) == 0)
                        return 0;
                }
            }

            return 1;
        }

        /// <summary>
        /// Creates a deep clone of this item.
        /// </summary>
        /// <returns>A deep clone of this item</returns>
        public object Clone()
        {
            return new FontData { Font = (FontInfo)Font.Clone(), Color = (ColorInfo)Color.Clone() };
        }
    }
}
