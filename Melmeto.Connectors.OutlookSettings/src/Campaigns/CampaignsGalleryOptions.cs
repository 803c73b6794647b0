/*
 * Supplies the campaigns property key under which GalleryOptionsBase stores and validates the
 * selected moniker.
 */
using System;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    [Serializable]
    public class CampaignsGalleryOptions : GalleryOptionsBase
    {
        public override string PropertyNames_Moniker
        {
            get { return "Connectors.OutlookOptions.Campaigns.Moniker"; }
        }
    }
}
