using System;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Console.Elements;
using Melmeto.Connectors.MailRules.UI.Wizard;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.UI;
using Action = Melmeto.Console.Elements.Action;

namespace Melmeto.Connectors.MailRules.UI.Actions
{
    /// <summary>
    /// Provides the action that launch a scenario wizard for creating a <see cref="Policy"/>.
    /// </summary>
    public class LaunchScenarioWizardAction : Action
    {
        /// <summary>
        /// The scenario title is both the action's label and part of its description, and the
        /// capability's policy icon is the action icon.
        /// </summary>
        readonly ScenarioDeclaration m_Scenario;
        readonly Capability m_Capability;

        /// <summary>
        /// Initializes a new instance of the <see cref="LaunchScenarioWizardAction"/> class.
        /// </summary>
        /// <param name="scenario">The scenario declaration used to create the policy.</param>
        /// <param name="capability">The policy capability that raised this action.</param>
        public LaunchScenarioWizardAction(ScenarioDeclaration scenario, Capability capability)
            : base(scenario.Title, string.Format(Strings.descriptionActionLaunchScenarioWizard, scenario.Title), capability.Settings.Resources.PolicyIcon, ConsoleActionType.Create)
        {
            m_Scenario = scenario;
            m_Capability = capability;
        }

        /// <summary>
        /// Performs the action.
        /// </summary>
        /// <param name="e">The arguments that provide detail on how and why the action was performed.</param>
        protected override void OnActionFired(EventArgs e)
        {
            // The base handling runs before the policy is created.
            base.OnActionFired(e);
            var settings = this.Capability.Settings;
            // The policy is created with the capability's new-policy title. The factory throws
            // ArgumentNullException if Scenario is null, but the constructor has already read
            // scenario.Title by then.
            settings.CreatePolicy(this.SnapIn, settings.Resources.NewPolicyTitle, null, new CapabilityScenarioWizardFactory(this.Scenario));
        }

        /// <summary>
        /// Gets the policy capability that raised this action.
        /// </summary>
        public Capability Capability
        {
            get { return m_Capability; }
        }

        /// <summary>
        /// Gets the scenario declaration used to create the policy.
        /// </summary>
        public ScenarioDeclaration Scenario
        {
            get { return m_Scenario; }
        }
    }
}
