using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.Tests.DirectoryServices;
using Xunit;

namespace Melmeto.Tests.OutlookSettings
{
	/// <summary>
	/// P4: P1 and the Outlook settings service run in a domain of their own with the product's declaration; the service
	/// starts as its host starts it (OnStart). The directory is the test one (stubs/slapd). ExSync.exe (the Outlook
	/// client program) is not in the slice, so the service logs that it cannot copy it; the zips do not depend on it.
	/// </summary>
	public class OutlookSettingsServiceTests : IClassFixture<DirectoryFixture>
	{

		[Fact]
		public void ServiceStartDeploysExSyncCfgAndTheZipsOfTheGroupsUsers_AndThePermissionsToolReportsTheFolder()
		{
			using (var domain = new Shared.ProgramDomain("melmeto-outlooksettings-"))
			{
				// The product installed as its installer does it: its own declaration beside the engine.
				domain.WriteDeclaration(declaration => { }, "OutlookSettings");
				var runner = domain.Open<OutlookSettingsRunner>("OutlookSettings");
				try
				{
					string deploymentFolder = Path.Combine(domain.Root, "deploy");
					Directory.CreateDirectory(deploymentFolder);

					runner.Run(deploymentFolder);

					string cfg = Path.Combine(deploymentFolder, "ExSync.cfg");
					Assert.True(File.Exists(cfg));
					Assert.Contains("SignatureSource=" + deploymentFolder, File.ReadAllText(cfg));

					// Only Alice is in the Sales Team: her zip, below her domain and OU, holds her settings with the
					// signature rendered from her directory fields.
					string[] zips = Directory.GetFiles(deploymentFolder, "*.zip", SearchOption.AllDirectories);
					Assert.Equal(new[] { "Alice Green.zip" }, zips.Select(Path.GetFileName).ToArray());
					using (ZipArchive zip = ZipFile.OpenRead(zips[0]))
					{
						ZipArchiveEntry settings = zip.GetEntry("OutlookUser.xml");
						Assert.NotNull(settings);
						string xml = new StreamReader(settings.Open()).ReadToEnd();
						Assert.Contains("Sales signature", xml);
						Assert.Contains("Alice Green, Account Manager, Melmeto Test", xml);
					}

					// P5 against the running P1: the tool reports the deployment folder it reads there, then its share permissions
					// step calls netapi32 (Windows only), where the run ends under Mono.
					SetDeploymentFolderPermissionsTests.Run("", out string output, out string error, Path.Combine(domain.App, Path.GetFileName(SetDeploymentFolderPermissionsTests.Tool)));
					Assert.Contains("Setting permissions for folder " + deploymentFolder, output);
					Assert.Contains("netapi32", error);
				}
				finally
				{
					runner.Stop();
				}
			}
		}
	}

	public class OutlookSettingsRunner : MarshalByRefObject
	{
		private ServiceBase m_ConfigurationService;

		private static ServiceBase Start(string assemblyName, string serviceType)
		{
			var service = (ServiceBase)Assembly.Load(assemblyName).CreateInstance(serviceType);
			service.GetType().GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { new string[0] });
			return service;
		}

		private static bool SavedFolderIs(string deploymentFolder)
		{
			using (var client = new MelmetoInstallation())
			{
				return deploymentFolder.Equals(client.Configuration.Connectors[new Guid("0affc841-0fac-4eb9-81fe-35f9d4e4921d")].Settings
					.Properties["Connectors.OutlookOptions.Settings.OSUCDeploymentFolder"].Value as string);
			}
		}

		/// <summary>
		/// P1 runs; a client sets the connector's deployment folder, adds a signature template and a signature policy for
		/// the Sales Team group, and saves; then the Outlook settings service starts and its pipeline deploys. P1 keeps running.
		/// </summary>
		public void Run(string deploymentFolder)
		{
			m_ConfigurationService = Start("Melmeto.PolicyProcessingEngine.ConfigurationService", "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService");
			using (var client = new MelmetoInstallation())
			{
				MelmetoConfiguration configuration = client.Configuration;
				Connector connector = configuration.Connectors[new Guid("0affc841-0fac-4eb9-81fe-35f9d4e4921d")];
				connector.Settings.Properties["Connectors.OutlookOptions.Settings.OSUCDeploymentFolder"].Value = deploymentFolder;
				// A signature template in the connector's gallery and a signature policy for the Sales Team, as the console
				// makes them.
				OutlookProduct.AddSalesSignaturePolicy(connector, "{Display name}, {Job title}, {Company}", true);
				client.SaveConfiguration(configuration, Guid.NewGuid());
			}
			// P1 saves in the background: wait until a fresh client sees the saved folder before the service starts.
			for (int i = 0; i < 50 && !SavedFolderIs(deploymentFolder); i++) System.Threading.Thread.Sleep(200);
			ServiceBase outlookSettingsService = Start("Melmeto.Connectors.OutlookSettings.Service", "Melmeto.Connectors.OutlookSettings.Service.OutlookSettingsConnectorService");
			// The service's pipeline deploys in the background, at once after its start.
			for (int i = 0; i < 300 && Directory.GetFiles(deploymentFolder, "*.zip", SearchOption.AllDirectories).Length == 0; i++) System.Threading.Thread.Sleep(200);
			outlookSettingsService.GetType().GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(outlookSettingsService, null);
		}

		/// <summary>Stops P1, which Run leaves running.</summary>
		public void Stop()
		{
			if (m_ConfigurationService != null)
				m_ConfigurationService.GetType().GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_ConfigurationService, null);
		}
	}
}
