/*
 * Own class, written from its caller (Disclaimers.Configuration.ConfigurationPanels): the disclaimer
 * policy's Template tab, previewing the template its configuration names.
 */
using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.UI;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Disclaimers.UI
{
    public class TemplatePreviewPanel : TemplatePreviewBase
    {
        private Configuration TypedConfiguration
        {
            get { return (Configuration)this.Owner.Configuration; }
        }

        protected override TemplateHolder Template
        {
            get { return TypedConfiguration.Template; }
        }

        protected override PagePanel<Policy> CreateTemplateEditPanel(bool showCategoryView)
        {
            return new MelmetoConsolePanelHost<Policy>(new TemplateSelectionPanel { DefaultToCategoryView = showCategoryView });
        }
    }
}
