using System.Windows.Forms;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer
{
    /// <summary>
    /// Placeholder shown when nothing is selected.
    /// </summary>
    public partial class EmptyContainer : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyContainer"/> class.
        /// </summary>
        public EmptyContainer()
        {
            // The whole view is the designer panel docked to fill the control, which shows the
            // "Nothing selected." text.
            InitializeComponent();
        }
    }
}
