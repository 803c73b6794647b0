/*
 * Welcome page of the auto-responder scenario wizard; Initialize builds the designer content, sets
 * the Info text from resources, then runs the base initialization.
 */
using Melmeto.Common.UI.Wizard;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    public partial class AutoResponderChooseScenarioWelcomePage : TitleWizardPage
    {
        public AutoResponderChooseScenarioWelcomePage() : base()
        {
        }

        public override void Initialize()
        {
            InitializeComponent();
            Info = Resources.Strings.infoAutoResponderChooseScenarioWizardWelcome;
            base.Initialize();
        }
    }
}
