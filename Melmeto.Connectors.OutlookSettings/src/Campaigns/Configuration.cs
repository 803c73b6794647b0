/*
 * Campaigns configuration that keeps its gallery selection in one property holding a
 * CampaignsGalleryOptions object. ConfigurationBase reads that object through GalleryOptions to
 * get and set the moniker. The fixed GalleryProviderId tells ConfigurationBase which provider to
 * fetch from the GalleryMaster. Editing shows a preview panel, and the wizard shows a gallery
 * browser in wizard mode.
 */
using System;
using Melmeto.PolicyProcessingEngine;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Gallery;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.Compression.FileSystem;
using Melmeto.IO;

namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    [Serializable]
    public class Configuration : ConfigurationBase
    {
        public struct PropertyNames
        {
            public static readonly string GalleryOptions = "Connectors.OutlookOptions.Campaigns.GalleryOptions";
        }

        protected override Guid GalleryProviderId
        {
            get { return new Guid("BAFB2C18-AE99-4fc3-81B8-7EE729CFBBE0"); }
        }

        protected override void DefineProperties()
        {
            // Registers the options property with a new CampaignsGalleryOptions as its default, so
            // GalleryOptions is non-null before anything is assigned. Null goes where
            // GalleryOptionsBase passes its validator.
            base.DefineProperty(PropertyNames.GalleryOptions, 
                typeof(CampaignsGalleryOptions), 
                new CampaignsGalleryOptions(), 
                null);
        }

        public override System.Windows.Forms.Control[] ConfigurationPanels
        {
            get 
            { 
                // Each read builds new panel instances, so callers get fresh controls every time.
                return new System.Windows.Forms.Control[] 
                    { new GalleryPreviewPanel() }; 
            }
        }

        public override System.Windows.Forms.Control[] WizardPanels
        {
            get
            {
                return new System.Windows.Forms.Control[] 
                    { new GalleryBrowserPanel(GalleryBrowserMode.Wizard) };
            }
        }

        public override GalleryOptionsBase GalleryOptions
        {
            get
            {
                // The as cast yields null if the stored value is not a CampaignsGalleryOptions.
                // ConfigurationBase.Moniker would then throw when it dereferences the result.
                return (Properties[PropertyNames.GalleryOptions].Value as CampaignsGalleryOptions);
            }
            set
            {
                // Accepts any GalleryOptionsBase, but the getter only returns values of the
                // campaigns type.
                Properties[PropertyNames.GalleryOptions].Value = value;
            }
        }
    }
}
