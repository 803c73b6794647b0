/*
 * Supplies the campaign captions for the gallery browser panel. The tab caption, wizard title and
 * wizard description are fixed strings, and the browser mode given to the constructor is passed
 * unchanged to GalleryBrowserPanelBase.
 */
using Melmeto.Common.Gallery;
using Melmeto.Data.Templates;

namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    public class GalleryBrowserPanel : GalleryBrowserPanelBase
    {
        public GalleryBrowserPanel(GalleryBrowserMode mode)
            : base(mode)
        {
        }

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
                return "Please choose your campaign to attach to this policy";
            }
        }
    }
}
