// Stand-in for DevComponents DotNetBar's Slider control (namespace .Controls): a WinForms TrackBar with the
// members the callers set (label and marker options are kept, not drawn).
using System.ComponentModel;
using System.Windows.Forms;

#if MELMETO_DOTNETBAR
namespace Melmeto.Common.UI.DotNetBar.Controls
#else
namespace DevComponents.DotNetBar.Controls
#endif
{
    /// <summary>A slider (Slider) over a track bar.</summary>
    [ToolboxItem(true)]
    public class Slider : TrackBar
    {
        public Slider()
        {
            TickStyle = TickStyle.None;
        }

        public bool FocusCuesEnabled { get; set; }
        public bool LabelVisible { get; set; }
        public bool TrackMarker { get; set; }
    }
}
