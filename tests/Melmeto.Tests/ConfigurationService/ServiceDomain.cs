using System;
using System.IO;
using System.Xml;

namespace Melmeto.Tests.ConfigurationService
{
	/// <summary>
	/// An application domain whose base folder is a copy of the test binaries, with a declaration whose data folder
	/// (BaseFolder) is under a temp folder and whose configuration service port is a free one: the services run in it
	/// as in their own process, and their clients read the declaration there as in theirs.
	/// </summary>
	public sealed class ServiceDomain : Shared.ProgramDomain
	{
		public ServiceDomain() : base("melmeto-configuration-")
		{
			DataFolder = Path.Combine(Root, "data");
			WriteDeclaration(declaration =>
			{
				Port = int.Parse(declaration.DocumentElement["ConfigurationServicePort"].InnerText);
				// The shipped declaration, with a job of the tests in place of the declared jobs.
				declaration.DocumentElement["JobDefinitionDeclarations"].RemoveAll();
				// A job of the tests, with an id of its own (the last run of each job is kept in the registry).
				JobId = Guid.NewGuid();
				XmlElement job = declaration.CreateElement("JobDefinitionDeclaration");
				foreach (string[] field in new[] { new[] { "Id", JobId.ToString() }, new[] { "Name", "Test job" }, new[] { "AssemblyFileName", "Melmeto.Tests.dll" },
					new[] { "Class", typeof(TestJob).FullName }, new[] { "ReportProgress", "false" }, new[] { "XmlDefaultRunInterval", "P1D" }, new[] { "XmlDefaultRunTime", "PT0S" } })
				{
					job.AppendChild(declaration.CreateElement(field[0])).InnerText = field[1];
				}
				declaration.DocumentElement["JobDefinitionDeclarations"].AppendChild(job);
			});
			Runner = Open<ServiceRunner>("Services", true);
		}

		/// <summary>The declaration without the shipped connectors and feature providers, with a product adaptor of the tests.</summary>
		public static void UseTestProduct(XmlDocument declaration)
		{
			declaration.DocumentElement["ConnectorDeclarations"].RemoveAll();
			declaration.DocumentElement["FeatureProviderDeclarations"].RemoveAll();
			XmlElement productAdaptor = declaration.DocumentElement["ProductAdaptorDeclaration"];
			productAdaptor["AssemblyFile"].InnerText = "Melmeto.Tests.dll";
			productAdaptor["ImplementationClass"].InnerText = typeof(TestProductAdaptor).FullName;
		}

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

		protected override void Stop()
		{
			Runner.Stop();
		}
	}
}
