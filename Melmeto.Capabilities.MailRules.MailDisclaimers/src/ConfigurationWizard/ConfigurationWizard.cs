/*
 * Hosts the Mail Disclaimers setup wizard and holds its page fields, the policy being built and
 * the configuration manager. Assigning ConfigurationManager triggers AddPages, so the pages,
 * including the summary page that LaunchConsole reads, depend on that assignment. OnBeforeNavigate
 * acts only on Finish: it flags the wizard as completed, saves, clears the modified flag and
 * records a fresh revert point. Next clicks, including the move onto the summary page, do no
 * processing here.
 */
using System;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.MailDisclaimers.ConfigurationWizard {
    public partial class ConfigurationWizard :
        Melmeto.Common.UI.Wizard.Wizard,
        IPPEConfigurationWizard {
        /// <summary>
        /// Static, so every wizard instance uses the same fixed identifiers for the generated
        /// policy and its sender and recipient conditions.
        /// </summary>
        private static Guid wizardGeneratedPolicyId = new Guid("7608ED51-0ABE-4298-9245-7127653AC444");
        private static Guid senderConditionGuid = new Guid("D206F7A7-133C-40ec-80AD-9466F2073576");
        private static Guid senderIsConditionGuid = new Guid("E8260110-9745-473f-9C12-A69E01E7B7BD");
        private static Guid recipientConditionGuid = new Guid("39C648D3-A776-4d26-8D14-A9FE0487A860");
        private static Guid recipientIsConditionGuid = new Guid("61AE4AC5-D149-41fa-A43C-2583CD46ABA6");
        private TitleWizardPage welcomePage;
        private Melmeto.Console.WizardPagePanelHost<MelmetoConfiguration> administratorMailboxWizardPage;
        private DisclaimerInformationPanel disclaimerInformationWizardPage;
        private Melmeto.Console.WizardPagePanelHost<Policy> conditionsWizardPage;
        private Melmeto.Console.WizardPagePanelHost<Policy> templateSelectionWizardPage;
        private Melmeto.Console.WizardPagePanelHost<Policy> templatePreviewWizardPage;
        private SummaryPanel summaryPage;
        private Policy wizardPolicy;
        private Connector connector;
        private Capability capability;
        private IPPEConfigurationManager configurationManager;

        public ConfigurationWizard() {
            // The window title and caption are given the same text.
            WizardForm.Title = WizardForm.Text = "Melmeto Mail Disclaimers Setup Wizard";
        }

        public override DialogResult Show() {
            return base.Show();
        }

        protected override void OnBeforeNavigate(WizardNavigateEventArgs e) {
            if (e.Action == ControlActions.NextClicked) {
                if (e.NextPage == this.summaryPage) {
                    return;
                }
            } else if (e.Action == ControlActions.FinishClicked) {
                // The completed flag is set before saving so that it is written out with the rest
                // of the configuration.
                ConfigurationManager.MelmetoConfiguration.Preferences["Melmeto.ConfigurationWizard.Completed"].Value = true;
                ConfigurationManager.SaveConfiguration(false);
                // Modified is cleared only after the save, so the saved state counts as unchanged.
                ConfigurationManager.MelmetoConfiguration.Modified = false;
                // The old revert snapshot is dropped before a new one is taken, making the saved
                // configuration the point a later revert returns to.
                ConfigurationManager.MelmetoConfiguration.FlushRevertObject();
                ConfigurationManager.MelmetoConfiguration.RecordRevertObject();
            }
        }

        public bool LaunchConsole {
            // Reads the summary page's choice, so this fails while summaryPage is still null.
            get { return summaryPage.LaunchConsole; }
        }

        #region IPPEConfigurationWizard

        public IPPEConfigurationManager ConfigurationManager {
            get { return configurationManager; }
            set {
                configurationManager = value;
                // Every assignment calls AddPages, so setting the manager twice adds pages twice.
                AddPages();
            }
        }

        #endregion
    }
}
