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
        /// <summary>
        /// The dialogs and the pages they hold are laid out for a font of 6 x 13 pixels (their
        /// AutoScaleDimensions) and scale by their font, the wizard's frame by DPI only. Mono's message box
        /// font is 11pt DejaVu Sans (9 x 18), which grew every page by half, past its frame; its default font
        /// at 7.5pt measures 6 x 13, so the dialogs keep the layout they were made with.
        /// </summary>
        public static readonly Font DialogFont = new Font(Control.DefaultFont.FontFamily, 7.5f);

        public MelmetoForm()
        {
            AutoScaleMode = AutoScaleMode.Font;
            Font = DialogFont;
        }

        /// <summary>Lets the form lose activation to other open forms, so several can be visible at once
        /// (WinForms forms always allow this; the callers set it for the forms that rely on it).</summary>
        public bool SupportLoosingActivation { get; set; }
    }
}
