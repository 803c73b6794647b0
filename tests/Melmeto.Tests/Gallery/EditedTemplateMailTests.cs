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
	/// H1 over a fresh install: P1 installs the shipped template library; a client edits a shipped template's text as the
	/// template editor does, saves it to the library and gives it to a Sales Team policy; the transport host then runs a
	/// group member's mail through 007's agent.
	/// </summary>
	public class EditedTemplateMailTests
	{
		[Fact]
		public void MailOfThePolicy_CarriesTheTextEditedInTheShippedTemplate_WithTheSendersFields()
		{
			string html = Mail( "Orbit Signature", "Tel: {Telephone}", "Phone: {Telephone}" ).HtmlBody;
			Assert.Contains( "Figures attached.", html );
			Assert.Contains( "Phone: ", html );
			Assert.DoesNotContain( "Tel: ", html );
			Assert.Contains( "Alice Green", html );
		}

		/// <summary>
		/// Melmeto External with a paragraph added on its HTML tab (compiled from its package from then on) still embeds its
		/// two pictures as image parts and writes Alice's fields as its compiled class styles them: her name grey and bold,
		/// the orange " | " after it, the "Tel: " label in a style of its own.
		/// </summary>
		[Fact]
		public void MailOfTheEditedMelmetoExternal_EmbedsItsPictures_AndStylesItsFields()
		{
			MimeKit.MimeMessage mail = Mail( "Melmeto External", "</BODY>", "<P>Registered in England.</P></BODY>" );
			string html = mail.HtmlBody;
			Assert.Contains( "<P>Registered in England.</P>", html );
			var pictures = mail.BodyParts.Where( part => part.ContentId != null ).Select( part => "src=\"cid:" + part.ContentId + "\"" ).ToList();
			Assert.Equal( 2, pictures.Count );
			Assert.All( pictures, picture => Assert.Contains( picture, html ) );
			Assert.Contains( "font-weight:bold;'>Alice Green</font><font style='font-family:Arial;font-size:8pt;color:#F39200;font-weight:bold;'> | </font>", html );
			Assert.Contains( "<font style='font-family:Arial;font-size:8pt;color:#9D9D9D;font-weight:normal;'>Tel: </font>", html );
		}

		/// <summary>Alice's HTML mail to Bob as the agent writes it, the shipped template's oldText edited to newText.</summary>
		private static MimeKit.MimeMessage Mail( string template, string oldText, string newText )
		{
			using( var domain = new Shared.ProgramDomain( "melmeto-gallery-" ) )
			{
				// The installation's program folder holds the packages and pictures the product ships, as bin/ does.
				string shipped = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Template Library" );
				foreach( string file in Directory.GetFiles( shipped, "*", SearchOption.AllDirectories ) )
				{
					string target = Path.Combine( domain.App, "Template Library", file.Substring( shipped.Length + 1 ) );
					Directory.CreateDirectory( Path.GetDirectoryName( target ) );
					File.Copy( file, target );
				}
				domain.WriteDeclaration( declaration => Shared.ProgramDomain.Keep( declaration, DisclaimerAgentTests.MailRulesConnectorId, DisclaimerAgentTests.DisclaimerCapabilityId,
					Configuration.FeatureId, DisclaimerAgentTests.GalleryProviderId ) );
				string input = Directory.CreateDirectory( Path.Combine( domain.Root, "in" ) ).FullName;
				DisclaimerAgentTests.WriteMessage( input, "alice", DisclaimerAgentTests.Alice, new MimeKit.TextPart( "html" ) { Text = "<html><body><p>Figures attached.</p></body></html>" }, DisclaimerAgentTests.Bob );

				string[] written = domain.Open<EditedTemplateRunner>( "Gallery" ).Run( input, Path.Combine( domain.Root, "out" ), template, oldText, newText );
				return DisclaimerAgentTests.Output( written, "alice" );
			}
		}
	}

	public class EditedTemplateRunner : Shared.AgentRunner
	{
		public string[] Run( string inputFolder, string outputFolder, string templateName, string oldText, string newText )
		{
			return Run( "Melmeto.Connectors.MailRules", "Melmeto.Connectors.MailRules.Transport.Factory", inputFolder, outputFolder, configuration =>
			{
				Connector connector = configuration.Connectors[DisclaimerAgentTests.MailRulesConnectorId];
				var gallery = (Configuration)connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().First( f => f.Declaration.Id == Configuration.FeatureId ).Configuration;
				TemplateHolder holder = gallery.FindCategory( "Signatures" ).Templates.Single( t => t.Name == templateName );
				// As the template editor's OK and the host's save: the HTML part's text changed through the designer.
				var template = (MailRulesTemplate)holder.GalleryEntry;
				var designer = template.Designer;
				designer.HtmlPart.Markup = designer.HtmlPart.Markup.Replace( oldText, newText );
				holder.Serialize( true );
				holder.GalleryEntry = null;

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
				((Melmeto.Connectors.MailRules.Disclaimers.Configuration)policy.Configuration).TemplateId = holder.Id;
				return null;
			} );
		}
	}
}
