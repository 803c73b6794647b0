using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Threading;
using System.Windows.Forms;

using Melmeto.Console.Elements;
using Melmeto.Console.Host.Engine;
using Melmeto.Diagnostics;
using Melmeto.Diagnostics.Persistance;
using Melmeto.Diagnostics.UI;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.Tests.Shared;
using Xunit;
using Feature = Melmeto.PolicyProcessingEngine.Feature.Feature;

namespace Melmeto.Tests.ConsoleService
{
	/// <summary>
	/// P1 started as the README starts it (mono-service, a process of its own) from a copy of the test binaries with the
	/// shipped declaration (Mail Disclaimers), its data and port its own; this domain's declaration the same, so the
	/// console connects to it as the program does.
	/// </summary>
	public sealed class ShippedServiceFixture : Melmeto.Tests.PolicyEngine.TestDeclaration, IDisposable
	{
		private const string Service = "Melmeto.PolicyProcessingEngine.ConfigurationService.exe";

		public ShippedServiceFixture() : this( new ProgramDomain( "melmeto-console-p1-" ) )
		{
		}

		private ShippedServiceFixture( ProgramDomain program ) : base( Declare( program ) )
		{
			Program = program;
			Start();
		}

		private static string Declare( ProgramDomain program )
		{
			program.WriteDeclaration( declaration => { } );
			return File.ReadAllText( Path.Combine( program.App, "MelmetoDeclaration.Config" ) );
		}

		public ProgramDomain Program { get; private set; }

		public string DataFolder
		{
			get { return Path.Combine( Program.Root, "data" ); }
		}

		/// <summary>Starts P1 and waits until a client connects (it reads the remoting settings P1 writes as it starts).</summary>
		public void Start()
		{
			Program.StartService( Service, MelmetoDeclaration.Create().ConfigurationServicePort );
			for( int i = 0; ; i++ )
			{
				try
				{
					new MelmetoInstallation().Dispose();
					return;
				}
				catch( MelmetoConfigurationCommunicationException ) when( i < 100 )
				{
					Thread.Sleep( 200 );
				}
			}
		}

		public void Stop( bool kill = false )
		{
			Program.StopService( kill );
		}

		public new void Dispose()
		{
			base.Dispose();
			Program.Dispose();
		}
	}

	/// <summary>A console that went away: P1 can no longer reach what it subscribed.</summary>
	public class GoneClient : MarshalByRefObject
	{
		public void CountChanged( object sender, QueryCountChangedArgs args )
		{
		}
	}

	public class ShippedServiceTests : ConsoleTest, IClassFixture<ShippedServiceFixture>
	{
		private readonly ShippedServiceFixture m_service;

		public ShippedServiceTests( ShippedServiceFixture service )
		{
			m_service = service;
		}

		/// <summary>
		/// Runs a step of the console; should it not end within a minute (the console waits for P1 for ever), P1 is killed,
		/// which ends the wait, and the test fails.
		/// </summary>
		private void Responsive( System.Action step )
		{
			bool frozen = false;
			using( new System.Threading.Timer( delegate { frozen = true; m_service.Stop( true ); }, null, 60000, Timeout.Infinite ) )
				step();
			Assert.False( frozen, "The console froze." );
		}

		private static void Pump( Func<bool> until )
		{
			for( int i = 0; i < 600 && !until(); i++ )
			{
				Application.DoEvents();
				Thread.Sleep( 50 );
			}
		}

		/// <summary>
		/// The operations the root's view lists, once it lists the saving one and none still runs (P1, stopped next, keeps
		/// no record of an operation it stops in: the later start would list it blank).
		/// </summary>
		private void ShowRoot( MelmetoConsoleMDI window )
		{
			Responsive( () => window.ActiveConsole.Select( window.SnapIn.Root.ScopeNode ) );
			OperationInspectorControl diagnostics = (OperationInspectorControl)((ViewControl)((FormView)window.ActiveConsole.CurrentView).Control).Panels.Single();
			ListView operations = diagnostics.ListView;
			Responsive( () => Pump( () => Enumerable.Range( 0, operations.VirtualListSize ).Any( n => operations.Items[n].SubItems[1].Text == "Saving updated configuration" )
				&& Enumerable.Range( 0, operations.VirtualListSize ).All( n => operations.Items[n].SubItems[2].Text != "Started" ) ) );
			Assert.Contains( "Saving updated configuration", Enumerable.Range( 0, operations.VirtualListSize ).Select( n => operations.Items[n].SubItems[1].Text ) );
		}

		/// <summary>File > Save, then waits until P1 has written the configuration (it tells its clients).</summary>
		private static void Save( MelmetoConsoleMDI window )
		{
			using( MelmetoInstallation other = new MelmetoInstallation() )
			using( ManualResetEvent changed = new ManualResetEvent( false ) )
			{
				other.ClientConfigurationChanged += delegate { changed.Set(); };
				Assert.True( window.Save() );
				Assert.True( changed.WaitOne( 60000 ) );
			}
		}

