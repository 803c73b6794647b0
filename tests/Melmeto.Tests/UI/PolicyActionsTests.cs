/*
 * Drives the console's Edit and Delete actions on disclaimer policies. Two policies are added to
 * the Disclaimers capability before the console opens on that configuration. Each action is found
 * in the action pane after its policy's node is selected, then fired. Edit runs the policy wizard
 * to rename a policy and add the Sender condition. Delete is confirmed with Yes. The test then
 * checks both the configuration and the tree.
 */
using System.Linq;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.Console.Host.Engine;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.MailRules;
using Melmeto.Tests.Shared;
using Xunit;

namespace Melmeto.Tests.UI
{
	/// <summary>
	/// The console's policy actions on a disclaimer policy's node: Edit (the policy wizard in its Edit mode) adds a condition,
	/// Delete takes another policy out of the capability and the tree.
	/// </summary>
	public class PolicyActionsTests : ConsoleTest, IClassFixture<MailRulesDeclaration>
	{
		/// <summary>
		/// Selecting the node first fills the action pane with that node's actions. Each nav bar
		/// link's Tag holds its Action, and Single throws if the caption matches none or several.
		/// </summary>
		private static Melmeto.Console.Elements.Action ShownAction( MelmetoConsoleMDI window, PPEObject owner, string caption )
		{
			window.ActiveConsole.Select( window.SnapIn.FindNode( owner ) );
			return window.ActiveConsole.ActionPane.Groups.SelectMany( g => g.ItemLinks.Cast<DevExpress.XtraNavBar.NavBarItemLink>() )
				.Select( l => (Melmeto.Console.Elements.Action)l.Item.Tag ).Single( a => a.Name == caption );
		}

		[Fact]
		public void EditAddsACondition_AndDeleteTakesThePolicyOutOfTheCapabilityAndTree()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = configuration.FindCapability( Melmeto.Connectors.MailRules.Disclaimers.Implementation.CapablityGuid );
			// Both policies exist before the console starts, so its tree is built with both in it.
			Policy kept = capability.Settings.CreatePolicy( "Sales footer" );
			Policy deleted = capability.Settings.CreatePolicy( "Old footer" );
			capability.Policies.Add( kept );
			capability.Policies.Add( deleted );
			RunConsole( new ConsoleHost( configuration ), window =>
			{
				Melmeto.Console.Elements.Action edit = ShownAction( window, kept, "Edit Policy..." );
				RunWizard( edit.Fire, form =>
				{
					Assert.StartsWith( "Edit Melmeto Policy", ( (Melmeto.Common.UI.Wizard.WizardForm)form ).Title );
					UiScript.Find<TextBox>( form, "txtName" ).Text = "Sales footer 2";
					UiScript.Click( form, "&Next >" );
					// Only the visible list counts: Find searches every nested control, and the
					// form may hold more than one control with this name.
					CheckedListBox conditions = form.Controls.Find( "lstConditions", true ).OfType<CheckedListBox>().Single( c => c.Visible );
					conditions.SetItemChecked( conditions.Items.Cast<ConditionDeclaration>().ToList().FindIndex( d => d.Id == DisclaimerAgentTests.SenderConditionId ), true );
					// The test assumes four more pages lie between the conditions page and Finish.
					for( int page = 0; page < 4; page++ )
						UiScript.Click( form, "&Next >" );
					Screenshots.Save( form, Screenshots.Folder, "EditPolicyWizardFinish" );
					UiScript.Click( form, "&Finish" );
				} );
				Assert.Equal( "Sales footer 2", kept.GeneralInfo.Name );
				Assert.Equal( DisclaimerAgentTests.SenderConditionId, kept.Conditions.Cast<Condition>().Single().Declaration.Id );
				Assert.True( window.SnapIn.IsModified );

				Melmeto.Console.Elements.Action delete = ShownAction( window, deleted, "Delete Disclaimer Policy" );
				// The confirmation box is answered by setting its DialogResult to Yes.
				UiScript.OnModal( "Delete Disclaimer Policy", delete.Fire, box => box.DialogResult = DialogResult.Yes );
				Assert.Equal( new[] { kept }, capability.Policies.Cast<Policy>() );
				// The capability node is looked for three levels down, found by its Tag matching
				// the snap-in's node for the capability. Its children must list only the renamed
				// policy.
				TreeNode capabilityNode = window.ActiveConsole.Tree.Nodes.Cast<TreeNode>().SelectMany( r => r.Nodes.Cast<TreeNode>() ).SelectMany( c => c.Nodes.Cast<TreeNode>() )
					.Single( n => n.Tag == window.SnapIn.FindNode( capability ) );
				Assert.Equal( new[] { "Sales footer 2" }, capabilityNode.Nodes.Cast<TreeNode>().Select( n => n.Text ) );
			} );
		}
	}
}
