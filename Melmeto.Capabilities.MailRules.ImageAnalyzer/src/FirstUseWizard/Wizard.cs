/*
 * Builds and runs the first-use setup for the image screening capability, with seven pages over
 * one configuration manager. Pages are created only when ConfigurationManager is assigned, because
 * its setter calls AddPages, so the manager must be set before the wizard is shown. AddPages finds
 * the capability, reuses or creates the policy with the fixed id, and passes that one Policy
 * object to the conditions, options and notification pages. Pressing Finish marks setup as
 * completed, saves the configuration and resets its modified and revert state. LaunchConsole then
 * reports the choice made on the outro page.
 */
#region Using

using System;
using System.Windows.Forms;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;

#endregion

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.FirstUseWizard
{
    public class Wizard : Common.UI.Wizard.Wizard, IPPEConfigurationWizard
    {
        #region Private Members

        /// <summary>
        /// A GUID to be assigned to the wizard generated Policy - this is used to check against 
        /// existing policies and use if they already exist
        /// </summary>
        static Guid wizardGeneratedPolicyId = new Guid("AB11A7BB-128F-4252-B12E-C5F0A39DC92D");

        /// <summary>
        /// Identifies the condition declaration that is looked up in the connector's condition
        /// declarations to build the default condition of a newly created policy.
        /// </summary>
        static Guid senderConditionGuid = new Guid("F4E10FF8-F0BA-4e45-B037-DAB8D1005602");

        private TitleWizardPage welcomePage;
        private WizardPagePanelHost<MelmetoConfiguration> adminMailboxPage;
        private PolicyOverviewPanel policyOverviewPage;
        private WizardPagePanelHost<Policy> conditionsPage;
        private WizardPagePanelHost<Policy> optionsPage;
        private WizardPagePanelHost<Policy> notificationPage;
        private OutroPanel outroPage;
        /// <summary>
        /// Backing field for ConfigurationManager; AddPages reads the configuration through the
        /// property, so this field must hold the manager before the pages are built.
        /// </summary>
        private IPPEConfigurationManager configurationManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Only the form title and window text are set here, both to the same string; no pages
        /// exist until ConfigurationManager is assigned.
        /// </summary>
        public Wizard()
        {
            this.WizardForm.Title = this.WizardForm.Text = "Melmeto Image Analyzer First Use Wizard";
        }

        #endregion

        #region Wizard Overrides

        public override DialogResult Show()
        {
            return base.Show();
        }

        protected override void OnBeforeNavigate(WizardNavigateEventArgs e)
        {
            switch(e.Action)
            {
                case ControlActions.NextButton:

                    if(e.NextPage == this.outroPage)
                    {
                        // we're on the outro page, so don't block navigation - we need to show the outro page regardless!
                        return;
                    }

                    break;

                // Finish is the only point in this class where the configuration is written, so
                // the policy added in AddPages is persisted only by this step.
                case ControlActions.FinishButton:

                    // Set melmeto configuration flag so we don't run the wizard
                    this.ConfigurationManager.MelmetoConfiguration.Preferences[@"Melmeto.ConfigurationWizard.Completed"].Value = true;

                    // Save the configuration, reset the modified flag, and record revert object, once the use has completed all wizard steps.
                    this.ConfigurationManager.SaveConfiguration(false);
                    // After the save, the modified flag is cleared. The old revert object is
                    // flushed before a new one is recorded, so the recorded revert point matches
                    // the configuration just saved.
                    this.ConfigurationManager.MelmetoConfiguration.Modified = false;
                    this.ConfigurationManager.MelmetoConfiguration.FlushRevertObject();
                    this.ConfigurationManager.MelmetoConfiguration.RecordRevertObject();

                    break;
            }
        }

        #endregion

        #region UI Elements

        #region Pages

        /// <summary>
        /// The Capability that we are configuring
        /// </summary>
        private Capability IACapability
        {
            get
            {
                // Returns the capability from the first connector whose indexer yields one for
                // Implementation.CapabilityId; if no connector has it, the result is null.
                foreach(Connector c in this.ConfigurationManager.MelmetoConfiguration.Connectors)
                {
                    Capability capability = c[Implementation.CapabilityId];
                    if(capability != null)
                    {
                        return capability;
                    }
                }

                return null;
            }
        }

        private Capability Capability { get; set; }
        private Policy Policy { get; set; }

        /// <summary>
        /// Add all the wizard pages, using existing configuration as necessary
        /// </summary>
        private void AddPages()
        {
            // Retrieve existing configuration
            Capability = IACapability;
            // Looking up the policy by the fixed id lets a repeated run of the wizard reuse and
            // edit the rule it made before, instead of adding a second one.
            Policy = Capability[Wizard.wizardGeneratedPolicyId];

            // Create new configuration objects if not found existing
            if(Policy == null)
            {
                // A new policy gets the fixed id and name, and a single condition built from the
                // sender declaration. It is added to Capability.Policies, so it is part of the
                // configuration saved on Finish.
                Policy = new Policy(Capability);
                Policy.Id = Wizard.wizardGeneratedPolicyId;
                Policy.GeneralInfo.Name = "Wizard Generated Image Analyzer Policy";
                
                // Create a default sender condition
                Condition newCondition = new Condition(Capability.Connector.Declaration.ConditionDeclarations[Wizard.senderConditionGuid], Policy);

                Policy.Conditions.Add(newCondition);
                Policy.Conditions.Logic = Logic.None;
                Capability.Policies.Add(Policy);
            }

            // Configuration wizard pages             
            this.welcomePage = new TitleWizardPage { Title = Resources.Strings.IAConfigWizardWelcomePageTitle, Description = Resources.Strings.IAConfigWizardWelcomePageDescription, Info = Resources.Strings.IAConfigWizardWelcomePageInfo };

            // The admin mailbox page edits the whole configuration, while the following three
            // policy pages all wrap the same Policy instance, so an edit made on one page shows on
            // the others.
            this.adminMailboxPage = new WizardPagePanelHost<MelmetoConfiguration>(this.ConfigurationManager.MelmetoConfiguration, new AdministratorMailboxPanel())
            { Title = Resources.Strings.IAConfigWizardAdminPageTitle, Description = Resources.Strings.IAConfigWizardAdminPageDescription };

            this.policyOverviewPage = new PolicyOverviewPanel { Title = Resources.Strings.IAConfigWizardPolicyOverviewTitle, Description = Resources.Strings.IAConfigWizardPolicyOverviewDescription };

            this.conditionsPage = new WizardPagePanelHost<Policy>(Policy, new MelmetoConsolePanelHost<Policy>(new PolicyConditionPanel())) { Title = Resources.Strings.IAConfigWizardConditionsTitle, Description = Resources.Strings.IAConfigWizardConditionsDescription };
            
            this.optionsPage = new WizardPagePanelHost<Policy>(Policy, new MelmetoConsolePanelHost<Policy>(new UI.ImagePolicyTypePanel())) { Title = Resources.Strings.IAConfigWizardOptionsTitle, Description = Resources.Strings.IAConfigWizardOptionsDescription };

            this.notificationPage = new WizardPagePanelHost<Policy>(Policy, new MelmetoConsolePanelHost<Policy>(new UI.ResponsePanel())) { Title = Resources.Strings.IAConfigWizardNotificationsTitle, Description = Resources.Strings.IAConfigWizardNotificationsDescription };

            this.outroPage = new OutroPanel { Title = Resources.Strings.IAConfigWizardOutroTitle, Description = Resources.Strings.IAConfigWizardOutroDescription };

            // Add Wizard pages
            base.AddPage(this.welcomePage);
            base.AddPage(this.adminMailboxPage);
            base.AddPage(this.policyOverviewPage);
            base.AddPage(this.conditionsPage);
            base.AddPage(this.optionsPage);
            base.AddPage(this.notificationPage);
            base.AddPage(this.outroPage);
        }

        public bool LaunchConsole
        {
            // Valid only after ConfigurationManager has been assigned, since outroPage is created
            // in AddPages; read earlier, outroPage is null and this throws.
            get { return this.outroPage.LaunchConsole; }
        }
       
        #endregion

        #endregion

        #region IPPEConfigurationWizard Members

        public IPPEConfigurationManager ConfigurationManager
        {
            get
            {
                return this.configurationManager;
            }
            set
            {
                // The field is stored first because AddPages reads the configuration back through
                // the getter; each assignment builds a fresh set of page objects.
                this.configurationManager = value;

                AddPages();
            }
        }
        #endregion
    }
}
