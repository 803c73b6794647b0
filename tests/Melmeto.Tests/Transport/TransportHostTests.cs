/*
 * Runs routing agents through TransportHost.Program.Run over a folder of .eml files and checks the
 * copies it writes. MarkingAgent changes the subject when a message is submitted and the HTML body
 * when it is routed. The first test expects both changes in the output, plus an X-Receiver header
 * naming the recipient. The second test reuses DisclaimerAgentTests' helpers on a mail with no
 * body.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;
using Xunit;

namespace Melmeto.Tests.Transport
{
    /// <summary>A routing agent that marks the subject when submitted and appends to the body when routed.</summary>
    public class MarkingAgentFactory : RoutingAgentFactory
    {
        public override RoutingAgent CreateAgent(SmtpServer server)
        {
            // Each call builds a fresh agent, and the agents hold no state of their own.
            return new MarkingAgent();
        }

        private sealed class MarkingAgent : RoutingAgent
        {
            public MarkingAgent()
            {
                OnSubmittedMessage += (source, e) => e.MailItem.Message.Subject = "[checked] " + e.MailItem.Message.Subject;
                OnRoutedMessage += (source, e) =>
                {
                    // The body is read whole and its reader closed before the write stream opens.
                    // Replace only touches a "</body>" tag, so the plain-text part is expected to
                    // stay unchanged.
                    var body = e.MailItem.Message.Body;
                    string text;
                    using (var reader = new StreamReader(body.GetContentReadStream(), Encoding.UTF8))
                    {
                        text = reader.ReadToEnd();
                    }
                    using (var writer = new StreamWriter(body.GetContentWriteStream("utf-8"), new UTF8Encoding(false)))
                    {
                        writer.Write(text.Replace("</body>", "<p>Routed by the agent</p></body>"));
                    }
                };
            }
        }
    }

    public class TransportHostTests : IDisposable
    {
        /// <summary>
        /// One folder per test instance, holding both the input and output directories.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "melmeto-transport-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(m_folder, true); } catch { }
        }

        [Fact]
        public void HostRunsTheAgentEventsAndWritesTheChangedMessage()
        {
            var input = Directory.CreateDirectory(Path.Combine(m_folder, "in")).FullName;
            // The output folder is not created here; the test expects Run to write into it.
            var output = Path.Combine(m_folder, "out");
            var source = new MimeKit.MimeMessage();
            source.From.Add(new MimeKit.MailboxAddress("Alice", "alice@example.com"));
            source.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
            source.Subject = "Quarterly report";
            source.Body = new MimeKit.BodyBuilder { HtmlBody = "<html><body><p>Figures attached.</p></body></html>", TextBody = "Figures attached." }.ToMessageBody();
            source.WriteTo(Path.Combine(input, "report.eml"));

            // The factory is named by assembly name and full type name, and Run returns the paths
            // it wrote.
            var written = TransportHost.Program.Run(typeof(MarkingAgentFactory).Assembly.GetName().Name, typeof(MarkingAgentFactory).FullName, input, output);

            // One input file gives exactly one output file of the same name.
            Assert.Equal(new[] { Path.Combine(output, "report.eml") }, written);
            var result = MimeKit.MimeMessage.Load(written[0]);
            Assert.Equal("[checked] Quarterly report", result.Subject);
            Assert.Contains("<p>Routed by the agent</p>", result.HtmlBody);
            Assert.Equal("Figures attached.", result.TextBody.Trim());
            Assert.Equal("bob@example.com", result.Headers["X-Receiver"]);
        }

        /// <summary>
        /// A mail with headers only (no Content-Type, no body) from a Sales Team member, through the mail rules agent
        /// (H1): the disclaimer becomes its body, a text part of its own type.
        /// </summary>
        [Fact]
        public void AMailWithNoBodyGetsTheDisclaimerAsATextBody()
        {
            // Writes headers only: the blank line ends the header block and nothing follows it.
            // The second callback receives the written output to inspect.
            MailRules.DisclaimerAgentTests.RunAgent("sender", input => File.WriteAllText(Path.Combine(input, "alice.eml"),
                "From: Alice Green <alice.green@melmeto.test>\r\nTo: Bob <bob@example.com>\r\nSubject: No body\r\n\r\n"), written =>
            {
                var body = (MimeKit.TextPart)MailRules.DisclaimerAgentTests.Output(written, "alice").Body;
                Assert.Equal("text", body.ContentType.MediaType);
                Assert.Contains("Confidential: do not forward", body.Text);
            });
        }
    }
}
