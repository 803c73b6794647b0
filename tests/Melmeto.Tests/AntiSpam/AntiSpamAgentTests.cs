/*
 * Runs messages end to end through the runner of a shared AntiSpamDomain. Each test saves a
 * scenario with Runner.Configure, writes a message into a folder of its own with Drop and passes
 * that folder to Receive. Receive returns the accepted messages by file name, with the headers
 * each was delivered with. An empty result means the message was deferred or rejected, and
 * HostReport holds only what the host printed during the last run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Melmeto.Capabilities.MailRules.AntiSpam;
using Xunit;

namespace Melmeto.Tests.AntiSpam
{
	/// <summary>
	/// H4: messages through the transport host stand-in and 031's agent factories, with the configuration the
	/// configuration service serves.
	/// </summary>
	public class AntiSpamAgentTests : IClassFixture<AntiSpamDomain>
	{
		private const string Recipient = "alice.green@melmeto.test";
		/// <summary>
		/// One fixture serves the whole class, so whatever one test saves is still there in the
		/// next.
		/// </summary>
		private readonly AntiSpamDomain m_Domain;

		public AntiSpamAgentTests(AntiSpamDomain domain)
		{
			m_Domain = domain;
		}

		private static string Outsider()
		{
			// Greylisting keys its triplets on the sender's domain, so each outsider has a domain of its own.
			return "partner@" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".elsewhere.test";
		}

		[Fact]
		public void GreylistingDefersAnUnknownTripletAndAcceptsItsRetryAfterTheBlockingPeriod()
		{
			// Sets a two-second initial blocking period; any non-null period also switches
			// greylisting on.
			m_Domain.Runner.Configure(ScenarioType.Deployed, "00:00:02");
			string folder = m_Domain.Drop(Outsider(), Recipient, "Meeting on Friday", "Are we still meeting on Friday?");

			Assert.Empty(m_Domain.Runner.Receive(folder));
			// Waits 2.5 s, half a second past the blocking period, so the retry of the same folder
			// falls after it.
			Thread.Sleep(2500);
			Assert.Single(m_Domain.Runner.Receive(folder));
		}

		[Fact]
		public void SpamRatedMessageIsJunkedQuarantinedOrRejectedPerScenarioAndACleanOneIsDelivered()
		{
			string sender = Outsider();
			// Both messages come from one sender, with an incoming SCL of 8 against 1; both
			// folders are received again under each scenario.
			string spam = m_Domain.Drop(sender, Recipient, "You have won", "Claim your prize now.", "X-MS-Exchange-Organization-SCL", "8");
			string clean = m_Domain.Drop(sender, Recipient, "Invoice 42", "Please find the invoice attached.", "X-MS-Exchange-Organization-SCL", "1");

			m_Domain.Runner.Configure(ScenarioType.ToJunkFolder, null);
			Assert.Contains("X-MS-Exchange-Organization-SCL: 9", m_Domain.Runner.Receive(spam)["message"]);
			Assert.Contains("X-MS-Exchange-Organization-SCL: 1", m_Domain.Runner.Receive(clean)["message"]);

			m_Domain.Runner.Configure(ScenarioType.Quarantine, null);
			// The quarantine shows only in the report captured during this Receive.
			m_Domain.Runner.Receive(spam);
			Assert.Contains("Quarantined message: Melmeto Anti-spam filter. Content Filtering SCL: 8.", m_Domain.Runner.HostReport);

			// A null period switches greylisting off, so an empty result here means rejection, not
			// deferral.
			m_Domain.Runner.Configure(ScenarioType.Deployed, null);
			Assert.Empty(m_Domain.Runner.Receive(spam));
			Assert.Contains("Rejected message: 550", m_Domain.Runner.HostReport);
		}

		[Fact]
		public void SenderIdFailureAndBlockedSenderDriveTheirRules()
		{
			string blocked = Outsider();
			m_Domain.Runner.Configure(ScenarioType.ToJunkFolder, null, blocked);
			string failed = m_Domain.Drop(Outsider(), Recipient, "Invoice 43", "Please pay.", "X-MS-Exchange-Organization-SenderIdResult", "Fail");
			string softFailed = m_Domain.Drop(Outsider(), Recipient, "Invoice 44", "Please pay.", "X-MS-Exchange-Organization-SenderIdResult", "SoftFail");
			string fromBlocked = m_Domain.Drop(blocked, Recipient, "Hello", "Just saying hello.");

			Assert.Contains("X-MS-Exchange-Organization-SCL: 9", m_Domain.Runner.Receive(failed)["message"]);
			string softFailure = m_Domain.Runner.Receive(softFailed)["message"];
			// A soft failure raises the SCL only to 2 and adds a marker header, whereas a hard
			// failure gives 9.
			Assert.Contains("X-MS-Exchange-Organization-SCL: 2", softFailure);
			Assert.Contains("X-Melmeto-MayBeSpam: SPF_SOFTFAIL", softFailure);
			string blockedMessage = m_Domain.Runner.Receive(fromBlocked)["message"];
			Assert.Contains("X-Melmeto-Sender: Sender Block List", blockedMessage);
			Assert.Contains("X-MS-Exchange-Organization-SCL: 9", blockedMessage);
		}

		[Fact]
		public void MailFromAnIPTheConsoleAllowListedPassesTheRules()
		{
			// The Exchange stand-ins: the snap-in keeps its IP lists in a folder; the transport host reads them.
			const string ExchangeKey = @"Software\Microsoft\ExchangeServer";
			// True only when this test creates the key, so the finally block never deletes a key
			// that was there before.
			bool keyMade = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ExchangeKey) == null;
			if (keyMade)
				Microsoft.Win32.Registry.LocalMachine.CreateSubKey(ExchangeKey + @"\v14").Close();
			// The folder sits under the domain's root, so the list AllowIP writes is the one the
			// next Receive reads.
			Environment.SetEnvironmentVariable("EXCHANGE_IPLIST_DIRECTORY", System.IO.Path.Combine(m_Domain.Root, "iplists"));
			try
			{
				m_Domain.Runner.Configure(ScenarioType.Deployed, null);
				string spam = m_Domain.Drop(Outsider(), Recipient, "You have won", "Claim your prize now.", "X-MS-Exchange-Organization-SCL", "8");
				Assert.Empty(m_Domain.Runner.Receive(spam));

				m_Domain.Runner.AllowIP("127.0.0.1");
				Assert.Single(m_Domain.Runner.Receive(spam));
			}
			finally
			{
				Environment.SetEnvironmentVariable("EXCHANGE_IPLIST_DIRECTORY", null);
				if (keyMade)
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(ExchangeKey, false);
			}
		}

		[Fact]
		public void AddressAUserMailedIsAllowListedAndItsMailPassesTheRules()
		{
			string partner = Outsider();
			m_Domain.Runner.Configure(ScenarioType.Deployed, null);
			string reply = m_Domain.Drop(partner, Recipient, "Re: our offer", "Sounds good.", "X-MS-Exchange-Organization-SCL", "8");
			// The reply is rejected first, so its later delivery can come only from the outgoing
			// message submitted below.
			Assert.Empty(m_Domain.Runner.Receive(reply));

			m_Domain.Runner.Submit(m_Domain.Drop(Recipient, partner, "Our offer", "Here is our offer."));
			Dictionary<string, string> delivered = m_Domain.Runner.Receive(reply);

			Assert.Contains("X-Melmeto-Sender: Auto White List", delivered["message"]);
		}
	}
}
