using System;
using System.IO;

namespace Melmeto.Tests.AntiSpam
{
	/// <summary>
	/// An application domain laid out as the transport server's: a copy of the test binaries with a declaration whose
	/// data folder is a temp folder, whose configuration service port is a free one and which declares the Mail Rules
	/// connector with the anti-spam capability and its features only. The configuration service runs in it, and the
	/// agents load their pipeline from it as on the server.
	/// </summary>
	public sealed class AntiSpamDomain : Shared.ProgramDomain
	{
		private const string MailRulesConnector = "67f3e891-bc84-4b7b-819f-4ef468b8f1a7";
		private const string AntiSpamAssembly = "Melmeto.Capabilities.MailRules.AntiSpam.dll";

		public AntiSpamDomain() : base("melmeto-antispam-")
		{
			// The agents sort addresses into the organisation's and outsiders through the test directory.
			new DirectoryServices.DirectoryFixture();
			WriteDeclaration(declaration => Keep(declaration, element => element.Name == "ConnectorDeclaration" ? element["Id"].InnerText == MailRulesConnector
				: element.Name == "CapabilityDeclaration" ? element["AssemblyFile"].InnerText == AntiSpamAssembly
				: element.Name == "FeatureProviderDeclaration" && element["FeatureDeclaration"] != null && element["FeatureDeclaration"]["AssemblyFile"].InnerText == AntiSpamAssembly));
			Runner = Open<AntiSpamRunner>("AntiSpam", true);
			Runner.Start();
		}

		public AntiSpamRunner Runner { get; private set; }

		/// <summary>
		/// Writes a message into a new input folder and returns that folder.
		/// </summary>
		public string Drop(string from, string to, string subject, string body, params string[] headers)
		{
			string folder = Path.Combine(Root, "in-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			var message = new MimeKit.MimeMessage();
			message.From.Add(MimeKit.MailboxAddress.Parse(from));
			message.To.Add(MimeKit.MailboxAddress.Parse(to));
			message.Subject = subject;
			for (int i = 0; i + 1 < headers.Length; i += 2)
			{
				message.Headers.Add(headers[i], headers[i + 1]);
			}
			message.Body = new MimeKit.TextPart("plain") { Text = body };
			message.WriteTo(Path.Combine(folder, "message.eml"));
			return folder;
		}

		protected override void Stop()
		{
			Runner.Stop();
		}
	}
}
