/*
 * Drives a routing agent through a transport host program that reads .eml files from an input
 * folder and writes delivered mail to an output folder. On submission, the factory's agent edits
 * the envelope: it readdresses and tags ordinary mail, prevents delivery for one subject, and asks
 * for a wrap for another. On categorization, it performs any wrap recorded on the envelope. The
 * tests load the output with MimeKit to confirm the changes reached the mail item, blocked mail
 * was not written, and a wrap holds the original as an attached message.
 */
using System;
using System.IO;
using System.Linq;

using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;
using Xunit;

namespace Melmeto.Tests.Transport
{
    /// <summary>
    /// An agent working through the 053 envelope: on submission it readdresses the message (or, for a subject
    /// asking so, prevents its delivery or asks for a wrap), and on categorization it carries out a pending wrap.
    /// </summary>
    public class EnvelopeAgentFactory : RoutingAgentFactory
    {
        public override RoutingAgent CreateAgent(SmtpServer server)
        {
            // Each call returns a new agent; its handlers are wired in its constructor.
            return new EnvelopeAgent();
        }

        private sealed class EnvelopeAgent : RoutingAgent
        {
            public EnvelopeAgent()
            {
                OnSubmittedMessage += (source, e) =>
                {
                    // Wraps the mail item in an envelope marked with the submitted phase.
                    var envelope = Envelope.Create(e.MailItem, source, Phase.Submitted);
                    var transport = new ManageTransport(source);
                    switch (envelope.Message.Subject)
                    {
                        case "Blocked":
                            transport.PreventDelivery();
                            break;
                        case "Wrap me":
                            // Asserting false shows the wrap is not performed at submission; the
                            // categorized handler expects the envelope to carry Wrapped, WrapBody
                            // and WrapperId afterwards.
                            Assert.False(transport.Wrap(envelope, "<html><body>See the attached message.</body></html>", Guid.NewGuid()));
                            break;
                        default:
                            envelope.Sender = MailUser.Create(SmtpMailAddress.Create("sales@example.com", "Sales"));
                            envelope.Recipients.Add(MailUser.Create(SmtpMailAddress.Create("archive@example.com")));
                            envelope.Message.Subject = "[external] " + envelope.Message.Subject;
                            break;
                    }
                    // When delivery was prevented the agent calls Delete on the event source; the
                    // first test checks the result by the missing m1.eml.
                    if (transport.DeliveryPrevented)
                    {
                        source.Delete();
                    }
                };
                OnCategorizedMessage += (source, e) =>
                {
                    var envelope = Envelope.Create(e.MailItem, source, Phase.Categorized);
                    // Only an envelope marked as wrapped on submission is wrapped here, using the
                    // body and id stored then, and this time Wrap must return true.
                    if (envelope.Wrapped)
                    {
                        Assert.True(new ManageTransport(source).Wrap(envelope, envelope.WrapBody, envelope.WrapperId));
                    }
                };
            }
        }
    }

    public class EnvelopeTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new test class instance for each test, so every test gets its own
        /// folder; Dispose removes it and ignores any failure.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "melmeto-envelope-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(m_folder, true); } catch { }
        }

        /// <summary>
        /// Writes one message per subject as m{i}.eml, so "Offer", "Blocked" become m0.eml and
        /// m1.eml, and returns the output folder where delivered files keep those names.
        /// </summary>
        private string Run(params string[] subjects)
        {
            var input = Directory.CreateDirectory(Path.Combine(m_folder, "in")).FullName;
            for (int i = 0; i < subjects.Length; i++)
            {
                var message = new MimeKit.MimeMessage();
                message.From.Add(new MimeKit.MailboxAddress("Alice", "alice@example.com"));
                message.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
                message.Subject = subjects[i];
                message.Body = new MimeKit.TextPart("plain") { Text = "Original text" };
                message.WriteTo(Path.Combine(input, "m" + i + ".eml"));
            }
            var output = Path.Combine(m_folder, "out");
            // The host loads the agent factory by assembly name and type name and processes every
            // file in the input folder into the output folder.
            TransportHost.Program.Run(typeof(EnvelopeAgentFactory).Assembly.GetName().Name, typeof(EnvelopeAgentFactory).FullName, input, output);
            return output;
        }

        [Fact]
        public void EnvelopeChangesReachTheMailItemAndPreventedMailIsNotDelivered()
        {
            var output = Run("Offer", "Blocked");

            Assert.False(File.Exists(Path.Combine(output, "m1.eml")));
            var result = MimeKit.MimeMessage.Load(Path.Combine(output, "m0.eml"));
            Assert.Equal("[external] Offer", result.Subject);
            // The output's X-Sender and X-Receiver headers carry the envelope's sender and
            // recipients, with the original recipient ahead of the added one.
            Assert.Equal("sales@example.com", result.Headers["X-Sender"]);
            Assert.Equal(new[] { "bob@example.com", "archive@example.com" }, result.Headers.Where(h => h.Field == "X-Receiver").Select(h => h.Value));
        }

        [Fact]
        public void WrapAskedOnSubmissionIsCarriedOutWhenCategorized()
        {
            var output = Run("Wrap me");

            var result = MimeKit.MimeMessage.Load(Path.Combine(output, "m0.eml"));
            Assert.Contains("See the attached message.", result.HtmlBody);
            // Single requires exactly one attached message, and that message is the unchanged
            // original.
            var original = result.Attachments.OfType<MimeKit.MessagePart>().Single().Message;
            Assert.Equal("Wrap me", original.Subject);
            Assert.Equal("Original text", original.TextBody.Trim());
        }
    }
}
