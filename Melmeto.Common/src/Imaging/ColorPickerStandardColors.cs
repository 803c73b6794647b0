/*
 * Holds a second fixed palette of ten opaque colours. The static getters build a new Color from
 * red, green and blue on each read, with alpha 255.
 */
namespace Melmeto.Common.Imaging
{
    public static class ColorPickerStandardColors
    {
        public static System.Drawing.Color DarkRed
        {
            get { return System.Drawing.Color.FromArgb(192, 0, 0); }
        }

        /// <summary>
        /// Red, Blue, DarkBlue, Purple and Orange also exist in ColorPickerCustomColors with other
        /// values, so the class name decides which one is meant. Because this Red comes from
        /// FromArgb, it differs from Color.Red under == although ToArgb matches.
        /// </summary>
        public static System.Drawing.Color Red
        {
            get { return System.Drawing.Color.FromArgb(255, 0, 0); }
        }

        public static System.Drawing.Color Orange
        {
            get { return System.Drawing.Color.FromArgb(255, 192, 0); }
        }

        public static System.Drawing.Color Yellow
        {
            get { return System.Drawing.Color.FromArgb(255, 255, 0); }
        }

        public static System.Drawing.Color LightGreen
        {
            get { return System.Drawing.Color.FromArgb(146, 208, 80); }
        }

        public static System.Drawing.Color Green
        {
            get { return System.Drawing.Color.FromArgb(0, 176, 80); }
        }

        public static System.Drawing.Color LightBlue
        {
            get { return System.Drawing.Color.FromArgb(0, 176, 240); }
        }

        public static System.Drawing.Color Blue
        {
            get { return System.Drawing.Color.FromArgb(0, 112, 192); }
        }

        public static System.Drawing.Color DarkBlue
        {
            get { return System.Drawing.Color.FromArgb(0, 32, 96); }
        }

        public static System.Drawing.Color Purple
        {
            get { return System.Drawing.Color.FromArgb(112, 48, 160); }
        }
    }
}
