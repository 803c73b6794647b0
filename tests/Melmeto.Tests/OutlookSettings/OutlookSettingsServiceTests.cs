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
		private const string WaitsFor041 = "041's Settings is in Compile Remove (issue 17): it opens EditPanel and the template Editor (editor controls declared nowhere) and uses the template container API 048 lacks; not run yet";

		[Fact(Skip = WaitsFor041)]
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
			ServiceBase outlookSettingsService = Start("Melmeto.Connectors.OutlookSettings.Service", "Melmeto.Connectors.OutlookSettings.Service.OutlookSettingsConnectorService");
			outlookSettingsService.GetType().GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(outlookSettingsService, null);
			configurationService.GetType().GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(configurationService, null);
		}
	}
}
