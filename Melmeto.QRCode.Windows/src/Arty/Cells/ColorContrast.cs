using System.Drawing;

namespace Melmeto.QRCode.Windows.Arty.Cells
{
    /// <summary>
    /// Compares colours by how bright they look.
    /// </summary>
    public static class ColorContrast
    {
        /// <summary>
        /// The brightness of the first colour minus that of the second, each weighted 299:587:114
        /// over red, green and blue on a 0 to 255 scale; black against white gives -255.
        /// </summary>
        public static int GetSimpleMachineBrightnessDifference(Color first, Color second)
        {
            return Brightness(first) - Brightness(second);
        }

        private static int Brightness(Color color)
        {
            return (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
        }
    }
}
