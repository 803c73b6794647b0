/*
 * Drives the anti-spam configuration objects and their console property sheets in-process.
 * AntiSpamConsoleDeclaration trims the shipped declaration to one connector and the anti-spam
 * pieces, so the lookups below can use Single. Each test starts from SavedNewConfiguration, a
 * fresh configuration saved to memory and loaded back. The UI tests open a provider's sheet with
 * ShowSheet, which blocks until the sheet closes, while a Windows Forms timer on the same thread
 * finds the open forms and clicks through them. An error inside a tick is stored, the dialogs are
 * cancelled, and the error is rethrown once ShowSheet returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Console.Host.Engine;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Internal;
using Melmeto.PolicyProcessingEngine;
using Xunit;
using Melmeto.Tests.Shared;

namespace Melmeto.Tests.AntiSpam
{
	/// <summary>
	/// The shipped declaration with the mail rules connector and its anti-spam capability and features only, put where
	/// MelmetoDeclaration.Create() reads it for the tests of one class.
	/// </summary>
	public sealed class AntiSpamConsoleDeclaration : PolicyEngine.TestDeclaration
	{
		public AntiSpamConsoleDeclaration() : base( Xml() )
		{
		}

		/// <summary>
		/// Loads the shipped declaration file and returns its XML. Only the connector whose Id
		/// matches is kept, with only its anti-spam capability and none of its feature
		/// declarations. Only the feature providers declared by the anti-spam assembly remain, and
		/// there are no job definitions.
		/// </summary>
		private static string Xml()
		{
			var declaration = new XmlDocument();
			declaration.Load( MelmetoDeclaration.DeclarationFileName );
			declaration.DocumentElement["BaseFolder"].InnerText = "MelmetoAntiSpamConsoleTests";
			// Each node list is copied with ToList before the loop, so nodes can be removed from
			// the document while iterating.
			foreach( XmlElement connector in declaration.SelectNodes( "//ConnectorDeclaration" ).Cast<XmlElement>().ToList() )
			{
				if( connector["Id"].InnerText != "67f3e891-bc84-4b7b-819f-4ef468b8f1a7" )
				{
					connector.ParentNode.RemoveChild( connector );
					continue;
				}
				foreach( XmlElement capability in connector.SelectNodes( "CapabilityDeclarations/CapabilityDeclaration" ).Cast<XmlElement>().ToList() )
				{
					if( capability["AssemblyFile"].InnerText != "Melmeto.Capabilities.MailRules.AntiSpam.dll" ) capability.ParentNode.RemoveChild( capability );
				}
				foreach( XmlElement feature in connector.SelectNodes( "FeatureDeclarations/FeatureDeclaration" ).Cast<XmlElement>().ToList() )
				{
					feature.ParentNode.RemoveChild( feature );
				}
			}
			foreach( XmlElement provider in declaration.SelectNodes( "//FeatureProviderDeclaration" ).Cast<XmlElement>().ToList() )
			{
				// A provider with no FeatureDeclaration child is removed too; the null test comes
				// first, so the indexer chain is never reached for such a provider.
				if( provider["FeatureDeclaration"] == null || provider["FeatureDeclaration"]["AssemblyFile"].InnerText != "Melmeto.Capabilities.MailRules.AntiSpam.dll" )
					provider.ParentNode.RemoveChild( provider );
			}
			// RemoveAll empties the element of its children and attributes but keeps the element
			// itself.
			declaration.DocumentElement["JobDefinitionDeclarations"].RemoveAll();
			return declaration.OuterXml;
		}
	}

	/// <summary>
	/// S: the anti-spam nodes in the console tree open their property sheets with the providers' panels.
	/// </summary>
	public class AntiSpamPanelTests : ConsoleTest, IClassFixture<AntiSpamConsoleDeclaration>
	{
		[Fact]
		public void RulesAndClassificationNodesOpenTheirPanelsInTheConsole()
		{
			MelmetoConfiguration configuration = SavedNewConfiguration();
			ConsoleHost host = new ConsoleHost( configuration );
			// This is a static setting; the finally block clears it, together with the snap-in
			// instance, so the next test starts without either.
			MMCSnapIn.ConfigurationManager = host;
			try
			{
				MMCSnapIn snapIn = new SnapInLoader( host ).CreateSnapIn<MMCSnapIn>();
				using( MelmetoConsoleMDI window = new MelmetoConsoleMDI( host, snapIn ) )
				{
					host.Start();
					window.Show();
					// Lets the shown window handle its pending messages before the configuration's
					// nodes are looked up.
					Application.DoEvents();

					// Single holds because the fixture's declaration keeps one connector; the
					// feature configurations below are taken from its features.
					Connector connector = configuration.Connectors.Cast<Connector>().Single();
					var features = connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().Select( f => f.Configuration ).ToList();
					var rules = features.OfType<Capabilities.MailRules.AntiSpam.Features.Rules.Configuration>().Single();
					var classification = features.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Configuration>().Single();

					string[] contentTabs = OpenSheet( window, rules.Providers.OfType<Capabilities.MailRules.AntiSpam.Features.Rules.ContentFiltering.ContentFilteringRulesProvider>().Single(),
						Path.Combine( Path.GetTempPath(), "antispam-content-filtering-sheet.png" ) );
					Assert.Equal( new[] { "Settings" }, contentTabs );

					string[] greylistingTabs = OpenSheet( window, classification.AllProviders.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting.GreylistingFilter>().Single(),
						Path.Combine( Path.GetTempPath(), "antispam-greylisting-sheet.png" ) );
					Assert.Equal( new[] { "General", "Settings" }, greylistingTabs );

					// Its settings panel reads its text from the panel's own resources.
					string[] allowListTabs = OpenSheet( window, classification.AllProviders.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.AutoWhiteListFilter>().Single(),
						Path.Combine( Path.GetTempPath(), "antispam-allow-list-sheet.png" ) );
					Assert.Equal( new[] { "General" }, allowListTabs );
					window.SnapIn.IsModified = false;
				}
			}
			finally
			{
				// Reflection resets the private static instance field, so the next SnapInLoader
				// creates a fresh snap-in.
				typeof( SnapInBase ).GetField( "s_SnapInInstance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
				MMCSnapIn.ConfigurationManager = null;
			}
		}

		[Fact]
		public void AntiSpamNodeOpensAgainAndAgain_AndTheListSheetsAddAnAllowedIPAndABlockedSender()
		{
			MelmetoConfiguration configuration = SavedNewConfiguration();
			Connector connector = configuration.Connectors.Cast<Connector>().Single();
			var features = connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().Select( f => f.Configuration ).ToList();
			// The IP allow list provider sits among the classification providers, and the sender
			// block list among the rules providers.
			var allowList = features.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Configuration>().Single()
				.AllProviders.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPAllowListFilter>().Single();
			var blockList = features.OfType<Capabilities.MailRules.AntiSpam.Features.Rules.Configuration>().Single()
				.Providers.OfType<Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList.SenderBlockListRulesProvider>().Single();
			RunConsole( new ConsoleHost( configuration ), window =>
			{
				ScopeNode antiSpam = window.SnapIn.FindNode( connector.Capabilities.Cast<Capability>().Single() );
				// Two rounds of leaving the node for the root and coming back check that it opens
				// again and still offers the capability's add-policy action each time.
				for( int i = 0; i < 2; i++ )
				{
					window.ActiveConsole.Select( window.SnapIn.RootNode );
					window.ActiveConsole.Select( antiSpam );
					Assert.Contains( connector.Capabilities.Cast<Capability>().Single().Settings.Resources.AddPolicyMenuCaption, window.ActiveConsole.CurrentActions.Cast<Melmeto.Console.Elements.Action>().Select( a => a.Name ) );
				}
				// Navigation alone must leave the snap-in unmodified.
				Assert.False( window.SnapIn.IsModified );

				// The allow list's Add button drops down an item to pick, while the block list's
				// Add opens its dialog directly, hence the null item.
				AddThroughSheet( window, allowList, "Add", "IP Address...", "ipAddressEditor", "127.0.0.1" );
				AddThroughSheet( window, blockList, "Add", null, "emailAddressEditor", "spammer@elsewhere.test" );
			} );
			// These are read after RunConsole returns, so the sheets' OK must have written into
			// these configuration objects.
			Assert.Contains( "127.0.0.1", allowList.List.Cast<Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord>().Select( r => r.IPRange ) );
			Assert.Contains( "spammer@elsewhere.test", blockList.Accounts.Select( a => a.Address ) );
		}

		[Fact]
		public void ASenderAddedToANewBlockListIsListedOnce()
		{
			var blockList = SavedNewConfiguration().Connectors.Cast<Connector>().Single().Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
				.Select( f => f.Configuration ).OfType<Capabilities.MailRules.AntiSpam.Features.Rules.Configuration>().Single()
				.Providers.OfType<Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList.SenderBlockListRulesProvider>().Single();

			// Calls the provider directly, without a sheet; Single then fails if AddAccount left
			// the address listed twice.
			blockList.AddAccount( new Capabilities.MailRules.AntiSpam.Features.Rules.SenderListAccount( blockList, "spammer@elsewhere.test",
				Capabilities.MailRules.AntiSpam.Features.Rules.AddressType.EmailAddress ) );

			Assert.Single( blockList.Accounts.Where( a => a.Address == "spammer@elsewhere.test" ) );
		}

		[Fact]
		public void AnAllowedIPEditedToAnotherListedIPIsKept()
		{
			MelmetoConfiguration configuration = SavedNewConfiguration();
			var allowList = configuration.Connectors.Cast<Connector>().Single().Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
				.Select( f => f.Configuration ).OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Configuration>().Single()
				.AllProviders.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPAllowListFilter>().Single();
			RunConsole( new ConsoleHost( configuration ), window =>
			{
				AddThroughSheet( window, allowList, "Add", "IP Address...", "ipAddressEditor", "127.0.0.1" );
				AddThroughSheet( window, allowList, "Add", "IP Address...", "ipAddressEditor", "10.0.0.2" );
				AddThroughSheet( window, allowList, "Edit", null, "ipAddressEditor", "127.0.0.1", "10.0.0.2" );
			} );
			Assert.Equal( new[] { "10.0.0.2", "127.0.0.1" }, allowList.List.Cast<Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPRecord>().Select( r => r.IPRange ).OrderBy( r => r ) );
		}

		[Fact]
		public void AnAllowedIPExchangeRefusesMakesTheExchangeSaveAnError()
		{
			MelmetoConfiguration configuration = SavedNewConfiguration();
			var allowList = configuration.Connectors.Cast<Connector>().Single().Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
				.Select( f => f.Configuration ).OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Configuration>().Single()
				.AllProviders.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPAllowListFilter>().Single().List;
			// Exchange's allow list holds the address already, so its Add-IPAllowListEntry fails.
			string folder = Path.Combine( Path.GetTempPath(), "MelmetoIPLists" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( folder );
			File.WriteAllText( Path.Combine( folder, "IPAllowList.txt" ), "1\t127.0.0.1\t\t" + Environment.NewLine );
			const string ExchangeKey = @"Software\Microsoft\ExchangeServer";
			// As in the agent test, the key is created only when missing and deleted only if it
			// was created here.
			bool keyMade = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( ExchangeKey ) == null;
			if( keyMade )
				Microsoft.Win32.Registry.LocalMachine.CreateSubKey( ExchangeKey + @"\v14" ).Close();
			Environment.SetEnvironmentVariable( "EXCHANGE_IPLIST_DIRECTORY", folder );
			try
			{
				PowershellHelper.Monitor( configuration );
				var record = allowList.CreateIPAddressRecord();
				record.IPRange = "127.0.0.1";
				allowList.Add( record );
				var operation = new Melmeto.Diagnostics.Operation( "Saving Exchange settings" );

				PowershellHelper.Save( configuration, true, operation );

				// Save is handed the operation and must leave it in the Error state; an exception
				// from Save would fail the test instead.
				Assert.Equal( Melmeto.Diagnostics.Operation.State.Error, operation.CurrentState );
			}
			finally
			{
				Environment.SetEnvironmentVariable( "EXCHANGE_IPLIST_DIRECTORY", null );
				if( keyMade )
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree( ExchangeKey, false );
				Directory.Delete( folder, true );
			}
		}

		/// <summary>
		/// As the console gets it from the configuration service: a new installation's configuration, saved and loaded.
		/// </summary>
		private static MelmetoConfiguration SavedNewConfiguration()
		{
			MelmetoDeclaration declaration = MelmetoDeclaration.Create();
			var saved = new MemoryStream();
			MelmetoConfiguration.Create( declaration ).Save( saved );
			// Rewinds the stream after writing, so Create reads the saved configuration from its
			// start.
			saved.Position = 0;
			return MelmetoConfiguration.Create( saved, declaration, false );
		}

		/// <summary>
		/// Through the owner's sheet, as a user does: the list's row (if given) selected, the toolbar's button (and the item
		/// it drops down), the address typed into the dialog that opens, its OK, then the sheet's OK.
		/// </summary>
		private static void AddThroughSheet( MelmetoConsoleMDI window, PPEObject owner, string button, string item, string editor, string address, string row = null )
		{
			// Set by the first step and used by the later ones to tell the sheet apart from the
			// dialog it opens.
			Form sheet = null;
			// Each step returns false while the window it needs is not shown yet, so the timer
			// tries it again on the next tick; a step that returns true lets the next one run.
			var steps = new Queue<Func<bool>>( new Func<bool>[]
			{
				() =>
				{
					sheet = Application.OpenForms.Cast<Form>().LastOrDefault( f => f.GetType().Name == "ProviderSheet" && f.Visible );
					if( sheet == null )
						return false;
					// For an edit, the row is made reachable by selecting the tab page that holds
					// the ListView, found by walking up its parents, and is then selected by its
					// text.
					if( row != null )
					{
						ListView list = Descendants( sheet ).OfType<ListView>().Single();
						Control page = list;
						while( !( page is TabPage ) )
							page = page.Parent;
						( (System.Windows.Forms.TabControl)page.Parent ).SelectedTab = (TabPage)page;
						list.Items.Cast<ListViewItem>().Single( i => i.Text == row ).Selected = true;
					}
					// The toolbar buttons live on the sheet's Bar controls, read as ToolStrips.
					// Single throws when no button or several buttons carry this text, and the
					// tick's catch reports that.
					ToolStripItem shown = Descendants( sheet ).OfType<Melmeto.Common.UI.DotNetBar.Bar>().SelectMany( b => ( (ToolStrip)b ).Items.Cast<ToolStripItem>() ).Single( i => i.Text == button );
					ToolStripItem click = item == null ? shown : ( (ToolStripDropDownItem)shown ).DropDownItems.Cast<ToolStripItem>().Single( i => i.Text == item );
					// BeginInvoke posts the click, so the modal dialog it opens runs after this
					// tick returns and later ticks can reach that dialog.
					sheet.BeginInvoke( (MethodInvoker)click.PerformClick );
					return true;
				},
				() =>
				{
					Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault( f => f.Visible && f != sheet && f.Modal );
					if( dialog == null )
						return false;
					Descendants( dialog ).Single( c => c.Name == editor ).Text = address;
					Descendants( dialog ).OfType<Button>().Single( b => b.Text == "OK" ).PerformClick();
					return true;
				},
				() =>
				{
					// Waits until the dialog has closed before pressing the sheet's OK.
					if( Application.OpenForms.Cast<Form>().Any( f => f.Visible && f != sheet && f.Modal ) )
						return false;
					Descendants( sheet ).OfType<Button>().Single( b => b.Text == "OK" ).PerformClick();
					return true;
				},
			} );
			Exception failure = null;
			// A Windows Forms timer ticks on the UI thread, so it keeps running inside ShowSheet's
			// modal loop below.
			var timer = new Timer { Interval = 300 };
			timer.Tick += delegate
			{
				try
				{
					// Calling Peek and then Dequeue only on success keeps a step that is not ready
					// at the front of the queue.
					if( steps.Count > 0 && steps.Peek()() )
						steps.Dequeue();
				}
				catch( Exception ex )
				{
					failure = ex;
					// On failure no further steps run, and each visible modal form gets Cancel,
					// the most recently opened first, so ShowSheet returns and the error can be
					// rethrown.
					steps.Clear();
					foreach( Form form in Application.OpenForms.Cast<Form>().Where( f => f.Visible && f.Modal ).Reverse().ToList() )
						form.DialogResult = DialogResult.Cancel;
				}
			};
			timer.Start();
			// Blocks until the sheet closes; meanwhile the timer's steps do all the clicking.
			DialogResult result = window.SnapIn.FindNode( owner ).Node.ShowSheet();
			timer.Dispose();
			if( failure != null )
				throw new InvalidOperationException( "Sheet of " + owner.GetType().Name, failure );
			// OK is expected because the last step closes the sheet with its OK button.
			Assert.Equal( DialogResult.OK, result );
		}

		private static IEnumerable<Control> Descendants( Control parent )
		{
			// Walks the tree depth first: each child is followed by all of its descendants before
			// its next sibling.
			return parent.Controls.Cast<Control>().SelectMany( c => new[] { c }.Concat( Descendants( c ) ) );
		}

		/// <summary>
		/// Opens the node's sheet as the console's Properties action does; while it shows, keeps a picture of it (in the
		/// temp folder) and its tab captions, then cancels it.
		/// </summary>
		private static string[] OpenSheet( MelmetoConsoleMDI window, PPEObject owner, string picture )
		{
			ConsoleScopeNode node = window.SnapIn.FindNode( owner );
			Assert.NotNull( node );
			string[] tabs = null;
			Exception failure = null;
			// Polls every 500 ms until a visible provider sheet appears.
			var timer = new Timer { Interval = 500 };
			timer.Tick += delegate
			{
				Form sheet = Application.OpenForms.Cast<Form>().LastOrDefault( f => f.GetType().Name == "ProviderSheet" && f.Visible );
				if( sheet == null )
					return;
				// The timer is stopped once the sheet is found, so the captions and the picture
				// are taken once.
				timer.Stop();
				try
				{
					var tabControl = sheet.Controls.OfType<DevComponents.DotNetBar.TabControl>().Single();
					tabs = tabControl.Tabs.Cast<DevComponents.DotNetBar.TabItem>().Select( t => t.Text ).ToArray();
					Screenshots.SaveArea( sheet.Bounds, picture );
				}
				catch( Exception ex )
				{
					failure = ex;
				}
				// The sheet is cancelled even when reading failed, so ShowSheet returns and the
				// failure is rethrown below.
				sheet.DialogResult = DialogResult.Cancel;
			};
			timer.Start();
			DialogResult result = node.Node.ShowSheet();
			timer.Dispose();
			if( failure != null )
				throw new InvalidOperationException( "Sheet of " + owner.GetType().Name, failure );
			// A Cancel result matches the DialogResult the tick set on the sheet.
			Assert.Equal( DialogResult.Cancel, result );
			return tabs;
		}
	}
}