		[Fact]
		public void Console_OnAFreshAndALaterStart_StaysResponsive_AndItsRootListsTheServicesOperations()
		{
			// Fresh: P1 with no data yet.
			m_service.Stop();
			Directory.Delete( m_service.DataFolder, true );
			m_service.Start();
			RunConsole( new ConsoleHost( new MelmetoInstallation() ), window =>
			{
				Save( window );
				ShowRoot( window );
			} );
			// Later: P1 started again over its data.
			m_service.Stop();
			m_service.Start();
			RunConsole( new ConsoleHost( new MelmetoInstallation() ), ShowRoot );
		}

		[Fact]
		public void ChangeSavedInTheConsole_AfterOtherConsolesCameAndWent_IsInTheServicesFile_AndSeenByAFreshStart()
		{
			// One console came and went as it closes; another went away with its query of P1's operations still open.
			RunConsole( new ConsoleHost( new MelmetoInstallation() ), window => { Save( window ); ShowRoot( window ); } );
			using( MelmetoInstallation other = new MelmetoInstallation() )
			{
				GoneClient gone = new GoneClient();
				other.OperationMaster.QueryLogs( new OperationFilter() ).QueryCountChanged += gone.CountChanged;
				RemotingServices.Disconnect( gone );
			}

			string folder = Directory.CreateDirectory( Path.Combine( m_service.Program.Root, "deploy-" + Guid.NewGuid().ToString( "N" ) ) ).FullName;
			string file = null;
			RunConsole( new ConsoleHost( new MelmetoInstallation() ), window =>
			{
				ShowRoot( window );
				window.SnapIn.Root.Owner.ConfigurationSettings.RemoteDeploymentFolder = folder;
				Save( window );
				file = MelmetoDeclaration.Create().ConfigurationFileName;
			} );
			Assert.Contains( folder, File.ReadAllText( file ) );

			m_service.Stop();
			m_service.Start();
			using( MelmetoInstallation fresh = new MelmetoInstallation() )
				Assert.Equal( folder, fresh.Configuration.ConfigurationSettings.RemoteDeploymentFolder );
		}

		private static Control Find( Control control, Type type )
		{
			return type.IsInstanceOfType( control ) ? control : control.Controls.Cast<Control>().Select( child => Find( child, type ) ).FirstOrDefault( found => found != null );
		}

		/// <summary>
		/// Shows the Test Policy node, writes Alice's message to Bob on its Test tab (the body in the format picked there) and runs it
		/// from the action pane.
		/// </summary>
		private static ViewControl RunTestPolicy( MelmetoConsoleMDI window, Melmeto.Messaging.BodyFormat format, string body )
		{
			Connector connector = window.SnapIn.Root.Owner.Connectors.Cast<Connector>().Single();
			Feature feature = connector.Features.Cast<Feature>().Single( f => f.Declaration.Id == Melmeto.Tests.MailRules.DisclaimerAgentTests.TestPolicyFeatureId );
			window.ActiveConsole.Select( window.SnapIn.FindNode( feature ) );
			ViewControl view = (ViewControl)((FormView)window.ActiveConsole.CurrentView).Control;
			Assert.Equal( new[] { "MailFormatEditPanel", "TestRulesPipelinePanel", "TestRulesResultsPanel" }, view.Panels.Select( p => p.GetType().Name ) );

			// The user writes the message on the input panel and runs it from the action pane.
			var input = feature.Configuration.Input;
			input["From"] = Melmeto.Tests.MailRules.DisclaimerAgentTests.Alice.Address;
			input["To"] = Melmeto.Tests.MailRules.DisclaimerAgentTests.Bob.Address;
			input["Subject"] = "Figures";
			var formats = (ComboBox)Find( view.Panels[0], typeof( Melmeto.Common.UI.DotNetBar.Controls.ComboBoxEx ) );
			formats.SelectedItem = formats.Items.Cast<Melmeto.Common.UI.Editors.ComboItem>().Single( item => (Melmeto.Messaging.BodyFormat)item.Tag == format );
			((Melmeto.Common.UI.Editors.MultiEditorPanel)Find( view.Panels[0], typeof( Melmeto.Common.UI.Editors.MultiEditorPanel ) )).ContentText = body;
			// The administrator mailbox the first-use wizard asks for (the run checks the whole configuration first).
			window.SnapIn.Root.Owner.ConfigurationSettings.AdminContact.Mailbox = Melmeto.DirectoryServices.LocalDirectoryEntry.Create(
				"CN=Bob Brown,OU=Sales,DC=melmeto,DC=test", Melmeto.DirectoryServices.UI.LocalDirectoryEntryPresentation.RequiredProperties );
			var results = new System.Collections.Generic.Dictionary<PPEProperty, ValidationResult>();
			window.SnapIn.Root.Owner.Validate( results );
			Assert.Equal( "", string.Join( "; ", results.Where( r => r.Value.Validity == Validity.Invalid || r.Value.Validity == Validity.ShowInvalid ).Select( r => r.Key.UserFriendlyName + ": " + r.Value.Description ) ) );
			Melmeto.Console.Elements.Action run = window.ActiveConsole.ActionPane.Groups.Cast<DevExpress.XtraNavBar.NavBarGroup>().SelectMany( g => g.ItemLinks.Cast<DevExpress.XtraNavBar.NavBarItemLink>() )
				.Select( link => (Melmeto.Console.Elements.Action)link.Item.Tag ).Single( a => a is Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions.TestPolicyAction );
			window.SnapIn.RunAction( run );
			Application.DoEvents();
			return view;
		}

