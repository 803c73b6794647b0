using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Melmeto.Common.UI.Wizard;
using Melmeto.Connectors.MailRules.UI.Actions;
using Melmeto.Connectors.MailRules.UI.Wizard;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Console.Host.Engine;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Internal;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.UI
{
	/// <summary>S1: a scenario wizard of the mail rules connector, launched from the console's action.</summary>
	public class ScenarioWizardTests : IClassFixture<ScenarioDeclarationFixture>, IDisposable
	{
		public void Dispose()
		{
			typeof( SnapInBase ).GetField( "s_SnapInInstance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
			MMCSnapIn.ConfigurationManager = null;
		}

		/// <summary>Runs the steps on the wizard form the console shows while <paramref name="open"/> runs.</summary>
		private static void RunWizard( System.Action open, System.Action<Form> steps )
		{
			Exception failure = null;
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				Form wizardForm = Application.OpenForms.OfType<WizardForm>().FirstOrDefault( f => f.Visible );
				if( wizardForm == null )
					return;
				timer.Stop();
				try
				{
					steps( wizardForm );
				}
				catch( Exception ex )
				{
					failure = ex;
					wizardForm.Close();
				}
			};
			timer.Start();
			open();
			timer.Dispose();
			if( failure != null )
				throw new Exception( "UI step failed: " + failure.Message, failure );
		}

		[Fact]
		public void NewPolicyWizard_WithACondition_CreatesAPolicyThatJoinsTheTree()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = configuration.FindCapability( ScenarioDeclarationFixture.CapabilityId );
			ConsoleHost host = new ConsoleHost( configuration );
			MMCSnapIn.ConfigurationManager = host;
			MMCSnapIn snapIn = new SnapInLoader( host ).CreateSnapIn<MMCSnapIn>();
			using( MelmetoConsoleMDI window = new MelmetoConsoleMDI( host, snapIn ) )
			{
				host.Start();
				window.Show();
				Application.DoEvents();

				Policy created = null;
				RunWizard( () => created = capability.Settings.CreatePolicy( snapIn ), wizardForm =>
				{
					Assert.Equal( "New Melmeto Policy (Scenario Test Connector - Scenario Test Capability)", ((WizardForm)wizardForm).Title );
					UiScript.Find<TextBox>( wizardForm, "txtName" ).Text = "Weekend policy";
					UiScript.Click( wizardForm, "&Next >" );
					UiScript.Find<CheckedListBox>( wizardForm, "lstConditions" ).SetItemChecked( 0, true );
					UiScript.Click( wizardForm, "&Next >" );
					UiScript.Click( wizardForm, "&Finish" );
				} );

				Policy policy = capability.Policies.Single();
				Assert.Same( created, policy );
				Assert.Equal( "Weekend policy", policy.GeneralInfo.Name );
				Assert.Equal( "No policy", policy.Conditions.Cast<Condition>().Single().Declaration.Name );
				Assert.NotNull( snapIn.FindNode( policy ) );
				snapIn.IsModified = false;
			}
		}

		[Fact]
		public void LaunchScenarioWizardAction_RunsTheScenarioPages_AndTheNewPolicyJoinsTheTree()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = configuration.FindCapability( ScenarioDeclarationFixture.CapabilityId );
			ScenarioDeclaration scenario = new ScenarioDeclaration
			{
				Name = "Footer",
				Title = "Footer scenario",
				AssemblyFile = "Melmeto.Tests.dll",
				Class = typeof( FooterScenarioWizard ).FullName,
			};
			scenario.PanelDeclarations.Add( new PanelDeclaration { AssemblyFile = "Melmeto.Tests.dll", Class = typeof( ScenarioNamePanel ).FullName } );

			ConsoleHost host = new ConsoleHost( configuration );
			MMCSnapIn.ConfigurationManager = host;
			MMCSnapIn snapIn = new SnapInLoader( host ).CreateSnapIn<MMCSnapIn>();
			using( MelmetoConsoleMDI window = new MelmetoConsoleMDI( host, snapIn ) )
			{
				host.Start();
				window.Show();
				Application.DoEvents();

				LaunchScenarioWizardAction action = new LaunchScenarioWizardAction( scenario, capability ) { SnapIn = snapIn };
				Assert.Equal( "Footer scenario", action.Name );

				Exception failure = null;
				Timer timer = new Timer { Interval = 100 };
				timer.Tick += delegate
				{
					Form wizardForm = Application.OpenForms.OfType<WizardForm>().FirstOrDefault( f => f.Visible );
					if( wizardForm == null )
						return;
					timer.Stop();
					try
					{
						UiScript.Find<TextBox>( wizardForm, "FooterName" ).Text = "Scenario footer";
						UiScript.Click( wizardForm, "&Next >" );
						UiScript.Click( wizardForm, "&Finish" );
					}
					catch( Exception ex )
					{
						failure = ex;
						wizardForm.Close();
					}
				};
				timer.Start();
				action.Fire();
				timer.Dispose();
				if( failure != null )
					throw new Exception( "UI step failed: " + failure.Message, failure );

				Policy policy = capability.Policies.Single();
				Assert.Equal( "Scenario footer", policy.GeneralInfo.Name );
				Assert.NotNull( snapIn.FindNode( policy ) );
				snapIn.IsModified = false;
			}
		}
	}

	/// <summary>The scenario's wizard: the connector's scenario wizard over the new policy.</summary>
	public class FooterScenarioWizard : CapabilityScenarioWizard
	{
		public FooterScenarioWizard( Policy policy ) : base( policy )
		{
		}
	}

	/// <summary>The scenario's one page: a text box for the policy's name.</summary>
	public class ScenarioNamePanel : PagePanel<Policy>
	{
		private readonly TextBox m_Name = new TextBox { Name = "FooterName" };

		public override string WizardTitle { get { return "Footer name"; } }

		public override void Initialize()
		{
			Controls.Add( m_Name );
		}

		public override void ConfigurationFromUI()
		{
			Owner.GeneralInfo.Name = m_Name.Text;
		}
	}

	/// <summary>The capability's settings give the resources the scenario action and wizard show.</summary>
	public class ScenarioCapabilitySettings : CapabilitySettings
	{
		public override CapabilityResources Resources { get { return new ScenarioCapabilityResources(); } }
		public override Control EditPanel { get { return null; } }
	}

	public class ScenarioCapabilityResources : Melmeto.Tests.ConfigurationService.PipelineCapabilityResources
	{
		private static readonly Icon s_Icon = SystemIcons.Application;
		public override Icon Icon { get { return s_Icon; } }
		public override Icon PolicyIcon { get { return s_Icon; } }
	}

	/// <summary>The console test declaration with the scenario capability's settings.</summary>
	public sealed class ScenarioDeclarationFixture : Melmeto.Tests.PolicyEngine.TestDeclaration
	{
		public static readonly new Guid CapabilityId = Melmeto.Tests.Console.ConsoleDeclaration.CapabilityId;

		public ScenarioDeclarationFixture() : base( Xml )
		{
		}

		private const string Xml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<MelmetoDeclaration>
  <Version>1</Version>
  <Id>8e2e76cb-9b2d-4d47-bf5b-6b6a4d8b5c83</Id>
  <BaseFolder>MelmetoScenarioTests</BaseFolder>
  <ConnectorDeclarations>
    <ConnectorDeclaration>
      <Id>6b0c54a9-7f0b-4b25-9d3f-4f4e2b6f3a61</Id>
      <Name>Scenario Test Connector</Name>
      <AssemblyFile>Melmeto.Tests.dll</AssemblyFile>
      <SettingsClass>Melmeto.Tests.Console.ActionConnectorSettings</SettingsClass>
      <CapabilityDeclarations>
        <CapabilityDeclaration>
          <Id>7c1d65ba-8a1c-4c36-ae4a-5a5f3c7a4b72</Id>
          <Name>Scenario Test Capability</Name>
          <AssemblyFile>Melmeto.Tests.dll</AssemblyFile>
          <SettingsClass>Melmeto.Tests.UI.ScenarioCapabilitySettings</SettingsClass>
          <ConfigurationClass>Melmeto.Tests.Console.PanelConfiguration</ConfigurationClass>
        </CapabilityDeclaration>
      </CapabilityDeclarations>
      <ConditionDeclarations>
        <ConditionDeclaration>
          <Id>4f3f87dc-ac3e-4e58-80c6-7c7b5e9c6d44</Id>
          <Name>No policy</Name>
          <AssemblyFile>Melmeto.PolicyProcessingEngine.dll</AssemblyFile>
          <ImplementationClass>Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy.Implementation</ImplementationClass>
          <ConfigurationClass>Melmeto.PolicyProcessingEngine.UniversalConditions.NoPolicy.Configuration</ConfigurationClass>
        </ConditionDeclaration>
      </ConditionDeclarations>
    </ConnectorDeclaration>
  </ConnectorDeclarations>
  <ReleaseInformation>
    <ReleaseId>9a4a98ed-bd4f-4f69-91d7-8d8c6fad7e95</ReleaseId>
    <ReleaseFamily>Melmeto Console Tests</ReleaseFamily>
  </ReleaseInformation>
  <ProductAdaptorDeclaration>
    <AssemblyFile>Melmeto.Tests.dll</AssemblyFile>
    <ImplementationClass>Melmeto.Tests.PolicyEngine.TestProductAdaptor</ImplementationClass>
  </ProductAdaptorDeclaration>
</MelmetoDeclaration>";
	}
}
