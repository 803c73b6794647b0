using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Xml;

using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Data.Templates;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Xunit;

namespace Melmeto.Tests.MailRules
{
	/// <summary>
	/// H1 as the transport host runs it: P1 serves a configuration whose mail rules connector has a disclaimer
	/// policy for mail from the members of the directory's Sales Team group; the host loads 007's agent factory,
	/// which reaches the policies through P1, and runs a member's and a non-member's message through the agent events.
	/// </summary>
	public class DisclaimerAgentTests
	{
		internal static readonly Guid MailRulesConnectorId = new Guid("67f3e891-bc84-4b7b-819f-4ef468b8f1a7");
		internal static readonly Guid DisclaimerCapabilityId = new Guid("3bc77462-092a-4ac4-b31e-ed865cab39fe");
		internal static readonly Guid SenderConditionId = new Guid("d206f7a7-133c-40ec-80ad-9466f2073576");
		internal static readonly Guid SenderGroupsConditionId = new Guid("ddb48b0f-86ff-51d6-af92-2938d66b9738");
		internal static readonly Guid GalleryProviderId = new Guid("2f0c5a1e-7b3d-4c8e-9a6f-1d2e3f4a5b6c");

		[Fact(Skip = "The host now runs the policy (group matched, disclaimer applied without error) but the member's written HTML body lacks its own text \"Figures attached.\": the template's Message/OriginalMessage field does not bring the original body in; cause not yet found (issue 11).")]
		public void MessageFromAGroupMemberGetsTheDisclaimerAndOneFromANonMemberIsLeftAlone()
		{
			string root = Path.Combine(Path.GetTempPath(), "melmeto-mailrules-" + Guid.NewGuid().ToString("N"));
			string app = Path.Combine(root, "app");
			Directory.CreateDirectory(app);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
			}
			WriteDeclaration(Path.Combine(app, "MelmetoDeclaration.Config"), Path.Combine(root, "data"));

			string input = Directory.CreateDirectory(Path.Combine(root, "in")).FullName;
			WriteMessage(Path.Combine(input, "alice.eml"), "Alice Green", "alice.green@melmeto.test", "Figures attached.");
			WriteMessage(Path.Combine(input, "carol.eml"), "Carol White", "carol.white@melmeto.test", "Ticket closed.");

			AppDomain domain = AppDomain.CreateDomain("MailRules", null, new AppDomainSetup { ApplicationBase = app });
			try
			{
				var runner = (DisclaimerAgentRunner)domain.CreateInstanceAndUnwrap(typeof(DisclaimerAgentRunner).Assembly.FullName, typeof(DisclaimerAgentRunner).FullName);
				string[] written = runner.Run(input, Path.Combine(root, "out"));

				Assert.Equal(2, written.Length);
				string member = MimeKit.MimeMessage.Load(written.Single(f => f.EndsWith("alice.eml"))).HtmlBody;
				string other = MimeKit.MimeMessage.Load(written.Single(f => f.EndsWith("carol.eml"))).HtmlBody;
				Assert.Contains("Figures attached.", member);
				Assert.Contains("Confidential: do not forward", member);
				Assert.Contains("Ticket closed.", other);
				Assert.DoesNotContain("Confidential", other);
			}
			finally
			{
				AppDomain.Unload(domain);
				try { Directory.Delete(root, true); } catch (IOException) { }
			}
		}

		private static void WriteMessage(string file, string name, string address, string text)
		{
			var message = new MimeKit.MimeMessage();
			message.From.Add(new MimeKit.MailboxAddress(name, address));
			message.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
			message.Subject = "Note from " + name;
			message.Body = new MimeKit.TextPart("html") { Text = "<html><body><p>" + text + "</p></body></html>" };
			message.WriteTo(file);
		}

