/*
 * Base form of the product's dialogs and windows: a WinForms form that scales with the system
 * font, so all dialogs share one look.
 */
namespace Melmeto.Common.UI
{
    using System.Drawing;
    using System.Windows.Forms;

    public class MelmetoForm : Form
    {
        public MelmetoForm()
        {
            AutoScaleMode = AutoScaleMode.Font;
            Font = SystemFonts.MessageBoxFont ?? Control.DefaultFont;
        }
    }
}
