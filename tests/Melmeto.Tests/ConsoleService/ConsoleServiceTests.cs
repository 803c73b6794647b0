/*
 * Runs the console against a live configuration service in a separate application domain. The
 * fixture creates the ServiceDomain, adds the console test connector to its declaration file and
 * starts the service. It then loads the same file as this domain's declaration. Each test opens a
 * ConsoleHost over a MelmetoInstallation client of that service. One test saves a renamed policy
 * and reads it through a second client; the other opens an operation's history from the
 * diagnostics view.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Console.Host.Engine;
using Melmeto.Diagnostics;
using Melmeto.Diagnostics.UI;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Internal;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.Tests.ConfigurationService;
using Melmeto.Tests.Console;
using Xunit;

namespace Melmeto.Tests.ConsoleService
{
	/// <summary>
	/// The configuration service (P1) running in its own domain with the console test connector declared, and this
	/// domain's declaration the same, so the console connects to it as the program does.
	/// </summary>
	public sealed class ConsoleServiceFixture : Melmeto.Tests.PolicyEngine.TestDeclaration, IDisposable
	{
		/// <summary>
		/// The service is started before the base constructor runs, because the base needs the text
		/// of the declaration file that StartService writes. The private constructor carries the
		/// domain through.
		/// </summary>
		public ConsoleServiceFixture() : this( StartService() )
		{
		}

		private ConsoleServiceFixture( ServiceDomain domain ) : base( File.ReadAllText( DeclarationFile( domain ) ) )
		{
			Domain = domain;
		}

		public ServiceDomain Domain { get; private set; }

		/// <summary>
		/// This is the same id as ConsoleDeclaration.CapabilityId, and the connector id in the
		/// fragment below equals ConsoleDeclaration.ConnectorId.
		/// </summary>
		public static readonly Guid CapabilityId = new Guid( "7c1d65ba-8a1c-4c36-ae4a-5a5f3c7a4b72" );

		private static string DeclarationFile( ServiceDomain domain )
		{
			return Path.Combine( domain.App, "MelmetoDeclaration.Config" );
		}

		private static ServiceDomain StartService()
		{
			ServiceDomain domain = new ServiceDomain();
			XmlDocument declaration = new XmlDocument();
			declaration.Load( DeclarationFile( domain ) );
			XmlDocumentFragment connector = declaration.CreateDocumentFragment();
			connector.InnerXml = @"<ConnectorDeclaration><Id>6b0c54a9-7f0b-4b25-9d3f-4f4e2b6f3a61</Id><Name>Console Test Connector</Name>
<AssemblyFile>Melmeto.Tests.dll</AssemblyFile><SettingsClass>" + typeof( ActionConnectorSettings ).FullName + @"</SettingsClass>
<CapabilityDeclarations><CapabilityDeclaration><Id>" + CapabilityId + @"</Id><Name>Console Test Capability</Name>
<AssemblyFile>Melmeto.Tests.dll</AssemblyFile><SettingsClass>" + typeof( Melmeto.Tests.PolicyEngine.TestCapabilitySettings ).FullName + @"</SettingsClass>
<ConfigurationClass>" + typeof( PanelConfiguration ).FullName + @"</ConfigurationClass></CapabilityDeclaration></CapabilityDeclarations></ConnectorDeclaration>";
			// UseTestProduct empties ConnectorDeclarations, so it must run before the fragment is
			// appended; otherwise the test connector would be removed with the shipped ones.
			ServiceDomain.UseTestProduct( declaration );
			declaration.DocumentElement["ConnectorDeclarations"].AppendChild( connector );
			declaration.Save( DeclarationFile( domain ) );
			domain.Runner.Start( "Melmeto.PolicyProcessingEngine.ConfigurationService", "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService" );
			return domain;
		}

		public new void Dispose()
		{
			base.Dispose();
			Domain.Dispose();
		}
	}

	/// <summary>
	/// The console over the configuration service: what it saves reaches P1's clients, and it shows P1's operations. A
	/// namespace (so a runner process) of its own: after it, later console windows of the same Mono process failed to
	/// show or to register as open forms.
	/// </summary>
	public class ConsoleServiceTests : IClassFixture<ConsoleServiceFixture>, IDisposable
	{
		/// <summary>
		/// The host works through a MelmetoInstallation client, so what the console loads and saves
		/// goes through the service.
		/// </summary>
		private readonly ConsoleHost m_host = new ConsoleHost( new MelmetoInstallation() );
		private readonly MelmetoConsoleMDI m_window;

		public ConsoleServiceTests()
		{
			MMCSnapIn.ConfigurationManager = m_host;
			m_window = new MelmetoConsoleMDI( m_host, new SnapInLoader( m_host ).CreateSnapIn<MMCSnapIn>() );
			m_host.Start();
			m_window.Show();
			Application.DoEvents();
		}

		public void Dispose()
		{
			// The modified flag is cleared before the window is disposed. The client is disposed
			// afterwards, and the static snap-in field is reset so that the next test can build
			// its own snap-in.
			m_window.SnapIn.IsModified = false;
			m_window.Dispose();
			m_host.Installation.Dispose();
			typeof( SnapInBase ).GetField( "s_SnapInInstance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
			MMCSnapIn.ConfigurationManager = null;
		}

		[Fact]
		public void PolicyRenamedAndSavedInTheConsole_IsSeenByAnotherClientOfTheService()
		{
			Capability capability = m_host.MelmetoConfiguration.FindCapability( ConsoleServiceFixture.CapabilityId );
			Policy policy = capability.Settings.CreatePolicy( "Footer policy" );
			capability.Policies.Add( policy );
			m_window.SnapIn.InitializePolicyUI( policy );
			// TurnTo selects the policy added above, after InitializePolicyUI has run for it, so
			// its NamePanel becomes the current view.
			m_window.SnapIn.TurnTo( policy, null );
			Assert.Equal( "Footer policy", m_window.ActiveConsole.Tree.SelectedNode.Text );
			NamePanel panel = (NamePanel)((ViewControl)((FormView)m_window.ActiveConsole.CurrentView).Control).Panels.Single();
			panel.NameBox.Text = "Signature policy";

			using( MelmetoInstallation other = new MelmetoInstallation() )
			using( System.Threading.ManualResetEvent changed = new System.Threading.ManualResetEvent( false ) )
			{
				// The second client subscribes before the save so that the change event cannot be
				// missed; the wait below allows up to 60 seconds.
				other.ClientConfigurationChanged += delegate { changed.Set(); };
				Assert.True( m_window.Save() );
				Assert.True( changed.WaitOne( 60000 ) );
				// The other client's capability holds exactly one policy, with the id of the
				// console's policy and the name typed into the panel.
				Policy seen = other.Configuration.FindCapability( ConsoleServiceFixture.CapabilityId ).Policies.Cast<Policy>().Single();
				Assert.Equal( policy.Id, seen.Id );
				Assert.Equal( "Signature policy", seen.GeneralInfo.Name );
			}
		}

		[Fact]
		public void DiagnosticsView_ListsTheServicesOperations_AndOpensAnOperationsHistory()
		{
			// Saving through the host gives the service a "Saving updated configuration" operation
			// for the diagnostics list to show.
			m_host.SaveConfiguration( false );
			m_window.ActiveConsole.Select( m_window.SnapIn.Root.ScopeNode );
			OperationInspectorControl diagnostics = (OperationInspectorControl)((ViewControl)((FormView)m_window.ActiveConsole.CurrentView).Control).Panels.Single();
			OperationListView operations = diagnostics.ListView;

			string shown = null;
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				OperationHistoryForm history = Application.OpenForms.OfType<OperationHistoryForm>().FirstOrDefault( f => f.Visible );
				if( history == null )
					return;
				timer.Stop();
				shown = history.Operation.Caption;
				history.Close();
			};
			timer.Start();
			// The user double-clicks the saving operation once it is listed (P1 lists it through its query's events,
			// which take a few seconds on a loaded machine).
			for( int i = 0; i < 600 && shown == null; i++ )
			{
				// Each of up to 600 passes pumps messages and sleeps 50 ms, so the list refreshes
				// and the timer can tick; the loop ends once the timer has recorded the history
				// form's caption.
				Application.DoEvents();
				System.Threading.Thread.Sleep( 50 );
				ListViewItem saving = Enumerable.Range( 0, operations.VirtualListSize ).Select( n => operations.Items[n] ).FirstOrDefault( item => item.SubItems[1].Text == "Saving updated configuration" );
				if( saving == null )
					continue;
				// The user pauses the busy list first: an operation stored meanwhile (the save's backup) moves its rows.
				if( !operations.Paused )
				{
					operations.Paused = true;
					continue;
				}
				// OnDoubleClick is protected, so it is invoked by reflection on the focused row,
				// as a user's double-click would open the history form.
				operations.FocusedItem = saving;
				typeof( Control ).GetMethod( "OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( operations, new object[] { EventArgs.Empty } );
			}
			timer.Dispose();
			Assert.Equal( "Saving updated configuration", shown );
		}
	}
}
