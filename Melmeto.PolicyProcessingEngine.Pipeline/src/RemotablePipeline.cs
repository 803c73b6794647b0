using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

namespace Melmeto.PolicyProcessingEngine.Pipeline
{
	/// <summary>
	/// The pipeline of a connector's host (a transport agent, the Outlook settings service), published over .NET
	/// Remoting TCP so that helper processes can reach it at GetRemoteURI.
	/// </summary>
	public class RemotablePipeline : ProcessingPipeline
	{
		private const string ChannelName = "RemotablePipelineChannel";
		private static readonly object s_ChannelLock = new object();
		private static int s_Port;

		private readonly string _uri;

		public RemotablePipeline(Guid connectorId)
			: base(connectorId)
		{
			_uri = string.Format("Melmeto.Pipeline.{0}", connectorId);
			ConfigureRemoting();
			RemotingServices.Marshal(this, _uri);
		}

		public string GetRemoteURI(string machineName)
		{
			return string.Format("tcp://{0}:{1}/{2}", machineName, s_Port, _uri);
		}

		public override void Dispose()
		{
			Common.LifetimeManagement.Disconnect(this);
			base.Dispose();
		}

		/// <summary>
		/// One channel per process on a free port.
		/// </summary>
		private static void ConfigureRemoting()
		{
			lock (s_ChannelLock)
			{
				if (ChannelServices.GetChannel(ChannelName) != null)
				{
					return;
				}

				IDictionary properties = new Hashtable();
				properties["name"] = ChannelName;
				properties["port"] = 0;
				var provider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
				var channel = new TcpChannel(properties, null, provider);
				ChannelServices.RegisterChannel(channel, false);
				s_Port = new Uri(((ChannelDataStore)channel.ChannelData).ChannelUris[0]).Port;
			}
		}
	}
}
