/*
 * Plain holders of colour data. ColorShade pairs a colour with a direction, lighter or darker, and
 * a percentage, and ShadedColor groups a base colour with a list of such shades. Nothing here
 * derives a shade's colour from the base colour or the percentage; each value is stored as given.
 */
using System.Drawing;
using System.Collections.Generic;

namespace Melmeto.Common.Imaging
{
    public class ColorShade
    {
        private Color m_Color;
        private ShadeTypes m_ShadeType;
        /// <summary>
        /// No range is enforced on the percentage.
        /// </summary>
        private int m_Percentage;

        public enum ShadeTypes
        {
            Lighter,
            Darker
        }

        public Color Color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public ShadeTypes ShadeType
        {
            get { return m_ShadeType; }
            set { m_ShadeType = value; }
        }

        public int Percentage
        {
            get { return m_Percentage; }
            set { m_Percentage = value; }
        }

        public ColorShade(Color color, ShadeTypes shadeType, int percentage)
        {
            Color = color;
            ShadeType = shadeType;
            Percentage = percentage;
        }
    }

    public class ShadedColor
    {
        private Color m_Color;
        /// <summary>
        /// This stays null after the parameterless constructor.
        /// </summary>
        private List<ColorShade> m_Shades;

        public Color Color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public List<ColorShade> Shades
        {
            get { return m_Shades; }
            set { m_Shades = value; }
        }

        public ShadedColor()
        {
        }

        public ShadedColor(Color color, List<ColorShade> shades)
        {
            Color = color;
            // The list is kept by reference, so later changes to the caller's list show up here.
            Shades = shades;
        }
    }
}
