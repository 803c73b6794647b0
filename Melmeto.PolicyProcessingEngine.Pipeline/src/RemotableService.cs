using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Melmeto.Common;
using Melmeto.Diagnostics;
using Melmeto.Diagnostics.Persistance;

namespace Melmeto.PolicyProcessingEngine.Pipeline
{
	/// <summary>
	/// A connector's background service that publishes itself over .NET Remoting TCP on the port of its settings,
	/// so the console's status panel can read its operation log (OperationMaster) at GetRemoteFullUrl.
	/// </summary>
	public abstract class RemotableService : MarshalByRefObject, IDisposable
	{
		private readonly object _syncLock = new object();
		private OperationMaster _operationMaster;
		private IChannel _channel;

		/// <param name="id">The declaration Id of the feature the service works for; it names the published object.</param>
		protected RemotableService(Guid id)
		{
			Id = id;
		}

		public Guid Id { get; private set; }

		/// <summary>
		/// The port the service is published on.
		/// </summary>
		public abstract uint Port { get; }

		/// <summary>
		/// Milliseconds the service last took to answer its work; readers use it to see the service is there.
		/// </summary>
		public long Latency { get; protected set; }

		protected abstract string OperationMasterName { get; }

		protected abstract string OperationMasterBaseFolder { get; }

		protected abstract TimeSpan RetentionPeriod { get; }

		protected abstract MelmetoConfiguration Configuration { get; }

		/// <summary>
		/// The service's operations, kept in daily files under OperationMasterBaseFolder for RetentionPeriod.
		/// </summary>
		public OperationMaster OperationMaster
		{
			get
			{
				lock (_syncLock)
				{
					if (_operationMaster == null)
					{
						var operationMaster = new OperationMaster(OperationMasterName);
						var items = new FilePersistance(OperationMasterBaseFolder, operationMaster);
						items.Retention.Enabled = true;
						items.Retention.TimeSpan = RetentionPeriod;
						items.Rollover.QuantizeTime = true;
						items.Rollover.TimeSpan = TimeSpan.FromHours(24);
						operationMaster.Items = items;
						_operationMaster = operationMaster;
					}
					return _operationMaster;
				}
			}
		}

		public static string GetRemoteFullUrl(string machineName, uint port, Guid id)
		{
			return string.Format("tcp://{0}:{1}/{2}", machineName, port, GetObjectUri(id));
		}

		public string GetRemoteURI(string machineName)
		{
			return GetRemoteFullUrl(machineName, Port, Id);
		}

		/// <summary>
		/// Publishes the service on Port (again, after a change of port).
		/// </summary>
		protected void ConfigureRemoting()
		{
			lock (_syncLock)
			{
				UnconfigureRemoting();

				IDictionary properties = new Hashtable();
				properties["name"] = string.Format("RemotableService - {0}", Id);
				properties["port"] = (int)Port;
				var provider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
				_channel = new TcpChannel(properties, null, provider);
				ChannelServices.RegisterChannel(_channel, false);
				RemotingServices.Marshal(this, GetObjectUri(Id));
			}
		}

		public virtual void Dispose()
		{
			lock (_syncLock)
			{
				UnconfigureRemoting();
			}
		}

		public override object InitializeLifetimeService()
		{
			return LifetimeManagement.SingletonPattern(this);
		}

		private void UnconfigureRemoting()
		{
			if (_channel != null)
			{
				LifetimeManagement.Disconnect(this);
				ChannelServices.UnregisterChannel(_channel);
				_channel = null;
			}
		}

		private static string GetObjectUri(Guid id)
		{
			return string.Format("Melmeto.Service.{0}", id);
		}
	}
}
