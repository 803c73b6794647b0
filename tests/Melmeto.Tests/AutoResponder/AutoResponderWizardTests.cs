/*
 * Drives the auto responder's new-policy wizard in a running console by clicking its buttons and
 * finding page controls by name, counting only those visible on the wizard form. The first test
 * picks the automatic reply scenario from the list, chooses the advanced date style, clears one
 * Sunday hour and checks the created policy's weekly schedule. The second starts the scenario
 * wizard directly through its launch action, types addresses and a subject, and checks they reach
 * the policy's reply options. The third loads the recipient page on a stored policy.
 * AutoResponderWizardDeclaration trims the shipped declaration to the features these tests need,
 * with its base folder under the temp path.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using Melmeto.Capabilities.MailRules.AutoResponders;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.UI;
using Xunit;
using Melmeto.Tests.Shared;

namespace Melmeto.Tests.AutoResponder
{
	/// <summary>
	/// P6/S1: the auto responder capability's new-policy wizard in the console, with the scenarios and their
	/// pages as the shipped declaration names them, runs the automatic reply scenario to its created policy.
	/// </summary>
	public class AutoResponderWizardTests : Melmeto.Tests.Shared.ConsoleTest, IClassFixture<AutoResponderWizardDeclaration>
	{
		/// <summary>
		/// Controls.Find searches every nested control by name, and the wizard may hold controls of
		/// one name on several pages, so only a visible one on this form whose whole parent chain
		/// is visible counts; it gives null when the current page lacks it, which the callers'
		/// loops use to step until a page appears.
		/// </summary>
		private static Control Shown( Form form, string name )
		{
			return form.Controls.Find( name, true ).FirstOrDefault( c => c.Visible && c.FindForm() == form && IsShown( c ) );
		}

		/// <summary>
		/// Walks from the control up through its parents and gives false at the first hidden one;
		/// true once the chain runs out, so a control with no parent is judged by its own Visible
		/// alone.
		/// </summary>
		private static bool IsShown( Control control )
		{
			for( ; control != null; control = control.Parent )
				if( !control.Visible )
					return false;
			return true;
		}

		[Fact]
		public void AutomaticReplyScenario_WithAnAdvancedSchedule_CreatesItsPolicy()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = configuration.FindCapability( AutoResponderAgentTests.AutoResponderCapabilityId );
			RunConsole( configuration, snapIn =>
			{
				RunWizard( () => capability.Settings.CreatePolicy( snapIn ), wizardForm =>
				{
					// The first Next leaves the opening page for the page holding the scenario
					// list.
					UiScript.Click( wizardForm, "&Next >" );
					ListBox scenarios = (ListBox)Shown( wizardForm, "lstFeatures" );
					// Single throws unless the declaration lists exactly one scenario of this
					// name.
					scenarios.SelectedItem = scenarios.Items.Cast<ScenarioDeclaration>().Single( s => s.Name == "Automatic reply" );
					UiScript.Click( wizardForm, "&Next >" );
					// The scenario's pages up to its date range page.
					for( int page = 0; page < 8 && Shown( wizardForm, "rbAdvanced" ) == null; page++ )
						UiScript.Click( wizardForm, "&Next >" );
					( (RadioButton)Shown( wizardForm, "rbAdvanced" ) ).Checked = true;
					UiScript.Click( wizardForm, "&Next >" );

					// Choosing the advanced style brings in the advanced schedule page: no replies on Sundays at noon.
					DataGridView hours = (DataGridView)Shown( wizardForm, "grdHours" );
					Assert.NotNull( hours );
					// Each row's Tag holds its DayOfWeek; cell 12 is taken as the hour from noon
					// to one, which the assertions below check at 12:30 and 13:30.
					DataGridViewRow sunday = hours.Rows.Cast<DataGridViewRow>().Single( r => (DayOfWeek)r.Tag == DayOfWeek.Sunday );
					sunday.Cells[12].Value = CheckState.Unchecked;
					Screenshots.Pump();
					Screenshots.SaveArea( wizardForm.Bounds, Path.Combine( Screenshots.Folder, "autoresponder-wizard-advanced-schedule.png" ) );
					UiScript.Click( wizardForm, "&Next >" );
					UiScript.Click( wizardForm, "&Finish" );
				} );

				Policy policy = capability.Policies.Cast<Policy>().Single();
				AutoResponderCapabilityConfiguration created = (AutoResponderCapabilityConfiguration)policy.Configuration;
				Assert.True( created.AutoReplyOptions.Enabled );
				Assert.Equal( NewDatePattern.DatePatternStyle.Advanced, policy.DatePattern.PatternStyle );
				WeeklySchedule schedule = policy.DatePattern.AdvancedSchedules.Cast<WeeklySchedule>().Single();
				// Adds seven minus today's weekday number, so the result is always a coming Sunday
				// and never today: on a Wednesday (3) it adds 4, on a Sunday (0) it adds 7.
				DateTime nextSunday = DateTime.Today.AddDays( 7 - (int)DateTime.Today.DayOfWeek );
				// 12.5 hours gives 12:30, inside the cleared hour; 13.5 gives 13:30, in the next
				// hour, which stayed ticked.
				Assert.False( schedule.isApplicable( nextSunday.AddHours( 12.5 ) ) );
				Assert.True( schedule.isApplicable( nextSunday.AddHours( 13.5 ) ) );
				Assert.NotNull( snapIn.FindNode( policy ) );
			} );
		}

		[Fact]
		public void AutomaticReplyScenarioAction_KeepsTheTypedAddressesAndSubject()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = configuration.FindCapability( AutoResponderAgentTests.AutoResponderCapabilityId );
			ScenarioDeclaration scenario = capability.Declaration.Scenarios.Cast<ScenarioDeclaration>().Single( s => s.Name == "Automatic reply" );
			RunConsole( configuration, snapIn =>
			{
				var action = new Melmeto.Connectors.MailRules.UI.Actions.LaunchScenarioWizardAction( scenario, capability ) { SnapIn = snapIn };
				RunWizard( action.Fire, wizardForm =>
				{
					// On each page both address boxes are tried; Type does nothing where a box is
					// absent, so every page can be passed through the same calls until the subject
					// page appears, within twelve clicks.
					for( int page = 0; page < 12 && Shown( wizardForm, "txtSubject" ) == null; page++ )
					{
						Type( wizardForm, "cbThisAddress", "txtSenderAddress", "replies@melmeto.test" );
						Type( wizardForm, "cbThisAddress", "txtRecipientAddress", "partner@example.org" );
						UiScript.Click( wizardForm, "&Next >" );
					}
					Type( wizardForm, "cbUseSubject", "txtSubject", "Out of office" );
					Screenshots.SaveArea( wizardForm.Bounds, Path.Combine( Screenshots.Folder, "autoresponder-scenario-subject.png" ) );
					// This loop has no bound: it clicks Next until a visible Finish button is on
					// the form.
					while( !wizardForm.Controls.OfType<Button>().Any( b => b.Text == "&Finish" && b.Visible ) )
						UiScript.Click( wizardForm, "&Next >" );
					UiScript.Click( wizardForm, "&Finish" );
				} );

				AutoReplyOptions options = ( (AutoResponderCapabilityConfiguration)capability.Policies.Cast<Policy>().Single().Configuration ).AutoReplyOptions;
				Assert.Equal( "replies@melmeto.test", options.SenderOption.Sender );
				Assert.Equal( "partner@example.org", options.RecipientOption.AdditionalTo );
				Assert.Equal( "Out of office", options.ContentOption.Subject );
			} );
		}

		[Fact]
		public void RecipientPage_LoadingRepliesToAStoredAddress_KeepsTheAddress()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Policy policy = configuration.FindCapability( AutoResponderAgentTests.AutoResponderCapabilityId ).Settings.CreatePolicy( "Replies" );
			AutoReplyRecipientOptions recipients = ( (AutoResponderCapabilityConfiguration)policy.Configuration ).AutoReplyOptions.RecipientOption;
			// The stored policy replies not to the sender but to an added address; loading the
			// page must show that address and leave the stored value as it was.
			recipients.SendToOriginalSender = false;
			recipients.AdditionalTo = "partner@example.org";
			// The page is owned by the policy so it loads from that policy's configuration, and is
			// disposed at the end of the block.
			using( var page = new Melmeto.Capabilities.MailRules.AutoResponders.UI.Wizard.AutomaticReplyRecipientPage { Owner = policy } )
			{
				page.EnsureLoaded( UpdateHint.Load );
				Assert.Equal( "partner@example.org", recipients.AdditionalTo );
				Assert.Equal( "partner@example.org", page.Controls.Find( "txtRecipientAddress", true ).Single().Text );
			}
		}

		/// <summary>Ticks the option of a text box shown on the wizard's page and types the text in the box.</summary>
		private static void Type( Form form, string option, string box, string text )
		{
			// Gives up quietly when the box is not on the current page, so callers can try it on
			// any page.
			Control shown = Shown( form, box );
			if( shown == null )
				return;
			( (Melmeto.Common.UI.DotNetBar.Controls.CheckBoxX)Shown( form, option ) ).Checked = true;
			Screenshots.Pump();
			// Measures the visible width as the box's right edge, clipped to its parent's client
			// width, minus its left edge: a box from 300 to 500 in a parent 350 wide gives 50 and
			// fails, the message giving both sizes.
			Assert.True( Math.Min( shown.Right, shown.Parent.ClientSize.Width ) - shown.Left >= 100, box + " at " + shown.Bounds + " in " + shown.Parent.ClientSize );
			shown.Text = text;
			Screenshots.Pump();
		}
	}

	/// <summary>
	/// The shipped declaration with the mail rules connector and its auto responder capability only (and the template
	/// gallery the capability keeps its templates in); its data under a test folder.
	/// </summary>
	public sealed class AutoResponderWizardDeclaration : Melmeto.Tests.PolicyEngine.TestDeclaration
	{
		public AutoResponderWizardDeclaration() : base( Trimmed() )
		{
		}

		/// <summary>
		/// Loads the shipped declaration file, moves its BaseFolder under the temp path and passes
		/// the kept feature ids to ProgramDomain.Keep before returning the edited XML for the base
		/// class.
		/// </summary>
		private static string Trimmed()
		{
			XmlDocument declaration = new XmlDocument();
			declaration.Load( MelmetoDeclaration.DeclarationFileName );
			declaration.DocumentElement["BaseFolder"].InnerText = Path.Combine( Path.GetTempPath(), "MelmetoWizardTests" );
			Melmeto.Tests.Shared.ProgramDomain.Keep( declaration, AutoResponderAgentTests.MailRulesConnectorId, AutoResponderAgentTests.AutoResponderCapabilityId,
				Melmeto.Common.Gallery.Feature.Configuration.FeatureId, AutoResponderAgentTests.GalleryProviderId );
			return declaration.OuterXml;
		}
	}
}
