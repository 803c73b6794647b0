/*
 * Connects the gallery template picker to the auto-reply policy's template options. The base class
 * reads and assigns the chosen template and reads the gallery through these overrides.
 */
using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI
{
    public partial class AutoResponderTemplateSelectionPanel : TemplateSelectionBase
    {
        public AutoResponderTemplateSelectionPanel()
            : base()
        {
            InitializeComponent();
        }
        
        private AutoResponderCapabilityConfiguration TypedConfiguration
        {
            // The owner's configuration must be an AutoResponderCapabilityConfiguration, or the
            // cast throws.
            get { return (AutoResponderCapabilityConfiguration)this.Owner.Configuration; }
        }
        
        private TemplateOptions TypedPanelOwner
        {
            get { return TypedConfiguration.TemplateOptions; }
        }

        #region template edit panel abtract members

        protected override TemplateHolder Template
        {
            get
            {
                // Reading tolerates missing template options and returns null.
                return TypedPanelOwner == null ? null : TypedPanelOwner.Template;
            }
            set
            {
                // Assigning needs the template options to exist, since they are used without a
                // check.
                TypedPanelOwner.Template = value;
            }
        }
    
        protected override Configuration TemplateGallery
        {
            get { return TypedPanelOwner.TemplateGallery; }
        }

        public override PPEObject PanelOwner
        {
            get 
            {
                return TypedPanelOwner;
            }
        }

        #endregion
    }
}
