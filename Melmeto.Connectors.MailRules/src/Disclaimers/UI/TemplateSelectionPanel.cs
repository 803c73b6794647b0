/*
 * Own class, written from its caller (Disclaimers.Configuration.WizardPanels): picks the disclaimer
 * policy's template from the template gallery.
 */
using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.UI;

namespace Melmeto.Connectors.MailRules.Disclaimers.UI
{
    public class TemplateSelectionPanel : TemplateSelectionBase
    {
        private Disclaimers.Configuration TypedConfiguration
        {
            get { return (Disclaimers.Configuration)this.Owner.Configuration; }
        }

        protected override TemplateHolder Template
        {
            get { return TypedConfiguration.Template; }
            set { TypedConfiguration.Template = value; }
        }

        protected override Melmeto.Common.Gallery.Feature.Configuration TemplateGallery
        {
            get { return TypedConfiguration.TemplateGallery; }
        }
    }
}
