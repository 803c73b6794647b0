/*
 * Specializes the base edit panel for one tab, giving it a fixed caption and taking its capability
 * settings from the panel owner when that owner is a Settings instance.
 */
using System.Windows.Forms;

using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
	public class EditPanel : EditPanelBase
	{
		public EditPanel() : base()
        {
        }

		public override string TabCaption 
        {
            // The caption is a fixed literal rather than a localized resource.
            get { return "Settings"; }
        }

        protected override CapabilitySettings Settings
        {
            get
            {
                // Returns null when the panel owner is not a Settings instance.
                return PanelOwner as Settings;
            }
        }
    }
}
