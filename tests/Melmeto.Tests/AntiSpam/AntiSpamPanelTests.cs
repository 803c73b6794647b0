using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.Console.Host.Engine;
using Melmeto.ManagementConsole;
using Melmeto.ManagementConsole.Internal;
using Melmeto.PolicyProcessingEngine;
using Xunit;
using Melmeto.Tests.Shared;

namespace Melmeto.Tests.AntiSpam
{
	/// <summary>
	/// The shipped declaration with the mail rules connector and its anti-spam capability and features only, put where
	/// MelmetoDeclaration.Create() reads it for the tests of one class.
	/// </summary>
	public sealed class AntiSpamConsoleDeclaration : PolicyEngine.TestDeclaration
	{
		public AntiSpamConsoleDeclaration() : base( Xml() )
		{
		}

		private static string Xml()
		{
			var declaration = new XmlDocument();
			declaration.Load( MelmetoDeclaration.DeclarationFileName );
			declaration.DocumentElement["BaseFolder"].InnerText = "MelmetoAntiSpamConsoleTests";
			foreach( XmlElement connector in declaration.SelectNodes( "//ConnectorDeclaration" ).Cast<XmlElement>().ToList() )
			{
				if( connector["Id"].InnerText != "67f3e891-bc84-4b7b-819f-4ef468b8f1a7" )
				{
					connector.ParentNode.RemoveChild( connector );
					continue;
				}
				foreach( XmlElement capability in connector.SelectNodes( "CapabilityDeclarations/CapabilityDeclaration" ).Cast<XmlElement>().ToList() )
				{
					if( capability["AssemblyFile"].InnerText != "Melmeto.Capabilities.MailRules.AntiSpam.dll" ) capability.ParentNode.RemoveChild( capability );
				}
				foreach( XmlElement feature in connector.SelectNodes( "FeatureDeclarations/FeatureDeclaration" ).Cast<XmlElement>().ToList() )
				{
					feature.ParentNode.RemoveChild( feature );
				}
			}
			foreach( XmlElement provider in declaration.SelectNodes( "//FeatureProviderDeclaration" ).Cast<XmlElement>().ToList() )
			{
				if( provider["FeatureDeclaration"] == null || provider["FeatureDeclaration"]["AssemblyFile"].InnerText != "Melmeto.Capabilities.MailRules.AntiSpam.dll" )
					provider.ParentNode.RemoveChild( provider );
			}
			declaration.DocumentElement["JobDefinitionDeclarations"].RemoveAll();
			return declaration.OuterXml;
		}
	}

	/// <summary>
	/// S: the anti-spam nodes in the console tree open their property sheets with the providers' panels.
	/// </summary>
	public class AntiSpamPanelTests : IClassFixture<AntiSpamConsoleDeclaration>
	{
		[Fact]
		public void RulesAndClassificationNodesOpenTheirPanelsInTheConsole()
		{
			// As the console gets it from the configuration service: a new installation's configuration, saved and loaded.
			MelmetoDeclaration declaration = MelmetoDeclaration.Create();
			var saved = new MemoryStream();
			MelmetoConfiguration.Create( declaration ).Save( saved );
			saved.Position = 0;
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( saved, declaration, false );
			ConsoleHost host = new ConsoleHost( configuration );
			MMCSnapIn.ConfigurationManager = host;
			try
			{
				MMCSnapIn snapIn = new SnapInLoader( host ).CreateSnapIn<MMCSnapIn>();
				using( MelmetoConsoleMDI window = new MelmetoConsoleMDI( host, snapIn ) )
				{
					host.Start();
					window.Show();
					Application.DoEvents();

					Connector connector = configuration.Connectors.Cast<Connector>().Single();
					var features = connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().Select( f => f.Configuration ).ToList();
					var rules = features.OfType<Capabilities.MailRules.AntiSpam.Features.Rules.Configuration>().Single();
					var classification = features.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Configuration>().Single();

					string[] contentTabs = OpenSheet( window, rules.Providers.OfType<Capabilities.MailRules.AntiSpam.Features.Rules.ContentFiltering.ContentFilteringRulesProvider>().Single(),
						Path.Combine( Path.GetTempPath(), "antispam-content-filtering-sheet.png" ) );
					Assert.Equal( new[] { "Settings" }, contentTabs );

					string[] greylistingTabs = OpenSheet( window, classification.AllProviders.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting.GreylistingFilter>().Single(),
						Path.Combine( Path.GetTempPath(), "antispam-greylisting-sheet.png" ) );
					Assert.Equal( new[] { "General", "Settings" }, greylistingTabs );

					// Its settings panel reads its text from the panel's own resources.
					string[] allowListTabs = OpenSheet( window, classification.AllProviders.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.AutoWhiteList.AutoWhiteListFilter>().Single(),
						Path.Combine( Path.GetTempPath(), "antispam-allow-list-sheet.png" ) );
					Assert.Equal( new[] { "General" }, allowListTabs );
					window.SnapIn.IsModified = false;
				}
			}
			finally
			{
				typeof( SnapInBase ).GetField( "s_SnapInInstance", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
				MMCSnapIn.ConfigurationManager = null;
			}
		}

		/// <summary>
		/// Opens the node's sheet as the console's Properties action does; while it shows, keeps a picture of it (in the
		/// temp folder) and its tab captions, then cancels it.
		/// </summary>
		private static string[] OpenSheet( MelmetoConsoleMDI window, PPEObject owner, string picture )
		{
			ConsoleScopeNode node = window.SnapIn.FindNode( owner );
			Assert.NotNull( node );
			string[] tabs = null;
			Exception failure = null;
			var timer = new Timer { Interval = 500 };
			timer.Tick += delegate
			{
				Form sheet = Application.OpenForms.Cast<Form>().LastOrDefault( f => f.GetType().Name == "ProviderSheet" && f.Visible );
				if( sheet == null )
					return;
				timer.Stop();
				try
				{
					var tabControl = sheet.Controls.OfType<DevComponents.DotNetBar.TabControl>().Single();
					tabs = tabControl.Tabs.Cast<DevComponents.DotNetBar.TabItem>().Select( t => t.Text ).ToArray();
					Screenshots.SaveArea( sheet.Bounds, picture );
				}
				catch( Exception ex )
				{
					failure = ex;
				}
				sheet.DialogResult = DialogResult.Cancel;
			};
			timer.Start();
			DialogResult result = node.Node.ShowSheet();
			timer.Dispose();
			if( failure != null )
				throw new InvalidOperationException( "Sheet of " + owner.GetType().Name, failure );
			Assert.Equal( DialogResult.Cancel, result );
			return tabs;
		}
	}
}
