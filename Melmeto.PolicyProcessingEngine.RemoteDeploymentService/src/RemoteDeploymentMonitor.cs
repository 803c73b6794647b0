/*
 * Watches a configured folder for deployment archives with the .md2 or .zip extension and imports
 * the newest acceptable one into the installation's configuration. Watcher events and a startup
 * scan put candidate paths into a timestamped pending list. A 10-second timer later copies each
 * settled file into memory and queues it for a single background import thread, which saves the
 * imported configuration. The pending list is shared by watcher, timer and configuration-change
 * callbacks, so every access takes m_FileProcessingLock. While the import thread saves, the
 * monitor stops handling ClientConfigurationChanged and resumes once saving ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.Diagnostics;
using Melmeto.IO;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;
using Melmeto.PolicyProcessingEngine.Export;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.PolicyProcessingEngine.RemoteDeploymentService.Resources;
using Timer = System.Timers.Timer;
namespace Melmeto.PolicyProcessingEngine.RemoteDeploymentService
{
	/// <summary>
	/// Monitors a folder specified by the Remote Deployment Folder property on the MelmetoInstallation for zip files
	/// to import.
	/// </summary>
	/// <remarks>
	/// This has no association with the ServiceBase class. It is expected that this class will be used as part of a
	/// service that has a OnStart method that takes no parameters and calling the method defined by this class with the
	/// same name, and a OnStop method taking no parameters and calling this classes Dispose method.
	/// </remarks>
	public class RemoteDeploymentMonitor : IDisposable
	{
		/// <summary>
		/// Set only at the end of Dispose, so a completed teardown is not run a second time.
		/// </summary>
		private bool m_Disposed;
		private MelmetoInstallation m_Installation;
		private FileSystemWatcher m_FolderMonitor;
		private BackgroundConfigurationImporter m_BackgroundImporter;
		private JobMonitor m_JobMonitor;

		/// <summary>
		/// Held by the watcher handler, the timer handler and AddExistingFilesToProcessingList,
		/// which can run on different thread-pool threads at once.
		/// </summary>
		private readonly object m_FileProcessingLock = new object();
		/// <summary>
		/// Maps a full path to the time it was last added. Adding the same path again overwrites
		/// the time, so repeated events for one file collapse into one entry and restart its wait.
		/// </summary>
		private readonly Dictionary<string, DateTime> m_FilesToBeProcessed = new Dictionary<string, DateTime>();
		/// <summary>
		/// Starts true and is changed only through the Enabled setter. It decides whether a watcher
		/// created later by a configuration change starts raising events.
		/// </summary>
		private bool m_Enabled = true;
		/// <summary>
		/// A System.Timers.Timer starts disabled. AddFileToProcessingList switches it on, and the
		/// Elapsed handler switches it off once the pending list is empty.
		/// </summary>
		private readonly Timer m_FileMonitorTimer = new Timer(fileTimerInterval);
		private static readonly TraceSource s_MonitorTraceSource = new TraceSource("Remote Deployment Monitor");

		private const string extensionLegacyImport = ".zip";
		private const string extensionCurrentImport = ".md2";

		private const string filterLegacyImport = "*" + extensionLegacyImport;
		private const string filterCurrentImport = "*" + extensionCurrentImport;

		/// <summary>
		/// CheckValidImportExtension compares against these ignoring case, so a name ending ".ZIP"
		/// is also accepted.
		/// </summary>
		private readonly string[] s_SupportedImportExtensions = {
			extensionCurrentImport,
			extensionLegacyImport
		};

		/// <summary>
		/// Event ids passed to the trace source: 1 to 5 in declaration order, and 9999 for
		/// unexpected import failures.
		/// </summary>
		private enum RemoteDeploymentMonitorTraceEvents
		{
			UnableLoadFile = 1,
			FailAccessFile,
			ImportedFile,
			ConfigServiceCommunicationError,
			VerboseInfo,
			UnexpectedFailure = 9999
		}

		/// <summary>
		/// An entry must be at least 5 seconds old before it is opened. If opening still fails once
		/// it is 5 minutes old, it is dropped. For example, a file added just after a tick is first
		/// tried about 10 seconds later, on the next tick.
		/// </summary>
		private const double fileTimerInterval = 10000; // 10 seconds
		private static readonly TimeSpan s_WaitInterval = TimeSpan.FromSeconds(5);
		private static readonly TimeSpan s_MaxWaitInterval = TimeSpan.FromMinutes(5);
		/// <summary>
		/// On the retry after a listener rejects a message, the formatted text is cut to this many
		/// characters.
		/// </summary>
		private const int maxEventLogEntryLength = 32766;

		///  <summary>
		/// Default constructor.
		/// </summary>
		public RemoteDeploymentMonitor ()
		{
			// Order matters here. Configuration events are hooked first, and the newest existing
			// file is queued before the watcher raises events. If the folder setting is empty or
			// invalid, the monitor runs without a watcher until a configuration change supplies
			// one. A RemotingException is traced as critical, the partly built state is torn down,
			// and the exception is rethrown.
			try
			{
				m_Installation = new MelmetoInstallation();
				HookInstallationEvents(m_Installation, true);
				string monitorfolder = m_Installation.Configuration.ConfigurationSettings.RemoteDeploymentFolder;
				FolderMonitor = CreateFolderWatcher(monitorfolder);
				HookFileMonitorTimerEvents(m_FileMonitorTimer, true);
				if (FolderMonitor != null)
				{
					TraceInformation(Strings.messageServiceStartMonitor, monitorfolder);
					AddExistingFilesToProcessingList();
					FolderMonitor.EnableRaisingEvents = true;
				}
				this.m_JobMonitor = new JobMonitor(this.m_Installation);
				EnvironmentScan();
			}
			catch (System.Runtime.Remoting.RemotingException)
			{
				TraceEvent(System.Diagnostics.TraceEventType.Critical, (int)RemoteDeploymentMonitorTraceEvents.ConfigServiceCommunicationError, Strings.messageConfigurationServiceCommunicationError);
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Raising is paused while the watcher is adjusted, and the earlier state is restored in
		/// finally. With no watcher, one is created. An empty new path drops the current watcher. A
		/// different path, compared ignoring case, repoints the watcher and rescans the folder. The
		/// same path changes nothing.
		/// </summary>
		void installation_ClientConfigurationChanged(object sender, ClientConfigurationChangedEventArgs args)
		{
			// When there is no watcher yet, a newly created one is switched on only while the monitor is enabled.
			bool resetEnabledState = m_Enabled;
			if (FolderMonitor!=null)
			{
				resetEnabledState = FolderMonitor.EnableRaisingEvents;
				FolderMonitor.EnableRaisingEvents = false;
			}
			var newPath = ((MelmetoInstallation)sender).Configuration.ConfigurationSettings.RemoteDeploymentFolder;
			try
			{
				if (FolderMonitor == null)
				{
					FolderMonitor = CreateFolderWatcher(newPath);
					if (FolderMonitor != null)
					{
						AddExistingFilesToProcessingList();
						TraceInformation(Strings.messageServiceStartMonitor, newPath);
					}
				}
				else if (string.IsNullOrEmpty(newPath))
				{
					// Going through the property unhooks and disposes the old watcher. Because it
					// is now null, the finally block leaves it alone.
					FolderMonitor = null;
				}
				else if (!newPath.Equals(FolderMonitor.Path, StringComparison.OrdinalIgnoreCase))
				{
					// Setting Path to a directory that does not exist throws ArgumentException.
					// The catch below traces it, and the watcher keeps its previous path.
					FolderMonitor.Path = ((MelmetoInstallation)sender).Configuration.ConfigurationSettings.RemoteDeploymentFolder;
					AddExistingFilesToProcessingList();
				}
			}
			catch (ArgumentException) { TraceInformation(Strings.messageServiceStartMonitorFailure, newPath); }
			finally
			{
				if (FolderMonitor != null) FolderMonitor.EnableRaisingEvents = resetEnabledState;
			}
		}

		private FileSystemWatcher FolderMonitor
		{
			get { return m_FolderMonitor; }
			set
			{
				// Without this check, assigning the current watcher again would unhook and dispose
				// the instance being kept.
				if (!Equals(m_FolderMonitor, value))
				{
					HookFolderMonitorEvents(m_FolderMonitor, false);
					HookFolderMonitorEvents(value, true);
					if (m_FolderMonitor != null) m_FolderMonitor.Dispose();
					m_FolderMonitor = value;
				}
			}
		}

		/// <summary>
		/// Receives Changed, Created and Renamed events. For a rename, FullPath is the new name, so
		/// a file renamed into a supported extension becomes a candidate.
		/// </summary>
		private void FolderMonitor_FileChanged(object sender, FileSystemEventArgs e)
		{
			TraceEvent(TraceEventType.Verbose, (int)RemoteDeploymentMonitorTraceEvents.VerboseInfo, Strings.messageFileChanged, e.FullPath);
			// Being a creation-related event, they are raised before attributes are set. Adding them to a processing queue
			// and deferring processing allows time for the file to be created correctly.
			lock (m_FileProcessingLock)
			{
				if (CanImportFile(e.FullPath))
				{
					AddFileToProcessingList(e.FullPath);
				}
			}
		}

		/// <summary>
		/// Errors are only logged. The pending list is not rebuilt, so changes missed by the
		/// watcher wait for the next rescan.
		/// </summary>
		private void FolderMonitor_Error(object sender, ErrorEventArgs e)
		{
			Log.LogError(e.GetException());
		}

		/// <summary>
		/// Under the lock, each entry at least 5 seconds old gets an open attempt. On success, the
		/// entry is removed and its copy is queued for import. On failure, the entry stays for
		/// later ticks until it is 5 minutes old, then it is dropped without a trace. Keys are
		/// collected and removed after the loop because the dictionary cannot change while it is
		/// enumerated. A tick that overlaps a running one waits on the lock.
		/// </summary>
		private void FileMonitorTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			TraceEvent(TraceEventType.Verbose, (int)RemoteDeploymentMonitorTraceEvents.VerboseInfo, Strings.messageTimerCheckFiles);
			lock (m_FileProcessingLock)
			{
				List<string> removeKeys = new List<string>();
				foreach (string filePath in m_FilesToBeProcessed.Keys)
				{
					DateTime fromAdded = m_FilesToBeProcessed[filePath];
					TimeSpan elapsedTime = (DateTime.Now - fromAdded);
					if (elapsedTime >= s_WaitInterval)
					{
						TraceEvent(TraceEventType.Verbose, (int)RemoteDeploymentMonitorTraceEvents.VerboseInfo, Strings.messageCheckImport, filePath);
						Stream importStream = null;
						try
						{
							// This can block for up to 15 seconds of retry sleeps per file. The
							// lock is held meanwhile, so watcher callbacks wait too. Access-denied
							// and security errors are not retried inside the call and arrive
							// straight at the catches below.
							importStream = GetImportStream(filePath);
						}
						catch (UnauthorizedAccessException exception)
						{
							TraceEvent(TraceEventType.Warning, (int)RemoteDeploymentMonitorTraceEvents.FailAccessFile,
								Strings.messageErrorImportFileAccess, filePath, exception.ToString());
						}
						catch (System.Security.SecurityException exception)
						{
							TraceEvent(TraceEventType.Warning, (int)RemoteDeploymentMonitorTraceEvents.FailAccessFile,
								Strings.messageErrorImportFileAccess, filePath, exception.ToString());
						}
						catch (IOException exception)
						{
							TraceEvent(TraceEventType.Warning, (int)RemoteDeploymentMonitorTraceEvents.FailAccessFile,
								Strings.messageErrorImportFileAccess, filePath, exception.ToString());
						}
						// Ownership of the in-memory stream passes to FileImportData. The import
						// thread disposes it after the import.
						if (importStream != null)
						{
							removeKeys.Add(filePath);
							TraceEvent(TraceEventType.Verbose, (int)RemoteDeploymentMonitorTraceEvents.VerboseInfo, Strings.messageAddFileToImportQueue, filePath);
							var importData = new FileImportData(filePath, importStream);
							BackgroundImporter.Enqueue(importData);
						}
						else if (elapsedTime >= s_MaxWaitInterval)
						{
							removeKeys.Add(filePath);
						}
					}
				}
				foreach (string key in removeKeys)
				{
					m_FilesToBeProcessed.Remove(key);
				}
				((Timer)sender).Enabled = m_FilesToBeProcessed.Count > 0;
			}
		}

		#region BackgroundImporter class

		/// <summary>
		/// Pairs a path with its in-memory copy. Dispose releases the stream only once, however
		/// many times it is called.
		/// </summary>
		private class FileImportData : IDisposable
		{
			#region IDisposable Members

			public void Dispose()
			{
				if (!m_Disposed)
				{
					FileStream.Dispose();
					m_Disposed = true;
				}
			}

			#endregion

			private bool m_Disposed;
			private readonly string m_FilePath;
			private readonly Stream m_FileStream;

			public FileImportData(string filePath, Stream fileStream)
			{
				m_FilePath = filePath;
				m_FileStream = fileStream;
			}

			public string FilePath { get { return m_FilePath; } }
			public Stream FileStream { get { return m_FileStream; } }
		}

		/// <summary>
		/// Runs one background STA thread that takes FileImportData items from a queue in arrival
		/// order and imports them one at a time. It raises SavingConfiguration and
		/// ConfigurationSaved around each save. It is created lazily, so the thread starts only
		/// when the first file is ready.
		/// </summary>
		private sealed class BackgroundConfigurationImporter : IDisposable
		{
			#region IDisposable Members

			/// <summary>
			/// Only sets the quit flag and wakes the thread. It does not wait for an import in
			/// progress, and items still queued when the loop exits are not imported.
			/// </summary>
			public void Dispose()
			{
				if (!m_Disposed)
				{
					m_Disposed = true;
					lock (m_ImportThreadPadlock)
					{
						m_Quit = true;
						Monitor.Pulse(m_ImportThreadPadlock);
					}
				}
			}

			#endregion

			private bool m_Disposed;
			/// <summary>
			/// Read outside the lock by the loop condition, so it is volatile and the thread sees
			/// Dispose's write.
			/// </summary>
			private volatile bool m_Quit;
			private readonly object m_ImportThreadPadlock = new object();
			private readonly Queue<FileImportData> m_ImportQueue = new Queue<FileImportData>(4);
			private EventRaiser<EventArgs> m_SavingConfiguration = EventRaiser<EventArgs>.Create();
			private EventRaiser<EventArgs> m_ConfigurationSaved = EventRaiser<EventArgs>.Create();
			private readonly Thread m_ImportThread;
			private readonly MelmetoInstallation m_Installation;

			public event EventHandler<EventArgs> SavingConfiguration
			{
				add { m_SavingConfiguration.AddHandler(value); }
				remove { m_SavingConfiguration.RemoveHandler(value); }
			}

			public event EventHandler<EventArgs> ConfigurationSaved
			{
				add { m_ConfigurationSaved.AddHandler(value); }
				remove { m_ConfigurationSaved.RemoveHandler(value); }
			}

			public BackgroundConfigurationImporter(MelmetoInstallation installation)
			{
				m_Installation = installation;
				m_ImportThread = new Thread(ThreadCallback_ImportData)
				{ ApartmentState = ApartmentState.STA, IsBackground = true, Name = "Remote Deployment Import Thread" };
				m_ImportThread.Start();
			}

			private void OnSavingConfiguration(EventArgs e)
			{
				m_SavingConfiguration.Raise(this, e);
			}

			private void OnConfigurationSaved(EventArgs e)
			{
				m_ConfigurationSaved.Raise(this, e);
			}

			/// <summary>
			/// When the queue is empty, Monitor.Wait releases the lock until Enqueue or Dispose
			/// pulses. After waking, the loop checks the quit flag again before dequeuing. The
			/// import itself runs outside the lock, so Enqueue is not blocked during an import.
			/// </summary>
			private void ThreadCallback_ImportData()
			{
				while (!m_Quit)
				{
					FileImportData nextData = null;
					lock (m_ImportThreadPadlock)
					{
						if (m_ImportQueue.Count == 0)
						{
							Monitor.Wait(m_ImportThreadPadlock);
						}
						else
						{
							nextData = m_ImportQueue.Dequeue();
						}
					}
					if (nextData != null)
					{
						// The using block releases the in-memory copy even when the import throws.
						using (nextData)
						{
							ImportFileData(nextData);
						}
					}
				}
			}

			/// <summary>
			/// Each import is recorded as an Operation. File-access failures mark it as errored and
			/// trace a warning. Any other failure, including one from creating the operation,
			/// reaches the outer catch. There, marking the operation may itself fail to reach the
			/// server, which is ignored, and the failure is traced as critical. This keeps a bad
			/// file from ending the import loop.
			/// </summary>
			private void ImportFileData(FileImportData fileData)
			{
				Operation operation = null;
				try
				{
					TraceEvent(TraceEventType.Verbose, (int)RemoteDeploymentMonitorTraceEvents.VerboseInfo, Strings.messageCheckImportSuccess, fileData.FilePath);
					operation = m_Installation.OperationMaster.CreateNew(string.Format("Importing remote deployment file {0}", fileData.FilePath));
					try
					{
						DoImport(fileData.FilePath, fileData.FileStream, operation);
						operation.SetComplete();
					}
					catch (UnauthorizedAccessException exception)
					{
						operation.Error(exception.Message, exception.ToString());
						TraceEvent(TraceEventType.Warning, (int)RemoteDeploymentMonitorTraceEvents.FailAccessFile,
							Strings.messageErrorImportFileAccess, fileData.FilePath, exception.ToString());
					}
					catch (System.Security.SecurityException exception)
					{
						operation.Error(exception.Message, exception.ToString());
						TraceEvent(TraceEventType.Warning, (int)RemoteDeploymentMonitorTraceEvents.FailAccessFile,
							Strings.messageErrorImportFileAccess, fileData.FilePath, exception.ToString());
					}
					catch (IOException exception)
					{
						operation.Error(exception.Message, exception.ToString());
						TraceEvent(TraceEventType.Warning, (int)RemoteDeploymentMonitorTraceEvents.FailAccessFile,
							Strings.messageErrorImportFileAccess, fileData.FilePath, exception.ToString());
					}
				}
				catch (Exception exception)
				{
					if (operation != null)
					{
						try
						{
							operation.Error(exception.Message, exception.ToString());
						}
						catch (System.Runtime.Remoting.RemotingException)
						{
							// well, we failed to talk to the server, just carry on
						}
					}
					TraceEvent(TraceEventType.Critical, (int)RemoteDeploymentMonitorTraceEvents.UnexpectedFailure,
						string.Format(Strings.messageErrorImportUnexpected, fileData.FilePath, exception.ToString()));
				}
			}

			/// <summary>
			/// The configuration is built from the stream and stamped with the file's last write
			/// time. CanImportFile accepts only files written strictly after the
			/// LastRemoteDeploymentImport it reads, so the stamp lets the same file be rejected
			/// once this configuration is in effect. ConfigurationSaved is raised in finally, so
			/// the monitor resumes handling configuration changes even if the save throws.
			/// </summary>
			private void DoImport(string filePath, Stream fileStream, Operation operation)
			{
				if (fileStream != null)
				{
					IPayloadHandlerFactory factory = new RemoteDeploymentPayloadHandlerFactory(this.m_Installation.Declaration);
					MelmetoConfiguration importedConfig = ExportHelper.ImportConfigurationForDeployment(this.m_Installation.Declaration, fileStream, factory, operation);
					importedConfig.LastRemoteDeploymentImport = File.GetLastWriteTime(filePath);
					importedConfig.Save();
					OnSavingConfiguration(EventArgs.Empty);
					try
					{
						m_Installation.SaveConfiguration(importedConfig, Guid.NewGuid());
					}
					finally
					{
						OnConfigurationSaved(EventArgs.Empty);
					}
					TraceEvent(TraceEventType.Information, (int)RemoteDeploymentMonitorTraceEvents.ImportedFile, "Imported file '{0}'", filePath);
				}
				else
				{
					TraceEvent(TraceEventType.Warning, (int)RemoteDeploymentMonitorTraceEvents.UnableLoadFile, "Unable to import file '{0}'", filePath);
				}
			}

			/// <summary>
			/// The pulse wakes the import thread if it is waiting on an empty queue.
			/// </summary>
			public void Enqueue(FileImportData data)
			{
				lock (m_ImportThreadPadlock)
				{
					m_ImportQueue.Enqueue(data);
					Monitor.Pulse(m_ImportThreadPadlock);
				}
			}
		}

		/// <summary>
		/// Up to four open attempts, each preceded by a sleep that doubles after every IOException:
		/// 1, 2, 4, then 8 seconds, 15 in all. FileShare.Read makes opening fail while a writer
		/// still holds the file. The content is copied into a FileBackedMemoryStream in 100 KB
		/// chunks, so the file handle is closed before importing. If every attempt fails, the
		/// result is null.
		/// </summary>
		private static Stream GetImportStream(string filePath)
		{
			int retryAttempt = 0;
			TimeSpan retryWait = TimeSpan.FromSeconds(1);
			Stream importStream = null;
			do
			{
				try
				{
					Thread.Sleep(retryWait);
					const int chunkSize = 100 * 1024;
					using (FileStream rawStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						importStream = new FileBackedMemoryStream(chunkSize);
						StreamExtensions.CopyTo(rawStream, importStream);
					}
				}
				catch (IOException)
				{
					retryAttempt++;
					retryWait = TimeSpan.FromSeconds(retryWait.Seconds * 2);
				}
			} while (importStream == null && retryAttempt <= 3);
			return importStream;
		}
		#endregion

		#region Event Discarders
		/// <summary>
		/// Resubscribes once the import thread has finished saving, whether or not the save
		/// succeeded.
		/// </summary>
		private void importer_ConfigurationSaved(object sender, EventArgs e)
		{
			HookInstallationEvents(Installation, true);
		}

		/// <summary>
		/// Stops handling ClientConfigurationChanged until ConfigurationSaved is raised.
		/// </summary>
		private void importer_SavingConfiguration(object sender, EventArgs e)
		{
			HookInstallationEvents(Installation, false);
		}
		#endregion

		#region Trace

		/// <summary>
		/// Tries the normal formatted trace first. If a listener throws ArgumentException, the
		/// message is formatted here, shortened to maxEventLogEntryLength and traced again.
		/// </summary>
		private static void TraceEvent(TraceEventType eventType, int id, string format, params object[] args)
		{
			try
			{
				s_MonitorTraceSource.TraceEvent(eventType, id, format, args);
			}
			catch (ArgumentException)
			{
				s_MonitorTraceSource.TraceEvent(eventType, id, string.Format(format, args).Truncate(maxEventLogEntryLength));
			}
		}

		private static void TraceInformation(string format, params object[] args)
		{
			try
			{
				s_MonitorTraceSource.TraceInformation(format, args);
			}
			catch (ArgumentException)
			{
				s_MonitorTraceSource.TraceInformation(string.Format(format, args).Truncate(maxEventLogEntryLength));
			}
		}
		#endregion

		/// <summary>
		/// The lazy creation is reached only from the timer handler, inside m_FileProcessingLock.
		/// </summary>
		private BackgroundConfigurationImporter BackgroundImporter
		{ get { return m_BackgroundImporter ?? (m_BackgroundImporter = CreateBackgroundImporter()); } }

		private BackgroundConfigurationImporter CreateBackgroundImporter()
		{
			BackgroundConfigurationImporter importer = new BackgroundConfigurationImporter(this.Installation);
			HookBackgroundImporterEvents(importer, true);
			return importer;
		}

		private void HookBackgroundImporterEvents(BackgroundConfigurationImporter importer, bool hookEvents)
		{
			if (importer != null)
			{
				if (hookEvents)
				{
					importer.SavingConfiguration += importer_SavingConfiguration;
					importer.ConfigurationSaved += importer_ConfigurationSaved;
				}
				else
				{
					importer.SavingConfiguration -= importer_SavingConfiguration;
					importer.ConfigurationSaved -= importer_ConfigurationSaved;
				}
			}
		}

		/// <summary>
		/// Reads true only when the flag is set and a watcher exists and is raising events. The
		/// setter toggles the watcher, ignoring errors raised for a missing folder, and creates or
		/// disposes the JobMonitor. It does not touch the timer, so files already pending are still
		/// imported while disabled.
		/// </summary>
		public bool Enabled
		{
			get { return m_Enabled && FolderMonitor != null && FolderMonitor.EnableRaisingEvents; }
			set
			{
				if (value != m_Enabled)
				{
					m_Enabled = value;
					if (FolderMonitor != null)
					{
						try
						{
							FolderMonitor.EnableRaisingEvents = value;
						}
						catch (FileNotFoundException)
						{ }
						catch (ArgumentException)
						{ }
					}
					if (value)
					{
						this.m_JobMonitor = new JobMonitor(this.Installation);
					}
					else
					{
						this.m_JobMonitor.Dispose();
						this.m_JobMonitor = null;
					}
				}
			}
		}

		public MelmetoInstallation Installation { get { return m_Installation; } }

		/// <summary>
		/// Callers must hold m_FileProcessingLock. Each call restarts the entry's 5-second wait, so
		/// a file that keeps changing is not opened until 5 seconds after its last event.
		/// </summary>
		private void AddFileToProcessingList(string filePath)
		{
			m_FilesToBeProcessed[filePath] = DateTime.Now;
			m_FileMonitorTimer.Enabled = true;
		}

		private void HookInstallationEvents(MelmetoInstallation installation, bool hookEvents)
		{
			if (hookEvents)
				installation.ClientConfigurationChanged += installation_ClientConfigurationChanged;
			else
				installation.ClientConfigurationChanged -= installation_ClientConfigurationChanged;
		}

		private void HookFolderMonitorEvents(FileSystemWatcher watcher, bool hookEvents)
		{
			if (watcher != null)
			{
				if (hookEvents)
				{
					watcher.Changed += FolderMonitor_FileChanged;
					watcher.Created += FolderMonitor_FileChanged;
					watcher.Renamed += FolderMonitor_FileChanged;
					watcher.Error += FolderMonitor_Error;
				}
				else
				{
					watcher.Changed -= FolderMonitor_FileChanged;
					watcher.Created -= FolderMonitor_FileChanged;
					watcher.Renamed -= FolderMonitor_FileChanged;
					watcher.Error -= FolderMonitor_Error;
				}
			}
		}

		/// <summary>
		/// Reads the digits between the last underscore and the extension. For example,
		/// "Config_12.md2" gives 12. "Config.md2" has no underscore, so the text before the
		/// extension fails to parse and 0 is returned. An underscore only in a folder name also
		/// gives 0. Callers check the extension first, so the extension is never empty here.
		/// </summary>
		private static int GetImportFileVersion(string filePath)
		{
			int returnVersion;
			var versionEndPos = filePath.LastIndexOf('_');
			var filenamelessPath = filePath.LastIndexOf(Path.GetExtension(filePath));
			if (filenamelessPath > versionEndPos)
			{
				var versionString = filePath.Substring(versionEndPos + 1, filenamelessPath - versionEndPos - 1);
				if (!int.TryParse(versionString, out returnVersion))
					returnVersion = 0;
			}
			else
				returnVersion = 0;
			return returnVersion;
		}

		/// <summary>
		/// A file is accepted when its version is not above the declaration's, so a file without a
		/// version counts as version 0.
		/// </summary>
		private bool IsCompatibleVersion(string filePath)
		{
			var importVersion = GetImportFileVersion(filePath);
			return importVersion <= m_Installation.Declaration.Version;
		}

		private bool CheckValidImportExtension(string filePath)
		{
			bool isValidExtension = false;
			string currentExtension = Path.GetExtension(filePath);

			if (!string.IsNullOrEmpty(currentExtension))
			{
				foreach (string extension in s_SupportedImportExtensions)
				{
					if (currentExtension.Equals(extension, StringComparison.OrdinalIgnoreCase))
					{
						isValidExtension = true;
						break;
					}
				}
			}
			return isValidExtension;
		}

		/// <summary>
		/// A file qualifies only when all of these hold: its extension is supported, its name
		/// differs from the configured RemoteDeploymentFileName (current culture, ignoring case),
		/// its version is compatible, and it was written after the last recorded import. With no
		/// recorded import, any write time passes.
		/// </summary>
		private bool CanImportFile(string filePath)
		{
			bool fileIsValid = false;
			if (CheckValidImportExtension(filePath))
			{
				var config = m_Installation.Configuration;
				if (!StringComparer.CurrentCultureIgnoreCase.Equals(config.ConfigurationSettings.RemoteDeploymentFileName, Path.GetFileName(filePath))
					&& IsCompatibleVersion(filePath))
				{
					DateTime lastWriteTime = File.GetLastWriteTime(filePath);
					if ((config.LastRemoteDeploymentImport ?? DateTime.MinValue) < lastWriteTime)
					{
						fileIsValid = true;
					}
				}
			}
			return fileIsValid;
		}

		/// <summary>
		/// Current-format files come first, then legacy ones. A three-character pattern such as
		/// "*.zip" can also match longer extensions, and those are filtered out later by
		/// CheckValidImportExtension.
		/// </summary>
		private static IEnumerable<FileInfo> GetAvailableImportFiles(DirectoryInfo monitorDir)
		{
			return monitorDir.GetFiles(filterCurrentImport).Concat(monitorDir.GetFiles(filterLegacyImport));
		}

		/// <summary>
		/// Only the single newest qualifying file is queued. For example, if two .md2 files qualify
		/// and were written five minutes apart, only the later one is imported, and the older one
		/// is never queued by this scan.
		/// </summary>
		private void AddExistingFilesToProcessingList()
		{
			// This method may be called by an event subscriber triggered by a different thread, so we need to protect
			// the m_FilesToBeProcessed from concurrent access as well m_FileProcessingLock controls as FolderMonitor_FileChanged
			// also needs access.
			lock (m_FileProcessingLock)
			{
				DirectoryInfo monitorDir = new DirectoryInfo(m_Installation.Configuration.ConfigurationSettings.RemoteDeploymentFolder);
				// Max is the comparer overload from the Melmeto extensions and returns a
				// FileInfo; latestFile is null when no file qualifies.
				var latestFile = GetAvailableImportFiles(monitorDir)
					.Where(file => CanImportFile(file.FullName))
					.Max((x, y) => Comparer<DateTime>.Default.Compare(x.LastWriteTime, y.LastWriteTime));
				if (latestFile != null)
				{
					AddFileToProcessingList(latestFile.FullName);
				}
			}
		}

		/// <summary>
		/// An empty path returns null without creating an operation. A folder that does not exist
		/// makes the FileSystemWatcher constructor throw ArgumentException, which is recorded as a
		/// failed operation and also returns null. Any other exception is recorded and rethrown.
		/// The new watcher does not raise events until a caller enables it.
		/// </summary>
		private FileSystemWatcher CreateFolderWatcher(string folderPath)
		{
			FileSystemWatcher fileSystemWatcher = null;
			if (!string.IsNullOrEmpty(folderPath))
			{
				var operation = m_Installation.OperationMaster.CreateNew(string.Format(Strings.captionBeginMonitor, folderPath));
				try
				{
					fileSystemWatcher = new FileSystemWatcher(folderPath);
					operation.SetComplete();
				}
				catch (ArgumentException exception)
				{
					TraceInformation(Strings.messageServiceStartMonitorFailure, folderPath);
					operation.Error(exception.Message, exception.ToString());		
				}
				catch (Exception exception)
				{
					TraceInformation(Strings.messageServiceStartMonitorFailure, folderPath);
					operation.Error(exception.Message, exception.ToString());		
					throw;
				}
			}
			return fileSystemWatcher;
		}

		private void HookFileMonitorTimerEvents(Timer timer, bool hookEvents)
		{
			if (hookEvents)
			{
				timer.Elapsed += FileMonitorTimer_Elapsed;
			}
			else
			{
				timer.Elapsed -= FileMonitorTimer_Elapsed;
			}
		}

		// Not using the Dispose (bool) pattern as no unmanaged resources to handle and this class is
		// not intended for inheritance
		public void Dispose()
		{
			// The watcher is stopped first so no new entries arrive. The importer is only
			// signalled, then the job monitor is disposed. The installation is unhooked and
			// disposed, ignoring failures to reach the server, and the timer goes last. Null
			// checks let this run on the partly built state left by a failed constructor.
			if (!m_Disposed)
			{
				HookFolderMonitorEvents(m_FolderMonitor, false);
				if (m_FolderMonitor != null)
				{
					m_FolderMonitor.EnableRaisingEvents = false;
					m_FolderMonitor.Dispose();
				}
				HookBackgroundImporterEvents(m_BackgroundImporter, false);
				if (m_BackgroundImporter != null)
				{
					m_BackgroundImporter.Dispose();
				}

				if (m_JobMonitor != null)
				{
					m_JobMonitor.Dispose();
				}
				try
				{
					HookInstallationEvents(m_Installation, false);
					m_Installation.Dispose();
				}
				catch (System.Runtime.Remoting.RemotingException)
				{
					// well, we failed to talk to the server, just carry on
				}
				catch (System.Net.Sockets.SocketException)
				{
					// well, we failed to talk to the server, just carry on
				}
				HookFileMonitorTimerEvents(m_FileMonitorTimer, false);
				m_FileMonitorTimer.Dispose();
				m_Disposed = true;
			}
		}

		/// <summary>
		/// Null values and objects that do not implement IEnvironmentScan are skipped.
		/// </summary>
		private void EnvironmentScan(PPEObject ppeObject)
		{
			if (ppeObject != null)
			{
				// If there is a method we need to call
				IEnvironmentScan environmentScanObject = ppeObject as IEnvironmentScan;
				if (environmentScanObject != null)
				{
					environmentScanObject.Scan();
				}
			}
		}

		private void EnvironmentScanFeatures(IPPEFeatureHost featureHost)
		{
			foreach (Feature.Feature feature in featureHost.Features)
			{
				// A configuration that is not a PPEObject becomes null here and is skipped.
				this.EnvironmentScan(feature.Configuration as PPEObject);
			}
		}

		// Performs a scan for any environment setting updates
		private void EnvironmentScan()
		{
			// Walks connectors, then their capabilities, then their policies, scanning the
			// settings and features at each level. The first exception stops the whole walk and is
			// recorded as an errored operation instead of being thrown, so construction carries
			// on.
			try
			{
				foreach (var connector in this.m_Installation.Configuration.Connectors)
				{
					this.EnvironmentScan(connector.Settings);
					this.EnvironmentScanFeatures(connector);

					foreach (var capability in connector.Capabilities)
					{
						this.EnvironmentScan(capability.Settings);
						this.EnvironmentScanFeatures(capability);

						foreach (var policy in capability.Policies)
						{
							this.EnvironmentScan(policy.Configuration);
							this.EnvironmentScanFeatures(policy);
						}
					}
				}
			}
			catch (Exception exception)
			{
				var operation = this.m_Installation.OperationMaster.CreateNew("Environment scan failure");
				operation.Error(exception.Message, exception.ToString());
				operation.SetComplete();
			}
		}
	}
}
