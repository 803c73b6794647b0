using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using Melmeto.Common;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine.ConfigurationService;

namespace Melmeto.PolicyProcessingEngine.ConfigurationClient
{
	/// <summary>
	/// The client of the configuration service. It reaches the service's MelmetoInstallation over
	/// .NET Remoting TCP on 127.0.0.1, at the port the service wrote to
	/// Configs/Configuration.Remoting.config, keeps a local copy of the configuration, saves changes
	/// back through the service and raises ClientConfigurationChanged when the service reports a
	/// saved configuration. The served class is in the service's assembly, which builds on this
	/// one, so it is reached by its name.
	/// </summary>
	public class MelmetoInstallation : IDisposable, IHostedConfigurationProvider
	{
		private const string ServiceTypeName = "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoInstallation, Melmeto.PolicyProcessingEngine.ConfigurationService";
		private const string ServiceUri = "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoInstallation";
		private const string ClientChannelName = "ConfigurationClientChannel";
		private static readonly object s_ChannelLock = new object();

		public delegate void ClientConfigurationChangedHandler(object sender, ClientConfigurationChangedEventArgs args);

		private readonly object _lock = new object();
		private readonly MelmetoDeclaration _declaration;
		private readonly Type _serviceType;
		private readonly object _service;
		private MelmetoConfiguration _configuration;
		private OperationMaster _operationMaster;
		private ConfigurationEventSink _sink;
		private Delegate _modifiedHandler;
		private ClientConfigurationChangedHandler _clientConfigurationChanged;
		private bool _disposed;

		/// <summary>
		/// Finds the service; it is first called when something is read or an event handler added.
		/// </summary>
		public MelmetoInstallation()
		{
			_declaration = MelmetoDeclaration.Create();

			string remotingFile = Path.Combine(_declaration.GetFunctionFolder("Configs"), "Configuration.Remoting.config");
			if (!File.Exists(remotingFile))
			{
				throw new MelmetoConfigurationCommunicationException(string.Format("The configuration service has not published its port: {0} was not found. Is the service running?", remotingFile));
			}

			try
			{
				RemotingData data = RemotingData.Create(remotingFile);
				EnsureChannel();
				_serviceType = Type.GetType(ServiceTypeName, true);
				_service = Activator.GetObject(_serviceType, string.Format("tcp://127.0.0.1:{0}/{1}", data.Port, ServiceUri));
			}
			catch (Exception e)
			{
				throw new MelmetoConfigurationCommunicationException(string.Format("Failed to connect to the configuration service: {0}", e.Message), e);
			}
		}

		/// <summary>
		/// Raised on a pool thread after the service saved a configuration; the configuration has
		/// been reloaded by then.
		/// </summary>
		public event ClientConfigurationChangedHandler ClientConfigurationChanged
		{
			add
			{
				lock (_lock)
				{
					if (_sink == null)
					{
						Subscribe();
					}
					_clientConfigurationChanged += value;
				}
			}
			remove
			{
				lock (_lock)
				{
					_clientConfigurationChanged -= value;
				}
			}
		}

		public MelmetoDeclaration Declaration
		{
			get { return _declaration; }
		}

		/// <summary>
		/// A local copy of the served configuration, fetched on first use.
		/// </summary>
		public MelmetoConfiguration Configuration
		{
			get
			{
				lock (_lock)
				{
					return _configuration ?? (_configuration = LoadConfiguration());
				}
			}
		}

		/// <summary>
		/// The service's own configuration (this service hosts no others).
		/// </summary>
		public MelmetoConfiguration NonHostedConfiguration
		{
			get { return Configuration; }
		}

		/// <summary>
		/// The service's operation log (a remote object).
		/// </summary>
		public OperationMaster OperationMaster
		{
			get { return _operationMaster ?? (_operationMaster = (OperationMaster)GetServiceProperty("OperationMaster")); }
		}

		public MelmetoSystemInformation SystemInformation
		{
			get { return (MelmetoSystemInformation)GetServiceProperty("SystemInformation"); }
		}

		/// <summary>
		/// Fetches the configuration from the service again.
		/// </summary>
		public MelmetoConfiguration ReloadConfiguration()
		{
			MelmetoConfiguration configuration = LoadConfiguration();
			lock (_lock)
			{
				_configuration = configuration;
			}
			return configuration;
		}

		public MelmetoConfiguration GetConfiguration(Guid configurationId)
		{
			MelmetoConfiguration configuration = NonHostedConfiguration;
			if (configuration.Id != configurationId)
			{
				throw new ArgumentException(string.Format("The configuration service holds no configuration {0}.", configurationId), "configurationId");
			}
			return configuration;
		}

		/// <summary>
		/// Sends the configuration to the service, which saves it, backs it up and reports the
		/// change (with the token) to every client.
		/// </summary>
		public void SaveConfiguration(MelmetoConfiguration configuration, Guid token)
		{
			using (var stream = new MemoryStream())
			{
				configuration.Save(stream);
				using (var payload = new ConfigurationPayloadStream(stream.ToArray()))
				{
					InvokeService("UpdateConfiguration", payload, token);
				}
			}
		}

		public IList<HostedConfiguration> GetHostedConfigurations()
		{
			return new List<HostedConfiguration>();
		}

		public HostedConfiguration FindHostedConfiguration(string root)
		{
			foreach (HostedConfiguration configuration in GetHostedConfigurations())
			{
				if (string.Equals(configuration.Root, root, StringComparison.OrdinalIgnoreCase))
				{
					return configuration;
				}
			}
			return null;
		}