		/// <summary>The body the Mail Results tab shows for the entry in the given row of its message list.</summary>
		private static string MailResultsBody( ViewControl view, int row )
		{
			view.Tabs.SelectedTab = view.Tabs.Tabs.Cast<DevComponents.DotNetBar.TabItem>().Single( tab => tab.AttachedControl == view.Panels[2] );
			Application.DoEvents();
			((ListBox)Find( view.Panels[2], typeof( Melmeto.Messaging.UI.MessageListControl ) )).SelectedIndex = row;
			Application.DoEvents();
			return Find( Find( view.Panels[2], typeof( Melmeto.Messaging.UI.MessageViewerControl ) ), typeof( TextBox ) ).Text;
		}

		[Fact]
		public void TestPolicy_OffersItsRun_AndRunsATestMessageThroughToItsFlowDiagram()
		{
			RunConsole( new ConsoleHost( new MelmetoInstallation() ), window =>
			{
				ViewControl view = RunTestPolicy( window, Melmeto.Messaging.BodyFormat.PlainText, "Hello Bob, figures attached." );
				Control pipeline = view.Panels[1];
				Assert.Same( pipeline, view.Tabs.SelectedTab.AttachedControl );
				var diagram = (Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.FlowDiagram)Find( pipeline, typeof( Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.FlowDiagram ) );
				Screenshots.Save( window, Screenshots.Folder, "ConsoleTestPolicy" );
				var shapes = diagram.Rows.SelectMany( row => row ).Select( cell => cell.Shape ).Where( shape => shape != null ).Select( shape => shape.GetType().Name ).ToList();
				Assert.Contains( "InputShape", shapes );
			} );
		}

		[Fact]
		public void TestPolicy_MailResults_PreviewTheFirstOutputMessageAtOnce()
		{
			RunConsole( new ConsoleHost( new MelmetoInstallation() ), window =>
			{
				ViewControl view = RunTestPolicy( window, Melmeto.Messaging.BodyFormat.PlainText, "Hello Bob, figures attached." );
				view.Tabs.SelectedTab = view.Tabs.Tabs.Cast<DevComponents.DotNetBar.TabItem>().Single( tab => tab.AttachedControl == view.Panels[2] );
				Application.DoEvents();
				Assert.Equal( 3, ((ListBox)Find( view.Panels[2], typeof( Melmeto.Messaging.UI.MessageListControl ) )).SelectedIndex );
				Assert.Contains( "Hello Bob, figures attached.", Find( Find( view.Panels[2], typeof( Melmeto.Messaging.UI.MessageViewerControl ) ), typeof( TextBox ) ).Text );
			} );
		}

		[Fact]
		public void TestPolicy_MailResults_ShowTheOriginalMessageAsTyped()
		{
			RunConsole( new ConsoleHost( new MelmetoInstallation() ), window =>
			{
				ViewControl view = RunTestPolicy( window, Melmeto.Messaging.BodyFormat.HTML, "<P>Hello Bob, figures attached.</P>" );
				Assert.Equal( "Hello Bob, figures attached.", MailResultsBody( view, 1 ) );
				Assert.Contains( "Hello Bob, figures attached.", MailResultsBody( view, 3 ) );
			} );
		}

		[Fact]
		public void TestPolicy_MailResults_ShowAnRtfBodyAsItsText()
		{
			RunConsole( new ConsoleHost( new MelmetoInstallation() ), window =>
			{
				ViewControl view = RunTestPolicy( window, Melmeto.Messaging.BodyFormat.RTF, "Hello Bob, figures attached." );
				string output = MailResultsBody( view, 3 );
				Screenshots.Save( window, Screenshots.Folder, "ConsoleTestPolicyRtf" );
				Assert.DoesNotContain( @"{\rtf", output );
				Assert.Contains( "Hello Bob, figures attached.", output );
				Assert.Equal( "Hello Bob, figures attached.", MailResultsBody( view, 1 ).Trim() );
			} );
		}
	}
}
