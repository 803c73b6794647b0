using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Melmeto.Console;
using Melmeto.Console.Host.Engine;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.MailRules;
using Xunit;
using Melmeto.Tests.Shared;

namespace Melmeto.Tests.UI
{
	/// <summary>
	/// The product's first-use wizard (005), as the console opens it on a configuration with no policy: every page
	/// shows (a screenshot of the template page) and Finish keeps the wizard's disclaimer policy. With the other console
	/// tests, not the agent tests: a WinForms test in the agent tests' runner process crashed it at exit (a GDI+/X11
	/// finalizer after the agents' AppDomains were unloaded).
	/// </summary>
	public class MailRulesFirstUseWizardTests : Melmeto.Tests.Shared.ConsoleTest, IClassFixture<MailRulesDeclaration>
	{
		[Fact]
		public void FirstUseWizard_OpensOnAFreshConfiguration_AndFinishKeepsItsDisclaimerPolicy()
		{
			MelmetoDeclaration declaration = MelmetoDeclaration.Create();
			ProductAdaptor adaptor = declaration.ProductAdaptorDeclaration.ProductAdaptor;
			RunConsole( MelmetoConfiguration.Create( declaration ), snapIn =>
			{
				ConsoleHost host = (ConsoleHost)MMCSnapIn.ConfigurationManager;
				Assert.True( adaptor.HasConfigurationWizard );
				IPPEConfigurationWizard wizard = adaptor.CreateConfigurationWizard();
				wizard.ConfigurationManager = host;
				bool saved = false;
				host.ConfigurationSaved += delegate { saved = true; };
				string picture = Path.Combine( Screenshots.Folder, "FirstUseWizard.png" );
				File.Delete( picture );
				DialogResult result = DialogResult.None;
				RunWizard( () => result = wizard.Show(), form =>
				{
					// Welcome, administrator mailbox, disclaimer information, conditions, then the template page.
					for( int page = 0; page < 4; page++ )
						UiScript.Click( form, "&Next >" );
					Assert.True( UiScript.Find<Control>( form, "templatesList" ).Visible );
					Screenshots.Save( form, Screenshots.Folder, "FirstUseWizard" );
					UiScript.Click( form, "&Next >" );
					UiScript.Click( form, "&Next >" );
					UiScript.Click( form, "&Finish" );
				} );

				Assert.Equal( DialogResult.OK, result );
				Assert.True( File.Exists( picture ) );
				Capability disclaimers = host.MelmetoConfiguration.FindCapability( Melmeto.Connectors.MailRules.Disclaimers.Implementation.CapablityGuid );
				Policy policy = disclaimers.Policies.Cast<Policy>().Single();
				Assert.Equal( DisclaimerAgentTests.SenderConditionId, policy.Conditions.Cast<Condition>().Single().Declaration.Id );
				Assert.True( (bool)host.MelmetoConfiguration.Preferences["Melmeto.ConfigurationWizard.Completed"].Value );
				Assert.True( saved );
			} );
		}
	}
}
