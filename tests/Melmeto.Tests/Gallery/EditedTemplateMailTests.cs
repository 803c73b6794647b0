using System;
using System.IO;
using System.Linq;

using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.MailRules;
using Xunit;

namespace Melmeto.Tests.Gallery
{
	/// <summary>
	/// H1 over a fresh install: P1 installs the shipped template library; a client edits the shipped Orbit signature's
	/// text as the template editor does, saves it to the library and gives it to a Sales Team policy; the transport host
	/// then runs a group member's mail through 007's agent.
	/// </summary>
	public class EditedTemplateMailTests
	{
		[Fact]
		public void MailOfThePolicy_CarriesTheTextEditedInTheShippedTemplate_WithTheSendersFields()
		{
			using( var domain = new Shared.ProgramDomain( "melmeto-gallery-" ) )
			{
				// The installation's program folder holds the packages the product ships, as bin/ does.
				string shipped = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Template Library" );
				foreach( string file in Directory.GetFiles( shipped, "*.zip", SearchOption.AllDirectories ) )
				{
					string target = Path.Combine( domain.App, "Template Library", file.Substring( shipped.Length + 1 ) );
					Directory.CreateDirectory( Path.GetDirectoryName( target ) );
					File.Copy( file, target );
				}
				domain.WriteDeclaration( declaration => Shared.ProgramDomain.Keep( declaration, DisclaimerAgentTests.MailRulesConnectorId, DisclaimerAgentTests.DisclaimerCapabilityId,
					Configuration.FeatureId, DisclaimerAgentTests.GalleryProviderId ) );
				string input = Directory.CreateDirectory( Path.Combine( domain.Root, "in" ) ).FullName;
				DisclaimerAgentTests.WriteMessage( input, "alice", DisclaimerAgentTests.Alice, new MimeKit.TextPart( "html" ) { Text = "<html><body><p>Figures attached.</p></body></html>" }, DisclaimerAgentTests.Bob );

				string[] written = domain.Open<EditedTemplateRunner>( "Gallery" ).Run( input, Path.Combine( domain.Root, "out" ) );

				string html = DisclaimerAgentTests.Output( written, "alice" ).HtmlBody;
				Assert.Contains( "Figures attached.", html );
				Assert.Contains( "Phone: ", html );
				Assert.DoesNotContain( "Tel: ", html );
				Assert.Contains( "Alice Green", html );
			}
		}
	}

	public class EditedTemplateRunner : Shared.AgentRunner
	{
		public string[] Run( string inputFolder, string outputFolder )
		{
			return Run( "Melmeto.Connectors.MailRules", "Melmeto.Connectors.MailRules.Transport.Factory", inputFolder, outputFolder, configuration =>
			{
				Connector connector = configuration.Connectors[DisclaimerAgentTests.MailRulesConnectorId];
				var gallery = (Configuration)connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().First( f => f.Declaration.Id == Configuration.FeatureId ).Configuration;
				TemplateHolder orbit = gallery.FindCategory( "Signatures" ).Templates.Single( t => t.Name == "Orbit Signature" );
				// As the template editor's OK and the host's save: the HTML part's text changed through the designer.
				var template = (MailRulesTemplate)orbit.GalleryEntry;
				var designer = template.Designer;
				designer.HtmlPart.Markup = designer.HtmlPart.Markup.Replace( "Tel: {Telephone}", "Phone: {Telephone}" );
				orbit.Serialize( true );
				orbit.GalleryEntry = null;

				((Melmeto.Connectors.MailRules.Settings)connector.Settings).HandledMessageClasses.Add( "IPM.Note" );
				Capability capability = connector[DisclaimerAgentTests.DisclaimerCapabilityId];
				Policy policy = capability.Settings.CreatePolicy( "Sales" );
				ConditionDeclaration senderDeclaration = connector.Declaration.ConditionDeclarations[DisclaimerAgentTests.SenderConditionId];
				var sender = new Condition( senderDeclaration, policy );
				var groups = new Condition( senderDeclaration.ConditionDeclarations[DisclaimerAgentTests.SenderGroupsConditionId], policy );
				((Melmeto.Connectors.MailRules.Conditions.People.Groups.Configuration)groups.Configuration).Groups.Add(
					Melmeto.DirectoryServices.LocalDirectoryEntry.Create( "CN=Sales Team,OU=Sales,DC=melmeto,DC=test", Melmeto.DirectoryServices.UI.LocalDirectoryEntryPresentation.RequiredProperties ) );
				sender.Conditions.Add( groups );
				policy.Conditions.Add( sender );
				capability.Policies.Add( policy );
				((Melmeto.Connectors.MailRules.Disclaimers.Configuration)policy.Configuration).TemplateId = orbit.Id;
				return null;
			} );
		}
	}
}
