/*
 * Campaign version of the gallery preview panel: it supplies fixed captions and, through
 * CreateBrowserPanel, the browser shown in the dialog opened by the Gallery button.
 * GalleryPreviewPanelBase calls CreateBrowserPanel each time that dialog opens, so every click
 * gets a new GalleryBrowserPanel in Form mode. Its description text differs slightly from the
 * browser panel's.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.Gallery;
using Melmeto.Data.Templates;
using Melmeto.Common.Gallery.UI;
using Melmeto.Common.UI;
using Melmeto.Console;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.Common.UI.DotNetBar;

namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    public class GalleryPreviewPanel : GalleryPreviewPanelBase
    {
        public override string TabCaption
        {
            get
            {
                return "Campaign Design";
            }
        }

        public override string WizardTitle
        {
            get
            {
                return "Campaign Design";
            }
        }

        public override string WizardDescription
        {
            get
            {
                return "Please choose a campaign to attach to this policy";
            }
        }

        protected override GalleryBrowserPanelBase CreateBrowserPanel()
        {
            return new GalleryBrowserPanel(GalleryBrowserMode.Form);
        }
    }
}
