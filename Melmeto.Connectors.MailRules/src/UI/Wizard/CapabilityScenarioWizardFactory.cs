/*
 * Hands out policy wizards for one fixed, non-null scenario by asking that scenario to create a
 * wizard for the new policy.
 */
using System;
using System.Drawing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;

namespace Melmeto.Connectors.MailRules.UI.Wizard
{
    public class CapabilityScenarioWizardFactory : IPolicyWizardFactory
    {
        readonly ScenarioDeclaration m_Scenario;


        public CapabilityScenarioWizardFactory(ScenarioDeclaration scenario)
        {
            if (scenario == null)
                throw new ArgumentNullException("scenario", "scenario is null.");

            m_Scenario = scenario;
        }

        public ScenarioDeclaration Scenario
        {
            get { return m_Scenario; }
        }

        public IPolicyWizard Create(Policy newPolicy, string title, Icon policyIcon)
        {
            // If the created wizard is not a CapabilityScenarioWizard, the cast throws
            // InvalidCastException.
            return (CapabilityScenarioWizard)m_Scenario.CreateWizard(newPolicy);
        }
    }
}
