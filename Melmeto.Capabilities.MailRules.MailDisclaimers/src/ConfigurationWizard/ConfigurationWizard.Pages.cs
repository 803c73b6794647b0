/*
 * The rest of the partial ConfigurationWizard (own code, written from ConfigurationWizard.cs and the
 * page titles in Resources/Strings): builds the pages once the configuration manager is set, over
 * the disclaimer capability and the wizard's own policy, reused when a former run made it.
 */
using Melmeto.Capabilities.MailRules.MailDisclaimers.Resources;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.MailDisclaimers.ConfigurationWizard
{
    public partial class ConfigurationWizard
    {
        /// <summary>
        /// Reads ConfigurationManager.MelmetoConfiguration, so the configuration manager must be
        /// set before this runs. It first fills the connector, capability and wizardPolicy fields,
        /// and the pages built further down bind to them.
        /// </summary>
        private void AddPages()
        {
            // The capability and connector of the mail disclaimers
            foreach (Connector candidate in ConfigurationManager.MelmetoConfiguration.Connectors)
            {
                // The indexer returns null for a connector that lacks the disclaimers capability.
                // The first connector that has it supplies both connector and capability, and the
                // loop stops there.
                Capability found = candidate[Connectors.MailRules.Disclaimers.Implementation.CapablityGuid];
                if (found != null)
                {
                    connector = candidate;
                    capability = found;
                    break;
                }
            }

            // A repeated run edits the policy the wizard made before.
            wizardPolicy = capability[wizardGeneratedPolicyId];
            // The lookup uses the fixed wizardGeneratedPolicyId, so null means no earlier run left
            // a policy. The new one gets that same Id, so the next run finds and edits it instead
            // of adding another.
            if (wizardPolicy == null)
            {
                wizardPolicy = new Policy(capability);
                wizardPolicy.Id = wizardGeneratedPolicyId;
                wizardPolicy.GeneralInfo.Name = Strings.configurationWizardDefaultPolicyName;
                // The sender condition is built from the declaration of the connector found in the
                // loop, so the condition comes from the same connector as the capability.
                wizardPolicy.Conditions.Add(new Condition(connector.Declaration.ConditionDeclarations[senderConditionGuid], wizardPolicy));
                wizardPolicy.Conditions.Logic = Logic.None;
                // Adding the policy to capability.Policies is what lets the lookup by Id find it
                // later.
                capability.Policies.Add(wizardPolicy);
            }

            welcomePage = new TitleWizardPage { Title = Strings.configurationWizardWelcomePageTitle, Description = Strings.configurationWizardWelcomePageDescription, Info = Strings.configurationWizardWelcomePageInfo };
            // Only this page edits the whole MelmetoConfiguration. The conditions, template
            // selection and preview pages below all wrap the same wizardPolicy instance, so an
            // edit on one of them is seen by the others.
            administratorMailboxWizardPage = new WizardPagePanelHost<MelmetoConfiguration>(ConfigurationManager.MelmetoConfiguration, new AdministratorMailboxPanel()) { Title = Strings.configurationWizardAdministratorMailboxPageTitle, Description = Strings.configurationWizardAdministratorMailboxPageDescription };
            disclaimerInformationWizardPage = new DisclaimerInformationPanel { Title = Strings.configurationWizardDisclaimerInformationPageTitle, Description = Strings.configurationWizardDisclaimerInformationPageDescription };
            conditionsWizardPage = new WizardPagePanelHost<Policy>(wizardPolicy, new MelmetoConsolePanelHost<Policy>(new ConditionsPanel())) { Title = Strings.configurationWizardConditionsPageTitle, Description = Strings.configurationWizardConditionsPageDescription };
            templateSelectionWizardPage = new WizardPagePanelHost<Policy>(wizardPolicy, new MelmetoConsolePanelHost<Policy>(new Connectors.MailRules.Disclaimers.UI.TemplateSelectionPanel())) { Title = Strings.configurationWizardTemplateSelectionPageTitle, Description = Strings.configurationWizardTemplateSelectionPageDescription };
            templatePreviewWizardPage = new WizardPagePanelHost<Policy>(wizardPolicy, new MelmetoConsolePanelHost<Policy>(new TemplatePreviewPanel())) { Title = Strings.configurationWizardTemplatePreviewTitle, Description = Strings.configurationWizardTemplatePreviewDescription };
            summaryPage = new SummaryPanel { Title = Strings.configurationWizardSummaryPageTitle, Description = Strings.configurationWizardSummaryPageDescription };

            // Seven pages are added, with welcomePage first and summaryPage last. The information
            // page sits between the mailbox page and the three policy pages.
            AddPage(welcomePage);
            AddPage(administratorMailboxWizardPage);
            AddPage(disclaimerInformationWizardPage);
            AddPage(conditionsWizardPage);
            AddPage(templateSelectionWizardPage);
            AddPage(templatePreviewWizardPage);
            AddPage(summaryPage);
        }
    }
}
