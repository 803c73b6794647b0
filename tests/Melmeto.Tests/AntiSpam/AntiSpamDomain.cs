using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;

namespace Melmeto.Tests.AntiSpam
{
	/// <summary>
	/// An application domain laid out as the transport server's: a copy of the test binaries with a declaration whose
	/// data folder is a temp folder, whose configuration service port is a free one and which declares the Mail Rules
	/// connector with the anti-spam capability and its features only. The configuration service runs in it, and the
	/// agents load their pipeline from it as on the server.
	/// </summary>
	public sealed class AntiSpamDomain : IDisposable
	{
		private const string MailRulesConnector = "67f3e891-bc84-4b7b-819f-4ef468b8f1a7";
		private const string AntiSpamAssembly = "Melmeto.Capabilities.MailRules.AntiSpam.dll";

		private readonly AppDomain m_Domain;

		public AntiSpamDomain()
		{
			// The agents sort addresses into the organisation's and outsiders through the test directory.
			new DirectoryServices.DirectoryFixture();
			Root = Path.Combine(Path.GetTempPath(), "melmeto-antispam-" + Guid.NewGuid().ToString("N"));
			string appFolder = Path.Combine(Root, "app");
			Directory.CreateDirectory(appFolder);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				File.Copy(file, Path.Combine(appFolder, Path.GetFileName(file)));
			}

			string declarationFile = Path.Combine(appFolder, "MelmetoDeclaration.Config");
			var declaration = new XmlDocument();
			declaration.Load(declarationFile);
			XmlElement root = declaration.DocumentElement;
			root["BaseFolder"].InnerText = Path.Combine(Root, "data");
			root["ConfigurationServicePort"].InnerText = FreePort().ToString();
			foreach (XmlElement connector in declaration.SelectNodes("//ConnectorDeclaration").Cast<XmlElement>().ToList())
			{
				if (connector["Id"].InnerText != MailRulesConnector)
				{
					connector.ParentNode.RemoveChild(connector);
					continue;
				}
				foreach (XmlElement capability in connector.SelectNodes("CapabilityDeclarations/CapabilityDeclaration").Cast<XmlElement>().ToList())
				{
					if (capability["AssemblyFile"].InnerText != AntiSpamAssembly) capability.ParentNode.RemoveChild(capability);
				}
				foreach (XmlElement feature in connector.SelectNodes("FeatureDeclarations/FeatureDeclaration").Cast<XmlElement>().ToList())
				{
					feature.ParentNode.RemoveChild(feature);
				}
			}
			foreach (XmlElement provider in declaration.SelectNodes("//FeatureProviderDeclaration").Cast<XmlElement>().ToList())
			{
				if (provider["FeatureDeclaration"] == null || provider["FeatureDeclaration"]["AssemblyFile"].InnerText != AntiSpamAssembly) provider.ParentNode.RemoveChild(provider);
			}
			root["JobDefinitionDeclarations"].RemoveAll();
			declaration.Save(declarationFile);

			var setup = new AppDomainSetup { ApplicationBase = appFolder };
			string configFile = Path.Combine(appFolder, "Melmeto.Tests.dll.config");
			if (File.Exists(configFile))
			{
				setup.ConfigurationFile = configFile;
			}
			m_Domain = AppDomain.CreateDomain("AntiSpam", null, setup);
			Runner = (AntiSpamRunner)m_Domain.CreateInstanceAndUnwrap(typeof(AntiSpamRunner).Assembly.FullName, typeof(AntiSpamRunner).FullName);
			Runner.Start();
		}

		public string Root { get; private set; }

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

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			try
			{
				Runner.Stop();
				AppDomain.Unload(m_Domain);
			}
			catch (CannotUnloadAppDomainException)
			{
			}
			try
			{
				Directory.Delete(Root, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
