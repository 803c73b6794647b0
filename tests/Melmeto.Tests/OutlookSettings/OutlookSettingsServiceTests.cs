using System;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Xml;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.Tests.ConfigurationService;
using Xunit;

namespace Melmeto.Tests.OutlookSettings
{
	/// <summary>
	/// P4: P1 and the Outlook settings service run in a domain of their own, whose declaration keeps only the
	/// Outlook settings connector; the service starts as its host starts it (OnStart).
	/// </summary>
	public class OutlookSettingsServiceTests
	{

		[Fact]
		public void ServiceStartDeploysExSyncCfgIntoTheDeploymentFolder()
		{
			string root = Path.Combine(Path.GetTempPath(), "melmeto-outlooksettings-" + Guid.NewGuid().ToString("N"));
			string app = Path.Combine(root, "app");
			Directory.CreateDirectory(app);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				File.Copy(file, Path.Combine(app, Path.GetFileName(file)));
			}
			var declaration = new XmlDocument();
			declaration.Load(Path.Combine(app, "MelmetoDeclaration.Config"));
			declaration.DocumentElement["BaseFolder"].InnerText = Path.Combine(root, "data");
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			declaration.DocumentElement["ConfigurationServicePort"].InnerText = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port.ToString();
			listener.Stop();
			foreach (XmlElement connector in declaration.SelectNodes("//ConnectorDeclaration"))
			{
				if (connector["Id"].InnerText != "0affc841-0fac-4eb9-81fe-35f9d4e4921d") connector.ParentNode.RemoveChild(connector);
			}
			declaration.DocumentElement["FeatureProviderDeclarations"].RemoveAll();
			declaration.DocumentElement["JobDefinitionDeclarations"].RemoveAll();
			declaration.DocumentElement["ProductAdaptorDeclaration"]["AssemblyFile"].InnerText = "Melmeto.Tests.dll";
			declaration.DocumentElement["ProductAdaptorDeclaration"]["ImplementationClass"].InnerText = typeof(TestProductAdaptor).FullName;
			declaration.Save(Path.Combine(app, "MelmetoDeclaration.Config"));

			AppDomain domain = AppDomain.CreateDomain("OutlookSettings", null, new AppDomainSetup { ApplicationBase = app });
			try
			{
				var runner = (OutlookSettingsRunner)domain.CreateInstanceAndUnwrap(typeof(OutlookSettingsRunner).Assembly.FullName, typeof(OutlookSettingsRunner).FullName);
				string deploymentFolder = Path.Combine(root, "deploy");
				Directory.CreateDirectory(deploymentFolder);

				runner.Run(deploymentFolder);

				string cfg = Path.Combine(deploymentFolder, "ExSync.cfg");
				Assert.True(File.Exists(cfg));
				Assert.Contains("SignatureSource=" + deploymentFolder, File.ReadAllText(cfg));
			}
			finally
			{
				AppDomain.Unload(domain);
				Directory.Delete(root, true);
			}
		}
	}

	public class OutlookSettingsRunner : MarshalByRefObject
	{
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
		/// P1 runs; a client sets the connector's deployment folder and saves; then the Outlook settings service starts.
		/// </summary>
		public void Run(string deploymentFolder)
		{
			ServiceBase configurationService = Start("Melmeto.PolicyProcessingEngine.ConfigurationService", "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService");
			using (var client = new MelmetoInstallation())
			{
				MelmetoConfiguration configuration = client.Configuration;
				configuration.Connectors[new Guid("0affc841-0fac-4eb9-81fe-35f9d4e4921d")].Settings
					.Properties["Connectors.OutlookOptions.Settings.OSUCDeploymentFolder"].Value = deploymentFolder;
				client.SaveConfiguration(configuration, Guid.NewGuid());
			}
			// P1 saves in the background: wait until a fresh client sees the saved folder before the service starts.
			for (int i = 0; i < 50 && !SavedFolderIs(deploymentFolder); i++) System.Threading.Thread.Sleep(200);
			ServiceBase outlookSettingsService = Start("Melmeto.Connectors.OutlookSettings.Service", "Melmeto.Connectors.OutlookSettings.Service.OutlookSettingsConnectorService");
			outlookSettingsService.GetType().GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(outlookSettingsService, null);
			configurationService.GetType().GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(configurationService, null);
		}
	}
}