		public HostedConfiguration FindHostedConfiguration(Guid id)
		{
			foreach (HostedConfiguration configuration in GetHostedConfigurations())
			{
				if (configuration.Id == id)
				{
					return configuration;
				}
			}
			return null;
		}

		public void Dispose()
		{
			lock (_lock)
			{
				if (_disposed)
				{
					return;
				}
				_disposed = true;
				_clientConfigurationChanged = null;
			}

			if (_sink != null)
			{
				try
				{
					_serviceType.GetEvent("MelmetoConfigurationModified").GetRemoveMethod().Invoke(_service, new object[] { _modifiedHandler });
				}
				catch (TargetInvocationException)
				{
					// The service has gone; it keeps no handler then.
				}
				LifetimeManagement.Disconnect(_sink);
				_sink = null;
			}
		}

		private MelmetoConfiguration LoadConfiguration()
		{
			using (var stream = new MemoryStream())
			{
				InvokeService("GetConfigurationStream", stream);
				stream.Position = 0;
				return MelmetoConfiguration.Create(stream, _declaration, false);
			}
		}

		private void Subscribe()
		{
			var sink = new ConfigurationEventSink(this);
			EventInfo modified = _serviceType.GetEvent("MelmetoConfigurationModified");
			Delegate handler = Delegate.CreateDelegate(modified.EventHandlerType, sink, typeof(ConfigurationEventSink).GetMethod("ConfigurationModified"));
			try
			{
				// Through the add method: Mono's EventInfo.AddEventHandler calls it past the remoting proxy.
				modified.GetAddMethod().Invoke(_service, new object[] { handler });
			}
			catch (TargetInvocationException e)
			{
				LifetimeManagement.Disconnect(sink);
				throw new MelmetoConfigurationCommunicationException(string.Format("Failed to connect to the configuration service: {0}", e.InnerException.Message), e.InnerException);
			}
			_sink = sink;
			_modifiedHandler = handler;
		}

		private void OnConfigurationModified(Guid token)
		{
			try
			{
				ClientConfigurationChangedHandler handler;
				lock (_lock)
				{
					if (_disposed)
					{
						return;
					}
					handler = _clientConfigurationChanged;
				}

				MelmetoConfiguration configuration = ReloadConfiguration();

				if (handler != null)
				{
					handler(this, new ClientConfigurationChangedEventArgs(configuration.Id, token));
				}
			}
			catch (Exception e)
			{
				e.Log("Failed to take up the changed configuration");
			}
		}

		private object GetServiceProperty(string name)
		{
			try
			{
				// Through the getter: Mono's PropertyInfo.GetValue reads past the remoting proxy.
				return _serviceType.GetProperty(name).GetGetMethod().Invoke(_service, null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		private object InvokeService(string name, params object[] args)
		{
			try
			{
				return _serviceType.GetMethod(name).Invoke(_service, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>
		/// One TCP channel per process, on a free port of 127.0.0.1, through which the service
		/// calls the event sinks back.
		/// </summary>
		private static void EnsureChannel()
		{
			lock (s_ChannelLock)
			{
				if (ChannelServices.GetChannel(ClientChannelName) != null)
				{
					return;
				}

				IDictionary properties = new Hashtable();
				properties["name"] = ClientChannelName;
				properties["port"] = 0;
				properties["bindTo"] = "127.0.0.1";
				properties["machineName"] = "127.0.0.1";

				var serverProvider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
				ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);
			}
		}

		/// <summary>
		/// The saved configuration as it goes to the service: the service reads the stream it is given, and a stream
		/// read through a remoting proxy gives no data under Mono (the buffer of Read does not come back), so this
		/// one travels by value and the service reads a copy of its own.
		/// </summary>
		private sealed class ConfigurationPayloadStream : MemoryStream
		{
			public ConfigurationPayloadStream(byte[] data)
				: base(data, false)
			{
			}

			public override ObjRef CreateObjRef(Type requestedType)
			{
				return new ByValueObjRef(ToArray());
			}
		}

		[Serializable]
		private sealed class ByValueObjRef : ObjRef
		{
			private readonly byte[] _data;

			public ByValueObjRef(byte[] data)
			{
				_data = data;
			}

			private ByValueObjRef(SerializationInfo info, StreamingContext context)
			{
				_data = (byte[])info.GetValue("data", typeof(byte[]));
			}

			public override void GetObjectData(SerializationInfo info, StreamingContext context)
			{
				info.SetType(typeof(ByValueObjRef));
				info.AddValue("data", _data);
			}

			public override object GetRealObject(StreamingContext context)
			{
				return new MemoryStream(_data, false);
			}
		}

		/// <summary>
		/// Handed to the service as the target of its MelmetoConfigurationModified event.
		/// </summary>
		public sealed class ConfigurationEventSink : MarshalByRefObject
		{
			private readonly MelmetoInstallation _owner;

			internal ConfigurationEventSink(MelmetoInstallation owner)
			{
				_owner = owner;
			}

			/// <summary>
			/// Called by the service with its ConfigurationModifiedArgs; returns at once so the
			/// service goes on with its save.
			/// </summary>
			public void ConfigurationModified(object sender, EventArgs args)
			{
				var token = (Guid)args.GetType().GetProperty("Token").GetValue(args, null);
				ThreadPool.QueueUserWorkItem(_ => _owner.OnConfigurationModified(token));
			}

			public override object InitializeLifetimeService()
			{
				return LifetimeManagement.SingletonPattern(this);
			}
		}
	}
}
