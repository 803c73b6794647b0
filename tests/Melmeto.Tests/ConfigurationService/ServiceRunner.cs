using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.PolicyProcessingEngine.Export;

namespace Melmeto.Tests.ConfigurationService
{
	/// <summary>
	/// Runs inside the ServiceDomain: starts the services as the service host does (OnStart) and acts as their
	/// clients; what it finds goes back as strings.
	/// </summary>
	public class ServiceRunner : MarshalByRefObject
	{
		private readonly List<ServiceBase> m_Services = new List<ServiceBase>();

		/// <summary>
		/// Starts the service once per domain (the tests share the domain).
		/// </summary>
		public void Start(string assemblyName, string serviceType)
		{
			if (m_Services.Exists(started => started.GetType().FullName == serviceType))
			{
				return;
			}
			var service = (ServiceBase)Assembly.Load(assemblyName).CreateInstance(serviceType);
			service.GetType().GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { new string[0] });
			m_Services.Add(service);
		}

		public void Stop()
		{
			foreach (ServiceBase service in m_Services)
			{
				service.GetType().GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, null);
			}
			m_Services.Clear();
		}

		/// <summary>
		/// P1: a client reads the configuration, saves a change and waits for the change event.
		/// </summary>
		public Dictionary<string, string> SaveChangeThroughClient(string remoteDeploymentFolder)
		{
			var found = new Dictionary<string, string>();
			using (var client = new MelmetoInstallation())
			{
				MelmetoConfiguration configuration = client.Configuration;
				found["TrialOnly"] = configuration.LicenseConfiguration.License.IsTrialOnly.ToString();

				var changed = new ManualResetEvent(false);
				ClientConfigurationChangedEventArgs changeArgs = null;
				client.ClientConfigurationChanged += (sender, args) =>
				{
					changeArgs = args;
					changed.Set();
				};

				configuration.ConfigurationSettings.RemoteDeploymentFolder = remoteDeploymentFolder;
				var token = Guid.NewGuid();
				client.SaveConfiguration(configuration, token);

				found["Changed"] = changed.WaitOne(60000).ToString();
				found["TokenMatches"] = (changeArgs != null && changeArgs.Token == token).ToString();
				found["ConfigurationIdMatches"] = (changeArgs != null && changeArgs.ConfigurationId == configuration.Id).ToString();
				found["RemoteDeploymentFolder"] = client.Configuration.ConfigurationSettings.RemoteDeploymentFolder;
				found["Version"] = client.Configuration.Version.ToString();
				found["BackupFolder"] = client.Declaration.GetFunctionFolder("Back Up");
			}
			return found;
		}

		/// <summary>
		/// P2: points the configuration at the deployment folder, exports a configuration with a change into it as
		/// .md2 (as 054's export does) and waits until the running remote deployment service has imported it.
		/// </summary>
		public Dictionary<string, string> DropDeploymentFile(string deploymentFolder, int maxBackups)
		{
			var found = new Dictionary<string, string>();
			Directory.CreateDirectory(deploymentFolder);
			using (var client = new MelmetoInstallation())
			{
				var changed = new AutoResetEvent(false);
				client.ClientConfigurationChanged += (sender, args) => changed.Set();

				MelmetoConfiguration configuration = client.Configuration;
				configuration.ConfigurationSettings.RemoteDeploymentFolder = deploymentFolder;
				client.SaveConfiguration(configuration, Guid.NewGuid());
				changed.WaitOne(60000);

				Start("Melmeto.PolicyProcessingEngine.RemoteDeploymentService", "Melmeto.PolicyProcessingEngine.RemoteDeploymentService.RemoteDeploymentService");

				configuration = client.ReloadConfiguration();
				configuration.ConfigurationSettings.MaxBackups = maxBackups;
				string file = Path.Combine(deploymentFolder, "Deployment.md2");
				using (FileStream stream = File.Create(file))
				{
					ExportHelper.ExportConfiguration(configuration, stream, new ExportOptions { RemoteDeployment = true });
				}

				for (int i = 0; i < 12 && client.Configuration.LastRemoteDeploymentImport == null; i++)
				{
					changed.WaitOne(5000);
				}
				found["LastRemoteDeploymentImport"] = client.Configuration.LastRemoteDeploymentImport.HasValue ? client.Configuration.LastRemoteDeploymentImport.Value.ToString("s") : "none";
				found["FileWritten"] = File.GetLastWriteTime(file).ToString("s");
				found["MaxBackups"] = client.Configuration.ConfigurationSettings.MaxBackups.ToString();
			}
			return found;
		}

		/// <summary>
		/// What a client finds: the type of the exception it meets, or the number of connectors it read.
		/// </summary>
		public string ReadThroughClient()
		{
			try
			{
				using (var client = new MelmetoInstallation())
				{
					return client.Configuration.Connectors.Count.ToString();
				}
			}
			catch (Exception e)
			{
				return e.GetType().Name;
			}
		}

		/// <summary>
		/// The admin contact of the configuration (the directory's Alice Green, the mail server on this computer at the
		/// given port) asks for error mails; an operation of the service's installation then reports an error.
		/// </summary>
		public void ReportErrorToAdminContact(int mailServerPort)
		{
			Melmeto.DirectoryServices.DirectoryServerSettings.Server = "127.0.0.1:3890";
			var installation = new Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoInstallation();
			MelmetoConfiguration configuration = installation.Configuration;
			AdminContact contact = configuration.ConfigurationSettings.AdminContact;
			contact.Requirements = AdminContactRequirements.MailErrors;
			contact.Mailbox = Melmeto.DirectoryServices.LocalDirectoryEntry.Create("CN=Alice Green,OU=Sales,DC=melmeto,DC=test");
			contact.Server = Melmeto.DirectoryServices.LocalDirectoryEntry.ThisComputer;
			contact.MailServerPort = mailServerPort;
			// Mono's SmtpClient has no default (Windows) credentials: the mail server is given the sender's.
			contact.MailServerUseCredentials = true;
			var stream = new MemoryStream();
			configuration.Save(stream);
			stream.Position = 0;
			installation.UpdateConfigurationAsync(stream, Guid.NewGuid());

			var operation = installation.OperationMaster.CreateNew("Test alert");
			operation.Error("The test failed on purpose", "The test failed on purpose");
			operation.SetComplete();
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
