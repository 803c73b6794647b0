/*
 * Renders mail rules templates against a parsed message and fixed directory values, then checks
 * the text produced. Each test builds a Template, creates its MailRulesImprint and gives it an
 * Envelope parsed from a message stream. Where fields need the sender's directory data, it also
 * gives it a FixedCategorizer. An HtmlTextWriter or PlainTextWriter then writes the imprint, and
 * the test reads what reached the underlying StringWriter.
 */
using System.Collections.Generic;
using System.IO;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Data.Converters;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Custom;
using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;
using Xunit;

namespace Melmeto.Tests.Templates
{
	public class CompiledMailRulesTemplateTests
	{
		/// <summary>A shipped mail rules signature (001) fills its contact table with the sender's fields.</summary>
		[Fact]
		public void ShippedMailRulesTemplateFillsItsContactTableForTheSender()
		{
			var template = new Template { Name = "Orbit Signature" };
			// The template names a precompiled class by its assembly-qualified name, so no markup
			// is built here.
			template.TemplateManifest.CompiledTypeName = typeof(Class_Orbit_Signature).AssemblyQualifiedName;
			var source = new MimeKit.MimeMessage();
			source.From.Add(new MimeKit.MailboxAddress("Alice", "alice@example.com"));
			source.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
			source.Body = new MimeKit.TextPart("plain") { Text = "Hello" };
			var stream = new MemoryStream();
			source.WriteTo(stream);
			// The stream is rewound so Envelope.Create reads the message from its first byte.
			stream.Position = 0;

			var imprint = (MailRulesImprint)template.CreateImprint();
			imprint.Envelope = Envelope.Create(stream);
			// The categorizer returns these directory values for any user, keyed by attribute
			// name.
			imprint.Categorizer = new FixedCategorizer(new Dictionary<string, object> { { "displayName", "Alice Green" }, { "telephoneNumber", "+44 20 7946 0002" }, { "mail", "alice@example.com" } });

			var writer = new HtmlTextWriter(new StringWriter());
			writer.Write(imprint);
			string html = writer.BaseWriter.ToString();
			Assert.Contains("Alice Green", html);
			Assert.Contains("+44 20 7946 0002", html);
			// The rendered HTML must hold the display name, the telephone number and an uppercase
			// table tag.
			Assert.Contains("<TABLE", html);
		}

		/// <summary>A list of fields (the palette's contact block) compiles its labelled fields into the template; a blank field goes with its label.</summary>
		[Fact]
		public void ListOfFieldsCompilesTheSendersNumbersAndLeavesOutBlankOnes()
		{
			var template = new Template { Name = "List of fields" };
			// Putting MailRulesImprint first among the code-behind's bases makes CreateImprint
			// return that type, which the cast below needs.
			template.CodeBehind.Bases.Insert(0, typeof(MailRulesImprint).FullName);
			template.HtmlPart = new HtmlPart();
			new TemplateDesigner(template);
			template.HtmlPart.AddFragment((Fragment)new Melmeto.Data.Templates.Components.NewContactBlock().CreateFragment(template.HtmlPart));
			var source = new MimeKit.MimeMessage();
			source.From.Add(new MimeKit.MailboxAddress("Alice", "alice@example.com"));
			source.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
			source.Body = new MimeKit.TextPart("plain") { Text = "Hello" };
			var stream = new MemoryStream();
			source.WriteTo(stream);
			stream.Position = 0;

			var imprint = (MailRulesImprint)template.CreateImprint();
			imprint.Envelope = Envelope.Create(stream);
			// Only a telephone number is given, so every other contact field is blank.
			imprint.Categorizer = new FixedCategorizer(new Dictionary<string, object> { { "telephoneNumber", "+44 20 7946 0002" } });

			var writer = new HtmlTextWriter(new StringWriter());
			writer.Write(imprint);
			string html = writer.BaseWriter.ToString();
			Assert.Contains("Tel: +44 20 7946 0002", html);
			// With no fax value, the "Fax: " label must not appear at all.
			Assert.DoesNotContain("Fax: ", html);
		}

		/// <summary>A bounce (no envelope sender, From the postmaster) renders the message sender field empty, and the template still renders.</summary>
		[Fact]
		public void MessageSenderFieldIsEmptyForABounceFromThePostmaster()
		{
			var template = new Template { Name = "Message sender" };
			template.CodeBehind.Bases.Insert(0, typeof(MailRulesImprint).FullName);
			template.PlainTextPart = new PlainTextPart();
			// The plain text is the literal "From: [", the MessageSender field, then "]".
			template.PlainTextPart.AddFragment(new ConstantFragment("From: ["));
			var block = new ExpandableField();
			template.PlainTextPart.AddFragment(block);
			block.AddField(typeof(MailRulesImprint), "MessageSender");
			template.PlainTextPart.AddFragment(new ConstantFragment("]"));
			// A raw message written as ASCII text with only a From header from the postmaster, To,
			// Subject and a body.
			var stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes("From: Postmaster <postmaster@example.com>\r\nTo: bob@example.com\r\nSubject: Undeliverable\r\n\r\nHello\r\n"));

			var imprint = (MailRulesImprint)template.CreateImprint();
			imprint.Envelope = Envelope.Create(stream);

			var writer = new PlainTextWriter(new StringWriter());
			writer.Write(imprint);
			// The output must be exactly "From: []", so the field renders as an empty string.
			Assert.Equal("From: []", writer.BaseWriter.ToString());
		}

		/// <summary>
		/// Answers every directory lookup from a fixed dictionary, ignoring which user is asked
		/// about.
		/// </summary>
		private sealed class FixedCategorizer : Categorizer
		{
			private readonly Dictionary<string, object> _values;

			public FixedCategorizer(Dictionary<string, object> values) { _values = values; }

			public override object GetCachedProperty(MailUser mailUser, string propertyName)
			{
				object value;
				// A property name not in the dictionary returns null, which is how a blank field
				// is made.
				return _values.TryGetValue(propertyName, out value) ? value : null;
			}
		}
	}
}
