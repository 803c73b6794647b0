using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using Melmeto.Capabilities.MailRules.AutoResponders;
using Melmeto.Common.UI.Wizard;
using Melmeto.Console;
using Melmeto.Console.Host.Engine;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Internal;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.UI;
using Xunit;

namespace Melmeto.Tests.AutoResponder
{
	/// <summary>
	/// P6/S1: the auto responder capability's new-policy wizard in the console, with the scenarios and their
	/// pages as the shipped declaration names them, runs the automatic reply scenario to its created policy.
	/// </summary>
	public class AutoResponderWizardTests : IClassFixture<AutoResponderWizardDeclaration>, IDisposable
	{
		public void Dispose()
		{
			typeof( SnapInBase ).GetField( "s_SnapInInstance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
			MMCSnapIn.ConfigurationManager = null;
		}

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

		private static void Snapshot( Form form, string name )
		{
			string folder = Environment.GetEnvironmentVariable( "MELMETO_SCREENSHOTS" ) ?? Path.GetTempPath();
			for( int i = 0; i < 20; i++ )
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep( 10 );
			}
			Rectangle bounds = form.Bounds;
			using( Bitmap bitmap = new Bitmap( bounds.Width, bounds.Height ) )
			{
				using( Graphics graphics = Graphics.FromImage( bitmap ) )
					graphics.CopyFromScreen( bounds.Location, Point.Empty, bounds.Size );
				bitmap.Save( Path.Combine( folder, name + ".png" ), ImageFormat.Png );
			}
		}

		[Fact]
		public void AutomaticReplyScenario_WithAnAdvancedSchedule_CreatesItsPolicy()
		{
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Capability capability = configuration.FindCapability( AutoResponderAgentTests.AutoResponderCapabilityId );
			ConsoleHost host = new ConsoleHost( configuration );
			MMCSnapIn.ConfigurationManager = host;
			MMCSnapIn snapIn = new SnapInLoader( host ).CreateSnapIn<MMCSnapIn>();
			using( MelmetoConsoleMDI window = new MelmetoConsoleMDI( host, snapIn ) )
			{
				host.Start();
				window.Show();
				Application.DoEvents();

				Exception failure = null;
				Timer timer = new Timer { Interval = 100 };
				timer.Tick += delegate
				{
					Form wizardForm = Application.OpenForms.OfType<WizardForm>().FirstOrDefault( f => f.Visible );
					if( wizardForm == null )
						return;
					timer.Stop();
					try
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
						Snapshot( wizardForm, "autoresponder-wizard-advanced-schedule" );
						UiScript.Click( wizardForm, "&Next >" );
						UiScript.Click( wizardForm, "&Finish" );
					}
					catch( Exception ex )
					{
						failure = ex;
						wizardForm.Close();
					}
				};
				timer.Start();
				capability.Settings.CreatePolicy( snapIn );
				timer.Dispose();
				if( failure != null )
					throw new Exception( "UI step failed: " + failure.Message, failure );

				Policy policy = capability.Policies.Cast<Policy>().Single();
				AutoResponderCapabilityConfiguration created = (AutoResponderCapabilityConfiguration)policy.Configuration;
				Assert.True( created.AutoReplyOptions.Enabled );
				Assert.Equal( NewDatePattern.DatePatternStyle.Advanced, policy.DatePattern.PatternStyle );
				WeeklySchedule schedule = policy.DatePattern.AdvancedSchedules.Cast<WeeklySchedule>().Single();
				DateTime nextSunday = DateTime.Today.AddDays( 7 - (int)DateTime.Today.DayOfWeek );
				Assert.False( schedule.isApplicable( nextSunday.AddHours( 12.5 ) ) );
				Assert.True( schedule.isApplicable( nextSunday.AddHours( 13.5 ) ) );
				Assert.NotNull( snapIn.FindNode( policy ) );
				snapIn.IsModified = false;
			}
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
			foreach( XmlElement connector in declaration.SelectNodes( "//ConnectorDeclaration" ).Cast<XmlElement>().ToList() )
			{
				if( new Guid( connector["Id"].InnerText ) != AutoResponderAgentTests.MailRulesConnectorId )
				{
					connector.ParentNode.RemoveChild( connector );
					continue;
				}
				foreach( XmlElement capability in connector.SelectNodes( "CapabilityDeclarations/CapabilityDeclaration" ).Cast<XmlElement>().ToList() )
					if( new Guid( capability["Id"].InnerText ) != AutoResponderAgentTests.AutoResponderCapabilityId )
						capability.ParentNode.RemoveChild( capability );
				foreach( XmlElement feature in connector.SelectNodes( "FeatureDeclarations/FeatureDeclaration" ).Cast<XmlElement>().ToList() )
					if( new Guid( feature["Id"].InnerText ) != Melmeto.Common.Gallery.Feature.Configuration.FeatureId )
						feature.ParentNode.RemoveChild( feature );
			}
			foreach( XmlElement provider in declaration.SelectNodes( "//FeatureProviderDeclaration" ).Cast<XmlElement>().ToList() )
				if( new Guid( provider["Id"].InnerText ) != AutoResponderAgentTests.GalleryProviderId )
					provider.ParentNode.RemoveChild( provider );
			declaration.DocumentElement["JobDefinitionDeclarations"].RemoveAll();
			return declaration.OuterXml;
		}
	}
}
