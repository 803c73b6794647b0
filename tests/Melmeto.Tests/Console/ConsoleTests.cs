/*
 * Drives the management console in-process over a configuration built from the fixture's
 * one-connector declaration. It covers the tree, a policy's panel and saving, the action pane, the
 * snap-in image list, the licence state and the single-instance check. Each test gets a fresh
 * configuration with one policy and a ConsoleHost set as the snap-in's static
 * ConfigurationManager. StartConsole builds the snap-in and window over that host, and Dispose
 * clears both statics so that the next test can create its own snap-in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Console.Host.Engine;
using Melmeto.Licensing;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Internal;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.Console
{
	public class ConsoleTests : IClassFixture<ConsoleDeclaration>, IDisposable
	{
		private readonly MelmetoConfiguration m_configuration;
		private readonly Policy m_policy;
		private readonly ConsoleHost m_host;

		public ConsoleTests()
		{
			m_configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = m_configuration.FindCapability( ConsoleDeclaration.CapabilityId );
			m_policy = capability.Settings.CreatePolicy( "Footer policy" );
			capability.Policies.Add( m_policy );
			m_host = new ConsoleHost( m_configuration );
			// The static is set here, before StartConsole creates any snap-in over this host.
			MMCSnapIn.ConfigurationManager = m_host;
		}

		public void Dispose()
		{
			// One snap-in per AppDomain: let the next test start its own.
			typeof( SnapInBase ).GetField( "s_SnapInInstance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
			MMCSnapIn.ConfigurationManager = null;
		}

		private MelmetoConsoleMDI StartConsole()
		{
			MMCSnapIn snapIn = new SnapInLoader( m_host ).CreateSnapIn<MMCSnapIn>();
			MelmetoConsoleMDI window = new MelmetoConsoleMDI( m_host, snapIn );
			// The host starts after the window exists and before it is shown; DoEvents then runs
			// the pending window messages before the test inspects the console.
			m_host.Start();
			window.Show();
			Application.DoEvents();
			return window;
		}

		[Fact]
		public void ConsoleStarts_AndShowsTheTreeOfConnectorsCapabilitiesAndPolicies()
		{
			using( MelmetoConsoleMDI window = StartConsole() )
			{
				TreeNode root = window.ActiveConsole.Tree.Nodes.Cast<TreeNode>().Single();
				TreeNode connector = root.Nodes.Cast<TreeNode>().Single();
				Assert.Equal( "Console Test Connector", connector.Text );
				TreeNode capability = connector.Nodes.Cast<TreeNode>().Single();
				Assert.Equal( "Console Test Capability", capability.Text );
				Assert.Equal( "Footer policy", capability.Nodes.Cast<TreeNode>().Single().Text );
				// Clearing the modified flag means the window is disposed with no unsaved change
				// pending.
				window.SnapIn.IsModified = false;
			}
		}

		[Fact]
		public void PolicyView_FillsItsPanel_AndSaveTakesThePanelsValues()
		{
			using( MelmetoConsoleMDI window = StartConsole() )
			{
				bool saved = false;
				m_host.ConfigurationSaved += delegate { saved = true; };
				MelmetoConsole console = window.ActiveConsole;
				console.Select( window.SnapIn.FindNode( m_policy ) );

				ViewControl view = (ViewControl)((FormView)console.CurrentView).Control;
				NamePanel panel = (NamePanel)view.Panels.Single();
				// Selecting the policy loaded its panel: UIFromConfiguration ran with the Load
				// hint and copied the policy's name into the text box.
				Assert.Equal( UpdateHint.Load, panel.LastHint );
				Assert.Equal( "Footer policy", panel.NameBox.Text );

				panel.NameBox.Text = "Signature policy";
				// Save pulls the text box back into the policy through ConfigurationFromUI, raises
				// ConfigurationSaved and clears the modified flag.
				Assert.True( window.Save() );
				Assert.True( saved );
				Assert.Equal( "Signature policy", m_policy.GeneralInfo.Name );
				Assert.False( window.SnapIn.IsModified );
			}
		}

		[Fact]
		public void ActionPane_ShowsTheClientsActionsInTheirGroup_AndRunsThem()
		{
			using( MelmetoConsoleMDI window = StartConsole() )
			{
				MelmetoConsole console = window.ActiveConsole;
				console.Select( window.SnapIn.FindNode( m_policy ) );

				DevExpress.XtraNavBar.NavBarGroup tools = console.ActionPane.Groups.Single( g => g.Caption == "Tools" );
				DevExpress.XtraNavBar.NavBarItem check = tools.ItemLinks.Single().Item;
				Assert.Equal( "Check", check.Caption );
				// Fired is static and shared by all tests, so the count is compared with its value
				// from before the action runs.
				int fired = ActionConnectorSettings.Fired;
				window.SnapIn.RunAction( (Melmeto.Console.Elements.Action)check.Tag );
				Assert.Equal( fired + 1, ActionConnectorSettings.Fired );
			}
		}

		[Fact]
		public void SmallImages_RemoveThroughTheCollection_LeavesTheList()
		{
			ICollection<Image> images = new SnapInImageList();
			using( Bitmap image = new Bitmap( 16, 16 ) )
			{
				images.Add( image );
				// Removing through ICollection reports false, and the image stays in the list.
				Assert.False( images.Remove( image ) );
				Assert.Equal( 1, images.Count );
			}
		}

		[Fact]
		public void LicenceState_IsTheTrial_UntilItIsUsedUp()
		{
			m_host.ReadLicenseState( ConsoleDeclaration.ConnectorId );
			Assert.False( m_host.TrialExpired.Value );
			Assert.Equal( "Trial licence.", m_host.LicenseText );

			License license = License.Load( m_configuration.LicenseConfiguration.LicenseFileData );
			// Five days back is enough for the test licence's trial to count as expired on the
			// next ReadLicenseState.
			license.SKULicenses[0].LicenseStart = DateTime.Today.AddDays( -5 );
			m_configuration.LicenseConfiguration.LicenseFileData = license.ToString();
			m_host.ReadLicenseState( ConsoleDeclaration.ConnectorId );
			Assert.True( m_host.TrialExpired.Value );
		}

		[Fact]
		public void SecondStart_IsRefused_WhileTheFirstConsoleRuns()
		{
			using( Process other = Process.Start( new ProcessStartInfo( "sleep", "30" ) { UseShellExecute = false } ) )
			{
				try
				{
					// The instance file names a live process, so the check refuses a second start
					// until that process has been killed and has exited.
					File.WriteAllText( ConsoleHostApplication.InstanceFile, other.Id.ToString() );
					Assert.False( ConsoleHostApplication.CheckCanRunApplication() );
				}
				finally
				{
					other.Kill();
					other.WaitForExit();
				}
			}
			// The console that wrote the file has gone: this one may start.
			Assert.True( ConsoleHostApplication.CheckCanRunApplication() );
			// ReleaseInstance leaves no instance file behind for later runs.
			ConsoleHostApplication.ReleaseInstance();
			Assert.False( File.Exists( ConsoleHostApplication.InstanceFile ) );
		}
	}
}
