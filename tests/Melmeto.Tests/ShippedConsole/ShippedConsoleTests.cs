/*
 * Starts the console over product declarations and checks what it shows: the connectors tree, the
 * splash buttons, the Image Analyzer feature panels and actions, the Sent Items Update view and
 * its Detect error, and the message Test Policy gives on an invalid configuration. Most tests put
 * a ProductDeclaration in place, build its default MelmetoConfiguration and give RunConsole a
 * callback that selects a feature node and looks at the view or the action pane. Start builds the
 * host, snap-in and window itself. Dialogs are handled in two ways: a timer closes message box
 * forms as they open, and MessageHost records the texts it is asked to show.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.Console.Host.Engine;
using Melmeto.ManagementConsole.Internal;
using Melmeto.PolicyProcessingEngine;
using Xunit;
using Melmeto.Tests.Shared;

namespace Melmeto.Tests.ShippedConsole
{
	/// <summary>
	/// The console over each product's declaration (the shipped one beside the engine, and those under Products/), as the
	/// program starts it. A namespace (so a runner process) of its own: after the console tests connected to a P1 in
	/// another domain, a later console window in the same Mono process could not create its handle.
	/// </summary>
	public class ShippedConsoleTests : Melmeto.Tests.Shared.ConsoleTest
	{
		/// <summary>
		/// Writes the tree depth-first, one node per line, each level indented two more spaces: a
		/// root "A" with a child "B" gives "A", then "  B".
		/// </summary>
		private static string Dump( TreeNode node, string indent )
		{
			return indent + node.Text + Environment.NewLine + string.Concat( node.Nodes.Cast<TreeNode>().Select( n => Dump( n, indent + "  " ) ) );
		}

		/// <summary>
		/// Each row gives the product, the connector's text expected under the tree's root, and a
		/// capability's text expected under that connector.
		/// </summary>
		[Theory]
		[InlineData( "", "Mail Disclaimers", "Disclaimers" )]
		[InlineData( "ImageAnalyzer", "Image Analyzer", "Image Analyzer" )]
		[InlineData( "OutlookSettings", "Signature Manager", "Outlook Signatures" )]
		public void ConsoleStarts_WithTheProductsDeclaration_AndShowsItsConnectorsTree( string product, string connectorName, string capabilityName )
		{
			// The configuration is created while the declaration is in place, and Start runs
			// inside the same scope.
			using( new Melmeto.Tests.PolicyEngine.ProductDeclaration( product ) )
				Start( MelmetoConfiguration.Create( MelmetoDeclaration.Create() ), product, connectorName, capabilityName );
		}

		[Theory]
		[InlineData( "" )]
		[InlineData( "ImageAnalyzer" )]
		public void Splash_OfTheProduct_ShowsEveryButtonInsideItsWindow( string product )
		{
			// The splash form comes from the product adaptor of the declaration that is in place,
			// and is disposed at the end of the block.
			using( new Melmeto.Tests.PolicyEngine.ProductDeclaration( product ) )
			using( Form splash = (Form)MelmetoDeclaration.Create().ProductAdaptorDeclaration.ProductAdaptor.CreateSplashForm() )
			{
				splash.Show();
				// A single DoEvents lets the shown form lay out and paint before the screenshot.
				Application.DoEvents();
				Screenshots.Save( splash, Screenshots.Folder, "Splash" + product );
				// OfType looks only at direct children, so each button's Bounds are already in the
				// splash's client coordinates.
				Control[] buttons = splash.Controls.OfType<DevComponents.DotNetBar.ButtonX>().ToArray();
				// Exactly five buttons must sit directly on the splash.
				Assert.Equal( 5, buttons.Length );
				Assert.All( buttons, button => Assert.True( splash.ClientRectangle.Contains( button.Bounds ), button.Text + " lies outside the splash" ) );
			}
		}

		/// <summary>The product's declaration in this domain with its data under the program folder's Root/data.</summary>
		private sealed class InstalledProduct : Melmeto.Tests.PolicyEngine.TestDeclaration
		{
			/// <summary>
			/// The declaration text is written to the program folder first, then passed to
			/// TestDeclaration.
			/// </summary>
			public InstalledProduct( ProgramDomain program, string product ) : base( Declare( program, product ) )
			{
			}

			private static string Declare( ProgramDomain program, string product )
			{
				// WriteDeclaration gets an action that changes nothing, so the product's
				// declaration is written with its defaults.
				program.WriteDeclaration( declaration => { }, product );
				return File.ReadAllText( Path.Combine( program.App, "MelmetoDeclaration.Config" ) );
			}
		}

		/// <summary>
		/// Finds the single feature, across every connector, whose configuration type has this
		/// simple name, and selects its node. The view's panel type names go out through panels, a
		/// screenshot is saved, and the captions of every link in every action pane group are
		/// returned in order.
		/// </summary>
		private static string[] ShowFeature( MelmetoConsoleMDI window, string configurationClass, out string[] panels )
		{
			Melmeto.PolicyProcessingEngine.Feature.Feature feature = window.SnapIn.Root.Owner.Connectors.Cast<Connector>().SelectMany( c => c.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>() )
				.Single( f => f.Configuration.GetType().Name == configurationClass );
			window.ActiveConsole.Select( window.SnapIn.FindNode( feature ) );
			panels = ((Melmeto.Console.Elements.ViewControl)((Melmeto.ManagementConsole.FormView)window.ActiveConsole.CurrentView).Control).Panels.Select( p => p.GetType().Name ).ToArray();
			Screenshots.Save( window, Screenshots.Folder, "ImageAnalyzerConsole" + configurationClass );
			return window.ActiveConsole.ActionPane.Groups.Cast<DevExpress.XtraNavBar.NavBarGroup>().SelectMany( g => g.ItemLinks.Cast<DevExpress.XtraNavBar.NavBarItemLink>() ).Select( l => l.Item.Caption ).ToArray();
		}

		[Fact]
		public void ImageAnalyzerConsole_ShowsTheQuarantineGridWithRelease_AndTheEvidenceGridAndReport()
		{
			using( ProgramDomain program = new ProgramDomain( "melmeto-ia-console-" ) )
			using( new InstalledProduct( program, "ImageAnalyzer" ) )
			{
				// The evidence database is made for the program before the console starts, so the
				// evidence views have data to read.
				Melmeto.Tests.ImageAnalyzer.ImageAnalyzerAgentTests.CreateEvidenceDatabase( program );
				RunConsole( new ConsoleHost( MelmetoConfiguration.Create( MelmetoDeclaration.Create() ) ), window =>
				{
					// The product's registry key, which P1 makes as it starts (054 ServiceRegistrySettings); the evidence
					// report's categorizer reads its settings there.
					Melmeto.Common.Information.LocalMachineRegistryRoot.Dispose();
					string[] panels;
					// The quarantine view must have exactly these two panels, in this order, and
					// its actions must include Release.
					string[] actions = ShowFeature( window, "QuarantineConfiguration", out panels );
					Assert.Equal( new[] { "QuarantinedMessagesPanel", "QuarantinedThumbnailsPanel" }, panels );
					Assert.Contains( "Release", actions );
					actions = ShowFeature( window, "EvidenceDatabaseConfiguration", out panels );
					Assert.Equal( new[] { "EvidenceMessagesPanel", "ThumbnailViewPanel", "TopOffendersPanel" }, panels );
					// The pane lists the shown tab's actions: the report's with its tab.
					Assert.DoesNotContain( "Print", actions );
					var tabs = ((Melmeto.Console.Elements.ViewControl)((Melmeto.ManagementConsole.FormView)window.ActiveConsole.CurrentView).Control).Tabs;
					// The report is taken to be the last tab; selecting it makes the pane list
					// that tab's actions.
					tabs.SelectedTab = tabs.Tabs.Cast<DevComponents.DotNetBar.TabItem>().Last();
					Assert.Contains( "Print", window.ActiveConsole.ActionPane.Groups.SelectMany( g => g.ItemLinks ).Select( l => l.Item.Caption ) );
				} );
			}
		}

		/// <summary>The Sent Items Update node's view, as the console makes it on a visit: its settings and status panels.</summary>
		[Fact]
		public void SentItemsUpdateNode_OpensItsSettingsAndStatusPanels()
		{
			// This RunConsole overload takes the configuration and passes the snap-in to the
			// callback.
			using( new Melmeto.Tests.PolicyEngine.ProductDeclaration( "" ) )
				RunConsole( MelmetoConfiguration.Create( MelmetoDeclaration.Create() ), snapIn =>
				{
					// The feature is matched by its configuration's full type name, and exactly
					// one must match.
					Melmeto.PolicyProcessingEngine.Feature.Feature feature = snapIn.Root.Owner.Connectors.Cast<Connector>().SelectMany( c => c.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>() )
						.Single( f => f.Configuration.GetType().FullName == "Melmeto.Connectors.MailRules.Features.StoreUpdate.Configuration" );
					Melmeto.ManagementConsole.ScopeNode node = snapIn.FindNode( feature );
					// The view is created here from the node's first view description, apart from
					// selection. The loader is given the ConsoleHost that
					// MMCSnapIn.ConfigurationManager holds.
					var view = (Melmeto.ManagementConsole.FormView)new SnapInLoader( (ConsoleHost)MMCSnapIn.ConfigurationManager ).CreateView( node.ViewDescriptions[0], snapIn, node );
					Assert.Equal( new[] { "StoreUpdateSettingsPanel", "StoreUpdateStatusPanel" }, ((Melmeto.Console.Elements.ViewControl)view.Control).Panels.Select( p => p.GetType().Name ) );
				} );
		}

		/// <summary>Detect on the Sent Items Update node's manual settings, for a user the directory does not hold: the error is shown.</summary>
		[Fact]
		public void SentItemsUpdateDetect_ForAUserTheDirectoryLacks_ShowsTheError()
		{
			// The current user is saved and replaced, so that Detect looks up a user the directory
			// lacks; the finally block puts it back.
			string user = Melmeto.DirectoryServices.DirectoryServerSettings.CurrentUser;
			Melmeto.DirectoryServices.DirectoryServerSettings.CurrentUser = "nobody";
			string shown = null;
			// The user closes the message box.
			Timer close = new Timer { Interval = 200 };
			close.Tick += delegate
			{
				foreach( Form open in Application.OpenForms.Cast<Form>().Where( f => f.GetType().Name == "MessageBoxForm" ).ToList() )
				{
					shown = open.Text;
					// Setting DialogResult on a form shown modally closes it, which ends the
					// message box and lets Detect return.
					open.DialogResult = DialogResult.OK;
				}
			};
			try
			{
				using( new Melmeto.Tests.PolicyEngine.ProductDeclaration( "" ) )
					RunConsole( new ConsoleHost( MelmetoConfiguration.Create( MelmetoDeclaration.Create() ) ), window =>
					{
						window.ActiveConsole.Select( window.SnapIn.FindNode( window.SnapIn.Root.Owner.Connectors.Cast<Connector>().Single().Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
							.Single( f => f.Configuration is Melmeto.Connectors.MailRules.Features.StoreUpdate.Configuration ) ) );
						Control panel = ((Melmeto.Console.Elements.ViewControl)((Melmeto.ManagementConsole.FormView)window.ActiveConsole.CurrentView).Control).Panels
							.Single( p => p is Melmeto.Connectors.MailRules.Features.StoreUpdate.UI.StoreUpdateSettingsPanel );
						// Detect shows with the manual connectivity settings.
						((CheckBox)panel.Controls.Find( "manualExchangeConnectivityEditor", true ).Single()).Checked = true;
						// Pending messages are handled so that the checkbox's change takes effect
						// before Detect is clicked.
						Application.DoEvents();
						// The timer starts just before the click, so it only closes boxes that
						// Detect opens.
						close.Start();
						((Button)panel.Controls.Find( "detectButton", true ).Single()).PerformClick();
					} );
			}
			finally
			{
				// The timer is stopped and the user restored even when the console run throws.
				close.Stop();
				Melmeto.DirectoryServices.DirectoryServerSettings.CurrentUser = user;
			}
			// shown is set only by a tick that found a message box, so a null value means Detect
			// showed no error.
			Assert.NotNull( shown );
		}

		/// <summary>The console's host, keeping the messages it is asked to show instead of showing them.</summary>
		private sealed class MessageHost : ConsoleHost, Melmeto.Console.Host.Interfaces.IConsole
		{
			/// <summary>
			/// Texts are kept in the order they were asked to be shown.
			/// </summary>
			public readonly System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();

			public MessageHost( MelmetoConfiguration configuration ) : base( configuration )
			{
			}

			public new DialogResult ShowDialog( string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon )
			{
				Messages.Add( text );
				// Every message is answered OK, whatever buttons it asks for.
				return DialogResult.OK;
			}
		}

		/// <summary>Test Policy run while the configuration is invalid (no administrator mailbox yet) says what is invalid.</summary>
		[Fact]
		public void TestPolicy_RunWithNoAdministratorMailbox_NamesItInItsMessage()
		{
			using( new Melmeto.Tests.PolicyEngine.ProductDeclaration( "" ) )
			{
				MessageHost host = new MessageHost( MelmetoConfiguration.Create( MelmetoDeclaration.Create() ) );
				RunConsole( host, window =>
				{
					window.ActiveConsole.Select( window.SnapIn.FindNode( window.SnapIn.Root.Owner.Connectors.Cast<Connector>().Single().Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
						.Single( f => f.Configuration is Melmeto.Connectors.MailRules.Features.TestPolicy.TestPolicyConfiguration ) ) );
					// The action is the Tag of an action pane item, and exactly one must be a
					// TestPolicyAction.
					Melmeto.Console.Elements.Action run = window.ActiveConsole.ActionPane.Groups.SelectMany( g => g.ItemLinks ).Select( l => (Melmeto.Console.Elements.Action)l.Item.Tag )
						.Single( a => a is Melmeto.Connectors.MailRules.Features.TestPolicy.UI.Actions.TestPolicyAction );
					window.SnapIn.RunAction( run );
				} );
				// Exactly one message must have been asked for during the run; Single throws on
				// none or several.
				Assert.Contains( "Administrator mailbox", host.Messages.Single() );
			}
		}

		/// <summary>
		/// Builds host, snap-in and window directly, shows the window, saves a screenshot, and
		/// checks that the tree has one root with the named connector holding the named capability.
		/// </summary>
		private static void Start( MelmetoConfiguration configuration, string product, string connectorName, string capabilityName )
		{
			ConsoleHost host = new ConsoleHost( configuration );
			// ConfigurationManager is static, so it is set to this host before the snap-in is
			// created.
			MMCSnapIn.ConfigurationManager = host;
			MMCSnapIn snapIn = new SnapInLoader( host ).CreateSnapIn<MMCSnapIn>();
			using( MelmetoConsoleMDI window = new MelmetoConsoleMDI( host, snapIn ) )
			{
				host.Start();
				window.Show();
				Application.DoEvents();
				Screenshots.Save( window, Screenshots.Folder, "ShippedConsole" + product );

				// The console's tree must have exactly one root node.
				TreeNode root = window.ActiveConsole.Tree.Nodes.Cast<TreeNode>().Single();
				string tree = Dump( root, "" );
				// The dumped tree goes to a text file in the temp folder named after the product,
				// whatever the test's outcome.
				File.WriteAllText( Path.Combine( Path.GetTempPath(), "ShippedConsole" + product + ".txt" ), tree );
				// The connector must be a direct child of the root whose text matches exactly, and
				// only one may match.
				TreeNode connector = root.Nodes.Cast<TreeNode>().Single( n => n.Text == connectorName );
				Assert.Contains( capabilityName, connector.Nodes.Cast<TreeNode>().Select( n => n.Text ) );
				// The snap-in is marked unmodified before the window is disposed at the end of the
				// block.
				window.SnapIn.IsModified = false;
			}
		}
	}
}
