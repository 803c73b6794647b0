/*
 * Holds the scenario collection given at construction and, for each new policy, builds and
 * initializes a scenario-choosing wizard over that collection.
 */
using System;
using System.Drawing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard
{
    public class AutoResponderChooseScenarioWizardFactory : IPolicyWizardFactory
    {
        readonly private PPEObjectCollection<ScenarioDeclaration> m_Scenarios;

        public AutoResponderChooseScenarioWizardFactory(
            PPEObjectCollection<ScenarioDeclaration> scenarios
            )
        {
            // Rejecting null here means every wizard created later receives a collection.
            if (scenarios == null)
                throw new ArgumentNullException("scenarios"
                                                , "scenarios is null.");
            m_Scenarios = scenarios;
        }

        public PPEObjectCollection<ScenarioDeclaration> Scenarios
        {
            get
            {
                return m_Scenarios;
            }
        }

        public IPolicyWizard Create(
            Policy newPolicy
            , string title
            , Icon policyIcon
            )
        {
            // The title and policyIcon arguments are not used; the wizard gets only the scenarios
            // and the policy.
            var scwizard = new AutoResponderChooseScenarioWizard(Scenarios,
                                                                      newPolicy);
            // The wizard is initialized here, so callers receive it ready to show.
            scwizard.Initialize();
            return scwizard;
        }
    }
}
