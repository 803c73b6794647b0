using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Melmeto.Capabilities.MailRules.AutoResponders;
using Melmeto.Connectors.MailRules.Conditions.Between;
using Melmeto.Connectors.MailRules.Conditions.Correspondent.Users;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.Shared;
using Melmeto.Tests.UI;
using Xunit;

namespace Melmeto.Tests.AutoResponder
{
	/// <summary>
	/// P6: the auto responder's new-policy wizard in the console runs the Ethical walls scenario (its notification and
	/// template pages as the shipped declaration names them) to its created policy: the original is aborted, a notice
	/// goes to both sides, and one Between condition holds a user condition for each side. The chooser's Finish reaches
	/// the scenario's wizard.
	/// </summary>
	public class EthicalWallsWizardTests : ConsoleTest, IClassFixture<AutoResponderWizardDeclaration>
	{
		[Fact]
		public void EthicalWallsScenario_CreatesItsPolicy()
		{
			Policy policy = RunScenario( "Ethical walls", wizardForm =>
			{
				// The notification page, then the template page (a notice goes out), then the finish page.
				UiScript.Click( wizardForm, "&Next >" );
				Screenshots.Pump();
				Screenshots.SaveArea( wizardForm.Bounds, Path.Combine( Screenshots.Folder, "autoresponder-wizard-ethical-walls.png" ) );
				UiScript.Click( wizardForm, "&Next >" );
				UiScript.Click( wizardForm, "&Next >" );
			} );

			AutoResponderCapabilityConfiguration created = (AutoResponderCapabilityConfiguration)policy.Configuration;
			Assert.Equal( OriginalMessageDeliveryOption.Abort, created.OriginalMessageOptions.DeliveryOption );
			Assert.True( created.AutoReplyOptions.RecipientOption.SendToOriginalSender && created.AutoReplyOptions.RecipientOption.SendToOriginalRecipients );
			BetweenConditionConfiguration between = (BetweenConditionConfiguration)policy.Conditions.Cast<Condition>().Single().Configuration;
			Assert.IsType<CorrespondentUsersConditionConfiguration>( between.CorrespondentA.Conditions.Cast<Condition>().Single().Configuration );
			Assert.IsType<CorrespondentUsersConditionConfiguration>( between.CorrespondentB.Conditions.Cast<Condition>().Single().Configuration );
		}

		/// <summary>
		/// The chooser passes Finish on to the scenario's wizard: the automatic reply scenario, finished without the
		/// advanced schedule style, drops the weekly schedule its wizard started the policy with.
		/// </summary>
		[Fact]
		public void AutomaticReplyScenario_FinishedWithoutAnAdvancedSchedule_KeepsNoSchedule()
		{
			Policy policy = RunScenario( "Automatic reply", wizardForm =>
			{
				Button next = wizardForm.Controls.OfType<Button>().Single( b => b.Text == "&Next >" );
				for( int page = 0; page < 12 && next.Visible && next.Enabled; page++ )
					UiScript.Click( wizardForm, "&Next >" );
			} );

			Assert.NotEqual( NewDatePattern.DatePatternStyle.Advanced, policy.DatePattern.PatternStyle );
			Assert.Empty( policy.DatePattern.AdvancedSchedules.Cast<WeeklySchedule>() );
		}

		/// <summary>
		/// Opens the capability's new-policy wizard in the console, chooses the scenario, runs the steps over its pages,
		/// presses Finish and gives the policy created.
		/// </summary>
		private static Policy RunScenario( string scenario, Action<Form> steps )
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = configuration.FindCapability( AutoResponderAgentTests.AutoResponderCapabilityId );
			Policy policy = null;
			RunConsole( configuration, snapIn =>
			{
				RunWizard( () => capability.Settings.CreatePolicy( snapIn ), wizardForm =>
				{
					UiScript.Click( wizardForm, "&Next >" );
					ListBox scenarios = UiScript.Find<ListBox>( wizardForm, "lstFeatures" );
					scenarios.SelectedItem = scenarios.Items.Cast<ScenarioDeclaration>().Single( s => s.Name == scenario );
					steps( wizardForm );
					UiScript.Click( wizardForm, "&Finish" );
				} );
				policy = capability.Policies.Cast<Policy>().Single();
				Assert.NotNull( snapIn.FindNode( policy ) );
			} );
			return policy;
		}
	}
}
