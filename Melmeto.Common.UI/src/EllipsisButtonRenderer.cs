// Own UI class, written from its callers (007 and 019 attachment buttons): the renderer that
// draws an ellipsis on a small button that opens a file dialog.
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Common.UI
{
    /// <summary>
    /// Draws "..." in the middle of a button whose RenderMode is Custom.
    /// </summary>
    public class EllipsisButtonRenderer : Melmeto.Common.UI.DotNetBar.Rendering.Office2007Renderer
    {
        public override void PaintButton(ButtonX button, PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, "...", button.Font, button.ClientRectangle, button.Enabled ? button.ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }
    }
}
