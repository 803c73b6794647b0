/*
 * Signature-specific gallery browser panel. It hands the browsing mode to GalleryBrowserPanelBase
 * and supplies fixed tab, wizard title and wizard description text. Configuration.WizardPanels
 * creates it in Wizard mode, and GalleryPreviewPanel creates it in Form mode.
 */
using System;
using Melmeto.Connectors.OutlookSettings.UI;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    public class GalleryBrowserPanel : GalleryBrowserPanelBase
    {
        public GalleryBrowserPanel(GalleryBrowserMode mode): base(mode)
        {
        }

        public override string TabCaption
        {
            get
            {
                return "Signature Design";
            }
        }

        public override String WizardTitle
        {
            get
            {
                return "Signature Design";
            }
        }

        public override String WizardDescription
        {
            get
            {
                return "Please choose your signature to attach to this policy";
            }
        }
    }
}
