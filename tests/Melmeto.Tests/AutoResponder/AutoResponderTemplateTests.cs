using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Melmeto.Capabilities.MailRules.AutoResponders.UI;
using Melmeto.Common.Gallery.Feature.UI;
using Melmeto.Common.UI.DotNetBar.AdvTree;
using Melmeto.Console.Elements;
using Melmeto.Console.Host.Engine;
using Melmeto.ManagementConsole;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Tests.Gallery;
using Melmeto.Tests.MailRules;
using Melmeto.Tests.Shared;
using Melmeto.Tests.UI;
using Xunit;
using Node = Melmeto.Common.UI.DotNetBar.AdvTree.Node;

namespace Melmeto.Tests.AutoResponder
{
	/// <summary>
	/// P6/S3: the auto responder's templates in the console of a fresh install: the Automatic reply wizard's template page
	/// and the created policy's Template tab draw the chosen template.
	/// </summary>
	public class AutoResponderTemplateTests : ConsoleTest, IClassFixture<MailRulesDeclaration>
	{
		/// <summary>Whether the preview control draws anything dark (the template's text) on its white ground.</summary>
		internal static bool Inked( PreviewControl preview )
		{
			using( var drawn = new Bitmap( preview.Width, preview.Height ) )
			{
				preview.DrawToBitmap( drawn, new Rectangle( 0, 0, drawn.Width, drawn.Height ) );
				return Enumerable.Range( 0, drawn.Width * drawn.Height ).Any( i => drawn.GetPixel( i % drawn.Width, i / drawn.Width ).GetBrightness() < 0.5f );
			}
		}

		[Fact]
		public void AutomaticReplyWizard_PreviewsTheChosenTemplate_AsDoesThePolicysTemplateTab()
		{
			MelmetoConfiguration configuration = ShippedTemplatesTests.FreshInstall();
			Capability capability = configuration.FindCapability( MailRulesDeclaration.AutoResponderCapabilityId );
			ScenarioDeclaration scenario = capability.Declaration.Scenarios.Cast<ScenarioDeclaration>().Single( s => s.Name == "Automatic reply" );
			RunConsole( configuration, snapIn =>
			{
				bool wizardInked = false;
				var action = new Melmeto.Connectors.MailRules.UI.Actions.LaunchScenarioWizardAction( scenario, capability ) { SnapIn = snapIn };
				RunWizard( action.Fire, form =>
				{
					AdvTree templates = null;
					for( int page = 0; page < 8 && templates == null; page++ )
					{
						UiScript.Click( form, "&Next >" );
						templates = ShippedTemplatesTests.Descendants( form ).OfType<AdvTree>().FirstOrDefault( t => t.Name == "templatesList" && t.Visible );
					}
					Node sales = templates.Nodes.Cast<Node>().SelectMany( n => n.Nodes.Cast<Node>() ).Single( n => n.Text == "Sales Auto Response" );
					templates.SelectNode( sales, eTreeAction.Mouse );
					Screenshots.Save( form, Screenshots.Folder, "AutomaticReplyTemplatePreview" );
					wizardInked = Inked( ShippedTemplatesTests.Descendants( form ).OfType<PreviewControl>().Single( p => p.Visible ) );
					while( !form.Controls.OfType<Button>().Any( b => b.Text == "&Finish" && b.Visible ) )
						UiScript.Click( form, "&Next >" );
					UiScript.Click( form, "&Finish" );
				} );
				Assert.True( wizardInked );

				MelmetoConsoleMDI window = Application.OpenForms.OfType<MelmetoConsoleMDI>().Single();
				window.ActiveConsole.Select( snapIn.FindNode( capability.Policies.Cast<Policy>().Single() ) );
				var view = (ViewControl)( (FormView)window.ActiveConsole.CurrentView ).Control;
				var tab = view.Panels.OfType<AutoResponderTemplatePreviewPanel>().Single();
				view.Tabs.SelectedTabIndex = view.Panels.IndexOf( tab );
				Screenshots.Save( window, Screenshots.Folder, "AutoResponderPolicyTemplateTab" );
				Assert.True( Inked( ShippedTemplatesTests.Descendants( tab ).OfType<PreviewControl>().Single() ) );
			} );
		}

