/*
 * Template-based campaigns configuration that adds a deployment-mode flags property to the
 * template id defined by ConfigurationBase1. It can be built from a legacy gallery-based
 * configuration. In that case the base constructor maps the legacy moniker to a template, and this
 * constructor then selects both Outlook and OWA deployment. Its editing panels are a template
 * preview and an options panel.
 */
using Melmeto.PolicyProcessingEngine;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Gallery;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.Compression.FileSystem;
using Melmeto.IO;
using Melmeto.Common.Gallery.Feature;

using Melmeto.Connectors.OutlookSettings.Signatures;

namespace Melmeto.Connectors.OutlookSettings.Campaigns
{
    public class Configuration1 : ConfigurationBase1
    {
        public struct PropertyNames
        {
            public static readonly string DeploymentMode = "Connectors.OutlookOptions.Campaigns.DeploymentMode";
        }

        protected override void DefineProperties()
        {
            // Calling the base first keeps the TemplateId property, which ConfigurationBase1
            // reads, defined alongside the deployment mode.
            base.DefineProperties();
            // DeploymentMode is combined as flags, and the default selects both Outlook and OWA.
            base.DefineProperty(PropertyNames.DeploymentMode, typeof(Signatures.DeploymentMode), Signatures.DeploymentMode.Outlook | Signatures.DeploymentMode.OWA, null);
        }

        public Signatures.DeploymentMode DeploymentMode
        {
            get { return (Signatures.DeploymentMode)Properties[PropertyNames.DeploymentMode].Value; }
            set { Properties[PropertyNames.DeploymentMode].Value = value; }
        }

        public Configuration1(CapabilityConfiguration legacyConfig)
            : base(legacyConfig)
        {
            // Runs after the base constructor has mapped the legacy template, and sets the same
            // Outlook-plus-OWA value the property default uses.
            DeploymentMode = Signatures.DeploymentMode.Outlook | Signatures.DeploymentMode.OWA;
        }

        public Configuration1()
        {
        }

        public override System.Windows.Forms.Control[] ConfigurationPanels
        {
            get { return new System.Windows.Forms.Control[] {
                new Melmeto.Connectors.OutlookSettings.UI.TemplatePreviewPanel(),
                new OptionsPanel()}; }
        }
    }
}
