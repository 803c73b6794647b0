/*
 * Shows the signature preview inherited from SignatureViewPanel with the RTF preview tab hidden:
 * the base constructor runs first, then this panel's own designer setup, then the tab is hidden.
 */
using System.Windows.Forms;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer
{
    public class OWAViewPanel : SignatureViewPanel
    {
        private System.ComponentModel.IContainer components;

        public OWAViewPanel() : base()
        {
            InitializeComponent();
            this.rtfPreviewTab.Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
