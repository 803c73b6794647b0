using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Melmeto.IdentityManager.Agent;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using Xunit;

namespace Melmeto.Tests.AliasManager
{
	public class SendAsAgentTests : IClassFixture<AliasManagerFixture>, IDisposable
	{
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "melmeto-sendas-" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			// Mono's EventLog keeps entries as files under the given path when MONO_EVENTLOG_TYPE
			// is "local:path". The variable is cleared so it does not reach later tests.
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
			try { Directory.Delete(_folder, true); } catch { }
		}

		[Fact]
		public void WithoutLicenceTheHostedAgentLeavesTheSenderAndLogsThatItIsUnlicensed()
		{
			var licence = Path.Combine(AliasManagerFixture.ProductFolder, "license.lic");
			// Precondition: the result depends on no licence file being in the product folder.
			Assert.False(File.Exists(licence), "This test needs a machine without an Email Alias Manager licence.");
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(_folder, "eventlog"));
			var input = Directory.CreateDirectory(Path.Combine(_folder, "in")).FullName;
			File.WriteAllText(Path.Combine(input, "mail.eml"),
				"From: Alice Green <alice.green@melmeto.test>\r\n" +
				"To: Bob Brown <bob.brown@melmeto.test>\r\n" +
				"Subject: Quarterly figures\r\n" +
				"X-MELMETO-EMAILALIASMANAGER-SENDAS: alice@melmeto.local\r\n" +
				"Content-Type: text/plain\r\n\r\nFigures attached.\r\n");

			var agent = typeof(Melmeto.IdentityManager.Agent.SendAsAgentFactory).Assembly.Location;
			// With no remote IP the host uses loopback. Single requires exactly one written file:
			// no forks, and no mail submitted by the agent.
			var written = TransportHost.Program.Run(agent, "Melmeto.IdentityManager.Agent.SendAsAgentFactory", input, Path.Combine(_folder, "out"));

			var output = File.ReadAllText(written.Single());
			// The host writes the envelope ahead of the message, so the X-Sender line shows the
			// envelope sender left unchanged.
			Assert.Contains("X-Sender: alice.green@melmeto.test", output);
			Assert.Contains("From: Alice Green <alice.green@melmeto.test>", output);
			// Reads back from the same local store that MONO_EVENTLOG_TYPE points to.
			var log = new EventLog("Application");
			Assert.Contains(log.Entries.Cast<EventLogEntry>(), e => e.EntryType == EventLogEntryType.Error &&
				e.Source == "Melmeto Email Alias Manager" && e.Message.Contains("not licensed"));
		}

		[Fact]
		public void AFoldedOrganizerLineIsReplacedWhole()
		{
			// The ORGANIZER address is folded: the continuation line starts with a space, so
			// "...melmeto.te" and "st" form one logical line.
			var message = EmailMessage.Create(new MemoryStream(Encoding.ASCII.GetBytes(
				"From: Alice Green <alice.green@melmeto.test>\r\n" +
				"Subject: Planning\r\n" +
				"Content-Type: text/calendar; method=REQUEST\r\n\r\n" +
				"BEGIN:VCALENDAR\r\nMETHOD:REQUEST\r\nBEGIN:VEVENT\r\n" +
				"ORGANIZER;CN=\"Alice Green, Account Manager, Sales\":mailto:alice.green@melmeto.te\r\n st\r\n" +
				"END:VEVENT\r\nEND:VCALENDAR\r\n")));

			Assert.True(CalendarHelper.SearchMimeNodeForVCalendar(new RoutingAddress("alice@melmeto.local"), message.MimeDocument.RootPart, 0));

			using (var reader = new StreamReader(message.MimeDocument.RootPart.GetContentReadStream()))
			{
				// The alias is followed directly by END:VEVENT, so the folded " st" fragment went
				// with the line it belonged to.
				Assert.Contains("mailto:alice@melmeto.local\r\nEND:VEVENT", reader.ReadToEnd());
			}
		}

		[Fact]
		public void SendingOnBehalfOfSomeoneLeavesTheirReplyTo()
		{
			var message = EmailMessage.Create(new MemoryStream(Encoding.ASCII.GetBytes(
				"From: Bob Brown <bob.brown@melmeto.test>\r\n" +
				"Sender: Alice Green <alice.green@melmeto.test>\r\n" +
				"Reply-To: Bob Brown <bob.brown@melmeto.test>\r\n" +
				"To: Carol White <carol.white@melmeto.test>\r\n" +
				"Subject: Quarterly figures\r\n" +
				"Content-Type: text/plain\r\n\r\nFigures attached.\r\n")));

			// From is Bob and Sender is Alice, so Alice sends on Bob's behalf. The alias should
			// replace only the Sender.
			SendAsAgent.ApplySendAs(message, "alice@melmeto.local", message.Subject, new StringBuilder(), false, true);

			Assert.Equal("alice@melmeto.local", message.Sender.SmtpAddress);
			// Bob's Reply-To is kept, so replies still go to the person sent for.
			Assert.Equal("bob.brown@melmeto.test", message.ReplyTo[0].SmtpAddress);
		}
	}
}
