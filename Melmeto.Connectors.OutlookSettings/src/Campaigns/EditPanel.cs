/*
 * Campaigns settings tab captioned "Settings"; it hands EditPanelBase the owner's settings cast to
 * the campaigns Settings type, which is null for any other type.
 */
using System.Windows.Forms;
using Melmeto.Connectors.OutlookSettings;
using Melmeto.Console;

namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    public class EditPanel : EditPanelBase
    {
        public EditPanel()
        {
        }

        public override string TabCaption
        {
            get { return "Settings"; }
        }

        protected override Melmeto.PolicyProcessingEngine.CapabilitySettings Settings
        {
            get
            {
                return PanelOwner as Settings;
            }
        }
    }

}
