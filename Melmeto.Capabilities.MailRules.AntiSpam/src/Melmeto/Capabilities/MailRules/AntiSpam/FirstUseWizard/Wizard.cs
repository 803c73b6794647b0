/*
 * Runs the first-use setup for the anti-spam add-on as a wizard with fixed pages: welcome,
 * notification address, scenario and summary. The pages are built when a configuration manager is
 * assigned, so ConfigurationManager must be set before Show. Moving from the welcome page loads
 * server data, checks the spam-detection service settings and may change the notification sender
 * address. Moving to the scenario page applies the Deployed scenario on first use. Finish saves
 * everything. All lookups scan the one connector that carries the anti-spam capability, and each
 * filter property keeps the first matching classification provider it finds.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.FirstUseWizard
{
    using System;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules;
    using Melmeto.Capabilities.MailRules.AntiSpam.UI;
    using Melmeto.Capabilities.MailRules.ImageAnalyzer.FirstUseWizard;
    using Melmeto.Common;
    using Melmeto.Common.Extensions;
    using Melmeto.Common.UI;
    using Melmeto.Common.UI.Wizard;
    using Melmeto.Console;
    using Melmeto.Diagnostics;
    using Melmeto.Messaging;
    using Melmeto.PolicyProcessingEngine;
    using System.Windows.Forms;
    using Melmeto.PolicyProcessingEngine.Pipeline;

	
	/// <summary>
	/// Summary description for Wizard.
	/// </summary>	
	public class Wizard : Melmeto.Common.UI.Wizard.Wizard, IPPEConfigurationWizard
	{
		private WelcomePage welcomePage;
		private WizardPagePanelHost<MelmetoConfiguration> adminMailboxPage;
		private WizardPagePanelHost<Connector> scenarioPage;
		/// <summary>
		/// Stays null unless the settings check fails on leaving the welcome page; only then is the
		/// settings page created and inserted, so null means the wizard has no such page.
		/// </summary>
		private WizardPagePanelHost<ClassificationProvider> commtouchPage;
		private OutroPanel outroPage;
        /// <summary>
        /// Caches for the provider lookups below. They are filled on first access and never reset
        /// in this class, so later reads return the same provider object.
        /// </summary>
        private CommtouchFilter commtouchFilter = null;
        private ContentFilter contentFilter = null;
        private AutoWhiteListFilter autoWhiteListFilter = null;

        /// <summary>
        /// Assigned through ConfigurationManager, whose setter also builds the pages;
        /// LoadPowershell reads this field directly while the rest of the class goes through the
        /// property, and both give the same object.
        /// </summary>
        private IPPEConfigurationManager configurationManager;

		public Wizard()
		{
            this.WizardForm.Title = WizardForm.Text = "Melmeto Anti-spam Setup Wizard";
			
		}

        /// <summary>
        /// Returns the first connector whose capability indexer gives a non-null entry for
        /// Settings.ASCapabilityId, or null if there is none. RulesFeature, CapabilitySettings and
        /// ClassificationFeature use the result without checking it, so they need such a connector
        /// to exist.
        /// </summary>
        private Connector ASConnector
        {
            get
            {
                foreach (Connector connector in this.ConfigurationManager.MelmetoConfiguration.Connectors)
                {
                    if (connector[Settings.ASCapabilityId] != null)
                    {
                        return connector;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Picks the anti-spam connector's feature whose Configuration is the Rules configuration
        /// type, or null. The scenario step casts its Configuration to that type.
        /// </summary>
        private Melmeto.PolicyProcessingEngine.Feature.Feature RulesFeature
        {
            get
            {
                foreach (Melmeto.PolicyProcessingEngine.Feature.Feature feature in this.ASConnector.Features)
                {
                    if (feature.Configuration is Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.Configuration)
                    {
                        return feature;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the Settings object of the first capability on the anti-spam connector whose
        /// settings are of that type. The first-use flag and the chosen scenario are read from it
        /// and written to it.
        /// </summary>
        private Settings CapabilitySettings
        {
            get
            {
                foreach (Melmeto.PolicyProcessingEngine.Capability capability in this.ASConnector.Capabilities)
                {
                    if (capability.Settings is Settings)
                    {
                        return capability.Settings as Settings;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same search as RulesFeature, but for the Classification configuration type. The three
        /// filter properties below get their provider list from it.
        /// </summary>
        private PolicyProcessingEngine.Feature.Feature ClassificationFeature
        {
            get
            {
                foreach (PolicyProcessingEngine.Feature.Feature feature in this.ASConnector.Features)
                {
                    if (feature.Configuration is global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration)
                    {
                        return feature;
                    }
                }

                return null;
            }
        }

        public global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchFilter CommtouchFilter
        {
            get
            {
                // Each pass of the loop overwrites the cache with the result of an as-cast. If no
                // provider matches, the field ends up null and the next access scans the list
                // again.
                if (this.commtouchFilter == null)
                {
                    global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration configuration
                        = (global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration)this.ClassificationFeature.Configuration;

                    foreach (global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.ClassificationProvider provider in configuration.AllProviders)
                    {
                        this.commtouchFilter = provider as global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchFilter;
                        if (this.commtouchFilter != null)
                        {
                            return this.commtouchFilter;
                        }
                    }
                }

                return this.commtouchFilter;
            }
        }

        public global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ContentFilter ContentFilter
        {
            get
            {
                // Same lazy search as CommtouchFilter, for the first ContentFilter among all
                // classification providers.
                if (this.contentFilter == null)
                {
                    global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration configuration
                        = (global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration)this.ClassificationFeature.Configuration;

                    foreach (global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.ClassificationProvider provider in configuration.AllProviders)
                    {
                        this.contentFilter = provider as global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Content.ContentFilter;
                        if (this.contentFilter != null)
                        {
                            return this.contentFilter;
                        }
                    }
                }

                return this.contentFilter;
            }
        }

        public global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.AutoWhiteListFilter AutoWhiteListFilter
        {
            get
            {
                // Same lazy search, for the AutoWhiteListFilter. Its AcceptedDomains list is used
                // to pick the notification sender domain.
                if (this.autoWhiteListFilter == null)
                {
                    global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration configuration
                        = (global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration)this.ClassificationFeature.Configuration;

                    foreach (global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.ClassificationProvider provider in configuration.AllProviders)
                    {
                        this.autoWhiteListFilter = provider as global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.AutoWhiteListFilter;
                        if (this.autoWhiteListFilter != null)
                        {
                            return this.autoWhiteListFilter;
                        }
                    }
                }

                return this.autoWhiteListFilter;
            }
        }
		/// <summary>
		/// Called from the ConfigurationManager setter. The pages bind to the configuration and
		/// connector that are current at that moment. The order of the AddPage calls sets the
		/// navigation order, and the optional settings page is later inserted after the scenario
		/// page.
		/// </summary>
		private void AddPages()
		{
            this.welcomePage = new WelcomePage();

            this.adminMailboxPage = new WizardPagePanelHost<MelmetoConfiguration>(this.ConfigurationManager.MelmetoConfiguration,
                new AdministratorMailboxPanel());
            this.adminMailboxPage.Title = "Notification";
            this.adminMailboxPage.Description = "Enter an email address to which Melmeto Anti-spam should send " +
                "notification messages.";

            this.scenarioPage = new WizardPagePanelHost<Connector>(this.ASConnector, new ScenarioPanel());
            this.scenarioPage.Title = "Scenario";
            this.scenarioPage.Description = "Melmeto Anti-spam can be set up in one of four ways initially:";

            this.outroPage = new OutroPanel();
            this.outroPage.Title = "Summary";
            this.outroPage.Description = "Congratulations. You have completed the Setup Wizard.";

            this.AddPage(this.welcomePage); // page 1
            this.AddPage(this.adminMailboxPage); // page 2
            this.AddPage(this.scenarioPage); // page 3
            this.AddPage(this.outroPage); // conclusion page
		}

		private void LoadPowershell()
		{
            // Runs only when the configuration declares that it uses PowerShell; otherwise the
            // wizard keeps the data it already has.
            if (this.ConfigurationManager.MelmetoConfiguration.Declaration.UsesPowershell)
            {
                // The load runs inside a Sponsor scope around this operation. After the scope
                // ends, the operation is completed here unless the load has already completed it.
                Operation powershellOperation = this.configurationManager.OperationMaster.CreateNew(@"Loading Powershell Data");
                using (LifetimeManagement.Sponsor(powershellOperation))
                {
                    PowershellHelper.Load(this.ConfigurationManager.MelmetoConfiguration, powershellOperation);
                    PowershellHelper.Monitor(this.ConfigurationManager.MelmetoConfiguration);
                    // Loading fills the configuration, so the Modified flag is cleared. This keeps
                    // the loaded data from counting as unsaved changes.
                    this.ConfigurationManager.MelmetoConfiguration.Modified = false;
                }
                if (!powershellOperation.IsComplete)
                {
                    powershellOperation.SetComplete();
                }
            }
		}

		public bool LaunchConsole
		{
			// Reads the choice shown on the summary page; outroPage exists only after
			// ConfigurationManager has been set.
			get {return this.outroPage.LaunchConsole;}
		}

        #region IPPEConfigurationWizard Members

        public PolicyProcessingEngine.IPPEConfigurationManager ConfigurationManager
        {
            get { return this.configurationManager; }
            // Setting this property builds and adds all the pages, so the wizard has no pages
            // until a manager is assigned.
            set { this.configurationManager = value; this.AddPages();}
        }

        public override DialogResult Show()
        {
            return base.Show();
        }

        #endregion

        #region OnBeforeNavigate

        protected override void OnBeforeNavigate(WizardNavigateEventArgs e)
        {
            // All page-specific checks run only on Next and Finish; Back and Cancel pass straight
            // through.
            if (e.Action == ControlActions.Next)
            {
                // Runs when leaving the welcome page. It loads server data, checks the service
                // settings and prepares the sender address before the notification page is shown.
                if (e.NextPage == this.adminMailboxPage)
                {
                    try
                    {
                        // All buttons are disabled and the progress bar is shown. DoEvents lets
                        // the form repaint before the blocking load starts.
                        this.EnableAction(ControlActions.Back, false);
                        this.EnableAction(ControlActions.Next, false);
                        this.EnableAction(ControlActions.Cancel, false);
                        this.welcomePage.ShowProgressBar(true);
                        this.welcomePage.Refresh();
                        Application.DoEvents();
                        using (WaitCursor waitCursor = new WaitCursor())
                        {
                            Application.DoEvents();
                            try
                            {
                                this.LoadPowershell();
                            }
                            catch (Exception ex)
                            {
                                ExceptionMessageBox.Show(ex);
                                e.Cancel = true;
                            }

                            // The panel is created here so that its check result can decide
                            // whether it becomes the settings page; the same instance is then
                            // hosted by commtouchPage.
                            CommtouchSettingsEditorPanel commtouchSettingsEditorPanel = new CommtouchSettingsEditorPanel();
                            commtouchSettingsEditorPanel.Owner = this.CommtouchFilter;
                            bool isValidCommtouchSettings = commtouchSettingsEditorPanel.CheckCommtouchSettings();

                            string defaultDomain = string.Empty;
                            bool domainSelected = false;
                            string administratorDomain = null;
                            
                            // The current sender's domain is found only when the sender is a valid
                            // SMTP address; otherwise administratorDomain stays null and no
                            // accepted domain can match it.
                            if (SmtpAddress.IsValidSmtpAddress(this.ConfigurationManager.MelmetoConfiguration.ConfigurationSettings.AdminContact.MailSender))
                            {
                                administratorDomain = SmtpAddress.Parse(this.ConfigurationManager.MelmetoConfiguration.ConfigurationSettings.AdminContact.MailSender).Domain;
                            }

                            // The loop covers every accepted domain. It notes whether the sender's
                            // domain is among them and remembers the domain flagged Default; if
                            // several are flagged, the last one wins.
                            foreach (AcceptedDomain domain in this.AutoWhiteListFilter.AcceptedDomains)
                            {
                                if (!string.IsNullOrEmpty(administratorDomain) && domain.Name.Equals(administratorDomain, StringComparison.OrdinalIgnoreCase))
                                {
                                    domainSelected = true;
                                }

                                if (domain.Default)
                                {
                                    defaultDomain = domain.Name;
                                }
                            }

                            if (!string.IsNullOrEmpty(defaultDomain) && !domainSelected)
                            {
                                string localPart = "StatusUpdate";

                                if (SmtpAddress.IsValidSmtpAddress(this.ConfigurationManager.MelmetoConfiguration.ConfigurationSettings.AdminContact.MailSender))
                                {
                                    localPart = SmtpAddress.Parse(this.ConfigurationManager.MelmetoConfiguration.ConfigurationSettings.AdminContact.MailSender).Local;
                                }

                                this.ConfigurationManager.MelmetoConfiguration.ConfigurationSettings.AdminContact.MailSender =
                                    string.Format(@"{1}@{0}", defaultDomain, localPart);
                            }

                            // On first use the notification page must collect both recipients and
                            // a sender.
                            if (!this.CapabilitySettings.IsFirstUseWizardCompleted)
                            {
                                this.ConfigurationManager.MelmetoConfiguration.ConfigurationSettings.AdminContact.Requirements =
                                    AdminContactRequirements.MailRecipients | AdminContactRequirements.MailSender;
                            }

                            // The null check makes sure the settings page is inserted only once,
                            // even if the user goes back to the welcome page and forward again.
                            if (!isValidCommtouchSettings && this.commtouchPage == null)
                            {
                                this.commtouchPage = new WizardPagePanelHost<ClassificationProvider>(
                                    this.CommtouchFilter, commtouchSettingsEditorPanel);
                                this.AddPageAfter(this.commtouchPage, this.scenarioPage); // page 4
                                this.WizardForm.RefreshWizard();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionMessageBox.Show(ex);
                        e.Cancel = true;
                    }
                    finally
                    {
                        // Back is turned on again only when navigation goes ahead; a cancelled
                        // step leaves the wizard on the first page.
                        this.EnableAction(ControlActions.Back, !e.Cancel);
                        this.EnableAction(ControlActions.Next, true);
                        this.EnableAction(ControlActions.Cancel, true);
                        this.welcomePage.ShowProgressBar(false);
                        this.welcomePage.Refresh();
                    }
                }
                else if (e.NextPage == this.scenarioPage)
                {
                    global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration classificationConfiguration
                        = (global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Configuration)this.ClassificationFeature.Configuration;
                    global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.Configuration rulesConfiguration
                        = (global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.Configuration)this.RulesFeature.Configuration;

                    // Only on first use is the Deployed scenario pushed to every classification
                    // and rules provider and recorded in the settings. Afterwards the scenario
                    // that is already stored is kept.
                    if (!this.CapabilitySettings.IsFirstUseWizardCompleted)
                    {
                        Melmeto.Capabilities.MailRules.AntiSpam.ScenarioType scenario
                            = Melmeto.Capabilities.MailRules.AntiSpam.ScenarioType.Deployed;

                        classificationConfiguration.AllProviders.ForEach(
                            delegate(global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.ClassificationProvider cp)
                            {
                                cp.SelectScenario(scenario);
                            });
                        rulesConfiguration.Providers.ForEach(
                            delegate(global::Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RulesProvider rp)
                            {
                                rp.SelectScenario(scenario);
                            });
                        this.CapabilitySettings.ScenarioType = scenario;
                    }
                }
                else if (e.NextPage == this.outroPage)
                {
                    using (WaitCursor waitCursor = new WaitCursor())
                    {
                        if (this.commtouchPage != null)
                        {
                            // LastCheckState holds the result of the panel's last settings check.
                            // While it is false, the summary page cannot be reached.
                            if (!((CommtouchSettingsEditorPanel)this.commtouchPage.PagePanel).LastCheckState)
                            {
                                MessageBox.Show(
                                    @"Please specify valid connection options for Commtouch® Recurrent Pattern Detection tests.",
                                    @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            else if (e.Action == ControlActions.Finish)
            {
                // Finish marks the wizard as completed in the preferences and saves. It then
                // clears Modified and replaces the recorded revert snapshot with one taken after
                // the save.
                this.ConfigurationManager.MelmetoConfiguration.Preferences["Melmeto.ConfigurationWizard.Completed"].Value = true;
                this.ConfigurationManager.SaveConfiguration(false);
                this.ConfigurationManager.MelmetoConfiguration.Modified = false;
                this.ConfigurationManager.MelmetoConfiguration.FlushRevertObject();
                this.ConfigurationManager.MelmetoConfiguration.RecordRevertObject();
            }
        }

        #endregion
    }
}
