using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.Console.Host.Engine;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.MailRules;
using Xunit;
using Melmeto.Tests.Shared;

namespace Melmeto.Tests.UI
{
	/// <summary>
	/// The product's first-use wizard (005), as the console opens it on a configuration with no policy: every page
	/// shows (a screenshot of the template page) and Finish keeps the wizard's disclaimer policy. With the other console
	/// tests, not the agent tests: a WinForms test in the agent tests' runner process crashed it at exit (a GDI+/X11
	/// finalizer after the agents' AppDomains were unloaded).
	/// </summary>
	public class MailRulesFirstUseWizardTests : Melmeto.Tests.Shared.ConsoleTest, IClassFixture<MailRulesDeclaration>, IClassFixture<Melmeto.Tests.DirectoryServices.DirectoryFixture>
	{
		[Fact]
		public void FirstUseWizard_OpensOnAFreshConfiguration_AndFinishKeepsItsDisclaimerPolicy()
		{
			MelmetoDeclaration declaration = MelmetoDeclaration.Create();
			ProductAdaptor adaptor = declaration.ProductAdaptorDeclaration.ProductAdaptor;
			RunConsole( MelmetoConfiguration.Create( declaration ), snapIn =>
			{
				ConsoleHost host = (ConsoleHost)MMCSnapIn.ConfigurationManager;
				Assert.True( adaptor.HasConfigurationWizard );
				IPPEConfigurationWizard wizard = adaptor.CreateConfigurationWizard();
				wizard.ConfigurationManager = host;
				bool saved = false;
				host.ConfigurationSaved += delegate { saved = true; };
				string picture = Path.Combine( Screenshots.Folder, "FirstUseWizard.png" );
				File.Delete( picture );
				DialogResult result = DialogResult.None;
				RunWizard( () => result = wizard.Show(), form =>
				{
					// Welcome, administrator mailbox, disclaimer information, conditions, then the template page.
					for( int page = 0; page < 3; page++ )
						UiScript.Click( form, "&Next >" );
					SetSenderGroup( form, "Sales Team" );
					Screenshots.Save( form, Screenshots.Folder, "FirstUseWizardConditions" );
					UiScript.Click( form, "&Next >" );
					Assert.True( UiScript.Find<Control>( form, "templatesList" ).Visible );
					Screenshots.Save( form, Screenshots.Folder, "FirstUseWizard" );
					UiScript.Click( form, "&Next >" );
					UiScript.Click( form, "&Next >" );
					UiScript.Click( form, "&Finish" );
				} );

				Assert.Equal( DialogResult.OK, result );
				Assert.True( File.Exists( picture ) );
				Capability disclaimers = host.MelmetoConfiguration.FindCapability( Melmeto.Connectors.MailRules.Disclaimers.Implementation.CapablityGuid );
				Policy policy = disclaimers.Policies.Cast<Policy>().Single();
				Condition sender = policy.Conditions.Cast<Condition>().Single();
				Assert.Equal( DisclaimerAgentTests.SenderConditionId, sender.Declaration.Id );
				Condition groups = sender.Conditions.Cast<Condition>().Single();
				Assert.Equal( new[] { "CN=Sales Team,OU=Sales,DC=melmeto,DC=test" },
					( (Melmeto.Connectors.MailRules.Conditions.People.Groups.Configuration)groups.Configuration ).Groups.Cast<Melmeto.DirectoryServices.LocalDirectoryEntry>().Select( g => g.DistinguishedName ) );
				Assert.True( (bool)host.MelmetoConfiguration.Preferences["Melmeto.ConfigurationWizard.Completed"].Value );
				Assert.True( saved );
			} );
		}

		/// <summary>
		/// The console's first-use step (on its window's Shown) with the wizard cancelled: the policy the wizard's pages
		/// made is gone and the configuration is as it was, unmodified, so no later save keeps it and the next start
		/// offers the wizard again.
		/// </summary>
		[Fact]
		public void FirstUse_Cancelled_LeavesTheConfigurationAsItWas()
		{
			MelmetoDeclaration declaration = MelmetoDeclaration.Create();
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( declaration );
			RunConsole( new ConsoleHost( configuration ), window =>
			{
				RunWizard( () => typeof( ConsoleHostApplication ).GetMethod( "FirstUse", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static )
					.Invoke( null, new object[] { declaration.ProductAdaptorDeclaration.ProductAdaptor, MMCSnapIn.ConfigurationManager, window.SnapIn, window } ),
					form => UiScript.Click( form, "&Cancel" ) );

				Assert.Empty( configuration.Connectors.Cast<Connector>().SelectMany( c => c.Capabilities.Cast<Capability>() ).SelectMany( c => c.Policies.Cast<Policy>() ) );
				Assert.False( configuration.Modified );
				Assert.False( window.SnapIn.IsModified );
			} );
		}

		/// <summary>
		/// On a conditions page with the Sender condition: its underlined value opens the sender conditions, where the
		/// group condition is ticked and its underlined value opens the group picker, where the group is typed.
		/// </summary>
		internal static void SetSenderGroup( Control page, string group )
		{
			Control senderPanel = Descendants( page ).OfType<Melmeto.Connectors.MailRules.Conditions.MailRulesConditionEditPanel>().Single( c => c.Visible );
			Assert.True( senderPanel.Height > 0 );
			UiScript.OnModal( "Select condition", () => UiScript.ClickLink( senderPanel ), conditionForm =>
			{
				CheckedListBox list = UiScript.Find<CheckedListBox>( conditionForm, "lstConditions" );
				list.SetItemChecked( list.Items.Cast<ConditionDeclaration>().ToList().FindIndex( d => d.Id == DisclaimerAgentTests.SenderGroupsConditionId ), true );
				Control groupsPanel = Descendants( conditionForm ).OfType<Melmeto.Connectors.MailRules.Conditions.MailRulesConditionEditPanel>().Single( c => c.Visible );
				UiScript.OnModal( "Select Group(s)", () => UiScript.ClickLink( groupsPanel ), picker =>
				{
					var resolver = UiScript.Find<Control>( picker, "editorPanel" ).Controls.OfType<ToolStrip>()
						.SelectMany( s => s.Items.OfType<Melmeto.DirectoryServices.UI.ToolStripDirectoryEntryResolver>() ).Single();
					resolver.Text = group;
					var watch = System.Diagnostics.Stopwatch.StartNew();
					while( resolver.DirectoryEntryResolution.ResolutionStatus != Melmeto.DirectoryServices.UI.ResolutionStatus.Resolved && watch.ElapsedMilliseconds < 10000 )
						Screenshots.Pump();
					UiScript.Find<Button>( picker, "btnOK" ).PerformClick();
				} );
				Assert.Contains( group, groupsPanel.Text );
				conditionForm.Controls.OfType<FlowLayoutPanel>().SelectMany( p => p.Controls.OfType<Button>() ).Single( b => b.Text == "OK" ).PerformClick();
			} );
			Assert.Contains( group, senderPanel.Text );
		}

		private static System.Collections.Generic.IEnumerable<Control> Descendants( Control parent )
		{
			return parent.Controls.Cast<Control>().SelectMany( c => new[] { c }.Concat( Descendants( c ) ) );
		}
	}
}
