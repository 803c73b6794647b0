/*
 * Asks the user for a custom colour, starting from the current one.
 */
namespace Melmeto.Common.UI.Toolbar
{
    using System.Drawing;
    using System.Windows.Forms;

    public class ColorPickerForm : MelmetoForm
    {
        private readonly ColorDialog dialog = new ColorDialog();

        public ColorPickerForm()
        {
            dialog.FullOpen = true;
            dialog.AnyColor = true;
        }

        /// <summary>
        /// The colour the user picked, or Color.Empty when the user cancelled.
        /// </summary>
        public Color SelectNewColor(Color currentColor)
        {
            dialog.Color = currentColor;
            return dialog.ShowDialog(this) == DialogResult.OK ? dialog.Color : Color.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                dialog.Dispose();
            base.Dispose(disposing);
        }
    }
}
