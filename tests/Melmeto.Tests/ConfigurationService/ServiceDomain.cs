using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;

namespace Melmeto.Tests.ConfigurationService
{
	/// <summary>
	/// An application domain whose base folder is a copy of the test binaries, with a declaration whose data folder
	/// (BaseFolder) is under a temp folder and whose configuration service port is a free one: the services run in it
	/// as in their own process, and their clients read the declaration there as in theirs.
	/// </summary>
	public sealed class ServiceDomain : IDisposable
	{
		private readonly AppDomain m_Domain;

		public ServiceDomain()
		{
			Root = Path.Combine(Path.GetTempPath(), "melmeto-configuration-" + Guid.NewGuid().ToString("N"));
			string appFolder = Path.Combine(Root, "app");
			DataFolder = Path.Combine(Root, "data");
			Directory.CreateDirectory(appFolder);
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
			{
				File.Copy(file, Path.Combine(appFolder, Path.GetFileName(file)));
			}

			string declarationFile = Path.Combine(appFolder, "MelmetoDeclaration.Config");
			var declaration = new XmlDocument();
			declaration.Load(declarationFile);
			declaration.DocumentElement["BaseFolder"].InnerText = DataFolder;
			Port = FreePort();
			declaration.DocumentElement["ConfigurationServicePort"].InnerText = Port.ToString();
			// The services run here without the declared connectors, features, jobs and product adaptor (the Sent Items
			// test runs P1 with the mail rules connector): a product adaptor and a job of the tests stand in.
			foreach (string name in new[] { "ConnectorDeclarations", "FeatureProviderDeclarations", "JobDefinitionDeclarations" })
			{
				declaration.DocumentElement[name].RemoveAll();
			}
			// A job of the tests, with an id of its own (the last run of each job is kept in the registry).
			JobId = Guid.NewGuid();
			XmlElement job = declaration.CreateElement("JobDefinitionDeclaration");
			foreach (string[] field in new[] { new[] { "Id", JobId.ToString() }, new[] { "Name", "Test job" }, new[] { "AssemblyFileName", "Melmeto.Tests.dll" },
				new[] { "Class", typeof(TestJob).FullName }, new[] { "ReportProgress", "false" }, new[] { "XmlDefaultRunInterval", "P1D" }, new[] { "XmlDefaultRunTime", "PT0S" } })
			{
				job.AppendChild(declaration.CreateElement(field[0])).InnerText = field[1];
			}
			declaration.DocumentElement["JobDefinitionDeclarations"].AppendChild(job);
			XmlElement productAdaptor = declaration.DocumentElement["ProductAdaptorDeclaration"];
			productAdaptor["AssemblyFile"].InnerText = "Melmeto.Tests.dll";
			productAdaptor["ImplementationClass"].InnerText = typeof(TestProductAdaptor).FullName;
			declaration.Save(declarationFile);

			var setup = new AppDomainSetup { ApplicationBase = appFolder };
			string configFile = Path.Combine(appFolder, "Melmeto.Tests.dll.config");
			if (File.Exists(configFile))
			{
				setup.ConfigurationFile = configFile;
			}
			m_Domain = AppDomain.CreateDomain("Services", null, setup);
			Runner = (ServiceRunner)m_Domain.CreateInstanceAndUnwrap(typeof(ServiceRunner).Assembly.FullName, typeof(ServiceRunner).FullName);
		}

		public string Root { get; private set; }

		public string DataFolder { get; private set; }

		/// <summary>
		/// The configuration service port of the declaration.
		/// </summary>
		public int Port { get; private set; }

		public ServiceRunner Runner { get; private set; }

		/// <summary>
		/// The id of the test job declared.
		/// </summary>
		public Guid JobId { get; private set; }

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
