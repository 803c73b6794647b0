using System;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;
using Melmeto.Connectors.OutlookSettings.UI;

namespace Melmeto.Connectors.OutlookSettings.Signatures
{
    /// <summary>
    /// Signatures capability configuration
    /// </summary>
    [Serializable]
    public class Configuration : ConfigurationBase
    {
		public struct PropertyNames
        {
            public static readonly string Options = "Connectors.OutlookOptions.Signatures.Options";
            public static readonly string GalleryOptions = "Connectors.OutlookOptions.Signatures.GalleryOptions";
        }

        /// <summary>
        /// Gets the id of the gallery provider
        /// </summary>
        protected override Guid GalleryProviderId
        {
            // A new Guid is built from a fixed literal on every read.
            get { return new Guid("{b474572d-a903-4158-a2d3-8340bae72e2a}"); }
        }

        /// <summary>
        /// Define policy level properties
        /// </summary>
        protected override void DefineProperties()
        {
            // Configuration exists for older policies; Configuration1's legacy constructor takes
            // over its Options.
            DefineProperty(PropertyNames.Options, typeof(Options), new Options(), null);
            DefineProperty(PropertyNames.GalleryOptions, typeof(SignaturesGalleryOptions), new SignaturesGalleryOptions(), null );
        }

        /// <summary>
        /// Gets array of configuration control panels. Each control panel
        /// must implement the <see cref="IPolicyCap_ConfigurationPanel" /> interface.
        /// </summary>
        public override Control[] ConfigurationPanels
        {
            get
            {
                // The form panels differ from the wizard panels only in the first panel: a preview
                // here, a browser in the wizard.
                return new Control[]{ new GalleryPreviewPanel(), new OptionsPanel() };
            }
        }

        /// <summary>
        /// Gets the wizard panels.
        /// </summary>
        /// <value>The wizard panels.</value>
        public override Control[] WizardPanels
        {
            get
            {
                return new Control[] { new GalleryBrowserPanel(GalleryBrowserMode.Wizard), new OptionsPanel() };
            }
        }

        /// <summary>
        /// Options relating to options selected by the user.
        /// </summary>
        public Options Options
        {
            get { return Properties[PropertyNames.Options].Value as Options; }
            set { Properties[PropertyNames.Options].Value = value; }
        }

        /// <summary>
        /// Gets or sets the gallery options.
        /// </summary>
        /// <value>The gallery options.</value>
        public override GalleryOptionsBase GalleryOptions
        {
            get { return Properties[PropertyNames.GalleryOptions].Value as SignaturesGalleryOptions; }
            set { Properties[PropertyNames.GalleryOptions].Value = value; }
        }
    }
}
