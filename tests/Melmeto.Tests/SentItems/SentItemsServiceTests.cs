using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Melmeto.Connectors.MailRules.Features.StoreUpdate;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.PolicyProcessingEngine.Feature;
using Xunit;

namespace Melmeto.Tests.SentItems
{
	/// <summary>
	/// P3: P1 and the Sent Items update service run in a domain of their own, with the shipped declaration (less the
	/// parts still coming in); the service starts as its host starts it (OnStart) and picks up an .eml dropped into the
	/// cache folder the feature names.
	/// </summary>
	public class SentItemsServiceTests
	{
		internal static readonly Guid MailRulesConnectorId = new Guid("67f3e891-bc84-4b7b-819f-4ef468b8f1a7");
		internal static readonly Guid SentItemsFeatureId = new Guid("a8714075-a24c-40a8-8bb1-c8549bde16d7");

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		[Fact]
		public void ServiceReplacesTheSentItemsCopyOfAnEmlDroppedIntoTheCacheFolder()
		{
			using (var domain = new Shared.ProgramDomain("melmeto-sentitems-"))
			{
				domain.WriteDeclaration(declaration => { });
				string sentItems = Path.Combine(domain.Root, "mailboxes", "alice@example.test", "Sent Items");
				Directory.CreateDirectory(sentItems);
				File.WriteAllText(Path.Combine(sentItems, "1.eml"), SentItemsUpdateTests.Mime("Quarterly figures", "", "See attached."));
				string previousRoot = Environment.GetEnvironmentVariable("EWS_MAILBOX_ROOT");
				Environment.SetEnvironmentVariable("EWS_MAILBOX_ROOT", Path.Combine(domain.Root, "mailboxes"));
				try
				{
					var runner = domain.Open<SentItemsServiceRunner>("SentItems");
					string cache = Path.Combine(domain.Root, "cache");

					string sentCopy = runner.Run(cache, (uint)FreePort(), SentItemsUpdateTests.Mime("Quarterly figures",
						"X-MELMETO-MD-BIFURCATION-INSTANCE: 0\r\nX-MELMETO-MD-ORIGINAL-SUBJECT: Quarterly figures\r\n",
						"See attached.\r\n\r\nThis message is confidential."), Path.Combine(sentItems, "1.eml"));

					Assert.Contains("This message is confidential.", sentCopy);
					Assert.Contains("Non-original Mail", sentCopy);
					Assert.Empty(Directory.GetFiles(cache, "*.eml"));
				}
				finally
				{
					Environment.SetEnvironmentVariable("EWS_MAILBOX_ROOT", previousRoot);
				}
			}
		}
	}

	public class SentItemsServiceRunner : MarshalByRefObject
	{
		private static ServiceBase Start(string assemblyFile, string serviceType)
		{
			var service = (ServiceBase)Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFile)).CreateInstance(serviceType);
			service.GetType().GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { new string[0] });
			return service;
		}

		private static void Stop(ServiceBase service)
		{
			service.GetType().GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);
		}

		/// <summary>
		/// P1 runs; a client enables the feature with the cache folder, a category and a status port and saves; once
		/// P1 reports the change the Sent Items update service starts, the agent's .eml is dropped, and the Sent Items file is read once it has
		/// been replaced (or after a minute).
		/// </summary>
		public string Run(string cacheFolder, uint statusPort, string eml, string sentItemFile)
		{
			ServiceBase configurationService = Start("Melmeto.PolicyProcessingEngine.ConfigurationService.exe", "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService");
			try
			{
				using (var client = new MelmetoInstallation())
				{
					var changed = new ManualResetEvent(false);
					client.ClientConfigurationChanged += (sender, args) => changed.Set();
					MelmetoConfiguration configuration = client.Configuration;
					Feature feature = configuration.Connectors[SentItemsServiceTests.MailRulesConnectorId].Features
						.Cast<Feature>().First(f => f.Declaration.Id == SentItemsServiceTests.SentItemsFeatureId);
					var settings = ((Configuration)feature.Configuration).FeatureSettings;
					settings.Enabled = true;
					settings.CacheFolder = cacheFolder;
					settings.AddCategory = true;
					((Configuration)feature.Configuration).StatusSettings.Port = statusPort;
					client.SaveConfiguration(configuration, Guid.NewGuid());
					changed.WaitOne(60000);
				}
				ServiceBase sentItemsService = Start("Melmeto.Connectors.MailRules.ExchangeUpdateService.exe", "Melmeto.Connectors.MailRules.ExchangeUpdateService.ExchangeUpdateService");
				try
				{
					File.WriteAllText(Path.Combine(cacheFolder, Guid.NewGuid() + ".eml"), eml);
					for (int i = 0; i < 60 && !File.ReadAllText(sentItemFile).Contains("confidential"); i++)
					{
						Thread.Sleep(1000);
					}
					for (int i = 0; i < 10 && Directory.GetFiles(cacheFolder, "*.eml").Length > 0; i++)
					{
						Thread.Sleep(500);
					}
					return File.ReadAllText(sentItemFile);
				}
				finally
				{
					Stop(sentItemsService);
				}
			}
			finally
			{
				Stop(configurationService);
			}
		}
	}
}
