/*
 * The shades of the colour picker's preset colours (ColorPickerCustomColors), one per shade row of
 * the picker (5, 15, 25, 35 and 50 percent): darker shades of the light colours, lighter shades of
 * the dark ones. Missing from the first commit; written from its caller, 028's ColorPicker.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Melmeto.Common.Imaging
{
    public static class ColorPickerCustomShades
    {
        /// <summary>
        /// The returned list keeps this order, with one shade for each entry.
        /// </summary>
        private static readonly int[] Percentages = { 5, 15, 25, 35, 50 };

        /// <summary>
        /// Each property builds a new list on every read, so a caller can change the list it gets
        /// without affecting later reads.
        /// </summary>
        public static List<ColorShade> White { get { return ShadesOf(ColorPickerCustomColors.White); } }
        public static List<ColorShade> Black { get { return ShadesOf(ColorPickerCustomColors.Black); } }
        public static List<ColorShade> Tan { get { return ShadesOf(ColorPickerCustomColors.Tan); } }
        public static List<ColorShade> DarkBlue { get { return ShadesOf(ColorPickerCustomColors.DarkBlue); } }
        public static List<ColorShade> Blue { get { return ShadesOf(ColorPickerCustomColors.Blue); } }
        public static List<ColorShade> Red { get { return ShadesOf(ColorPickerCustomColors.Red); } }
        public static List<ColorShade> OliveGreen { get { return ShadesOf(ColorPickerCustomColors.OliveGreen); } }
        public static List<ColorShade> Purple { get { return ShadesOf(ColorPickerCustomColors.Purple); } }
        public static List<ColorShade> Aqua { get { return ShadesOf(ColorPickerCustomColors.Aqua); } }
        public static List<ColorShade> Orange { get { return ShadesOf(ColorPickerCustomColors.Orange); } }

        private static List<ColorShade> ShadesOf(Color color)
        {
            var shades = new List<ColorShade>();
            // Lightness above 0.5 gives darker shades, and exactly 0.5 or below gives lighter
            // ones, so all shades of one colour go the same way.
            bool darker = color.GetBrightness() > 0.5f;
            foreach (int percentage in Percentages)
            {
                // Darker shades scale each channel down: 200 at 15 percent gives 200*85/100 = 170.
                // Lighter shades move it toward 255: 40 at 25 percent gives 40 + 215*25/100 = 93.
                // Integer division truncates, and since no percentage exceeds 100, channels stay
                // within 0 to 255. FromArgb without alpha makes every shade opaque.
                Color shade = darker
                    ? Color.FromArgb(color.R * (100 - percentage) / 100, color.G * (100 - percentage) / 100, color.B * (100 - percentage) / 100)
                    : Color.FromArgb(color.R + (255 - color.R) * percentage / 100, color.G + (255 - color.G) * percentage / 100, color.B + (255 - color.B) * percentage / 100);
                shades.Add(new ColorShade(shade, darker ? ColorShade.ShadeTypes.Darker : ColorShade.ShadeTypes.Lighter, percentage));
            }
            return shades;
        }
    }
}
