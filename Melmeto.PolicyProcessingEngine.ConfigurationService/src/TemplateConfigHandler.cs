/*
 * A timer started at construction connects over TCP remoting on the loopback address to the
 * installation service, using the port read from a remoting config file, and then pings it on
 * every tick. Any failure drops the link and retries after one second. Template-library changes
 * arrive through TemplateEditorConfigWatcher and go to UpdateConfig, which sends one token-tagged
 * update request at a time. The service answers through ConfigurationEventProxy; a modified reply
 * frees the token and, while the static flag set by UpdateConfig is on, either requests another
 * update or runs RemoteDeploymentHandler.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Threading;
using System.Timers;
using Melmeto.Common;
using Melmeto.Diagnostics;
using Melmeto.TemplateEditor.Templates;
using Registry = Microsoft.Win32.Registry;
using Timer = System.Timers.Timer;

namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
	/// <summary>
	/// Watches the template library and keeps a remoting link to the local MelmetoInstallation,
	/// asking it to reload when templates change and running a remote deployment when it reports a
	/// modified configuration.
	/// </summary>
	[Serializable]
	internal class TemplateConfigHandler : IDisposable
	{
		#region Sealed class: ConfigurationEventProxy

		/// <summary>
		/// Remoting callback target: as a MarshalByRefObject it can be subscribed to the remote
		/// installation's events, and it forwards each event it receives to the owning handler's
		/// private methods.
		/// </summary>
		private sealed class ConfigurationEventProxy : MarshalByRefObject, IDisposable
		{
			private readonly MelmetoInstallation _installation;
			private readonly TemplateConfigHandler _owner;
			/// <summary>
			/// Set only once both subscriptions succeed; an event arriving while it is false
			/// disposes the proxy instead of being forwarded.
			/// </summary>
			private readonly bool _connected;
			private bool _disposed;

			public ConfigurationEventProxy(TemplateConfigHandler owner, MelmetoInstallation installation)
			{
				_owner = owner;
				_installation = installation;

				// Subscribing is the first call made through the remote proxy, so a service that
				// is not listening surfaces here, for example as the SocketException caught in
				// CreateInstallation.
				ConnectInstallationEvents(installation);

				_connected = true;
			}

			private void ConnectInstallationEvents(MelmetoInstallation installation)
			{
				try
				{
					installation.MelmetoConfigurationModified += InstallationOnMelmetoConfigurationModified;
					installation.MelmetoConfigurationSaveError += InstallationOnMelmetoConfigurationSaveError;
				}
				catch
				{
					// Unregisters this object from remoting before rethrowing, so a proxy whose
					// subscription failed is not left reachable by the remote side.
					RemotingServices.Disconnect(this);
					throw;
				}
			}

			private void DisconnectInstallationEvents(MelmetoInstallation installation)
			{
				try
				{
					installation.MelmetoConfigurationModified -= InstallationOnMelmetoConfigurationModified;
					installation.MelmetoConfigurationSaveError -= InstallationOnMelmetoConfigurationSaveError;
				}
				catch (Exception ex)
				{
					// Failures are only logged because this runs from Dispose, where the remote
					// side may already be gone.
					ExDebug.Print(LogArea, () => string.Format("Error disconnecting configuration event proxy: {0}", ex));
				}
			}

			private void PerformEventAction(Action eventAction)
			{
				if (!_connected)
				{
					Dispose();
				}
				else
				{
					eventAction();
				}
			}

			private void InstallationOnMelmetoConfigurationModified(object sender, ConfigurationModifiedArgs configurationModifiedArgs)
			{
				PerformEventAction(() => _owner.MelmetoConfigurationModified(sender, configurationModifiedArgs));
			}

			private void InstallationOnMelmetoConfigurationSaveError(object sender, ConfigurationSaveErrorArgs configurationSaveErrorArgs)
			{
				PerformEventAction(() => _owner.MelmetoConfigurationSaveError(sender, configurationSaveErrorArgs));
			}

			public void Dispose()
			{
				// Makes repeated Dispose calls harmless; PerformEventAction may also call it.
				if (!_disposed)
				{
					_disposed = true;

					DisconnectInstallationEvents(_installation);
				}
			}
		}

		#endregion

		/// <summary>
		/// Retry interval in milliseconds, used at start-up and again whenever a ping or a
		/// connection attempt fails.
		/// </summary>
		private const int InitialRetryDelay = 1000;
		private const string LogArea = "template.handler";

		/// <summary>
		/// Timer interval in milliseconds once a connection is set up; each tick then only pings
		/// the service and may request an update.
		/// </summary>
		private const int RetryInterval = 60000;
		/// <summary>
		/// Static, so every handler instance in the process shares it. Only UpdateConfig sets it,
		/// so a modified event that arrives while it is off is ignored.
		/// </summary>
		private static bool _triggerRemoteDeployment;

		/// <summary>
		/// Guards _updateToken in UpdateConfig and ReleaseUpdateToken.
		/// </summary>
		private readonly object _padlock = new object();

		/// <summary>
		/// Serialises the null check and CreateInstallation, because timer ticks and watcher
		/// callbacks can both reach TryCreateInstallation.
		/// </summary>
		private readonly object _installationPadlock = new object();

		private ConfigurationEventProxy _configurationEventProxy;

		
		private MelmetoDeclaration _declaration;
		
		
		private MelmetoInstallation _installation;
		
		private Timer _installationCreationTimer;

		/// <summary>
		/// Template-actions timestamp last acted on; null when no template library was found or no
		/// time was recorded.
		/// </summary>
		private DateTime? _lastUpdate;
		
		/// <summary>
		/// Token of the outstanding update request; while it is non-null, further UpdateConfig
		/// calls return at once.
		/// </summary>
		private Guid? _updateToken;

		private TemplateEditorConfigWatcher _watcher;

		public TemplateConfigHandler()
		{
			ExDebug.Print("template.config.handler", () => "ctor");

			MonitorTemplateEditorConfig();
		}

		public MelmetoDeclaration Declaration
		{
			get
			{
				// Created lazily on first use; if Create returns null, each later access tries
				// again.
				return _declaration ?? (_declaration = MelmetoDeclaration.Create());
			}
		}

		/// <summary>
		/// Sleeps 3, 6, 12 and 24 seconds in turn, checking for the file after each of the first
		/// three sleeps, so it waits at most 45 seconds. It then pulses the waiting caller whether
		/// or not the file appeared.
		/// </summary>
		private static void WaitForPath(string path, object padlock)
		{
			ExDebug.Print("TemplateConfigHandler.WaitForPath.locked", new { path }.ToString);

			var retryCount = 0;
			var delay = 3000;

			do
			{
				Thread.Sleep(delay);
				delay *= 2;
			} while (retryCount++ < 3 && !File.Exists(path));

			lock (padlock)
			{
				Monitor.Pulse(padlock);
			}

			ExDebug.Print("TemplateConfigHandler.WaitForPath.locked.ok", new { path }.ToString);
		}

		/// <summary>
		/// Returns at once if the file exists. Otherwise it blocks on a private lock object until a
		/// thread-pool worker pulses it, then reports whether the file exists now. Example: a file
		/// that appears 5 seconds in is seen after the 6-second sleep, about 9 seconds in.
		/// </summary>
		private static bool WaitForPath(string path)
		{
			ExDebug.Print("TemplateConfigHandler.WaitForPath", new { path }.ToString);

			if (File.Exists(path)) return true;

			var padlock = new object();

			ThreadPool.QueueUserWorkItem(_ => WaitForPath(path, padlock));

			lock (padlock)
			{
				Monitor.Wait(padlock);
			}

			var fileExists = File.Exists(path);

			ExDebug.Print("TemplateConfigHandler.WaitForPath.ok", new { path, fileExists }.ToString);

			return fileExists;
		}

		/// <summary>
		/// Disposes any old event proxy, waits for the remoting config, and connects to the
		/// MelmetoInstallation endpoint on its port. Every failure is logged and leaves
		/// _installation null, so the next timer tick tries again.
		/// </summary>
		private void CreateInstallation()
		{
			ExDebug.Print("TemplateConfigHandler", () => "create installation");

			try
			{
				if (Declaration == null)
				{
					ExDebug.Print("TemplateConfigHandler", () => "create installation - null declaration");

					return;
				}

				// The old proxy still holds subscriptions on the previous installation and is
				// released before a new one is made.
				if (_configurationEventProxy != null)
				{
					ExDebug.Print("TemplateConfigHandler", () => "create installation - disposing event proxy");

					_configurationEventProxy.Dispose();
					_configurationEventProxy = null;
				}

				var configPath = Path.Combine(Declaration.GetFunctionFolder("Configs"), "Configuration.Remoting.config");

				if (!WaitForPath(configPath))
				{
					const string description = "The remoting configuration file was not found";

					ExDebug.Print("TemplateConfigHandler", new { description, configPath }.ToString);

					// Caught by the outer catch below, which logs it and clears _installation; the
					// caller sees no exception.
					throw new FileNotFoundException(description, configPath);
				}

				var remotingData = RemotingData.Create(configPath);

				var type = typeof(MelmetoInstallation);

				var url = string.Format(
					"tcp://127.0.0.1:{0}/Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoInstallation",
					remotingData.Port);

				// Activator.GetObject only builds a client proxy; nothing is sent to the service
				// until the event subscription below.
				_installation = Activator.GetObject(type, url) as MelmetoInstallation;

				try
				{
					if (_installation != null)
					{
						_configurationEventProxy = new ConfigurationEventProxy(this, _installation);
					}

					// Reached whenever subscribing did not throw; it slows the timer to
					// RetryInterval.
					_installationCreationTimer.Interval = RetryInterval;
				}
				catch (SocketException ex)
				{
					ExDebug.Print("TemplateConfigHandler", new { ex, configPath, url }.ToString);

					_installation = null;
				}
			}
			catch (Exception ex)
			{
				ExDebug.Print("TemplateConfigHandler", new { ex }.ToString);

				_installation = null;
			}
		}

		/// <summary>
		/// Handles the reply to a successful update. With the flag off, the event only frees the
		/// token.
		/// </summary>
		private void MelmetoConfigurationModified(object sender, ConfigurationModifiedArgs e)
		{
			ReleaseUpdateToken(e.Token);

			if (_triggerRemoteDeployment == false)
			{
				ExDebug.Print("TemplateConfigHandler", () => "MelmetoConfigurationModified: Exit: _triggerRemoteDeployment = False");
				return;
			}

			// UpdateConfig detached this handler before sending. Removing it before adding it back
			// keeps it from being attached twice.
			if (_watcher != null)
			{
				_watcher.ConfigUpdated -= WatcherOnConfigUpdated;
				_watcher.ConfigUpdated += WatcherOnConfigUpdated;

				// While the remote template config file exists, another update is requested and
				// the flag stays set. Once the file is gone, the flag is cleared and the
				// deployment runs.
				if (_watcher.WatchedFileExists)
				{
					ExDebug.Print("TemplateConfigHandler", () => "MelmetoConfigurationModified: Before Update config");
					UpdateConfig();
				}
				else
				{
					ExDebug.Print("TemplateConfigHandler", () => "MelmetoConfigurationModified: Before Perform Remote Deployment");

					ExDebug.Print("TemplateConfigHandler", () => "MelmetoConfigurationModified: _triggerRemoteDeployment set to False");
					_triggerRemoteDeployment= false;

					PerformRemoteDeployment();
				}
			}
			else
			{
				// With no watcher there is no file to check, so the deployment runs straight away.
				_triggerRemoteDeployment = false;

				PerformRemoteDeployment();
			}
		}

		/// <summary>
		/// A failed save still frees the token, so a later change can request an update again.
		/// </summary>
		private void MelmetoConfigurationSaveError(object sender, ConfigurationSaveErrorArgs configurationSaveErrorArgs)
		{
			ReleaseUpdateToken(configurationSaveErrorArgs.Token);
		}

		private DateTime? GetTemplateConfigLastUpdate()
		{
			ExDebug.Print("template.config.handler", () => "GetTemplateConfigLastUpdate");

			var templateFolder = Declaration.GetTemplateLibrary;
			ExDebug.Print("template.config.handler", new { templateFolder }.ToString);

			if (string.IsNullOrEmpty(templateFolder))
			{
				ExDebug.Print("template.config.handler", () => "blank template library");
			
				return null;
			}

			var templateConfigWriter = new TemplateConfigWriter { TemplatePath = templateFolder };

			ExDebug.Print("template.config.handler", () => "getting last updated...");
			var templateConfigLastUpdate = templateConfigWriter.TemplateActionsLastUpdated();
			ExDebug.Print("template.config.handler", new { templateConfigLastUpdate }.ToString);

			return templateConfigLastUpdate;
		}

		private void MonitorTemplateEditorConfig()
		{
			ExDebug.Print("template.config.handler", () => "Read the last update time for the configuration file if it exists");
			// Sets the baseline for WatcherOnConfigUpdated, so a change event with an unchanged
			// timestamp is ignored.
			_lastUpdate = GetTemplateConfigLastUpdate();

			var templateFolder = Declaration.GetTemplateLibrary;

			if (string.IsNullOrEmpty(templateFolder))
			{
				ExDebug.Print("template.config.handler", () => "not monitoring - no template library");
			}
			else
			{
				_watcher = new TemplateEditorConfigWatcher(templateFolder);
				_watcher.ConfigUpdated += WatcherOnConfigUpdated;
			}
			
			ExDebug.Print("template.config.handler", () => "Spin round check the configuration change events are connected");
			// The first connection attempt runs about a second later on a timer thread, so the
			// constructor does not block in WaitForPath.
			_installationCreationTimer = new Timer { Interval = InitialRetryDelay };
			_installationCreationTimer.Elapsed += RemotingTimerElapsed;
			_installationCreationTimer.Start();

			ExDebug.Print("template.config.handler", () => "MonitorTemplateEditorConfig done");
		}

		/// <summary>
		/// Requires _installation to be set; it passes the remote installation's non-hosted
		/// configuration and that configuration's settings to a new RemoteDeploymentHandler.
		/// </summary>
		private void PerformRemoteDeployment()
		{
			ExDebug.Print("TemplateConfigHandler", () => "PerformRemoteDeployment: Before RemoteDeploymentHandler creation");
			var remoteDeploymentHandler = new RemoteDeploymentHandler();
			remoteDeploymentHandler.Deploy(_installation.NonHostedConfiguration, _installation.NonHostedConfiguration.ConfigurationSettings);

		}

		/// <summary>
		/// Clears the token only when it matches the outstanding one, so a late reply to an earlier
		/// request cannot free a newer one.
		/// </summary>
		private void ReleaseUpdateToken(Guid token)
		{
			lock (_padlock)
			{
				if (_updateToken == token)
				{
					_updateToken = null;
				}
			}
		}

		/// <summary>
		/// Stopping the timer keeps ticks from overlapping while an attempt blocks, which can take
		/// up to 45 seconds in WaitForPath. Restarting it uses whatever interval the attempt left.
		/// </summary>
		private void RemotingTimerElapsed(object sender, ElapsedEventArgs e)
		{
			ExDebug.Print("template.config.handler", () => "RemotingTimerElapsed");
			_installationCreationTimer.Stop();

			TryCreateInstallation();

			_installationCreationTimer.Start();
		}

		private bool TemplateSupportFilesExists()
		{
			ExDebug.Print("template.config.handler", () => "TemplateSupportFilesExists");
			var templateFileExists = new TemplateConfigWriter
			{
				TemplatePath = Declaration.GetTemplateLibrary
			}
			.ConfigFilesExist();
			ExDebug.Print("template.config.handler", new { templateFileExists }.ToString);
			return templateFileExists;
		}

		/// <summary>
		/// Connects if needed and then pings. Any exception drops the link and puts the timer back
		/// to one second. With triggerUpdate set, it also requests an update, except on a fresh
		/// remote-deployment install.
		/// </summary>
		private void TryCreateInstallation(bool triggerUpdate = true)
		{
			ExDebug.Print("template.config.handler", () => "TryCreateInstallation" + new { triggerUpdate, IsConfigExisting, IsRemoteDeploymentInstall });

			lock (_installationPadlock)
			{
				if (_installation == null)
				{
					CreateInstallation();
				}
			}

			try
			{
				if (_installation == null) return;

				_installation.PingBack();

				// Null only after UnmonitorTemplateEditorConfig, so no update is requested during
				// teardown.
				if (_installationCreationTimer == null) return;

				if (!triggerUpdate) return;

				if (IsFreshRemoteDeploymentInstall) return;

				var watcherExists = _watcher != null && _watcher.WatchedFileExists;

				// Example: a missing watched file with the support files present sends nothing,
				// while missing support files request an update whatever the watcher reports.
				if (watcherExists || !TemplateSupportFilesExists()) UpdateConfig();

			}
			catch (Exception)
			{
				_installation = null;

				if (_installationCreationTimer != null)
				{
					_installationCreationTimer.Interval = InitialRetryDelay;
				}
			}
		}
		/// <summary>
		/// True on a remote-deployment install whose template library has no config files yet.
		/// </summary>
		private bool IsFreshRemoteDeploymentInstall
		{
			get
			{
				return IsRemoteDeploymentInstall && IsConfigExisting == false;
			}
		}

		/// <summary>
		/// Reads RemoteDeploymentFolder under HKEY_LOCAL_MACHINE, the base path and Common. Any
		/// non-empty string marks a remote-deployment install, and a missing key or value reads as
		/// null, which gives false.
		/// </summary>
		private static bool IsRemoteDeploymentInstall
		{
			get
			{
				var registryBasePath = Information.GetRegistryBasePath();

				var branch = Path.Combine(Path.Combine("HKEY_LOCAL_MACHINE", registryBasePath), "Common");

				var remoteFolderKeyValue = Registry.GetValue(branch, "RemoteDeploymentFolder", null)
																			 as string;
				var isInstall = string.IsNullOrEmpty(remoteFolderKeyValue) == false;
				ExDebug.Print("template.config.handler", new {registryHive = @"HKEY_LOCAL_MACHINE", registryBasePath, registryKey = @"Common", registryPath = branch, remoteFolderKeyValue, isInstall}.ToString);
				return isInstall;
			}
		}

		private bool IsConfigExisting
		{
			get
			{
				var templateLibrary = Declaration.GetTemplateLibrary;
				ExDebug.Print("template.config.handler", new { templateLibrary }.ToString);
				if (string.IsNullOrEmpty(templateLibrary))
				{
					return false;
				}
				{
					var templateConfigWriter = new TemplateConfigWriter
					{
						TemplatePath = templateLibrary
					};
					return templateConfigWriter.ConfigFilesExist();
				}
			}
		}

		/// <summary>
		/// Nulling the fields lets TryCreateInstallation and MelmetoConfigurationModified see the
		/// teardown.
		/// </summary>
		private void UnmonitorTemplateEditorConfig()
		{

			if (_installationCreationTimer != null)
			{
				_installationCreationTimer.Stop();
				_installationCreationTimer.Dispose();
				_installationCreationTimer = null;
			}

			if (_watcher != null)
			{
				_watcher.ConfigUpdated -= WatcherOnConfigUpdated;
				_watcher.Dispose();
				_watcher = null;
			}
		}

		/// <summary>
		/// Only one update request is outstanding at a time; the token is held until the service
		/// reports success or a save error, until all retries fail, or until it finds no installation.
		/// </summary>
		private void UpdateConfig()
		{
			ExDebug.Print("config.service", () => "Update Config Triggered");

			const int maxRetries = 3;
			int retryCount = maxRetries;

			Guid token;
			lock (_padlock)
			{
				// If a request is already outstanding, nothing is sent.
				if (_updateToken.HasValue) return;

				token = _updateToken ?? (_updateToken = Guid.NewGuid()).Value;
			}

			bool retry;

			do
			{
				retry = false;

				try
				{
					// The link may have dropped since the caller checked, so the token is freed
					// rather than left blocking future updates.
					if (_installation == null)
					{
						ReleaseUpdateToken(token);
						break;
					}

					if (_watcher != null)
					{
						// Change events are ignored until MelmetoConfigurationModified attaches
						// the handler again.
						_watcher.ConfigUpdated -= WatcherOnConfigUpdated;
					}

					ExDebug.Print("TemplateConfigHandler", () => "MelmetoConfigurationModified: _triggerRemoteDeployment set to True");
					_triggerRemoteDeployment = true;
					ExDebug.Print("config.service", () => string.Format("Trigger Remote Deployment: {0}", _triggerRemoteDeployment));

					if (_installation != null)
					{
						_installation.UpdateConfiguration(token);
					}
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(string.Format("TemplateConfigHandler: UpdateConfig exception: {0}", ex));

					// The counter is post-decremented from three. Failures one to three sleep a
					// second and retry, and the fourth gives up, so at most four attempts are
					// made.
					if (retryCount-- == 0)
					{
						ExDebug.Print("template.confighandler", () => "Failed to update config; aborting.");
						ReleaseUpdateToken(token);
						break;
					}

					Thread.Sleep(InitialRetryDelay);
					retry = true;
				}
			} while (retry);
		}

		/// <summary>
		/// Proceeds only if there was no recorded time, or the template actions timestamp differs
		/// from the recorded one; any other result is ignored.
		/// </summary>
		private void WatcherOnConfigUpdated(object sender, EventArgs eventArgs)
		{
			ExDebug.Print("TemplateConfigHandler", () => "WatcherOnConfigUpdated: Before Check");
			var timeNextUpdated = GetTemplateConfigLastUpdate();
			// Example: with a recorded time, a null or equal new time is dropped; with none
			// recorded, any result proceeds, even null.
			if (_lastUpdate != null)
			{
				if (timeNextUpdated == null || timeNextUpdated.Equals(_lastUpdate))
				{
					return;
				}
			}

			ExDebug.Print("TemplateConfigHandler", () => "WatcherOnConfigUpdated: Triggered");

			_lastUpdate = timeNextUpdated;

			// Connects if needed without sending its own update request, then requests the update
			// itself.
			TryCreateInstallation(false);
			UpdateConfig();
		}

		/// <summary>
		/// The event proxy is disposed, but that field and _installation keep their values.
		/// </summary>
		public void Dispose()
		{
			UnmonitorTemplateEditorConfig();

			if (_configurationEventProxy != null)
			{
				_configurationEventProxy.Dispose();
			}
		}
	}
}
