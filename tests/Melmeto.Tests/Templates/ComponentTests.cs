/*
 * Exercises the template library's palette components. Each test builds a template in code,
 * compiles it into an imprint and renders it with HTML, RTF or plain-text writers.
 * Disclaimer-based tests give the imprint a directory entry for the fixture's Alice. Mail rules
 * tests instead feed a MimeKit message through Envelope.Create and answer directory lookups with
 * the CachedCategorizer stub. Every render follows the same order: parts and fragments are added,
 * the template creates its imprint, the imprint's inputs are set, and only then is it written.
 * Other tests round-trip components through XmlSerializer or CopyFrom, and one checks a colour
 * contrast rule.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Connectors.MailRules.Templates.Components;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;
using Melmeto.Data.Templates.Specialized.Components;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.Tests.DirectoryServices;
using Xunit;
using Disclaimer = Melmeto.Data.Templates.Specialized.Disclaimer;
using NewContactBlock = Melmeto.Data.Templates.Specialized.Components.NewContactBlock;
using NewReplyToSender = Melmeto.Data.Templates.Specialized.Components.NewReplyToSender;

namespace Melmeto.Tests.Templates
{
	/// <summary>
	/// xUnit creates one DirectoryFixture and shares it across all tests of this class, which is
	/// where DirectoryFixture.Alice comes from.
	/// </summary>
	public class ComponentTests : IClassFixture<DirectoryFixture>
	{
		/// <summary>
		/// Returns the text gathered in the writer's BaseWriter, so callers pass a fresh
		/// StringWriter for each format to keep the renderings apart.
		/// </summary>
		private static string Render(Imprint imprint, BaseTextWriter writer)
		{
			writer.Write(imprint);
			return writer.BaseWriter.ToString();
		}

		/// <summary>A disclaimer with the palette's e-mail hyperlink in each part, compiled and rendered for Alice.</summary>
		[Fact]
		public void HyperlinkComponentCompilesIntoALinkInEachFormat()
		{
			var template = new DisclaimerTemplate { Name = "Reply link" };
			template.HtmlPart = new HtmlPart();
			template.HtmlPart.AddFragment(new ConstantFragment("<HTML><BODY>Write to "));
			// Each part gets its own fragment created against that part, so one palette component
			// yields the HTML, RTF and plain-text forms checked below.
			template.HtmlPart.AddFragment((Fragment)new NewReplyToSender().CreateFragment(template.HtmlPart));
			template.HtmlPart.AddFragment(new ConstantFragment("</BODY></HTML>"));
			template.RtfPart = new RtfPart();
			template.RtfPart.AddFragment(new ConstantFragment("{\\rtf1\\ansi Write to "));
			template.RtfPart.AddFragment((Fragment)new NewReplyToSender().CreateFragment(template.RtfPart));
			template.RtfPart.AddFragment(new ConstantFragment("}"));
			template.PlainTextPart = new PlainTextPart();
			// The plain part has no constant text around the fragment, so the plain rendering must
			// equal the link text exactly, as the last assertion expects.
			template.PlainTextPart.AddFragment((Fragment)new NewReplyToSender().CreateFragment(template.PlainTextPart));

			var imprint = (Disclaimer)template.CreateImprint();
			// Only displayName and mail are loaded into the entry; the link uses mail as its
			// address and the display name in its HTML title.
			imprint.User = LocalDirectoryEntry.Create(DirectoryFixture.Alice, "displayName", "mail");

			string html = Render(imprint, new HtmlTextWriter(new StringWriter()));
			Assert.Contains("<a href='mailto:alice.green@melmeto.test' title='Click to send email to Alice Green'", html);
			Assert.Contains(">alice.green@melmeto.test</a>", html);
			// The RTF form of the link is a HYPERLINK field naming the mailto address.
			Assert.Contains("HYPERLINK \"mailto:alice.green@melmeto.test\"", Render(imprint, new RtfTextWriter(new StringWriter())));
			Assert.Equal("mailto:alice.green@melmeto.test", Render(imprint, new PlainTextWriter(new StringWriter())));
		}

		/// <summary>
		/// A mail rules disclaimer between the original text above and below the reply separator,
		/// applied to a reply the way the disclaimer workhorse applies it.
		/// </summary>
		[Fact]
		public void MailRulesDisclaimerGoesBetweenTheReplyAndTheOriginalMessage()
		{
			var template = new Template { Name = "Mail rules disclaimer" };
			// Putting MailRulesImprint at the head of the code-behind's bases is what lets the
			// compiled imprint be used as a MailRulesImprint by DisclaimerLite below.
			template.CodeBehind.Bases.Insert(0, typeof(MailRulesImprint).FullName);
			template.HtmlPart = new HtmlPart();
			template.HtmlPart.AddFragment(new ConstantFragment("<HTML><BODY>"));
			// The constant paragraph between the two separator fragments is the disclaimer, so its
			// place in the output shows where the split happened.
			template.HtmlPart.AddFragment(new MessageAboveSeparator());
			template.HtmlPart.AddFragment(new ConstantFragment("<P>Confidential: do not forward</P>"));
			template.HtmlPart.AddFragment(new MessageBelowSeparator());
			template.HtmlPart.AddFragment(new ConstantFragment("</BODY></HTML>"));

			var source = new MimeKit.MimeMessage();
			source.From.Add(new MimeKit.MailboxAddress("Alice", "alice@example.com"));
			source.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
			source.Subject = "RE: Quarterly report";
			// "Thanks" stands for the reply, and "Earlier figures" for the quoted original after
			// the separator line.
			source.Body = new MimeKit.TextPart("html") { Text = "<html><body><p>Thanks</p><p>-----Original Message-----</p><p>Earlier figures</p></body></html>" };
			var stream = new MemoryStream();
			source.WriteTo(stream);
			// Rewinds the stream so Envelope.Create parses the message from its first byte.
			stream.Position = 0;
			IEnvelope envelope = Envelope.Create(stream);
			var splitter = new DOMSplitter();
			// The matched text is a substring of the "-----Original Message-----" paragraph;
			// Compile is called once all strings are added.
			splitter.AddString("-Original Message-");
			splitter.Compile();

			// The callback hands the imprint the envelope and the splitter before it renders.
			new DisclaimerLite<MailRulesImprint>(template).ApplyDisclaimer(envelope, imprint => { imprint.Envelope = envelope; imprint.DOMSplitter = splitter; });

			string html;
			// The rewritten body is decoded with its declared charset; the final true leaves the
			// body's stream open after reading.
			using (var reader = new StreamReader(envelope.Message.Body.ContentReadStream.GetReadOnly(), Encoding.GetEncoding(envelope.Message.Body.CharsetName), false, 4096, true))
				html = reader.ReadToEnd();
			int reply = html.IndexOf("Thanks", StringComparison.Ordinal);
			int disclaimer = html.IndexOf("Confidential: do not forward", StringComparison.Ordinal);
			int original = html.IndexOf("Earlier figures", StringComparison.Ordinal);
			// The whole body is passed as the failure message, so a wrong order shows the actual
			// output.
			Assert.True(reply >= 0 && reply < disclaimer && disclaimer < original, html);
			// The separator line itself stays with the original text, after the disclaimer.
			Assert.Contains("Original Message", html.Substring(disclaimer));
		}

		/// <summary>Answers from a fixed set of directory values, as the categorizer's cache would.</summary>
		private sealed class CachedCategorizer : Categorizer
		{
			/// <summary>
			/// Values are keyed by directory property name, and the same values are returned
			/// whatever mail user is asked about.
			/// </summary>
			private readonly Dictionary<string, object> _values;

			public CachedCategorizer(Dictionary<string, object> values) { _values = values; }

			public override object GetCachedProperty(MailUser mailUser, string propertyName)
			{
				object value;
				// Unknown properties give null; for fax and mobile in RenderForAlice, this is what
				// makes the contact block drop those rows.
				return _values.TryGetValue(propertyName, out value) ? value : null;
			}
		}

		/// <summary>The contact block's rows for numbers the sender has no value for are left out.</summary>
		[Fact]
		public void ContactBlockLeavesOutTheRowsOfBlankNumbers()
		{
			// RenderForAlice supplies only telephoneNumber and mail, so the fax and mobile values
			// are blank.
			string html = RenderForAlice("Contact block", new ContactBlock());
			Assert.Contains("Tel: ", html);
			Assert.Contains("+44 20 7946 0002", html);
			Assert.Contains("mailto:alice@example.com", html);
			Assert.DoesNotContain("Fax: ", html);
			Assert.DoesNotContain("Mobile: ", html);
		}

		/// <summary>A legacy tabulator contact block set to a single line keeps that layout when its template is saved and read again.</summary>
		[Fact]
		public void TabulatorContactBlockKeepsItsSingleLineLayoutThroughSaving()
		{
			var serializer = new XmlSerializer(typeof(TabulatorContactBlock));
			var saved = new StringWriter();
			// The layout is written to XML text and read back by the same serializer, so only what
			// the XML carries survives.
			serializer.Serialize(saved, new TabulatorContactBlock { Layout = TabulatorContactBlock.TabulatorContactBlockLayout.SingleLine });

			var block = (TabulatorContactBlock)serializer.Deserialize(new StringReader(saved.ToString()));

			Assert.Equal(TabulatorContactBlock.TabulatorContactBlockLayout.SingleLine, block.Layout);
		}

		/// <summary>A single-line personal or address block copied into another keeps the style of its separators.</summary>
		[Fact]
		public void CopiedSingleLineBlocksKeepTheirSeparatorStyle()
		{
			var personal = new Melmeto.Data.Templates.Components.PersonalBlock { SingleLine = true };
			personal.SeparatorStyle.Bold = true;
			// The copy goes through both the copy constructor and CopyFrom; the assertions require
			// bold separators to survive that path.
			var personalCopy = new Melmeto.Data.Templates.Components.PersonalBlock(personal);
			personalCopy.CopyFrom(personal);
			var address = new Melmeto.Data.Templates.Components.NewAddressBlock { SingleLine = true };
			address.SeparatorStyle.Bold = true;
			var addressCopy = new Melmeto.Data.Templates.Components.NewAddressBlock(address);
			addressCopy.CopyFrom(address);

			Assert.True(personalCopy.SeparatorStyle.Bold);
			Assert.True(addressCopy.SeparatorStyle.Bold);
		}

		/// <summary>The signature palette's contact block binds its rows to the Signature imprint's properties by type.</summary>
		[Fact]
		public void SignatureContactBlockShowsTheSendersNumbersAndAddress()
		{
			var template = new DisclaimerTemplate { Name = "Signature contact block" };
			template.PlainTextPart = new PlainTextPart();
			// The designer is constructed for the template before the component's fragment is
			// created, the same order RenderForAlice uses.
			new TemplateDesigner(template);
			var block = (NewContactBlock)new NewContactBlock().CreateFragment(template.PlainTextPart);
			template.PlainTextPart.AddFragment(block);

			var imprint = (Disclaimer)template.CreateImprint();
			// The entry holds telephoneNumber and mail but no fax, so the Tel row and address
			// appear and the Fax row does not.
			imprint.User = LocalDirectoryEntry.Create(DirectoryFixture.Alice, "telephoneNumber", "mail");

			// A non-null TelephoneField shows the block bound its telephone row to the imprint
			// when it was created.
			Assert.NotNull(block.TelephoneField);
			string text = Render(imprint, new PlainTextWriter(new StringWriter()));
			Assert.Contains("Tel: +44 20 7946 0002", text);
			Assert.Contains("alice.green@melmeto.test", text);
			Assert.DoesNotContain("Fax: ", text);
		}

		/// <summary>The mail rules letterhead header lays out the sender's personal, address and contact blocks.</summary>
		[Fact]
		public void LetterheadHeaderShowsTheSendersContactBlock()
		{
			string html = RenderForAlice("Letterhead", new LetterheadHeader());
			Assert.Contains("+44 20 7946 0002", html);
			Assert.Contains("mailto:alice@example.com", html);
		}

		/// <summary>A colour too close in brightness to a white background, such as yellow, gives way to black, not to white.</summary>
		[Fact]
		public void ColourTooCloseToAWhiteBackgroundGivesWayToBlack()
		{
			// Colours are compared as ARGB values because System.Drawing.Color equality also
			// compares how the colour was named, so Black and an equal unnamed colour would
			// differ.
			Assert.Equal(System.Drawing.Color.Black.ToArgb(), ColorSwatch.SuitableContrast(System.Drawing.Color.Yellow, System.Drawing.Color.White).ToArgb());
		}

		/// <summary>Renders a mail rules template holding the component, as HTML, for a mail from Alice whose directory values are her
		/// telephone number and address.</summary>
		private static string RenderForAlice(string name, InsertableComponent component)
		{
			var template = new Template { Name = name };
			// Same code-behind setup as the mail rules disclaimer test, so CreateImprint below
			// yields a MailRulesImprint.
			template.CodeBehind.Bases.Insert(0, typeof(MailRulesImprint).FullName);
			template.HtmlPart = new HtmlPart();
			new TemplateDesigner(template);
			template.HtmlPart.AddFragment((Fragment)component.CreateFragment(template.HtmlPart));

			var source = new MimeKit.MimeMessage();
			source.From.Add(new MimeKit.MailboxAddress("Alice", "alice@example.com"));
			source.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
			// The body text plays no part here; the message only supplies the sender the
			// components read.
			source.Body = new MimeKit.TextPart("plain") { Text = "Hello" };
			var stream = new MemoryStream();
			source.WriteTo(stream);
			stream.Position = 0;
			var imprint = (MailRulesImprint)template.CreateImprint();
			imprint.Envelope = Envelope.Create(stream);
			// The categorizer stub stands in for directory lookups, returning these two values and
			// null for anything else.
			imprint.Categorizer = new CachedCategorizer(new Dictionary<string, object> { { "telephoneNumber", "+44 20 7946 0002" }, { "mail", "alice@example.com" } });

			return Render(imprint, new HtmlTextWriter(new StringWriter()));
		}
	}
}
