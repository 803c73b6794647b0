/*
 * Shows the connector's TabbedForm over a new policy with two panels and checks that each panel
 * gets a tab with its TabCaption. The test then edits the name panel and presses OK. After the
 * dialog closes, the policy carries the edited name. The counting panel shows that its values were
 * taken exactly once, although its tab was never edited.
 */
using System.Linq;
using System.Windows.Forms;

using Melmeto.Connectors.MailRules;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.Console;
using Xunit;

namespace Melmeto.Tests.UI
{
	/// <summary>The connector's tabbed settings dialog (advanced settings of 007, 031).</summary>
	public class TabbedFormTests : IClassFixture<ConsoleDeclaration>
	{
		[Fact]
		public void TabbedForm_ShowsATabPerPanel_AndOkTakesEveryPanelsValues()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = configuration.FindCapability( ConsoleDeclaration.CapabilityId );
			Policy policy = capability.Settings.CreatePolicy( "Footer policy" );
			// The policy is added to the capability before the dialog opens, so the form edits a
			// policy that is already registered.
			capability.Policies.Add( policy );

			NamePanel first = new NamePanel();
			ScrapeCountPanel second = new ScrapeCountPanel();
			using( TabbedForm<Policy> form = new TabbedForm<Policy> { FormOwner = policy, Text = "Advanced" } )
			{
				form.Panels.Add( first );
				form.Panels.Add( second );
				DialogResult result = UiScript.ShowAndRun( form, form.ShowDialog, () =>
				{
					Melmeto.Common.UI.DotNetBar.TabControl tabs = form.Controls.OfType<Melmeto.Common.UI.DotNetBar.TabControl>().Single();
					Assert.Equal( new[] { "Name", "Count" }, tabs.Tabs.Select( t => t.Text ) );
					// The name panel starts from the owner policy's current name.
					Assert.Equal( "Footer policy", first.NameBox.Text );
					first.NameBox.Text = "Signature policy";
					UiScript.Find<Button>( form, "btnOK" ).PerformClick();
				} );

				Assert.Equal( DialogResult.OK, result );
			}
			Assert.Equal( "Signature policy", policy.GeneralInfo.Name );
			// Exactly one call: a second call to ConfigurationFromUI on OK would raise the count
			// to 2.
			Assert.Equal( 1, second.Scraped );
		}
	}

	/// <summary>A panel that counts how often the dialog takes its values.</summary>
	public class ScrapeCountPanel : Melmeto.Console.Elements.PagePanel<Policy>
	{
		public int Scraped;

		public override string TabCaption { get { return "Count"; } }

		public override void ConfigurationFromUI()
		{
			// Counts the calls without reading any control.
			Scraped++;
		}
	}
}
