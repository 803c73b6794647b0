/*
 * Drives the console window over a default configuration that has been saved and loaded again, and
 * checks two things: that controls on panels, tabs, wizards and property sheets sit inside the
 * controls that hold them, and that edits made through them reach the configuration objects. Run
 * builds the configuration and lets a test change its single connector before the console starts.
 * It then selects the connector's node and hands the window to the test. ShowTab,
 * FinishAutomaticReply and AssertShown are the shared steps: pick a node and tab, walk the wizard
 * to Finish, and check a control's bounds up its chain of parents. Modal dialogs are answered
 * through UiScript.OnModal, given a title, the call that opens the dialog and the steps to take in
 * it.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Melmeto.Console.Host.Engine;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.Shared;
using Melmeto.Tests.UI;
using Xunit;

namespace Melmeto.Tests.ShippedConsole
{
	/// <summary>
	/// The Mail Disclaimers console as the program starts it: a panel's buttons and a wizard's Finish show inside the view
	/// that holds them.
	/// </summary>
	public class ConsoleLayoutTests : ConsoleTest
	{
		/// <summary>
		/// prepare runs on the connector before the ConsoleHost is built, so whatever it adds is
		/// already in the configuration the console shows. test runs through RunConsole after the
		/// connector's node is selected and pending painting is pumped.
		/// </summary>
		private static void Run( System.Action<MelmetoConsoleMDI, Connector> test, System.Action<Connector> prepare = null )
		{
			// The declaration stays in place for the whole run and is disposed only after the
			// console has closed.
			using( new Melmeto.Tests.PolicyEngine.ProductDeclaration( "" ) )
			{
				// As the console gets it from the configuration service: a new installation's configuration, saved and loaded.
				MelmetoDeclaration declaration = MelmetoDeclaration.Create();
				// The default configuration is saved to a stream and read back, so the console
				// works on one that has been through serialization, not the object
				// Create(declaration) returned.
				var saved = new System.IO.MemoryStream();
				MelmetoConfiguration.Create( declaration ).Save( saved );
				// Rewinding is needed so that the load reads the saved configuration from its
				// start.
				saved.Position = 0;
				MelmetoConfiguration configuration = MelmetoConfiguration.Create( saved, declaration, false );
				// Single throws unless the loaded configuration holds exactly one connector.
				Connector connector = configuration.Connectors.Cast<Connector>().Single();
				if( prepare != null )
					prepare( connector );
				RunConsole( new ConsoleHost( configuration ), window =>
				{
					window.ActiveConsole.Select( window.SnapIn.FindNode( connector ) );
					Screenshots.Pump();
					test( window, connector );
				} );
			}
		}

		[Fact]
		public void SettingsTab_ShowsAddInsideTheView_AndAddsAHandledMessageClass()
		{
			Run( ( window, connector ) =>
			{
				// The view is the connector's, since Run selected its node; Find searches every
				// level of nested controls.
				Control view = (Control)((Melmeto.ManagementConsole.FormView)window.ActiveConsole.CurrentView).Control;
				Button add = (Button)view.Controls.Find( "btnAdd", true ).Single();
				// Add's client area is taken to screen coordinates and then into the view's, so
				// any nesting between them is accounted for.
				Rectangle bounds = view.RectangleToClient( add.RectangleToScreen( add.ClientRectangle ) );
				Assert.True( view.ClientRectangle.Contains( bounds ), "Add at " + bounds + " lies outside the view " + view.ClientRectangle );

				// The dialog's single text box is filled and its accept button clicked; the
				// assertion below then needs the connector settings to hold that one entry and
				// nothing else.
				UiScript.OnModal( "Message Class", add.PerformClick, form =>
				{
					form.Controls.OfType<TextBox>().Single().Text = "IPM.Note";
					((Button)form.AcceptButton).PerformClick();
				} );
				Assert.Equal( new[] { "IPM.Note" }, ((Melmeto.Connectors.MailRules.Settings)connector.Settings).HandledMessageClasses.Cast<string>() );
			} );
		}

		[Fact]
		public void AutomaticReplyWizard_ShowsFinishOnItsLastPage_AndItsPolicyJoinsTheTree()
		{
			Run( ( window, connector ) =>
			{
				// The checks run on the wizard's last page before Finish is clicked, while the
				// wizard is still open.
				FinishAutomaticReply( window, ( wizardForm, finish ) =>
				{
					Screenshots.Save( wizardForm, Screenshots.Folder, "AutomaticReplyWizardFinish" );
					// Bounds and ClientRectangle are both in the wizard's client coordinates,
					// since Finish is a direct child of the form.
					Point centre = new Point( finish.Left + finish.Width / 2, finish.Top + finish.Height / 2 );
					Assert.True( wizardForm.ClientRectangle.Contains( finish.Bounds ), "Finish at " + finish.Bounds + " lies outside the wizard" );
					// The visible control at Finish's centre must be Finish itself, so no other
					// visible control lies over it.
					Assert.Same( finish, wizardForm.GetChildAtPoint( centre, GetChildAtPointSkip.Invisible ) );
				} );

				// Across every capability the wizard must have made exactly one policy, and the
				// tree must hold a node for it.
				Policy policy = connector.Capabilities.Cast<Capability>().SelectMany( c => c.Policies.Cast<Policy>() ).Single();
				Assert.NotNull( window.SnapIn.FindNode( policy ) );
			} );
		}

		/// <summary>
		/// The Auto Responder's Policies tab, shown before, lists at once the policy the action pane's Automatic reply
		/// made and its clone made on its node, as the tree does (the console keeps the capability's view).
		/// </summary>
		[Fact]
		public void PoliciesTab_ShownBefore_ListsThePoliciesMadeAndClonedMeanwhile()
		{
			Run( ( window, connector ) =>
			{
				// The connector is indexed by the capability id the AutoResponder agent tests use.
				Capability capability = connector[Melmeto.Tests.AutoResponder.AutoResponderAgentTests.AutoResponderCapabilityId];
				// The list is taken once, here, and checked at the end without being looked up
				// again. This shows that the view kept for the capability is the one updated.
				ListView list = ( (Melmeto.Console.PolicyListPanel)ShowTab( window, capability, "Policies" ) ).PolicyList;
				// Returning to the connector's node puts the Automatic reply link back on the
				// action pane.
				window.ActiveConsole.Select( window.SnapIn.FindNode( connector ) );
				FinishAutomaticReply( window, ( wizardForm, finish ) => { } );
				Melmeto.Console.Elements.ConsoleScopeNode node = window.SnapIn.FindNode( capability.Policies.Cast<Policy>().Single() );
				// The clone action is the one on the new policy's node whose Name equals the
				// caption in the capability's resources.
				window.SnapIn.RunAction( window.SnapIn.GetActions( node ).Single( a => a.Name == capability.Settings.Resources.ClonePolicyMenuCaption ) );

				ShowTab( window, capability, "Policies" );
				// The list must name the capability node's children in the tree's order; there are
				// two: the wizard's policy and its clone.
				Assert.Equal( window.SnapIn.FindNode( capability ).Children.Cast<Melmeto.ManagementConsole.ScopeNode>().Select( n => n.DisplayName ), list.Items.Cast<ListViewItem>().Select( i => i.Text ) );
				Assert.Equal( 2, list.Items.Count );
			} );
		}

		[Fact]
		public void AutoResponseAndStoreUpdateStatusTabs_ShowEachBoxInsideItsGroup()
		{
			// Run calls prepare before it starts the console, so prepare assigns policy before the
			// test body reads it.
			Policy policy = null;
			Run( ( window, connector ) =>
			{
				// The policy's tab is shown through its own node, which exists because prepare
				// added the policy to the configuration.
				Control autoResponse = ShowTab( window, policy, "Auto-Response" );
				foreach( string box in new[] { "txtSenderAddress", "txtSubject", "cbPerRecipient" } )
					AssertShown( autoResponse.Controls.Find( box, true ).Single() );

				var storeUpdate = connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
					.Single( f => f.Configuration is Melmeto.Connectors.MailRules.Features.StoreUpdate.Configuration );
				Control status = ShowTab( window, storeUpdate, "Store Update Feature Status" );
				Control retention = status.Controls.Find( "retentionPeriod", true ).Single();
				AssertShown( retention );
				// This only bounds the width from below; a wider box passes.
				Assert.True( retention.Width >= 46, "The retention box is " + retention.Width + " wide, less than designed" );
				// Neither label's bounds may overlap the retention box's bounds.
				foreach( string label in new[] { "retentionLabel", "dayLabel" } )
					Assert.False( retention.Bounds.IntersectsWith( status.Controls.Find( label, true ).Single().Bounds ), label + " covers the retention box" );
				// The operation inspector must span the status panel's full client width.
				Assert.Equal( status.ClientSize.Width, status.Controls.Find( "operationInspectorControl1", true ).Single().Width );
			}, connector =>
			{
				Capability autoResponder = connector[Melmeto.Tests.AutoResponder.AutoResponderAgentTests.AutoResponderCapabilityId];
				policy = autoResponder.Settings.CreatePolicy( "Away" );
				autoResponder.Policies.Add( policy );
			} );
		}

		[Fact]
		public void ContentFilteringAndSenderBlockListSheets_ShowTheRejectResponse_WhichTheSheetSaves()
		{
			Run( ( window, connector ) =>
			{
				// The connector must have exactly one feature with the anti-spam rules
				// configuration, and each of the two providers must appear exactly once.
				var rules = connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().Select( f => f.Configuration )
					.OfType<Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.Configuration>().Single();
				foreach( var provider in new Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RulesProvider[] {
					rules.Providers.OfType<Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ContentFiltering.ContentFilteringRulesProvider>().Single(),
					rules.Providers.OfType<Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList.SenderBlockListRulesProvider>().Single() } )
				{
					// Each provider's sheet is opened modally from its node. The test checks the
					// reply code, the response and the no-more-rules box, sets the response and
					// accepts the sheet.
					UiScript.OnModal( provider.Title, () => window.SnapIn.FindNode( provider ).Node.ShowSheet(), sheet =>
					{
						AssertShown( sheet.Controls.Find( "replyCodeEditor", true ).Single() );
						Control response = sheet.Controls.Find( "responseEditor", true ).Single();
						AssertShown( response );
						AssertShown( sheet.Controls.Find( "cbProcessNoMoreRules", true ).Single() );
						response.Text = "554 Not welcome here";
						sheet.AcceptButton.PerformClick();
					} );
					// The accepted response must be stored in the settings of the provider's first
					// action.
					Assert.Equal( "554 Not welcome here", ( (Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RejectMessageActionSettings)provider.ActionsList[0].Settings ).RejectResponce );
				}
			} );
		}

		/// <summary>Clicks the action pane's Automatic reply and takes its wizard with its defaults to its last page, there checked, and Finish.</summary>
		private static void FinishAutomaticReply( MelmetoConsoleMDI window, System.Action<Form, Button> lastPage )
		{
			// The link is found by its exact text among the action pane's direct children.
			LinkLabel action = window.ActiveConsole.ActionPane.Controls.OfType<LinkLabel>().Single( l => l.Text == "Automatic reply" );
			// OnLinkClicked is protected, so it is called through reflection with the link's first
			// Link, raising LinkClicked as a click would; RunWizard gets this call and the steps
			// to take in the wizard.
			RunWizard( () => typeof( LinkLabel ).GetMethod( "OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance )
				.Invoke( action, new object[] { new LinkLabelLinkClickedEventArgs( action.Links[0] ) } ), wizardForm =>
			{
				// The text includes the ampersand that marks the mnemonic, as the button carries
				// it.
				Button finish = wizardForm.Controls.OfType<Button>().Single( b => b.Text == "&Finish" );
				// Next is clicked until Finish is visible, at most 10 times; after 10 pages
				// lastPage still runs, with Finish possibly hidden.
				for( int page = 0; page < 10 && !finish.Visible; page++ )
					UiScript.Click( wizardForm, "&Next >" );
				// lastPage runs before Finish is clicked, so its checks see the last page while
				// the wizard is still open.
				lastPage( wizardForm, finish );
				finish.PerformClick();
			} );
		}

		/// <summary>Selects the object's node and the tab of that caption in its view, and gives the tab's panel.</summary>
		private static Control ShowTab( MelmetoConsoleMDI window, PPEObject owner, string caption )
		{
			// Selecting the node makes its view current, and the cast below expects a ViewControl
			// there.
			window.ActiveConsole.Select( window.SnapIn.FindNode( owner ) );
			var view = (Melmeto.Console.Elements.ViewControl)( (Melmeto.ManagementConsole.FormView)window.ActiveConsole.CurrentView ).Control;
			// The tab must match the caption exactly; Single throws when none or several do.
			DevComponents.DotNetBar.TabItem tab = view.Tabs.Tabs.Single( t => t.Text == caption );
			view.Tabs.SelectedTab = tab;
			// Pumping lets the newly selected tab lay out and paint before its panel is returned.
			Screenshots.Pump();
			return tab.AttachedControl;
		}

		/// <summary>The control has a size and lies whole inside each control that holds it, none of which scrolls.</summary>
		private static void AssertShown( Control control )
		{
			// A zero width or height fails at once; later checks would pass trivially on an empty
			// rectangle.
			Assert.True( control.Width > 0 && control.Height > 0, control.Name + " is " + control.Size );
			// The walk stops at the first Form, which is not itself checked, so the control must
			// have a Form among its ancestors.
			for( Control parent = control.Parent; !( parent is Form ); parent = parent.Parent )
			{
				// The control's rectangle goes through screen coordinates, so each ancestor is
				// compared in its own client coordinates, however deep the nesting.
				Rectangle bounds = parent.RectangleToClient( control.RectangleToScreen( control.ClientRectangle ) );
				Assert.True( parent.ClientRectangle.Contains( bounds ), control.Name + " at " + bounds + " lies outside " + parent.GetType().Name + " " + parent.ClientRectangle );
				ScrollableControl scrolled = parent as ScrollableControl;
				// Only ancestors that are ScrollableControls are checked for a visible horizontal
				// or vertical scroll bar.
				Assert.False( scrolled != null && ( scrolled.HorizontalScroll.Visible || scrolled.VerticalScroll.Visible ), parent.GetType().Name + " around " + control.Name + " scrolls" );
			}
		}
	}
}
