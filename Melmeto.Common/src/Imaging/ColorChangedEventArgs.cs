/*
 * Carries a colour choice to event handlers. The constructor always sets the selected Color, and
 * only the two-argument constructor sets a name; otherwise ColorName stays String.Empty.
 */
using System;
using System.Drawing;

namespace Melmeto.Common.Imaging
{
    public class ColorChangedEventArgs : MelmetoEventArgs
    {
        Color m_SelectedColor;

        public Color SelectedColor
        {
            get
            {
                return m_SelectedColor;
            }
        }

        public String ColorName
        {
            get
            {
                return m_ColorName;
            }
        }

        private String m_ColorName = String.Empty;

        public ColorChangedEventArgs(Color color)
        {
            m_SelectedColor = color;
        }

        public ColorChangedEventArgs(Color color, string colorName)
        {
            m_SelectedColor = color;
            m_ColorName = colorName;
        }
    }
}
