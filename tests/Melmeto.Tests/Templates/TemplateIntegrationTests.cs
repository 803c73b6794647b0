/*
 * Runs DisclaimerLite<MessageBodyImprint> against an HTML message held in a minimal IEnvelope
 * stub, then reads the body back. One test checks where the disclaimer lands. The other checks
 * that a second run, with the final true argument, leaves the body unchanged. The template echoes
 * the original message through its OriginalMessage field and appends a confidentiality paragraph,
 * so the disclaimer text is expected after the original figures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Melmeto.Data.Templates;
using Melmeto.Messaging;
using Melmeto.Messaging.TemplateIntegration;
using Melmeto.Messaging.Transport.E2007;
using Xunit;

namespace Melmeto.Tests.Templates
{
	public class TemplateIntegrationTests
	{
		/// <summary>An envelope around one message, as the transport hands it to the disclaimer code.</summary>
		private sealed class TestEnvelope : IEnvelope
		{
			/// <summary>
			/// Only Message is set from outside; Recipients is null, and WriteTo throws, so any
			/// attempt to serialize the envelope fails the test.
			/// </summary>
			public TestEnvelope(IMessage message) { Message = message; }
			public MailUserList Recipients { get { return null; } }
			public MailUser Sender { get; set; }
			public DateTime DateTimeReceived { get; } = DateTime.Now;
			public Priority DeliveryPriority { get; set; }
			public DsnFormatRequested DsnFormatRequested { get; set; }
			public string EnvelopeId { get; set; }
			public DeliveryMethod InboundDeliveryMethod { get; }
			public long MimeStreamLength { get; }
			public string OriginalAuthenticator { get; set; }
			public string OriginatingDomain { get; }
			public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
			public bool Wrapped { get; set; }
			public Guid WrapperId { get; set; }
			public string WrapBody { get; set; }
			public IMessage Message { get; }
			public void WriteTo(Stream stream) { throw new NotSupportedException(); }
		}

		private static IMessage HtmlMessage()
		{
			var source = new MimeKit.MimeMessage();
			source.From.Add(new MimeKit.MailboxAddress("Alice", "alice@example.com"));
			source.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
			source.Subject = "Quarterly report";
			source.Body = new MimeKit.TextPart("html") { Text = "<html><body><p>Figures</p></body></html>" };
			var stream = new MemoryStream();
			source.WriteTo(stream);
			// The stream is rewound so Message.Create parses the message from the start.
			stream.Position = 0;
			return Message.Create(stream);
		}

		private static Template BodyDisclaimer()
		{
			var template = new Template { Name = "Body disclaimer" };
			// MessageBodyImprint goes first among the code-behind's bases so the compiled imprint
			// fits DisclaimerLite<MessageBodyImprint>.
			template.CodeBehind.Bases.Insert(0, typeof(MessageBodyImprint).FullName);
			template.HtmlPart = new HtmlPart();
			template.HtmlPart.AddFragment(new ConstantFragment("<HTML><BODY>"));
			// The OriginalMessage field puts the existing body ahead of the paragraph that
			// follows.
			template.HtmlPart.AddFragment(new FormatableStringFragment(new TemplateField("Message", "OriginalMessage"), template.HtmlPart));
			template.HtmlPart.AddFragment(new ConstantFragment("<P>Confidential: do not forward</P></BODY></HTML>"));
			return template;
		}

		private static string Read(IBody body)
		{
			// The body's read stream is shared and stays open for the next disclaimer run.
			using (var reader = new StreamReader(body.ContentReadStream.GetReadOnly(), Encoding.GetEncoding(body.CharsetName), false, 4096, true))
				return reader.ReadToEnd();
		}

		[Fact]
		public void DisclaimerIsFilledIntoTheMessageBody()
		{
			var envelope = new TestEnvelope(HtmlMessage());

			// The callback gives the imprint the envelope's message before it renders.
			new DisclaimerLite<MessageBodyImprint>(BodyDisclaimer()).ApplyDisclaimer(envelope, imprint => imprint.Message = envelope.Message);

			string html = Read(envelope.Message.Body);
			Assert.Contains("Figures", html);
			Assert.Contains("Confidential: do not forward", html);
			Assert.True(html.IndexOf("Figures", StringComparison.Ordinal) < html.IndexOf("Confidential", StringComparison.Ordinal));
		}

		[Fact]
		public void DisclaimerAlreadyInTheBodyIsNotAddedAgain()
		{
			var envelope = new TestEnvelope(HtmlMessage());
			var disclaimer = new DisclaimerLite<MessageBodyImprint>(BodyDisclaimer());

			// Both runs pass true, and the second one is expected to leave the already-disclaimed
			// body as it is.
			disclaimer.ApplyDisclaimer(envelope, imprint => imprint.Message = envelope.Message, true);
			string once = Read(envelope.Message.Body);
			disclaimer.ApplyDisclaimer(envelope, imprint => imprint.Message = envelope.Message, true);

			Assert.Equal(once, Read(envelope.Message.Body));
			// Equal first and last positions mean "Confidential" occurs only once.
			Assert.Equal(once.IndexOf("Confidential", StringComparison.Ordinal), once.LastIndexOf("Confidential", StringComparison.Ordinal));
		}
	}
}
