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
		private static void Run( System.Action<MelmetoConsoleMDI, Connector> test )
		{
			using( new Melmeto.Tests.PolicyEngine.ProductDeclaration( "" ) )
			{
				MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
				Connector connector = configuration.Connectors.Cast<Connector>().Single();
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
				Control view = (Control)((Melmeto.ManagementConsole.FormView)window.ActiveConsole.CurrentView).Control;
				Button add = (Button)view.Controls.Find( "btnAdd", true ).Single();
				Rectangle bounds = view.RectangleToClient( add.RectangleToScreen( add.ClientRectangle ) );
				Assert.True( view.ClientRectangle.Contains( bounds ), "Add at " + bounds + " lies outside the view " + view.ClientRectangle );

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
				LinkLabel action = window.ActiveConsole.ActionPane.Controls.OfType<LinkLabel>().Single( l => l.Text == "Automatic reply" );
				RunWizard( () => typeof( LinkLabel ).GetMethod( "OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance )
					.Invoke( action, new object[] { new LinkLabelLinkClickedEventArgs( action.Links[0] ) } ), wizardForm =>
				{
					Button finish = wizardForm.Controls.OfType<Button>().Single( b => b.Text == "&Finish" );
					for( int page = 0; page < 10 && !finish.Visible; page++ )
						UiScript.Click( wizardForm, "&Next >" );
					Screenshots.Save( wizardForm, Screenshots.Folder, "AutomaticReplyWizardFinish" );
					Point centre = new Point( finish.Left + finish.Width / 2, finish.Top + finish.Height / 2 );
					Assert.True( wizardForm.ClientRectangle.Contains( finish.Bounds ), "Finish at " + finish.Bounds + " lies outside the wizard" );
					Assert.Same( finish, wizardForm.GetChildAtPoint( centre, GetChildAtPointSkip.Invisible ) );
					finish.PerformClick();
				} );

				Policy policy = connector.Capabilities.Cast<Capability>().SelectMany( c => c.Policies.Cast<Policy>() ).Single();
				Assert.NotNull( window.SnapIn.FindNode( policy ) );
			} );
		}
	}
}
