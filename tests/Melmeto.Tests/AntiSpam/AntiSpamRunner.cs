using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Melmeto.Capabilities.MailRules.AntiSpam;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Greylisting;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;

namespace Melmeto.Tests.AntiSpam
{
	/// <summary>
	/// Runs inside the AntiSpamDomain: starts the configuration service, sets the anti-spam configuration as the
	/// console's scenario panel does and runs messages through the transport host with 031's agent factories.
	/// </summary>
	public class AntiSpamRunner : Shared.AgentRunner
	{
		private const string AntiSpamAssembly = "Melmeto.Capabilities.MailRules.AntiSpam";
		private ServiceBase m_Service;

		public void Start()
		{
			Melmeto.DirectoryServices.DirectoryServerSettings.Server = "127.0.0.1:3890";
			Melmeto.DirectoryServices.DirectoryServerSettings.CurrentUser = "alice";
			m_Service = StartService();
		}

		public void Stop()
		{
			StopService(m_Service);
		}

		/// <summary>
		/// Applies a scenario to every provider (as the scenario panel does), switches greylisting on with the given
		/// blocking period, adds the blocked senders as the sender block list panel does and saves the configuration.
		/// The agents keep their data files where the code puts them (the common application data folder).
		/// </summary>
		public void Configure(ScenarioType scenario, string greylistingBlockingPeriod, params string[] blockedSenders)
		{
			using (var client = new MelmetoInstallation())
			{
				MelmetoConfiguration configuration = client.Configuration;
				Connector connector = configuration.Connectors.Cast<Connector>().Single();
				Settings settings = connector.Capabilities.Cast<Capability>().Select(c => c.Settings).OfType<Settings>().Single();
				settings.BeginUpdate();
				foreach (Melmeto.PolicyProcessingEngine.Feature.Feature feature in connector.Features)
				{
					var classification = feature.Configuration as Capabilities.MailRules.AntiSpam.Features.Classification.Configuration;
					if (classification != null)
					{
						foreach (ClassificationProvider provider in classification.AllProviders)
						{
							provider.SelectScenario(scenario);
							var greylisting = provider as GreylistingFilter;
							if (greylisting != null)
							{
								greylisting.GeneralSettings.Enabled = greylistingBlockingPeriod != null;
								greylisting.GreylistingSettings.InitialBlockingPeriod = greylistingBlockingPeriod ?? "00:00:30";
							}
						}
					}
					var rules = feature.Configuration as Capabilities.MailRules.AntiSpam.Features.Rules.Configuration;
					if (rules != null)
					{
						foreach (RulesProvider provider in rules.Providers)
						{
							provider.SelectScenario(scenario);
							var blockList = provider as Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList.SenderBlockListRulesProvider;
							if (blockList != null)
							{
								foreach (string sender in blockedSenders)
								{
									blockList.AddAccount(new SenderListAccount(blockList, sender, AddressType.EmailAddress));
								}
							}
						}
					}
				}
				settings.EndUpdate();
				settings.ScenarioType = scenario;
				Save(client, configuration);
			}
		}

		/// <summary>
		/// Adds the address to the IP Allow List as its console sheet does and saves through the console host, which
		/// runs the list's cmdlets and sends the configuration to the service.
		/// </summary>
		public void AllowIP(string address)
		{
			using (var installation = new MelmetoInstallation())
			{
				var host = new Melmeto.Console.Host.Engine.ConsoleHost(installation);
				Connector connector = host.MelmetoConfiguration.Connectors.Cast<Connector>().Single();
				var classification = connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().Select(f => f.Configuration)
					.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Configuration>().Single();
				var list = classification.AllProviders.OfType<Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.IPLists.IPAllowListFilter>().Single().List;
				var record = list.CreateIPAddressRecord();
				record.IPRange = address;
				list.Add(record);
				var changed = new System.Threading.ManualResetEvent(false);
				installation.ClientConfigurationChanged += (sender, args) => changed.Set();
				host.SaveConfiguration(false);
				changed.WaitOne(60000);
			}
		}

		/// <summary>
		/// One SMTP session per message of the folder through 031's SMTP receive agent; the names of the messages
		/// that were accepted, and the headers each was delivered with.
		/// </summary>
		public Dictionary<string, string> Receive(string inputFolder)
		{
			return Run(AntiSpamAssembly + ".Protocol.Factory", inputFolder);
		}

		/// <summary>
		/// The folder's messages submitted through 031's transport (routing) agent.
		/// </summary>
		public Dictionary<string, string> Submit(string inputFolder)
		{
			return Run(AntiSpamAssembly + ".Transport.Factory", inputFolder);
		}

		private Dictionary<string, string> Run(string factoryType, string inputFolder)
		{
			string output = inputFolder + "-out-" + Guid.NewGuid().ToString("N");
			var found = new Dictionary<string, string>();
			// The host reports rejections and quarantines on its output.
			TextWriter console = System.Console.Out;
			var report = new StringWriter();
			System.Console.SetOut(report);
			try
			{
				foreach (string file in TransportHost.Program.Run(AntiSpamAssembly, factoryType, inputFolder, output))
				{
					MimeKit.MimeMessage message = MimeKit.MimeMessage.Load(file);
					found[Path.GetFileNameWithoutExtension(file)] = string.Join("\n", message.Headers.Select(h => h.Field + ": " + h.Value));
				}
			}
			finally
			{
				System.Console.SetOut(console);
				HostReport = report.ToString();
				console.Write(HostReport);
			}
			return found;
		}

		/// <summary>
		/// What the transport host reported during the last run.
		/// </summary>
		public string HostReport { get; private set; }

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
