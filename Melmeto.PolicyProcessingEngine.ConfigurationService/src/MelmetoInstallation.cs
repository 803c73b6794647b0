/*
 * Remotely published object that owns the service's single in-memory configuration, loading it
 * from the current file, upgrading it from an older or legacy file, or installing a fresh one on
 * first access. Callers read it as a stream through GetConfigurationStream and replace it through
 * UpdateConfiguration, which copies the upload and saves it on a pool thread, raises the version,
 * fires a modified event, writes a timestamped backup and trims old ones. Each load or replacement
 * rebuilds the mail alerter from the configuration's admin-contact settings and re-checks license
 * limits, with the once-a-day and once-per-error bookkeeping kept in registry values. Diagnostics
 * must be set up before monitoring starts, since the alerter listens on the operation master; the
 * exit handler undoes both in reverse order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.Diagnostics;
using Melmeto.Diagnostics.Persistance;
using Melmeto.IO;
using Melmeto.Licensing;
using Melmeto.PolicyProcessingEngine.Export;
using Microsoft.Win32;
using StreamExtensions=Melmeto.Common.Extensions.StreamExtensions;
using Timer=System.Timers.Timer;

namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
	[Serializable]
	public class MelmetoInstallation: MarshalByRefObject
	{
		/// <summary>
		/// The remoting lease for this object is decided by the LifetimeManagement helper instead
		/// of the default lease.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return LifetimeManagement.SingletonPattern(this);
		}

		#region Construction

		/// <summary>
		/// Serializes the load, upgrade and install path in LoadConfiguration.
		/// </summary>
		object _upgradeLock = new object();
		/// <summary>
		/// Held while a new configuration is written and while the file is read out, so a read
		/// waits for a save in progress. Both places take _saveLock before this, and that order
		/// must stay the same in both.
		/// </summary>
		object _saveLock = new object();

		public MelmetoInstallation()
		{
			// Assembly loading runs on the thread pool so construction does not wait on it.
			ThreadPool.QueueUserWorkItem(
				(_)
					=>
						{
							MelmetoSystemInformation.LoadAssemblies();
						});

			// The operation master must exist before Monitor, which attaches the mail alerter to
			// it.
			InitializeDiagnostics();

			try
			{
				// Monitor reads Configuration, so the first configuration load, upgrade or install
				// happens here.
				Monitor();
			}
			finally
			{
				// Registered in finally so cleanup still runs at process exit when Monitor throws.
				AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
			}
		}

		/// <summary>
		/// Disposes the configuration, then detaches monitoring and diagnostics, the reverse of the
		/// order used during construction.
		/// </summary>
		void CurrentDomain_ProcessExit(object sender, EventArgs e)
		{
			if(_configuration != null)
			{
				_configuration.Dispose();
			}

			Unmonitor();
			UninitializeDiagnostics();
		}
		#endregion

		#region Declaration
		void LoadDeclaration()
		{
			_declaration = MelmetoDeclaration.Create();
		}

		/// <summary>
		/// The declaration.
		/// </summary>
		public MelmetoDeclaration Declaration
		{
			get
			{
				// Created on first access and reused afterwards.
				if(_declaration == null)
				{
					LoadDeclaration();
				}

				return _declaration;
			}
		}
		#endregion

		#region Configuration

		string SignatureManagerLegacyConfigurationLocation
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Melmeto Ltd", "Configs", "MelmetoConfiguration.Config"); }
		}

		/// <summary>
		/// Uses the legacy file only when the declaration lists the given connector and the file
		/// exists under the common application data folder. On success the loaded configuration
		/// gets its wizard-completed preference set to true.
		/// </summary>
		bool DoSignatureManagerLegacyUpgrade()
		{
			if(!Declaration.ConnectorDeclarations.Contains(new Guid("0affc841-0fac-4eb9-81fe-35f9d4e4921d")))
				return false;

			if(!File.Exists(SignatureManagerLegacyConfigurationLocation))
				return false;

			_configuration = MelmetoConfiguration.Create(SignatureManagerLegacyConfigurationLocation, Declaration, true);
			if(_configuration == null)
				return false;

			_configuration.Preferences["Melmeto.ConfigurationWizard.Completed"].Value = true;
			return true;
		}

		/// <summary>
		/// Builds a new configuration from the declaration, stamps the UTC install time and the
		/// declaration version it was made with, runs its install step and saves it under the
		/// current configuration file name.
		/// </summary>
		void DoInstall()
		{
			_configuration = MelmetoConfiguration.Create(Declaration);

			_configuration.LastInstallUpdate = DateTime.UtcNow;
			_configuration.CreatedWithDeclarationVersion = Declaration.Version;

			_configuration.DoInstall();

			_configuration.Save(Declaration.ConfigurationFileName);

			return;
		}

		/// <summary>
		/// The legacy file is tried first. Otherwise older version numbers are walked downward and
		/// the newest existing file wins: with Version 3 it tries 2, then 1, then 0; with Version 0
		/// nothing is tried. An upgraded configuration is saved under the current file name, so the
		/// next load takes the direct path.
		/// </summary>
		bool DoUpgrade()
		{
			bool upgraded = false;

			if(DoSignatureManagerLegacyUpgrade())
			{
				upgraded = true;
			}
			else
			{
				for(int i = Declaration.Version - 1; i >= 0; i--)
				{
					string path = Declaration.GetConfigFileName(i);

					if(File.Exists(path))
					{
						_configuration = MelmetoConfiguration.Create(path, Declaration, false);
						upgraded = true;
						break;
					}
				}
			}

			if(upgraded)
			{
				_configuration.Save(Declaration.ConfigurationFileName);
			}

			return upgraded;
		}

		/// <summary>
		/// An existing current file is loaded as is; otherwise an upgrade is tried, and install
		/// runs only when no older file was found. Failures are written to the service event log
		/// and swallowed, so Configuration can then return null, which Monitor checks for.
		/// </summary>
		void LoadConfiguration()
		{
			try
			{
				lock(_upgradeLock)
				{
					// happy path, easy job
					if(File.Exists(Declaration.ConfigurationFileName))
					{
						_configuration = MelmetoConfiguration.Create(Declaration.ConfigurationFileName, Declaration, false);
					}
					else
					{
						if(!DoUpgrade())
						{
							DoInstall();
						}
					}
				}
			}
			catch(Exception e)
			{
				ServiceLog.LogError(e, "Failed to load/create configuration.  The error was:");
			}
		}

		ApplicationEventLog ServiceLog
		{
			// Created on first use, named after the configuration service name in the declaration.
			get {return	m_ServiceLog ?? (m_ServiceLog = new ApplicationEventLog(Declaration.ConfigurationServiceName)); }
		}

		/// <summary>
		/// The configuration.
		/// </summary>
		public MelmetoConfiguration Configuration
		{
			// Loads on first access under lock(this) and returns the reference taken under that
			// lock. It can return null when loading failed, and the next access tries again.
			get
			{
				MelmetoConfiguration copy;
				lock (this)
				{
					if (_configuration == null)
					{
						LoadConfiguration();
					}

					copy = _configuration;
				}

				return copy;
			}
		}

		/// <summary>
		/// Copies from the start of a seekable source and puts its position back afterwards; a
		/// non-seekable source is read from where it stands. A seekable destination is rewound to 0
		/// so the caller can read it straight away. Read returning zero ends the copy.
		/// </summary>
		public void CopyStream(Stream sourceStream, Stream copyToStream)
		{
			byte[] buffer = new byte[4096];
			long? position = null;
			if(sourceStream.CanSeek)
			{
				position = sourceStream.Position;
				sourceStream.Position = 0;
			}

			while(true)
			{
				int read = sourceStream.Read(buffer, 0, buffer.Length);

				if(read <= 0)
				{
					break;
				}

				copyToStream.Write(buffer, 0, read);
			}

			if(position != null)
			{
				sourceStream.Position = (long)position;
			}

			if(copyToStream.CanSeek)
			{
				copyToStream.Position = 0;
			}

			copyToStream.Flush();
		}

		/// <summary>
		/// Streams the saved file when present; with the file or its folder missing it serializes
		/// the in-memory configuration instead, which may first load or install it. The
		/// Configuration getter locks this again on the same thread, which Monitor locks allow.
		/// </summary>
		public void GetConfigurationStream(Stream stream)
		{
			// A save in progress is writing the file, so the read waits for it to finish.
			lock(_saveLock)
			lock(this)
			{
				try
				{
					using(FileStream source = new FileStream(Declaration.ConfigurationFileName, FileMode.Open, FileAccess.Read))
					{
						CopyStream(source, stream);
						stream.Flush();
					}
				}
				catch(DirectoryNotFoundException)
				{
					Configuration.Save(stream);
				}
				catch(FileNotFoundException)
				{
					Configuration.Save(stream);
				}
			}
		}

		#endregion

		#region Events

		public delegate void MelmetoConfigurationModifiedHandler(object sender, ConfigurationModifiedArgs args);

		public delegate void MelmetoConfigurationSaveErrorHandler(object sender, ConfigurationSaveErrorArgs args);

		/// <summary>
		/// Event that's fired when the configuration is modified.
		/// </summary>
		public event MelmetoConfigurationModifiedHandler                    MelmetoConfigurationModified;
		
		/// <summary>
		/// Event that's fired when there is an error saving the configuration.
		/// </summary>
		public event MelmetoConfigurationSaveErrorHandler                   MelmetoConfigurationSaveError;

		/// <summary>
		/// Fires the MelmetoConfigurationSaveError event
		/// </summary>
		/// <param name="e">The exception that occurred.</param>
		protected virtual void OnMelmetoConfigurationSaveError(Exception e)
		{
			// Raised on the thread doing the save, which for updates is a pool thread.
			if(MelmetoConfigurationSaveError != null)
			{
				MelmetoConfigurationSaveError(this, new ConfigurationSaveErrorArgs(e));
			}
		}

		/// <summary>
		/// Fires the MelmetoConfigurationModified event
		/// </summary>
		/// <param name="token">The Configuration Modified Token</param>
		protected void OnConfigurationModified(Guid token)
		{
			// After handlers run, monitoring is rebuilt so the mail alerter and license
			// subscription follow the new settings.
			if(MelmetoConfigurationModified != null)
			{
				MelmetoConfigurationModified(this, new ConfigurationModifiedArgs(token));
			}
			
			Unmonitor();
			Monitor();
		}

		#endregion

		#region Configuration Backup

		string BackupFolder
		{
			get { return Declaration.GetFunctionFolder("Back Up"); }
		}

		string BackupFileName
		{
			get
			{
				// Local time, zero-padded to four digits for the year, two each for month, day,
				// hour, minute and second, and three for milliseconds, so names sort in time
				// order. Two backups in the same millisecond get the same name.
				var now = DateTime.Now;

				string configurationFileName = string.Format(
					"Backup{0}{1}{2}{3}{4}{5}{6}.econfig",
					now.Year.ToString("d4"),
					now.Month.ToString("d2"),
					now.Day.ToString("d2"),
					now.Hour.ToString("d2"),
					now.Minute.ToString("d2"),
					now.Second.ToString("d2"),
					now.Millisecond.ToString("d3"));

				return Path.Combine(BackupFolder, configurationFileName);
			}
		}

		/// <summary>
		/// Only when more than MaxBackups files match Backup*.econfig are the oldest removed,
		/// ordered by creation time. Files sharing a creation time collapse to one dictionary
		/// entry, the last one listed, so the others are not deleted in this pass. Returns the
		/// number removed.
		/// </summary>
		int TrimBackupFiles()
		{
			int removed = 0;

			string[] list = Directory.GetFiles(BackupFolder, "Backup*.econfig", SearchOption.TopDirectoryOnly);

			if(list.Length > Configuration.ConfigurationSettings.MaxBackups)
			{
				var sortedDictionary = new SortedDictionary<DateTime, string>();
				foreach(string item in list)
				{
					sortedDictionary[File.GetCreationTime(item)] = item;
				}

				foreach(string item in sortedDictionary.Values)
				{
					File.Delete(item);
					removed++;

					// With 12 files and MaxBackups 10 the limit is 12 - 10 = 2, so the loop stops
					// after the two oldest are deleted.
					if(removed >= list.Length - Configuration.ConfigurationSettings.MaxBackups)
					{
						break;
					}
				}
			}

			return removed;
		}

		/// <summary>
		/// Failures are recorded on the backup operation and not rethrown, so a failed backup does
		/// not reach the caller after the save has already happened.
		/// </summary>
		void CreateBackup(MelmetoConfiguration configuration)
		{
			Operation operation = OperationMaster.CreateNew("Backing up configuration");
			try
			{
				string fileName = BackupFileName;

				ExportHelper.ExportConfiguration(configuration, fileName);

				int removed = TrimBackupFiles();
				if(removed > 0)
				{
					operation.Info(String.Format("{0} older backup file(s) was/were removed to conform to your policy of maintaining {1} backup files.", removed.ToString(), Configuration.ConfigurationSettings.MaxBackups));
				}

				operation.Info(String.Format("Configuration successfully backed up to file: {0}", fileName));
			}
			catch(Exception e)
			{
				operation.Error(e.Message, e.ToString());
			}
			finally
			{
				operation.SetComplete();
			}
		}

		#endregion

		#region Configuration Updating

		/// <summary>
		/// Runs on a pool thread and takes ownership of the stream, disposing it in finally. A
		/// stream that fails to parse throws before the current configuration is touched, so the
		/// old one stays in place and the save-error event fires.
		/// </summary>
		public void UpdateConfigurationAsync(Stream stream, Guid token)
		{
			Operation operation = OperationMaster.CreateNew("Saving updated configuration");
			try
			{
				// Form the configuration from the Stream
				lock(_saveLock)
				{
					var newConfiguration = MelmetoConfiguration.Create(stream, Declaration, false);

					if(_configuration != null)
					{
						// The old configuration is unhooked here because Unmonitor, called later
						// from OnConfigurationModified, already sees the new one.
						_configuration.LicenseConfiguration.LicenseReevaluted -= LicenseConfiguration_LicenseReevaluted;
						_configuration.Dispose();
					}

					_configuration = newConfiguration;

					// Raised before saving, so the file on disk carries the new version number.
					newConfiguration.Version++;
					newConfiguration.Save(Declaration.ConfigurationFileName);

					// Handlers run and the alerter is rebuilt while _saveLock is still held.
					OnConfigurationModified(token);

					operation.Info("Configuration successfully saved");

					CreateBackup(newConfiguration);
				}
			}
			catch(Exception e)
			{
				operation.Error(e.Message, e.ToString());
				OnMelmetoConfigurationSaveError(e);
			}
			finally
			{
				operation.SetComplete();
				stream.Dispose();
			}
		}

		public delegate void ConfigUpdate(Stream stream, Guid token);

		/// <summary>
		/// Copies the caller's stream synchronously into a file-backed buffer before returning, so
		/// the caller may release its stream; the buffer is saved and disposed on a pool thread.
		/// Errors surface only through the save-error event and the operation log.
		/// </summary>
		public void UpdateConfiguration(Stream stream, Guid token)
		{
			var ms = new FileBackedMemoryStream();

			// Copy the stream contents to a temporary MemoryStream 
			StreamExtensions.CopyTo(stream, ms);

			// Queue a work item to asynchronously save the configuration
			ThreadPool.QueueUserWorkItem(
				(arse) =>
					{
						UpdateConfigurationAsync(ms, token);
					});
		}

		#endregion

		#region Diagnostics

		/// <summary>
		/// Retention period applied to the operation log files.
		/// </summary>
		static readonly TimeSpan OperationMasterRetention = TimeSpan.FromDays(7);

		/// <summary>
		/// ApplicationLog access.
		/// </summary>
		public OperationMaster OperationMaster
		{
			get { return _operationMaster; }
		}

		public MelmetoSystemInformation SystemInformation
		{
			// Falls back to the shared default instance on first use.
			get { return m_SystemInformation ?? (m_SystemInformation = MelmetoSystemInformation.Default); }
		}

		void InitializeDiagnostics()
		{
			_operationMaster = CreateOperationMaster();
			OperationRegistrar registrar = new OperationRegistrar();
			registrar.RegisterOperationMaster(_operationMaster);
		}

		/// <summary>
		/// Operation records persist under the declaration's ConfigurationServiceLogs folder, kept
		/// for seven days and rolled over every 24 hours with time quantizing enabled.
		/// </summary>
		OperationMaster CreateOperationMaster()
		{
			var operationMaster
				= new OperationMaster(Declaration.ReleaseInformation.ReleaseFamily);

			var items
				= new FilePersistance(Declaration.GetFunctionFolder("ConfigurationServiceLogs"), operationMaster);
			
			items.Retention.Enabled = true;
			items.Retention.TimeSpan = OperationMasterRetention;
			items.Rollover.QuantizeTime = true;
			items.Rollover.TimeSpan = TimeSpan.FromHours(24);
			operationMaster.Items
				= items;

			return operationMaster;
		}

		void UninitializeDiagnostics()
		{
			// A second call finds the field null and returns at once.
			if(_operationMaster == null)
			{
				return;
			}

			OperationRegistrar registrar = new OperationRegistrar();
			registrar.UnregisterOperationsMaster(_operationMaster);
			_operationMaster.Dispose();
			_operationMaster = null;
		}
		#endregion

		#region Monitoring
		protected virtual bool MailAlerts
		{
			get
			{
				// True when any admin-contact requirement other than None is set.
				return Configuration.ConfigurationSettings.AdminContact.Requirements != AdminContactRequirements.None;
			}
		}

		/// <summary>
		/// The <see cref="MailListener"/> used to send the operation alerts.
		/// </summary>
		public MailListener MailAlerter { get; private set; }

		/// <summary>
		/// Start monitoring the diagnostics for changes.
		/// </summary>
		protected virtual void Monitor()
		{
			// Skipped when no configuration could be loaded. Each requirement flag is tested as a
			// bit, so error and warning mail can both be on. A null server or mailbox leaves that
			// alerter property unset.
			if(Configuration != null)
			{
				AdminContactRequirements requirements = Configuration.ConfigurationSettings.AdminContact.Requirements;
				bool sendErrorMail = (requirements & AdminContactRequirements.MailErrors) == AdminContactRequirements.MailErrors;
				bool sendWarningMail = (requirements & AdminContactRequirements.MailWarnings) == AdminContactRequirements.MailWarnings;

				// A new alerter is built on each call; through OnConfigurationModified, Unmonitor
				// has already disposed the previous one.
				MailAlerter = new MailListener(OperationMaster, 0);
				MailAlerter.MaxHistorySize = Configuration.ConfigurationSettings.AdminContact.MailHistorySize;
				MailAlerter.Sender = Configuration.ConfigurationSettings.AdminContact.MailSender;
				MailAlerter.Subject = Configuration.ConfigurationSettings.AdminContact.MailSubject;
				if(Configuration.ConfigurationSettings.AdminContact.Server != null)
				{
					MailAlerter.Server = Configuration.ConfigurationSettings.AdminContact.Server.CN;
				}
				if(Configuration.ConfigurationSettings.AdminContact.Mailbox != null)
				{
					MailAlerter.Recipient = Configuration.ConfigurationSettings.AdminContact.Mailbox.Mail;
				}
				MailAlerter.Filter[Operation.State.Error]   = sendErrorMail;
				MailAlerter.Filter[Operation.State.Warning] = sendWarningMail;
				MailAlerter.UseCredentials = Configuration.ConfigurationSettings.AdminContact.MailServerUseCredentials;
				MailAlerter.Port = Configuration.ConfigurationSettings.AdminContact.MailServerPort;
				MailAlerter.EnableSSL = Configuration.ConfigurationSettings.AdminContact.MailServerUseSSL;
				MailAlerter.User = Configuration.ConfigurationSettings.AdminContact.MailServerUser;
				MailAlerter.Password = Configuration.ConfigurationSettings.AdminContact.MailServerUserPassword;

				MailAlerter.UseLocalE2007PickupFolder = Declaration.ProductAdaptorDeclaration.ProductAdaptor.UsePickupFolderForStatusMails;

				// Runs on every Monitor call, so each configuration update re-checks the license.
				GenerateLicenseWarnings();

				Configuration.LicenseConfiguration.LicenseReevaluted += LicenseConfiguration_LicenseReevaluted;
			}
		}

		/// <summary>
		/// Stop monitoring the diagnostics for changes.
		/// </summary>
		protected virtual void Unmonitor()
		{
			if(Configuration != null)
			{
				Configuration.LicenseConfiguration.LicenseReevaluted -= LicenseConfiguration_LicenseReevaluted;
			}
			if(MailAlerter != null)
			{
				MailAlerter.Dispose();
				MailAlerter = null;
			}
		}

		void LicenseConfiguration_LicenseReevaluted(object sender, EventArgs e)
		{
			GenerateLicenseWarnings();
		}

		/// <summary>
		/// Walks every SKU of every SKU license, then each non-support capability with a limitation
		/// that is present in this configuration, checking its installed version against the
		/// licensed one. SKUs are keyed by name and capabilities by id for the registry
		/// bookkeeping. Nothing is sent when both lists stay empty.
		/// </summary>
		void GenerateLicenseWarnings()
		{
			var license = Configuration.LicenseConfiguration.License;
			var licenseWarnings = new List<string>();
			var licenseErrors = new List<string>();

			if(license != null && license.SKULicenses != null)
			{
				foreach(var skuLicense in license.SKULicenses)
				{
					if(skuLicense != null && skuLicense.SKUs != null)
					{
						foreach(var sku in skuLicense.SKUs)
						{
							var licenseStatus = License.GetLimitationStatus(sku.Limitation, skuLicense.LicenseStart, null, null);
							AddLicenseWarning(licenseWarnings, licenseErrors, licenseStatus, sku.Name, null);

							if(sku.SKUCapabilities != null)
							{
								foreach(var skuCapability in sku.SKUCapabilities)
								{
									if(skuCapability.Limitation != null && !skuCapability.IsSupport)
									{
										// does the capability exists on our system?
										var capability = Configuration.FindCapability(skuCapability.CapabilityId);
										if (capability != null)
										{
											var status = License.GetLimitationStatus(skuCapability.Limitation, skuLicense.LicenseStart,
												capability != null ? capability.CapabilityVersion : null,
												skuCapability.Version);

											AddLicenseWarning(licenseWarnings, licenseErrors, status, skuCapability.CapabilityId.ToString(), capability.Declaration.Name);
										}
									}
								}
							}
						}
					}
				}
			}

			if(licenseWarnings.Count > 0 || licenseErrors.Count > 0)
			{
				SendLicenseWarnings(licenseWarnings, licenseErrors);
			}
		}

		/// <summary>
		/// A warning is added when at least one whole day has passed since the date recorded in the
		/// registry; with no recorded or readable date the fallback is DateTime.MinValue, so the
		/// first warning always goes out. The error flag is read and cleared on every call and set
		/// again only while the state is Error, so an error is reported once while it persists and
		/// again after it clears and returns.
		/// </summary>
		void AddLicenseWarning(List<string> licenseWarnings, List<string> licenseErrors, LimitationState limitationState, string id, string name)
		{
			var lastReported = DateTime.MinValue;
			string warningRegistryKey = string.Format("WarningDate:{0}", id);

			using(var rootKey = Information.LocalMachineRegistryRootCommon)
			{
				DateTime.TryParse(Convert.ToString(rootKey.GetValue(warningRegistryKey, lastReported.ToUniversalTime())), out lastReported);
			}
			
			// Truncated to whole days: 23 hours since the last warning gives 0 and suppresses it.
			var days = (int)DateTime.Now.Subtract(lastReported).TotalDays;
			
			//Only add Errors once to avoid duplicates
			string errorGeneratedKey = string.Format("ErrorGenerated:{0}", id);

			bool errorGenerated;
			using(var rootKey = Information.LocalMachineRegistryRootCommon)
			{
				errorGenerated = ((int)rootKey.GetValue(errorGeneratedKey, 0) != 0);
			}
			using(var rootKey = Information.LocalMachineRegistryRootCommon)
			{
				rootKey.DeleteValue(errorGeneratedKey, false);
			}
			
			string warningText;
			if(string.IsNullOrEmpty(name))
			{
				warningText = string.Format("{0}", limitationState.InfoAsPlainText);
			}
			else
			{
				warningText = string.Format("{0} : {1}", name, limitationState.InfoAsPlainText);
			}
			
			switch(limitationState.LicenseState)
			{
				case LicenseState.Warning:
					if(days > 0)
					{
						licenseWarnings.Add(warningText);

						using(var rootKey = Information.LocalMachineRegistryRootCommon)
						{
							// Stores local time as text, which the next call parses back.
							rootKey.SetValue(warningRegistryKey, DateTime.Now.ToString(), RegistryValueKind.String);
						}
					}
					break;

				case LicenseState.Error:
					if(!errorGenerated)
					{
						licenseErrors.Add(warningText);
					}
					using(var rootKey = Information.LocalMachineRegistryRootCommon)
					{
						// Set even when the error was already reported, so the flag stays on while
						// the state remains Error.
						rootKey.SetValue(errorGeneratedKey, 1, RegistryValueKind.DWord);
					}
					break;
			}
		}

		/// <summary>
		/// Lists errors before warnings, adds a closing line and sends one mail-notifying
		/// operation, raised as an error when any error is present and as a warning otherwise.
		/// </summary>
		void SendLicenseWarnings(List<string> licenseWarnings, List<string> licenseErrors)
		{
			string warningMessage = "";
			if(licenseErrors.Count > 0)
			{
				warningMessage += string.Format("Your copy of {0} running on {1} has issued the following errors:{2}{2}", Declaration.ReleaseInformation.ReleaseFamily, Configuration.ThisComputer, Environment.NewLine);
				licenseErrors.ForEach(warning => warningMessage += string.Format("{0}{1}", warning, Environment.NewLine));
			}
			if(licenseWarnings.Count > 0)
			{
				warningMessage += string.Format("Your copy of {0} running on {1} has issued the following warnings:{2}{2}", Declaration.ReleaseInformation.ReleaseFamily, Configuration.ThisComputer, Environment.NewLine);
				licenseWarnings.ForEach(warning => warningMessage += string.Format("{0}{1}", warning, Environment.NewLine));
			}
			warningMessage += Environment.NewLine + "Now would be a good time to visit our website at http://www.product-vendor.example to get a license key." + Environment.NewLine + Environment.NewLine;
			warningMessage += "Thank you.";

			var operation = new ReportingOperation(OperationMaster)
			{ 
				NotifyByMail = true,
				Caption = "License Update"
			};

			if(licenseErrors.Count > 0)
			{
				operation.Error(warningMessage, string.Empty);
			}
			else
			{
				operation.Warning(warningMessage);
			}
			
			operation.SetComplete();
		}

		#endregion

		#region Data

		MelmetoDeclaration _declaration;
		MelmetoConfiguration _configuration;
		OperationMaster _operationMaster;
		ApplicationEventLog m_ServiceLog;
		MelmetoSystemInformation m_SystemInformation;

		#endregion
	}

	[Serializable]
	public class ConfigurationModifiedArgs: EventArgs
	{
		/// <summary>
		/// Carries the token given to UpdateConfiguration through to modified-event handlers.
		/// </summary>
		internal ConfigurationModifiedArgs(Guid token)
		{
			Token = token;
		}
		/// <summary>
		/// The token generated when the configuration was updated.
		/// </summary>
		public Guid Token { get; private set; }
	}

	[Serializable]
	public class ConfigurationSaveErrorArgs: EventArgs
	{
		/// <summary>
		/// Keeps only the message and full text of the exception as strings; the exception passed
		/// in must not be null.
		/// </summary>
		internal ConfigurationSaveErrorArgs(Exception e)
		{
			ExceptionMessage = e.Message;
			ExceptionToString = e.ToString();
		}
		/// <summary>
		/// Exception message from Exception.  If not exception occurred, this will be string.Empty.
		/// </summary>
		public string ExceptionMessage { get; private set; }

		/// <summary>
		/// Exception.To&lt;string&gt; from Exception.  If not exception occurred, this will be string.Empty.
		/// </summary>
		public string ExceptionToString { get; private set; }
	}
}