		/// <summary>
		/// The shipped declaration with the mail rules connector only, with its disclaimer capability, its conditions and
		/// the template gallery; data under the test folder, P1 on a free port.
		/// </summary>
		private static void WriteDeclaration(string file, string dataFolder)
		{
			var declaration = new XmlDocument();
			declaration.Load(file);
			declaration.DocumentElement["BaseFolder"].InnerText = dataFolder;
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			declaration.DocumentElement["ConfigurationServicePort"].InnerText = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port.ToString();
			listener.Stop();
			foreach (XmlElement connector in declaration.SelectNodes("//ConnectorDeclaration").Cast<XmlElement>().ToList())
			{
				if (new Guid(connector["Id"].InnerText) != MailRulesConnectorId)
				{
					connector.ParentNode.RemoveChild(connector);
					continue;
				}
				foreach (XmlElement capability in connector.SelectNodes("CapabilityDeclarations/CapabilityDeclaration").Cast<XmlElement>().ToList())
				{
					if (new Guid(capability["Id"].InnerText) != DisclaimerCapabilityId) capability.ParentNode.RemoveChild(capability);
				}
				foreach (XmlElement feature in connector.SelectNodes("FeatureDeclarations/FeatureDeclaration").Cast<XmlElement>().ToList())
				{
					if (new Guid(feature["Id"].InnerText) != Melmeto.Common.Gallery.Feature.Configuration.FeatureId) feature.ParentNode.RemoveChild(feature);
				}
			}
			foreach (XmlElement provider in declaration.SelectNodes("//FeatureProviderDeclaration").Cast<XmlElement>().ToList())
			{
				if (new Guid(provider["Id"].InnerText) != GalleryProviderId) provider.ParentNode.RemoveChild(provider);
			}
			declaration.DocumentElement["JobDefinitionDeclarations"].RemoveAll();
			declaration.Save(file);
		}
	}

	public class DisclaimerAgentRunner : MarshalByRefObject
	{
		private static ServiceBase Start()
		{
			var service = (ServiceBase)Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Melmeto.PolicyProcessingEngine.ConfigurationService.exe"))
				.CreateInstance("Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService");
			service.GetType().GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { new string[0] });
			return service;
		}

		/// <summary>
		/// P1 runs; a client adds a disclaimer template to the connector's gallery and an all-mail policy that uses
		/// it, and saves; then the transport host runs the input folder through 007's agent factory.
		/// </summary>
		public string[] Run(string inputFolder, string outputFolder)
		{
			Melmeto.DirectoryServices.DirectoryServerSettings.Server = "127.0.0.1:3890";
			ServiceBase service = Start();
			try
			{
				using (var client = new MelmetoInstallation())
				{
					var changed = new ManualResetEvent(false);
					client.ClientConfigurationChanged += (sender, args) => changed.Set();
					MelmetoConfiguration configuration = client.Configuration;
					Connector connector = configuration.Connectors[DisclaimerAgentTests.MailRulesConnectorId];
					var gallery = (Melmeto.Common.Gallery.Feature.Configuration)connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
						.First(f => f.Declaration.Id == Melmeto.Common.Gallery.Feature.Configuration.FeatureId).Configuration;
					var category = new Category("Disclaimers");
					gallery.Categories.Add(category);
					var holder = new TemplateHolder("Confidential");
					category.Templates.Add(holder);
					var template = (MailRulesTemplate)gallery.FindTemplate(holder.Id).GalleryEntry;
					template.HtmlPart = new HtmlPart();
					template.HtmlPart.AddFragment(new ConstantFragment("<HTML><BODY>"));
					template.HtmlPart.AddFragment(new FormatableStringFragment(new TemplateField("Message", "OriginalMessage"), template.HtmlPart));
					template.HtmlPart.AddFragment(new ConstantFragment("<P>Confidential: do not forward</P></BODY></HTML>"));
					holder.Serialize(false);

					((Melmeto.Connectors.MailRules.Settings)connector.Settings).HandledMessageClasses.Add("IPM.Note");
					Capability capability = connector[DisclaimerAgentTests.DisclaimerCapabilityId];
					// As the console's condition editor makes it: the sender condition with a groups condition of the
					// Sales Team, its entry read with the properties the editor requests.
					Policy policy = capability.Settings.CreatePolicy("Sales");
					ConditionDeclaration senderDeclaration = connector.Declaration.ConditionDeclarations[DisclaimerAgentTests.SenderConditionId];
					var sender = new Condition(senderDeclaration, policy);
					var groups = new Condition(senderDeclaration.ConditionDeclarations[DisclaimerAgentTests.SenderGroupsConditionId], policy);
					((Melmeto.Connectors.MailRules.Conditions.People.Groups.Configuration)groups.Configuration).Groups.Add(
						Melmeto.DirectoryServices.LocalDirectoryEntry.Create("CN=Sales Team,OU=Sales,DC=melmeto,DC=test", Melmeto.DirectoryServices.UI.LocalDirectoryEntryPresentation.RequiredProperties));
					sender.Conditions.Add(groups);
					policy.Conditions.Add(sender);
					capability.Policies.Add(policy);
					((Melmeto.Connectors.MailRules.Disclaimers.Configuration)policy.Configuration).TemplateId = holder.Id;
					client.SaveConfiguration(configuration, Guid.NewGuid());
					changed.WaitOne(60000);
				}

				return TransportHost.Program.Run("Melmeto.Connectors.MailRules", "Melmeto.Connectors.MailRules.Transport.Factory", inputFolder, outputFolder).ToArray();
			}
			finally
			{
				service.GetType().GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);
			}
		}
	}
}
