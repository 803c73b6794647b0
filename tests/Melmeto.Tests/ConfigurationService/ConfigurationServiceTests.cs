/*
 * Drives the configuration service through ServiceDomain's runner: starting the service by
 * assembly and type name, saving a change through a client, dropping a deployment file, and
 * reading through a client while the usual port is taken. The runner returns results as strings,
 * mostly in a dictionary keyed by name. Files that appear after a call returns are awaited by
 * polling.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Melmeto.Tests.ConfigurationService
{
	/// <summary>
	/// IClassFixture gives every test in this class the same ServiceDomain.
	/// </summary>
	public class ConfigurationServiceTests : IClassFixture<ServiceDomain>
	{
		private readonly ServiceDomain m_Domain;

		public ConfigurationServiceTests(ServiceDomain domain)
		{
			m_Domain = domain;
		}

		[Fact]
		public void ServiceCreatesTrialConfigurationSavesItForAClientAndReportsTheChange()
		{
			m_Domain.Runner.Start("Melmeto.PolicyProcessingEngine.ConfigurationService", "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService");
			string deploymentFolder = Path.Combine(m_Domain.Root, "deploy");

			var found = m_Domain.Runner.SaveChangeThroughClient(deploymentFolder);

			Assert.Equal("True", found["TrialOnly"]);
			Assert.Equal("True", found["Changed"]);
			Assert.Equal("True", found["TokenMatches"]);
			Assert.Equal("True", found["ConfigurationIdMatches"]);
			Assert.Equal(deploymentFolder, found["RemoteDeploymentFolder"]);
			Assert.True(File.Exists(Path.Combine(m_Domain.DataFolder, "Configs", "Configuration.Remoting.config")));
			// The backup is written after the change is reported.
			string[] backups = new string[0];
			// Polls up to 100 times at 100 ms, about 10 seconds, and stops once a backup exists;
			// Assert.Single then requires exactly one.
			for (int i = 0; i < 100 && backups.Length == 0; i++)
			{
				Thread.Sleep(100);
				backups = Directory.GetFiles(found["BackupFolder"], "Backup*.econfig");
			}
			Assert.Single(backups);
		}
	

		[Fact]
		public void DeploymentFileDroppedIntoTheFolderIsImportedAndTheDeclaredJobRuns()
		{
			m_Domain.Runner.Start("Melmeto.PolicyProcessingEngine.ConfigurationService", "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService");

			var found = m_Domain.Runner.DropDeploymentFile(Path.Combine(m_Domain.Root, "deployment"), 7);

			// Both values come back from the runner as strings and must be identical.
			Assert.Equal(found["FileWritten"], found["LastRemoteDeploymentImport"]);
			// The 7 passed to DropDeploymentFile must come back as MaxBackups.
			Assert.Equal("7", found["MaxBackups"]);
			// The remote deployment service also runs the declared job, which is due at once.
			string jobRan = Path.Combine(m_Domain.Root, "job.ran");
			// Same polling, about 10 seconds at most, until job.ran appears.
			for (int i = 0; i < 100 && !File.Exists(jobRan); i++)
			{
				Thread.Sleep(100);
			}
			// The job writes its own id into job.ran, which must equal the fixture's JobId.
			Assert.Equal(m_Domain.JobId.ToString(), File.ReadAllText(jobRan));
		}
	

		[Fact]
		public void ClientIsToldWhenTheServiceIsAbsentAndFindsItOnAnotherPortWhenItsOwnIsTaken()
		{
			// A separate ServiceDomain, disposed at the end, so blocking its port leaves the
			// shared fixture alone.
			using (var domain = new ServiceDomain())
			{
				// Taking the port on every interface before Start forces the service onto another
				// port.
				var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Any, domain.Port);
				listener.Start();
				try
				{
					// Before Start the client call returns the name of the exception it met.
					Assert.Equal("MelmetoConfigurationCommunicationException", domain.Runner.ReadThroughClient());

					domain.Runner.Start("Melmeto.PolicyProcessingEngine.ConfigurationService", "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService");

					// The configuration of the shipped declaration: its one connector.
					Assert.Equal("1", domain.Runner.ReadThroughClient());
					string published = File.ReadAllText(Path.Combine(domain.DataFolder, "Configs", "Configuration.Remoting.config"));
					// The published configuration must not name the blocked port, so the client
					// reached the service elsewhere.
					Assert.DoesNotContain("<Port>" + domain.Port + "</Port>", published);
				}
				finally
				{
					// finally frees the port even when an assertion fails.
					listener.Stop();
				}
			}
		}
	}
}
