/*
 * Two console tests create a policy for the scenario capability: one through the capability's new
 * policy wizard, and one through a scenario wizard that LaunchScenarioWizardAction opens. Both
 * check that the policy is in the capability's list and has a node in the snap-in's tree. The
 * scenario is declared in code and names FooterScenarioWizard and ScenarioNamePanel by their full
 * type names in this test assembly. The panel writes its text box into the policy's name when the
 * wizard takes its values. ScenarioDeclarationFixture supplies the declaration whose capability
 * settings type is ScenarioCapabilitySettings.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Melmeto.Common.UI.Wizard;
using Melmeto.Connectors.MailRules.UI.Actions;
using Melmeto.Connectors.MailRules.UI.Wizard;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.UI
{
	/// <summary>S1: a scenario wizard of the mail rules connector, launched from the console's action.</summary>
	public class ScenarioWizardTests : Melmeto.Tests.Shared.ConsoleTest, IClassFixture<ScenarioDeclarationFixture>
	{
		[Fact]
		public void NewPolicyWizard_WithACondition_CreatesAPolicyThatJoinsTheTree()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = configuration.FindCapability( ScenarioDeclarationFixture.CapabilityId );
			RunConsole( configuration, snapIn =>
			{
				// Captured from the wizard's create call so that the test can check the policy in
				// the list is that very object.
				Policy created = null;
				RunWizard( () => created = capability.Settings.CreatePolicy( snapIn ), wizardForm =>
				{
					Assert.Equal( "New Melmeto Policy (Scenario Test Connector - Scenario Test Capability)", ((WizardForm)wizardForm).Title );
					UiScript.Find<TextBox>( wizardForm, "txtName" ).Text = "Weekend policy";
					UiScript.Click( wizardForm, "&Next >" );
					// The scenario capability's first condition is ticked. The assertion below
					// expects it to be the one named No policy.
					UiScript.Find<CheckedListBox>( wizardForm, "lstConditions" ).SetItemChecked( 0, true );
					UiScript.Click( wizardForm, "&Next >" );
					UiScript.Click( wizardForm, "&Finish" );
				} );

				Policy policy = capability.Policies.Single();
				Assert.Same( created, policy );
				Assert.Equal( "Weekend policy", policy.GeneralInfo.Name );
				Assert.Equal( "No policy", policy.Conditions.Cast<Condition>().Single().Declaration.Name );
				// A non-null node shows that the finished policy was added to the console tree as
				// well as to the capability.
				Assert.NotNull( snapIn.FindNode( policy ) );
			} );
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
			// The scenario's only page. Its text box is named FooterName, which the steps below
			// look up.
			scenario.PanelDeclarations.Add( new PanelDeclaration { AssemblyFile = "Melmeto.Tests.dll", Class = typeof( ScenarioNamePanel ).FullName } );

			RunConsole( configuration, snapIn =>
			{
				// SnapIn is set so that the action has a console to show the wizard in and to add
				// the new node to.
				LaunchScenarioWizardAction action = new LaunchScenarioWizardAction( scenario, capability ) { SnapIn = snapIn };
				Assert.Equal( "Footer scenario", action.Name );

				// Fire is passed as the call that opens the wizard, so the steps run on the
				// scenario wizard's form.
				RunWizard( action.Fire, wizardForm =>
				{
					UiScript.Find<TextBox>( wizardForm, "FooterName" ).Text = "Scenario footer";
					UiScript.Click( wizardForm, "&Next >" );
					UiScript.Click( wizardForm, "&Finish" );
				} );

				Policy policy = capability.Policies.Single();
				Assert.Equal( "Scenario footer", policy.GeneralInfo.Name );
				Assert.NotNull( snapIn.FindNode( policy ) );
			} );
		}
	}

	/// <summary>The scenario's wizard: the connector's scenario wizard over the new policy.</summary>
	public class FooterScenarioWizard : CapabilityScenarioWizard
	{
		/// <summary>
		/// Only forwards the new policy to the connector's scenario wizard base.
		/// </summary>
		public FooterScenarioWizard( Policy policy ) : base( policy )
		{
		}
	}

	/// <summary>The scenario's one page: a text box for the policy's name.</summary>
	public class ScenarioNamePanel : PagePanel<Policy>
	{
		/// <summary>
		/// UiScript.Find searches by control name, so this Name must match the one the test looks
		/// up.
		/// </summary>
		private readonly TextBox m_Name = new TextBox { Name = "FooterName" };

		public override string WizardTitle { get { return "Footer name"; } }

		public override void Initialize()
		{
			Controls.Add( m_Name );
		}

		/// <summary>
		/// The text typed on the page becomes the policy's name, which the test reads back after
		/// Finish.
		/// </summary>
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
		/// <summary>
		/// One system icon, read once, serves as both the capability icon and the policy icon.
		/// </summary>
		private static readonly Icon s_Icon = SystemIcons.Application;
		public override Icon Icon { get { return s_Icon; } }
		public override Icon PolicyIcon { get { return s_Icon; } }
	}

	/// <summary>The console test declaration with the scenario capability's settings.</summary>
	public sealed class ScenarioDeclarationFixture : Melmeto.Tests.PolicyEngine.TestDeclaration
	{
		/// <summary>
		/// new hides the base declaration's CapabilityId. This one reuses the console declaration's
		/// id, and the same id is passed into the XML below.
		/// </summary>
		public static readonly new Guid CapabilityId = Melmeto.Tests.Console.ConsoleDeclaration.CapabilityId;

		public ScenarioDeclarationFixture() : base( Xml )
		{
		}

		/// <summary>
		/// Static initializers run in text order, and Xml reads CapabilityId, so this field must
		/// stay below it. If it moved above, it would read the id before the id is set.
		/// </summary>
		private static readonly string Xml = Declaration( "Scenario Test", "Melmeto Console Tests", new[] { "8e2e76cb-9b2d-4d47-bf5b-6b6a4d8b5c83",
			Melmeto.Tests.Console.ConsoleDeclaration.ConnectorId.ToString(), CapabilityId.ToString(), "4f3f87dc-ac3e-4e58-80c6-7c7b5e9c6d44", "9a4a98ed-bd4f-4f69-91d7-8d8c6fad7e95" },
			typeof( Melmeto.Tests.Console.ActionConnectorSettings ), typeof( ScenarioCapabilitySettings ), typeof( Melmeto.Tests.Console.PanelConfiguration ), typeof( Melmeto.Tests.PolicyEngine.TestProductAdaptor ) );
	}
}
