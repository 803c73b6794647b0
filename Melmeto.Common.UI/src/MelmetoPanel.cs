/*
 * A double-buffered panel, so custom-painted content and child controls do not flicker.
 */
namespace Melmeto.Common.UI
{
    using System.Windows.Forms;

    public class MelmetoPanel : Panel
    {
        public MelmetoPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }
    }
}
