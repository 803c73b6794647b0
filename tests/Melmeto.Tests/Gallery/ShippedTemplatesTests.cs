using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Melmeto.Common.Gallery.Feature;
using Melmeto.Common.UI.Editors;
using Melmeto.Console;
using Melmeto.Console.Elements;
using Melmeto.ManagementConsole;
using Melmeto.Console.Host.Engine;
using Melmeto.ManagementConsole.Internal;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.MailRules;
using Melmeto.Tests.Shared;
using Melmeto.Tests.UI;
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

		/// <summary>The auto responder's template gallery.</summary>
		internal static Configuration AutoResponderGallery( MelmetoConfiguration configuration )
		{
			return (Configuration)configuration.FindCapability( MailRulesDeclaration.AutoResponderCapabilityId ).Features
				.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().First( f => f.Declaration.Id == Configuration.FeatureId ).Configuration;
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

		internal static string Render( Template template, string from, EventHandler<ValidateFileArgs> validateFile = null )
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
			if( validateFile != null )
				imprint.ValidateFile += validateFile;
			var writer = new HtmlTextWriter( new StringWriter() );
			writer.Write( imprint );
			return writer.BaseWriter.ToString();
		}

		/// <summary>
		/// Each gallery lists the shipped templates of its kind (the item type of its host): the connector's, which disclaimer
		/// policies pick from, no auto responses (opened as disclaimers, their preview threw), the auto responder's only those.
		/// </summary>
		[Fact]
		public void FreshInstall_ListsTheShippedTemplates_WhichRenderWithTheSendersFields()
		{
			MelmetoConfiguration configuration = FreshInstall();
			Configuration gallery = Gallery( configuration );
			Configuration autoResponses = AutoResponderGallery( configuration );

			Assert.Equal( new[] { "Disclaimers", "Signatures" }, gallery.Categories.Select( c => c.Name ).OrderBy( n => n ) );
			Assert.Equal( "Auto Responses", autoResponses.Categories.Single().Name );
			Assert.Equal( new[] { "Blank Template", "CV Resume Acknowledgement", "Ethical Walls Template", "Sales Auto Response" },
				autoResponses.Categories.Single().Templates.Select( t => t.Name ).OrderBy( n => n ) );
			Assert.Equal( new[] { "Green Signature", "Melmeto External", "Orbit Signature", "Tapestry Signature", "galmeZa Signature" },
				gallery.FindCategory( "Signatures" ).Templates.Select( t => t.Name ).OrderBy( n => n, StringComparer.Ordinal ) );
			TemplateHolder orbit = gallery.FindCategory( "Signatures" ).Templates.Single( t => t.Name == "Orbit Signature" );
			var template = (MailRulesTemplate)orbit.GalleryEntry;
			Assert.Contains( "{DisplayName}", template.HtmlPart.Markup );
			string html = Render( template, "alice@example.com" );
			Assert.Contains( "Alice Green", html );
			Assert.Contains( "mailto:alice@example.com", html );
		}

		/// <summary>
		/// Each disclaimer and signature template of the wizard's gallery renders with each local picture it names checked, as
		/// H1's Disclaimers Workhorse checks them (a missing one fails the policy with a FileNotFoundException): they are shipped.
		/// </summary>
		[Fact]
		public void FreshInstall_EachShippedTemplate_FindsThePicturesItShows()
		{
			Configuration gallery = Gallery( FreshInstall() );
			var checkedFiles = new List<string>();
			foreach( TemplateHolder holder in gallery.Categories.SelectMany( c => c.Templates ) )
				Render( (Template)holder.GalleryEntry, "alice@example.com", ( sender, args ) => checkedFiles.Add( args.Filename ) );
			Assert.Equal( 13, checkedFiles.Count );
			Assert.All( checkedFiles, file => Assert.True( File.Exists( file ), file ) );
		}

		/// <summary>
		/// In the template editor (007's, as Edit opens it) the HTML part's "Tel:" label is retyped misspelt, the spelling
		/// check selects the word and its suggestion "Phone" replaces it; OK. Gives the editor's picture.
		/// </summary>
		internal static void EditTelephoneLabel( Form editor, string picture )
		{
			Control html = Descendants( editor ).OfType<HtmlEditorControl>().Single();
			TextBox box = Descendants( html ).OfType<TextBox>().Single( b => !b.ReadOnly );
			Assert.Contains( "Tel: {Telephone}", box.Text );
			box.Text = box.Text.Replace( "Tel: {Telephone}", "Phoen: {Telephone}" );
			box.Modified = true;
			box.Select( box.Text.IndexOf( "Phoen" ), 0 );
			Assert.True( ( (HtmlEditorControl)html ).CheckSpelling() );
			Assert.Equal( "Phoen", box.SelectedText );
			Screenshots.Save( editor, Screenshots.Folder, picture );
			( (HtmlEditorControl)html ).SuggestionsMenu.Items.Cast<ToolStripItem>().First( i => i.Text == "Phone" ).PerformClick();
			( (HtmlEditorControl)html ).SuggestionsMenu.Close();
			Assert.Contains( "Phone: {Telephone}", box.Text );
			// The shipped RTF and plain-text parts are the designer's defaults, which OK asks about.
			UiScript.Answering( DialogResult.Yes, editor.AcceptButton.PerformClick );
		}

		/// <summary>The text box of the template editor's HTML tab, the markup as the user types it.</summary>
		internal static TextBox HtmlBox( Form editor )
		{
			return Descendants( editor ).OfType<HtmlEditorControl>().SelectMany( Descendants ).OfType<TextBox>().Single( b => !b.ReadOnly );
		}

		internal static System.Collections.Generic.IEnumerable<Control> Descendants( Control control )
		{
			foreach( Control child in control.Controls )
			{
				yield return child;
				foreach( Control descendant in Descendants( child ) )
					yield return descendant;
			}
		}

		/// <summary>Runs the steps on the dialog of type T once it shows (while the caller's modal call runs); a failing step closes it.</summary>
		private static Func<Exception> OnDialog<T>( Action<T> steps ) where T : Form
		{
			Exception failure = null;
			var timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				T form = Application.OpenForms.OfType<T>().FirstOrDefault( f => f.Visible );
				if( form == null )
					return;
				timer.Stop();
				timer.Dispose();
				try { steps( form ); }
				catch( Exception ex ) { failure = ex; form.Close(); }
			};
			timer.Start();
			return () => failure;
		}

		private static void Check( Func<Exception> failure )
		{
			if( failure() != null )
				throw new Exception( "Editor step failed: " + failure().Message, failure() );
		}

		[Fact]
		public void FirstUseWizard_PicksAShippedTemplate_TheEditorChangesItsText_AndThePolicysTemplateTabEditsItAgain()
		{
			MelmetoConfiguration configuration = FreshInstall();
			RunConsole( configuration, snapIn =>
			{
				ConsoleHost host = (ConsoleHost)MMCSnapIn.ConfigurationManager;
				IPPEConfigurationWizard wizard = MelmetoDeclaration.Create().ProductAdaptorDeclaration.ProductAdaptor.CreateConfigurationWizard();
				wizard.ConfigurationManager = host;
				DialogResult result = DialogResult.None;
				RunWizard( () => result = wizard.Show(), form =>
				{
					for( int page = 0; page < 4; page++ )
						UiScript.Click( form, "&Next >" );
					// Template Selection: the library's categories and templates; the user picks the Orbit signature.
					var templates = UiScript.Find<Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree>( form, "templatesList" );
					Assert.Equal( new[] { "Disclaimers", "Signatures" }, templates.Nodes.Cast<Melmeto.Common.UI.DotNetBar.AdvTree.Node>().Select( n => n.Text ).OrderBy( n => n ) );
					var orbit = templates.Nodes.Cast<Melmeto.Common.UI.DotNetBar.AdvTree.Node>().SelectMany( n => n.Nodes.Cast<Melmeto.Common.UI.DotNetBar.AdvTree.Node>() ).Single( n => n.Text == "Orbit Signature" );
					templates.SelectNode( orbit, Melmeto.Common.UI.DotNetBar.AdvTree.eTreeAction.Mouse );
					Screenshots.Save( form, Screenshots.Folder, "TemplateSelection" );
					UiScript.Click( form, "&Next >" );
					// Template Preview: Edit opens the template editor.
					Screenshots.Save( form, Screenshots.Folder, "TemplatePreview" );
					var edit = Descendants( form ).OfType<Melmeto.Common.UI.DotNetBar.Bar>().SelectMany( b => b.Items.Cast<Melmeto.Common.UI.DotNetBar.BaseItem>() )
						.OfType<Melmeto.Common.UI.DotNetBar.ButtonItem>().Single( b => b.Name == "buttonEdit" );
					Func<Exception> failure = OnDialog<Melmeto.Connectors.MailRules.Templates.UI.Editor>( editor => EditTelephoneLabel( editor, "TemplateEditor" ) );
					edit.RaiseClick();
					Check( failure );
					UiScript.Click( form, "&Next >" );
					UiScript.Click( form, "&Finish" );
				} );
				Assert.Equal( DialogResult.OK, result );

				// The library's package holds the change, and the template now renders from its parts.
				Policy policy = host.MelmetoConfiguration.FindCapability( Melmeto.Connectors.MailRules.Disclaimers.Implementation.CapablityGuid ).Policies.Cast<Policy>().Single();
				TemplateHolder holder = ( (Melmeto.Connectors.MailRules.Disclaimers.Configuration)policy.Configuration ).Template;
				Assert.Equal( "Orbit Signature", holder.Name );
				var saved = new MailRulesTemplate( holder, holder.Moniker );
				Assert.Null( saved.TemplateManifest.CompiledTypeName );
				string html = Render( saved, "alice@example.com" );
				Assert.Contains( "Phone: ", html );
				Assert.Contains( "Alice Green", html );
				Assert.DoesNotContain( "{MessageAboveSeparator}", html );

			} );

			// The console started again (the tree is built at start): the policy's Template tab, whose Edit Template opens
			// the editor on the policy's template as saved.
			Dispose();
			RunConsole( configuration, snapIn =>
			{
				Policy policy = configuration.FindCapability( Melmeto.Connectors.MailRules.Disclaimers.Implementation.CapablityGuid ).Policies.Cast<Policy>().Single();
				MelmetoConsoleMDI window = Application.OpenForms.OfType<MelmetoConsoleMDI>().Single();
				window.ActiveConsole.Select( snapIn.FindNode( policy ) );
				var panels = ( (ViewControl)( (FormView)window.ActiveConsole.CurrentView ).Control ).Panels;
				var tab = panels.OfType<Melmeto.Connectors.MailRules.UI.TemplatePreviewBase>().Single();
				Screenshots.Save( window, Screenshots.Folder, "PolicyTemplateTab" );
				Melmeto.Console.Elements.Action editTemplate = tab.Actions.Cast<object>().OfType<Melmeto.Console.Elements.Action>().Single( a => a.Name == "Edit Template" );
				string shownText = null;
				Func<Exception> tabFailure = OnDialog<Melmeto.Connectors.MailRules.Templates.UI.Editor>( editor =>
				{
					TextBox box = HtmlBox( editor );
					shownText = box.Text;
					editor.CancelButton.PerformClick();
				} );
				snapIn.RunAction( editTemplate );
				Check( tabFailure );
				Assert.Contains( "Phone: {Telephone}", shownText );
			} );
		}

		/// <summary>
		/// A disclaimer policy's Template tab after another template was picked from its Template Library: Edit Template
		/// changes that template's text, and on OK the tab draws the template as saved.
		/// </summary>
		[Fact]
		public void PolicysTemplateTab_DrawsATemplatePickedFromTheLibrary_AsEditedThen()
		{
			MelmetoConfiguration configuration = FreshInstall();
			Capability capability = configuration.FindCapability( Melmeto.Connectors.MailRules.Disclaimers.Implementation.CapablityGuid );
			Policy policy = capability.Settings.CreatePolicy( "Sales" );
			capability.Policies.Add( policy );
			( (Melmeto.Connectors.MailRules.Disclaimers.Configuration)policy.Configuration ).TemplateId = Gallery( configuration ).FindCategory( "Signatures" ).Templates.Single( t => t.Name == "Green Signature" ).Id;
			RunConsole( configuration, snapIn =>
			{
				MelmetoConsoleMDI window = Application.OpenForms.OfType<MelmetoConsoleMDI>().Single();
				window.ActiveConsole.Select( snapIn.FindNode( policy ) );
				var tab = ( (ViewControl)( (FormView)window.ActiveConsole.CurrentView ).Control ).Panels.OfType<Melmeto.Connectors.MailRules.UI.TemplatePreviewBase>().Single();
				Func<string, Melmeto.Console.Elements.Action> action = name => tab.Actions.Cast<object>().OfType<Melmeto.Console.Elements.Action>().Single( a => a.Name == name );

				Func<Exception> failure = OnDialog<MelmetoConsoleForm<Policy>>( form =>
				{
					var templates = UiScript.Find<Melmeto.Common.UI.DotNetBar.AdvTree.AdvTree>( form, "templatesList" );
					templates.SelectNode( templates.Nodes.Cast<Melmeto.Common.UI.DotNetBar.AdvTree.Node>().SelectMany( n => n.Nodes.Cast<Melmeto.Common.UI.DotNetBar.AdvTree.Node>() )
						.Single( n => n.Text == "Orbit Signature" ), Melmeto.Common.UI.DotNetBar.AdvTree.eTreeAction.Mouse );
					( (Button)form.AcceptButton ).PerformClick();
				} );
				snapIn.RunAction( action( "Template Library" ) );
				Check( failure );
				var preview = Descendants( tab ).OfType<Melmeto.Common.Gallery.Feature.UI.PreviewControl>().Single();
				string picked = Picture( preview );

				failure = OnDialog<Melmeto.Connectors.MailRules.Templates.UI.Editor>( editor =>
				{
					TextBox box = HtmlBox( editor );
					box.Text = box.Text.Replace( "Tel: {Telephone}", "Telephone number: {Telephone}" );
					box.Modified = true;
					UiScript.Answering( DialogResult.Yes, editor.AcceptButton.PerformClick );
				} );
				snapIn.RunAction( action( "Edit Template" ) );
				Check( failure );
				Screenshots.Save( window, Screenshots.Folder, "PolicyTemplateTabEdited" );
				Assert.NotEqual( picked, Picture( preview ) );
			} );
		}

		/// <summary>
		/// Melmeto External's HTML text cleared in its editor (007's, as Edit opens it): OK asks the template's questions, a No
		/// keeps the editor open, a Yes to each saves the empty part into the library.
		/// </summary>
		[Fact]
		public void TemplateEditor_OkOnAClearedHtmlPart_AsksBeforeSaving()
		{
			TemplateHolder external = Gallery( FreshInstall() ).FindCategory( "Signatures" ).Templates.Single( t => t.Name == "Melmeto External" );
			bool saved = false;
			UiScript.OnModal( "Melmeto External", () => saved = TemplateLibraryHelper.Edit( external, null ), editor =>
			{
				TextBox box = HtmlBox( editor );
				box.Text = "";
				box.Modified = true;
				Assert.Equal( 1, UiScript.Answering( DialogResult.No, editor.AcceptButton.PerformClick ) );
				Assert.True( editor.Visible );
				Assert.NotEqual( 0, UiScript.Answering( DialogResult.Yes, editor.AcceptButton.PerformClick ) );
			} );
			Assert.True( saved );
			external.GalleryEntry = null;
			Assert.Equal( "", new Melmeto.Data.DOM.Html.HtmlDocument( ( (Template)external.GalleryEntry ).HtmlPart.ToString() ).BODY.Text.Trim() );
		}

		/// <summary>The pixels the control draws, as text.</summary>
		private static string Picture( Control control )
		{
			using( var drawn = new System.Drawing.Bitmap( control.Width, control.Height ) )
			{
				control.DrawToBitmap( drawn, new System.Drawing.Rectangle( 0, 0, drawn.Width, drawn.Height ) );
				return string.Join( ",", Enumerable.Range( 0, drawn.Width * drawn.Height ).Select( i => drawn.GetPixel( i % drawn.Width, i / drawn.Width ).ToArgb() ) );
			}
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
