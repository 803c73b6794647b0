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
		private static Control Shown( Form form, string name )
		{
			return form.Controls.Find( name, true ).FirstOrDefault( c => c.Visible && c.FindForm() == form && IsShown( c ) );
		}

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
					UiScript.Click( wizardForm, "&Next >" );
					ListBox scenarios = (ListBox)Shown( wizardForm, "lstFeatures" );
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
				DateTime nextSunday = DateTime.Today.AddDays( 7 - (int)DateTime.Today.DayOfWeek );
				Assert.False( schedule.isApplicable( nextSunday.AddHours( 12.5 ) ) );
				Assert.True( schedule.isApplicable( nextSunday.AddHours( 13.5 ) ) );
				Assert.NotNull( snapIn.FindNode( policy ) );
			} );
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
