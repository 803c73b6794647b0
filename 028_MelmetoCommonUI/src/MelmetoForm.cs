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

        /// <summary>Lets the form lose activation to other open forms, so several can be visible at once
        /// (WinForms forms always allow this; the callers set it for the forms that rely on it).</summary>
        public bool SupportLoosingActivation { get; set; }
    }
}
