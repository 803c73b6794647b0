/*
 * Template selection page of the automatic reply wizard: AutoResponderTemplateSelectionPanel does
 * the work, and this page only adds its wizard title and description from the auto-responder
 * resources.
 */
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Interfaces;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    public partial class AutomaticReplyTemplateSelectionPage : AutoResponderTemplateSelectionPanel
    {
        public AutomaticReplyTemplateSelectionPage()
        {
        }

        public override void Initialize()
        {
            // Unlike the other pages, base.Initialize runs before InitializeComponent here. The
            // designer code only creates the components container and sets the scale mode, and
            // adds no controls.
            base.Initialize();
            InitializeComponent();
        }

        public override string WizardTitle
        {
            get
            {
                return Melmeto.Capabilities.MailRules.AutoResponders.Resources.Strings.wizardTitleAutomaticReplyTemplateSelection;
            }
        }

        public override string WizardDescription
        {
            get
            {
                return Melmeto.Capabilities.MailRules.AutoResponders.Resources.Strings.wizardDescriptionAutomaticReplyTemplateSelection;
            }
        }
    }
}