		/// <summary>
		/// The auto responder's template editor (019) shows its Save &amp; Close on its Actions bar, and Save &amp; Close keeps the
		/// edited text in the library's package.
		/// </summary>
		[Fact]
		public void TemplateEditor_ShowsSaveAndClose_WhichKeepsTheEditedTextInTheLibrary()
		{
			var sales = SalesAutoResponse();
			bool saved = false;
			UiScript.OnModal( "Template Editor", () => saved = Melmeto.Common.Gallery.Feature.TemplateLibraryHelper.Edit( sales, null ), editor =>
			{
				TextBox box = ShippedTemplatesTests.HtmlBox( editor );
				box.Text = box.Text.Replace( "Thank you for contacting our", "Thank you for writing to our" );
				box.Modified = true;
				ToolStripItem saveClose = ShippedTemplatesTests.Descendants( editor ).OfType<ToolStrip>().SelectMany( s => s.Items.Cast<ToolStripItem>() ).Single( i => i.Text.Contains( "Close" ) );
				Screenshots.Save( editor, Screenshots.Folder, "AutoResponseTemplateEditor" );
				Assert.False( saveClose.IsOnOverflow, "Save & Close lies on its bar's overflow" );
				saveClose.PerformClick();
			} );
			Assert.True( saved );
			sales.GalleryEntry = null;
			Assert.Contains( "Thank you for writing to our", ( (Melmeto.Data.Templates.Template)sales.GalleryEntry ).HtmlPart.ToString() );
		}

		/// <summary>
		/// Sales Auto Response edited (a word added on its HTML tab, Save &amp; Close) is compiled from its package from then
		/// on, and its reply to a mail without CC reads as the compiled class's did: the date long, the time short, no CC line.
		/// </summary>
		[Fact]
		public void EditedSalesAutoResponse_RepliesWithTheDateTimeAndLinesOfItsCompiledClass()
		{
			var sales = SalesAutoResponse();
			string compiled = Reply( (Melmeto.Data.Templates.Template)sales.GalleryEntry );
			UiScript.OnModal( "Template Editor", () => Melmeto.Common.Gallery.Feature.TemplateLibraryHelper.Edit( sales, null ), editor =>
			{
				TextBox box = ShippedTemplatesTests.HtmlBox( editor );
				box.Text = box.Text.Replace( "Sales department.", "Sales department today." );
				box.Modified = true;
				ShippedTemplatesTests.Descendants( editor ).OfType<ToolStrip>().SelectMany( s => s.Items.Cast<ToolStripItem>() ).Single( i => i.Text.Contains( "Close" ) ).PerformClick();
			} );
			sales.GalleryEntry = null;
			var edited = (Melmeto.Data.Templates.Template)sales.GalleryEntry;
			Assert.Null( edited.TemplateManifest.CompiledTypeName );
			Assert.Equal( Text( compiled ).Replace( "Sales department.", "Sales department today." ), Text( Reply( edited ) ) );
		}

		/// <summary>
		/// Sales Auto Response's HTML text cleared: Save &amp; Close asks whether the empty HTML part is meant (it threw), a No
		/// returns to the editor, a Yes saves.
		/// </summary>
		[Fact]
		public void TemplateEditor_SaveAndCloseOnAClearedHtmlPart_AsksBeforeSaving()
		{
			var sales = SalesAutoResponse();
			bool saved = false;
			UiScript.OnModal( "Template Editor", () => saved = Melmeto.Common.Gallery.Feature.TemplateLibraryHelper.Edit( sales, null ), editor =>
			{
				TextBox box = ShippedTemplatesTests.HtmlBox( editor );
				box.Text = "";
				box.Modified = true;
				ToolStripItem saveClose = ShippedTemplatesTests.Descendants( editor ).OfType<ToolStrip>().SelectMany( s => s.Items.Cast<ToolStripItem>() ).Single( i => i.Text.Contains( "Close" ) );
				Assert.Equal( 1, UiScript.Answering( DialogResult.No, saveClose.PerformClick ) );
				Assert.True( editor.Visible );
				Assert.Equal( 1, UiScript.Answering( DialogResult.Yes, saveClose.PerformClick ) );
			} );
			Assert.True( saved );
		}

