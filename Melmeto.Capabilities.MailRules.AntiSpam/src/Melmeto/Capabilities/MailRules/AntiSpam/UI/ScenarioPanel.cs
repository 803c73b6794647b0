/*
 * The anti-spam connector's settings page: picks the deployment scenario (evaluation, with or
 * without a subject prefix; quarantine; junk folder; deployed). Choosing one pushes the preset to
 * every classification and rules provider of the connector, records it in the capability
 * settings and raises ScenarioChanged. A configuration edited by hand shows as Custom.
 */
using System;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.UI
{
    public class ScenarioPanel : PagePanel<Connector>
    {
        /// <summary>
        /// Parallel to ScenarioCaptions: index i of one pairs with index i of the other, so both
        /// arrays must keep the same length and order. The second entry is a flag combination, and
        /// the checks elsewhere compare with ==, so it matches only that exact combination.
        /// </summary>
        private static readonly ScenarioType[] Scenarios =
        {
            ScenarioType.Evaluation,
            ScenarioType.Evaluation | ScenarioType.PrependSubject,
            ScenarioType.Quarantine,
            ScenarioType.ToJunkFolder,
            ScenarioType.Deployed
        };

        private static readonly string[] ScenarioCaptions =
        {
            "Evaluation: mark spam with a header and deliver it",
            "Evaluation: mark spam with a header, prefix its subject and deliver it",
            "Quarantine spam",
            "Deliver spam to the Junk E-mail folder",
            "Deployed: reject spam"
        };

        private RadioButton[] scenarioEditors;
        private Label lblCustom;
        private bool loading;

        public override string TabCaption
        {
            get { return "Scenario"; }
        }

        public override PPEObject PanelOwner
        {
            get { return CapabilitySettings; }
        }

        /// <summary>
        /// Returns the Settings of the first capability on Owner whose settings are of this type.
        /// It gives null when there is no Owner or no capability matches, and both callers then
        /// return without doing anything.
        /// </summary>
        private Settings CapabilitySettings
        {
            get
            {
                if (Owner == null)
                    return null;
                foreach (Capability capability in Owner.Capabilities)
                {
                    if (capability.Settings is Settings)
                        return (Settings)capability.Settings;
                }
                return null;
            }
        }

        public override void Initialize()
        {
            scenarioEditors = new RadioButton[Scenarios.Length];
            lblCustom = new Label { Text = "The current settings have been customised.", AutoSize = true, Dock = DockStyle.Top };
            // Controls docked to Top are laid out so that the last one added ends up highest.
            // Adding the buttons from last to first puts Evaluation at the top and Deployed at the
            // bottom. The custom label and then the heading are added after the buttons, so they
            // sit above them.
            for (int i = Scenarios.Length - 1; i >= 0; i--)
            {
                // Tag holds the button's ScenarioType. UIFromConfiguration and the change handler
                // read it back.
                scenarioEditors[i] = new RadioButton { Text = ScenarioCaptions[i], AutoSize = true, Dock = DockStyle.Top, Tag = Scenarios[i] };
                scenarioEditors[i].CheckedChanged += new EventHandler(scenarioEditor_CheckedChanged);
                Controls.Add(scenarioEditors[i]);
            }
            Controls.Add(lblCustom);
            Controls.Add(new Label { Text = "Choose how spam is handled:", AutoSize = true, Dock = DockStyle.Top });
        }

        public override void UIFromConfiguration(UpdateHint hint)
        {
            Settings settings = CapabilitySettings;
            if (settings == null)
                return;

            // Setting Checked below raises CheckedChanged. The flag makes the handler ignore it,
            // so loading the page does not push a preset to the providers again.
            loading = true;
            // Only the button whose scenario equals the stored one is checked. A stored value that
            // matches no entry, such as Custom, leaves every button unchecked.
            foreach (RadioButton editor in scenarioEditors)
                editor.Checked = (ScenarioType)editor.Tag == settings.ScenarioType;
            lblCustom.Visible = settings.ScenarioType == ScenarioType.Custom;
            loading = false;
        }

        private void scenarioEditor_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton editor = (RadioButton)sender;
            // CheckedChanged fires both for the button that loses the check and for the one that
            // gains it. Only the newly checked button gets past this test, so each choice applies
            // one preset.
            if (loading || !editor.Checked)
                return;

            ApplyScenario((ScenarioType)editor.Tag);
            lblCustom.Visible = false;
        }

        private void ApplyScenario(ScenarioType scenario)
        {
            Settings settings = CapabilitySettings;
            if (settings == null)
                return;

            // The providers' own change handlers set the scenario to Custom; the update block keeps
            // them from doing so while the preset is written.
            settings.BeginUpdate();
            try
            {
                // A feature's configuration is tested separately for the classification and the
                // rules types. A feature that has neither type is skipped.
                foreach (PolicyProcessingEngine.Feature.Feature feature in Owner.Features)
                {
                    Features.Classification.Configuration classification = feature.Configuration as Features.Classification.Configuration;
                    if (classification != null)
                    {
                        foreach (ClassificationProvider provider in classification.AllProviders)
                            provider.SelectScenario(scenario);
                    }

                    Features.Rules.Configuration rules = feature.Configuration as Features.Rules.Configuration;
                    if (rules != null)
                    {
                        foreach (RulesProvider provider in rules.Providers)
                            provider.SelectScenario(scenario);
                    }
                }
            }
            finally
            {
                // EndUpdate sits in finally so it runs even when a provider throws. In that case
                // the assignment below never happens.
                settings.EndUpdate();
            }

            // This is written after EndUpdate, so the chosen preset, not Custom, is the value that
            // stays once the providers have been updated.
            settings.ScenarioType = scenario;
            settings.OnScenarioChanged(EventArgs.Empty);
        }
    }
}
