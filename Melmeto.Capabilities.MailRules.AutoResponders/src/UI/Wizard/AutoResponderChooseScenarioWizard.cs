/*
 * Scenario-choosing wizard for auto-responder policies: it hands the scenario list and the policy
 * to ChooseScenarioWizard and supplies its own welcome page.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI.Wizard;
using Melmeto.Connectors.MailRules.UI.Wizard;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    public class AutoResponderChooseScenarioWizard : ChooseScenarioWizard
    {
        private AutoResponderChooseScenarioWelcomePage m_WelcomePage;

        public AutoResponderChooseScenarioWizard(
            PPEObjectCollection<ScenarioDeclaration> scenarios
            , Policy policy
            )
            : base(scenarios
            , policy)
        {
        }
        private static AutoResponderChooseScenarioWelcomePage CreateWelcomePage()
        {
            var sepWelcome = new AutoResponderChooseScenarioWelcomePage();
            sepWelcome.Initialize();
            return sepWelcome;
        }

        public override TitleWizardPage WelcomePage
        {
            get
            {
                // The page is created and initialized on first access, then cached, so every later
                // call returns the same instance.
                return m_WelcomePage ?? (m_WelcomePage = CreateWelcomePage());
            }
        }

    }
}
