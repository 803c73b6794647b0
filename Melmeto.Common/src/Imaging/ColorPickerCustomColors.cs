/*
 * Holds a fixed palette of ten colours as static read-only properties. Each getter builds a new
 * Color on every read, so callers share no state and cannot alter the palette.
 */
namespace Melmeto.Common.Imaging
{
    public static class ColorPickerCustomColors
    {
        /// <summary>
        /// White and Black return named system colours, whose Name is the colour name. The other
        /// getters use FromArgb, which gives a hex Name. Such a Color is not equal under == to a
        /// named colour with the same ARGB value, so compare with ToArgb when matching.
        /// </summary>
        public static System.Drawing.Color White
        {
            get { return System.Drawing.Color.White; }
        }

        public static System.Drawing.Color Black
        {
            get { return System.Drawing.Color.Black; }
        }

        public static System.Drawing.Color Tan
        {
            get { return System.Drawing.Color.FromArgb(238, 236, 225); }
        }

        public static System.Drawing.Color DarkBlue
        {
            get { return System.Drawing.Color.FromArgb(31, 73, 125); }
        }

        public static System.Drawing.Color Blue
        {
            get { return System.Drawing.Color.FromArgb(79, 129, 189); }
        }

        public static System.Drawing.Color Red
        {
            get { return System.Drawing.Color.FromArgb(192, 80, 77); }
        }

        public static System.Drawing.Color OliveGreen
        {
            get { return System.Drawing.Color.FromArgb(155, 187, 89); }
        }

        public static System.Drawing.Color Purple
        {
            get { return System.Drawing.Color.FromArgb(128, 100, 162); }
        }

        public static System.Drawing.Color Aqua
        {
            get { return System.Drawing.Color.FromArgb(75, 172, 198); }
        }

        public static System.Drawing.Color Orange
        {
            get { return System.Drawing.Color.FromArgb(247, 150, 70); }
        }
    }
}
