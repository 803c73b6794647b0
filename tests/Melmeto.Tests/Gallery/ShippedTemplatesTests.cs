using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.MailRules;
using Xunit;

namespace Melmeto.Tests.Gallery
{
	/// <summary>The template library of a fresh install of the shipped product (Mail Disclaimers), as P1 installs it.</summary>
	public class ShippedTemplatesTests : Melmeto.Tests.Shared.ConsoleTest, IClassFixture<MailRulesDeclaration>
	{
		internal static Configuration Gallery( MelmetoConfiguration configuration )
		{
			Connector connector = configuration.Connectors[DisclaimerAgentTests.MailRulesConnectorId];
			return (Configuration)connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
				.First( f => f.Declaration.Id == Configuration.FeatureId ).Configuration;
		}

		/// <summary>A fresh configuration as P1's first start installs it.</summary>
		internal static MelmetoConfiguration FreshInstall()
		{
			MelmetoDeclaration declaration = MelmetoDeclaration.Create();
			foreach( string file in Directory.GetFiles( declaration.GetFunctionFolder( "Template Library" ) ) )
				File.Delete( file );
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( declaration );
			configuration.DoInstall();
			return configuration;
		}

		internal static string Render( Template template, string from )
		{
			var source = new MimeKit.MimeMessage();
			source.From.Add( new MimeKit.MailboxAddress( "Alice", from ) );
			source.To.Add( new MimeKit.MailboxAddress( "Bob", "bob@example.com" ) );
			source.Body = new MimeKit.TextPart( "plain" ) { Text = "Hello" };
			var stream = new MemoryStream();
			source.WriteTo( stream );
			stream.Position = 0;
			var imprint = (MailRulesImprint)template.CreateImprint();
			imprint.Envelope = Envelope.Create( stream );
			imprint.Categorizer = new FixedCategorizer( new Dictionary<string, object> { { "displayName", "Alice Green" }, { "title", "Account Manager" }, { "mail", from } } );
			var writer = new HtmlTextWriter( new StringWriter() );
			writer.Write( imprint );
			return writer.BaseWriter.ToString();
		}

		[Fact]
		public void FreshInstall_ListsTheShippedTemplates_WhichRenderWithTheSendersFields()
		{
			Configuration gallery = Gallery( FreshInstall() );

			Assert.Equal( new[] { "Auto Responses", "Disclaimers", "Signatures" }, gallery.Categories.Select( c => c.Name ).OrderBy( n => n ) );
			Assert.Equal( new[] { "Green Signature", "Melmeto External", "Orbit Signature", "Tapestry Signature", "galmeZa Signature" },
				gallery.FindCategory( "Signatures" ).Templates.Select( t => t.Name ).OrderBy( n => n, StringComparer.Ordinal ) );
			TemplateHolder orbit = gallery.FindCategory( "Signatures" ).Templates.Single( t => t.Name == "Orbit Signature" );
			var template = (MailRulesTemplate)orbit.GalleryEntry;
			Assert.Contains( "{DisplayName}", template.HtmlPart.Markup );
			string html = Render( template, "alice@example.com" );
			Assert.Contains( "Alice Green", html );
			Assert.Contains( "mailto:alice@example.com", html );
			File.WriteAllText( "/tmp/orbit.html", html );
		}

		private sealed class FixedCategorizer : Categorizer
		{
			private readonly Dictionary<string, object> _values;

			public FixedCategorizer( Dictionary<string, object> values ) { _values = values; }

			public override object GetCachedProperty( MailUser mailUser, string propertyName )
			{
				object value;
				return _values.TryGetValue( propertyName, out value ) ? value : null;
			}
		}
	}
}