		/// <summary>
		/// A reply's cid link is written while the original mail carries two attachments whose names differ only in case.
		/// </summary>
		[Fact]
		public void ReplyWriter_WritesACidLink_WhenTheOriginalHasTwoAttachmentsOfOneName()
		{
			var mail = new MimeKit.MimeMessage();
			mail.From.Add( new MimeKit.MailboxAddress( "Alice Green", "alice.green@melmeto.test" ) );
			mail.To.Add( new MimeKit.MailboxAddress( "Dave Black", "dave@melmeto.test" ) );
			mail.Subject = "Figures";
			var body = new MimeKit.BodyBuilder { TextBody = "Both versions attached." };
			body.Attachments.Add( "figures.csv", System.Text.Encoding.ASCII.GetBytes( "q1,q2\n1,2\n" ) );
			body.Attachments.Add( "Figures.csv", System.Text.Encoding.ASCII.GetBytes( "q1,q2\n3,4\n" ) );
			mail.Body = body.ToMessageBody();
			var stream = new MemoryStream();
			mail.WriteTo( stream );
			stream.Position = 0;
			var envelope = Melmeto.Messaging.Transport.E2007.Envelope.Create( stream );
			var output = new MemoryStream();
			var writer = new Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseHtmlTextWriter( output, System.Text.Encoding.UTF8, envelope.Message.Attachments );
			writer.Write( new System.Uri( "cid:logo.png" ) );
			writer.DocumentComplete = true;
			Assert.Contains( "cid:logo.png", System.Text.Encoding.UTF8.GetString( output.ToArray() ) );
		}

		/// <summary>Sales Auto Response in the auto responder's gallery of a fresh install.</summary>
		private static Melmeto.Common.Gallery.Feature.TemplateHolder SalesAutoResponse()
		{
			return ShippedTemplatesTests.AutoResponderGallery( ShippedTemplatesTests.FreshInstall() ).Categories.Single().Templates.Single( t => t.Name == "Sales Auto Response" );
		}

		/// <summary>The template's HTML reply to Dave's mail of Sat, 19 Dec 2026 17:20 (no CC).</summary>
		private static string Reply( Melmeto.Data.Templates.Template template )
		{
			var mail = new MimeKit.MimeMessage();
			mail.From.Add( new MimeKit.MailboxAddress( "Alice Green", "alice.green@melmeto.test" ) );
			mail.To.Add( new MimeKit.MailboxAddress( "Dave Black", "dave@melmeto.test" ) );
			mail.Date = new System.DateTimeOffset( 2026, 12, 19, 17, 20, 0, System.TimeSpan.Zero );
			mail.Subject = "Prices";
			mail.Body = new MimeKit.TextPart( "plain" ) { Text = "Hello Dave" };
			var stream = new MemoryStream();
			mail.WriteTo( stream );
			stream.Position = 0;
			var imprint = (Melmeto.Capabilities.MailRules.AutoResponders.Templates.AutoResponseImprint)template.CreateImprint();
			imprint.Envelope = Melmeto.Messaging.Transport.E2007.Envelope.Create( stream );
			var writer = new Melmeto.Data.Converters.HtmlTextWriter( new StringWriter() );
			writer.Write( imprint );
			return writer.BaseWriter.ToString();
		}

		/// <summary>The reply's text without its tags (and the generation comment), lines ended as the package's fields keep them.</summary>
		private static string Text( string html )
		{
			return Regex.Replace( html, "<[^>]*>", "" ).Replace( "\r\n", "\n" ).Replace( "&nbsp;", " " );
		}
	}
}
