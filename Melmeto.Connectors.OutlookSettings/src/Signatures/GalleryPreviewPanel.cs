/*
 * Signature-specific gallery preview panel. It supplies fixed caption and wizard text and, through
 * CreateBrowserPanel, chooses which browser panel GalleryPreviewPanelBase opens.
 */
using Melmeto.Connectors.OutlookSettings.UI;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    public class GalleryPreviewPanel : GalleryPreviewPanelBase
    {
        public override string TabCaption
        {
            get { return "Signature Design"; }
        }

        public override string WizardTitle
        {
            get
            {
                return "Signature Design";
            }
        }

        public override string WizardDescription
        {
            get
            {
                return "Please choose a signature to attach to this policy";
            }
        }

        /// <summary>
        /// Uses Form mode here, whereas the wizard page list in Configuration builds the same panel
        /// in Wizard mode.
        /// </summary>
        protected override GalleryBrowserPanelBase CreateBrowserPanel()
        {
            return new GalleryBrowserPanel(GalleryBrowserMode.Form);
        }
    }
}
