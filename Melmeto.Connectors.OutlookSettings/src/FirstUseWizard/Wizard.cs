/*
 * Builds and runs a first-use setup wizard that configures a signature policy for the Outlook
 * settings connector. Assigning ConfigurationManager triggers AddPages, which finds the connector
 * and signature capability in the loaded configuration, finds or creates a policy with a fixed id,
 * and builds pages that edit the configuration, connector and policy in place. Navigation hooks
 * hand the connector settings to the summary page when it is reached. On Finish they mark the
 * wizard completed, finish the policy, validate and save. The manager must be set before Show, and
 * only once, because each assignment adds the pages again.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Melmeto.Common.UI.Wizard;
using Melmeto.Connectors.OutlookSettings.Signatures;
using Melmeto.Connectors.OutlookSettings.UI;
using Melmeto.Console;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;

#endregion

namespace Melmeto.Connectors.OutlookSettings.FirstUseWizard
{
	public class Wizard :  Common.UI.Wizard.Wizard, IPPEConfigurationWizard
	{
		TitleWizardPage                                   welcomePage;
		WizardPagePanelHost<MelmetoConfiguration>       administratorMailboxWizardPage;
		SignatureManagerInformationPanel                  signatureManagerInformationPanel;
		WizardPagePanelHost<Connector> deploymentFolderWizardPage;
		WizardPagePanelHost<Policy> conditionsWizardPage;
		WizardPagePanelHost<Policy> optionsPage;
		WizardPagePanelHost<Policy> templateSelectionWizardPage;
		WizardPagePanelHost<Policy> templatePreviewWizardPage;
		SummaryPanel                                      summaryPage;

		/// <summary>
		/// Fixed ids let a later run of the wizard find the policy it generated before instead of
		/// adding a second one, and select the users condition declaration.
		/// </summary>
		private static Guid wizardGeneratedPolicyId = new Guid( "24AC79A7-2D8F-4b90-9605-7ABE09509C3D" );
		private static Guid userConditionGuid       = new Guid( "fcddfc5e-4515-4a84-918c-962d8f2dc216" );
		private Policy wizardPolicy;
		private Connector connector;
		private Capability capability;

		/// <summary>
		/// Only the title is set here; pages are built later, when ConfigurationManager is
		/// assigned.
		/// </summary>
		public Wizard()
		{
			WizardForm.Title = WizardForm.Text = "Melmeto Signature Manager Setup Wizard";
		}


		public override DialogResult Show()
		{
			return base.Show();
		}

		/// <summary>
		/// Next and Finish are the only actions handled; any other navigation passes through
		/// unchanged.
		/// </summary>
		protected override void OnBeforeNavigate( Common.UI.Wizard.WizardNavigateEventArgs e )
		{
			if ( e.Action == ControlActions.Next )
			{
				// Settings are handed over only on entering the summary page, so it shows what the
				// earlier pages changed; the as-cast yields null if the connector settings are of
				// another type.
				if ( e.NextPage == summaryPage )
					summaryPage.Settings = this.connector.Settings as Settings;
			}
			else if ( e.Action == ControlActions.Finish )
			{
				// The completed flag is set before the save below, so it is written out with the
				// rest of the configuration.
				ConfigurationManager.MelmetoConfiguration.Preferences["Melmeto.ConfigurationWizard.Completed"].Value = true;
				
				// Complete creation of Generated Policy if required
				wizardPolicy.CompleteCreation();
				
				// Validate collection and its root directly
				Dictionary<PPEProperty, ValidationResult> results = new Dictionary<PPEProperty, ValidationResult>();
				this.connector.Settings.StrongValidate( results, true );

				// Saving comes first, then Modified is cleared and the revert object is flushed
				// and recorded again, in that order.
				ConfigurationManager.SaveConfiguration( false );
				ConfigurationManager.MelmetoConfiguration.Modified = false;
				ConfigurationManager.MelmetoConfiguration.FlushRevertObject();
				ConfigurationManager.MelmetoConfiguration.RecordRevertObject();
			}
		}

		/// <summary>
		/// The connector and capability lookups assume a match exists, since the results are used
		/// without a null check.
		/// </summary>
		private void AddPages()
		{
			foreach ( Connector connector in this.ConfigurationManager.MelmetoConfiguration.Connectors )
			{
				if ( connector.Declaration.Id == Implementation.ConnectorGuid )
				{
					this.connector = connector;
					break;
				}
			}
			// Here connector is the field, because the loop variable is out of scope after the
			// loop.
			this.WizardForm.Icon = connector.MelmetoConfiguration.Declaration.ProductAdaptorDeclaration.ProductAdaptor.GetConnectorResources().Icon;

			foreach (Capability capability in this.connector.Capabilities)
			{
				if (capability.Declaration.Id == Signatures.Implementation.SignatureCapabilityId)
				{
					this.capability = capability;
					break;
				}
			}

			foreach (Policy policy in this.capability.Policies)
			{
				if (policy.Id == wizardGeneratedPolicyId)
				{
					this.wizardPolicy = policy;
					break;
				}
			}

			// When no earlier policy exists, a new one gets the fixed id and a users condition
			// holding just the LocalDirectoryEntry.Me() entry. It is added to the capability at
			// once, so the pages edit a policy that is already part of the configuration.
			if (this.wizardPolicy == null)
			{
				this.wizardPolicy = new Policy(this.capability);
				this.wizardPolicy.Id = wizardGeneratedPolicyId;

				this.wizardPolicy.GeneralInfo.Name = "Wizard Generated Signature Policy";

				Condition condition = new Condition( this.connector.Declaration.ConditionDeclarations[userConditionGuid], 
												   this.wizardPolicy );

				LocalDirectoryEntrySet entries = new LocalDirectoryEntrySet();
				entries.Add( LocalDirectoryEntry.Me() );

				
				(condition.Configuration as Conditions.Users.Configuration).Users = entries;

				this.wizardPolicy.Conditions.Add( condition );
				this.capability.Policies.Add( wizardPolicy );
			}

			// Welcome page
			welcomePage = new TitleWizardPage
			{
				Title = "Welcome",
				Description = "Welcome to the Melmeto Signature Manager Setup Wizard",
				Info = Resources.Strings.firstUseWizardInfo
			};

			administratorMailboxWizardPage = new WizardPagePanelHost<MelmetoConfiguration>( 
				ConfigurationManager.MelmetoConfiguration,
				new AdministratorMailboxPanel() )
			{
				Title = "Administrator Mailbox",
				Description = "Select a mailbox to which Melmeto Signature Manager should send notification messages."
			};

			signatureManagerInformationPanel = new SignatureManagerInformationPanel()
			{
				Title = "New Policy Setup",
				Description = "Set up a policy to create Outlook Signatures"
			};

			deploymentFolderWizardPage = new WizardPagePanelHost<Connector>( 
				this.connector,
				new DeploymentFolderPage() )
			{
				Title = "Deployment Share",
				Description = "Specify a deployment location for your signatures and settings."
			};

			// These three pages all edit the same wizardPolicy object, so choices on one are
			// visible to the next.
			conditionsWizardPage = new WizardPagePanelHost<Policy>(
				this.wizardPolicy,
				new MelmetoConsolePanelHost<Policy>( new PolicyConditionPanel() ) )
			{
				Title = "Conditions",
				Description = "Specify the Outlook users that you wish to receive the signature."
			};

			templateSelectionWizardPage = new WizardPagePanelHost<Policy>(
				this.wizardPolicy,
				new MelmetoConsolePanelHost<Policy>( new TemplateSelectionPanel() ) )
			{
				Title       = "Select a template",
				Description = "Choose a template for creating your signature."
			};

			templatePreviewWizardPage = new WizardPagePanelHost<Policy>(
				this.wizardPolicy,
				new MelmetoConsolePanelHost<Policy>( new TemplatePreviewPanel() ) )
			{
				Title       = "Template preview",
				Description = "This is an example of how your signature will look."
			};

			summaryPage = new SummaryPanel()
			{
				Title = "Finished",
				Description = "Congratulations, you have completed the Signature Manager Setup Wizard"
			};

			// The summary page goes last; it is the page OnBeforeNavigate fills with settings.
			AddPage( welcomePage );
			AddPage( administratorMailboxWizardPage );
			AddPage( deploymentFolderWizardPage );	
			AddPage( signatureManagerInformationPanel );
			AddPage( conditionsWizardPage );
			AddPage( templateSelectionWizardPage );
			AddPage( templatePreviewWizardPage );
			AddPage( summaryPage );
		}

		/// <summary>
		/// Valid only after ConfigurationManager is set, since summaryPage is created in AddPages.
		/// </summary>
		public bool LaunchConsole
		{
			get { return this.summaryPage.LaunchConsole; }
		}

		#region IPPEConfigurationWizard Members

		public IPPEConfigurationManager ConfigurationManager
		{
			get
			{
				return this.configurationManager;
			}
			// AddPages reads the manager through this property, so the field must be stored before
			// the call.
			set
			{
				this.configurationManager = value;
				this.AddPages();
			}
		}

		#endregion

		private IPPEConfigurationManager configurationManager;
		
	}
}
