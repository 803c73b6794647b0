/*
 * Reads the themed group-box caption text colour by building a renderer for the normal group-box
 * element on every access. Any exception, such as when visual styles are turned off, yields
 * SystemColors.WindowText instead.
 */
namespace Melmeto.Common.UI
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;

    public class VisualStyleColors
    {
        public static Color GroupBoxHeaderTextColor
        {
            get
            {
                try
                {
                    VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Button.GroupBox.Normal);
                    return renderer.GetColor(ColorProperty.TextColor);
                }
                catch
                {
                    return SystemColors.WindowText;
                }
            }
        }
    }
}
