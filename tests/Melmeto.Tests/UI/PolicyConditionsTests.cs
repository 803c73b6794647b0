/*
 * Drives the disclaimer capability's new policy wizard in a running console and checks that a
 * group chosen for the Sender condition is kept on the saved policy. The wizard steps run inside
 * RunWizard. The checks run after it returns, still inside RunConsole, and read the policy back
 * from the capability's list. The class fixtures supply the declaration and directory that the
 * test relies on.
 */
using System.Linq;
using System.Windows.Forms;

using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.MailRules;
using Melmeto.Tests.Shared;
using Xunit;

namespace Melmeto.Tests.UI
{
	/// <summary>
	/// S1: a new disclaimer policy from the console's new policy wizard, its Sender condition set to a group by clicking
	/// the condition's underlined values.
	/// </summary>
	public class PolicyConditionsTests : ConsoleTest, IClassFixture<MailRulesDeclaration>, IClassFixture<Melmeto.Tests.DirectoryServices.DirectoryFixture>
	{
		[Fact]
		public void NewPolicyWizard_SenderConditionSetToAGroup_IsKeptOnThePolicy()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = configuration.FindCapability( Melmeto.Connectors.MailRules.Disclaimers.Implementation.CapablityGuid );
			RunConsole( configuration, snapIn =>
			{
				RunWizard( () => capability.Settings.CreatePolicy( snapIn ), form =>
				{
					UiScript.Find<TextBox>( form, "txtName" ).Text = "Sales footer";
					UiScript.Click( form, "&Next >" );
					CheckedListBox conditions = UiScript.Find<CheckedListBox>( form, "lstConditions" );
					// The item is found by its condition id rather than by its position, so the
					// list's order does not matter. If no item matched, FindIndex would give -1
					// and SetItemChecked would throw.
					conditions.SetItemChecked( conditions.Items.Cast<ConditionDeclaration>().ToList().FindIndex( d => d.Id == DisclaimerAgentTests.SenderConditionId ), true );
					MailRulesFirstUseWizardTests.SetSenderGroup( form, "Sales Team" );
					Screenshots.Save( form, Screenshots.Folder, "NewPolicyWizardConditions" );
					UiScript.Click( form, "&Next >" );
					// The disclaimer capability's own page (its template), then the completion page.
					UiScript.Click( form, "&Next >" );
					UiScript.Click( form, "&Finish" );
				} );

				// Single fails the test if no policy or several policies carry the name, or if the
				// policy has other than one top-level condition.
				Condition sender = capability.Policies.Cast<Policy>().Single( p => p.GeneralInfo.Name == "Sales footer" ).Conditions.Cast<Condition>().Single();
				// The sender condition nests exactly one inner condition whose configuration holds
				// the groups. The cast fails if that inner configuration is of another type.
				var groups = (Melmeto.Connectors.MailRules.Conditions.People.Groups.Configuration)sender.Conditions.Cast<Condition>().Single().Configuration;
				Assert.Equal( "CN=Sales Team,OU=Sales,DC=melmeto,DC=test", groups.Groups.Cast<Melmeto.DirectoryServices.LocalDirectoryEntry>().Single().DistinguishedName );
			} );
		}
	}
}
