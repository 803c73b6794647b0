using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using Melmeto.Diagnostics;

namespace Melmeto.PolicyProcessingEngine.Pipeline
{
	[Obsolete]
	public class RemotableOperationMaster : OperationMaster
	{
		private static readonly string uriBase = "Melmeto.";

		private readonly object syncLock = new object();

		public RemotableOperationMaster()
		{
		}

		public RemotableOperationMaster(MelmetoDeclaration declaration, string name)
			: base(name)
		{
			ConfigureRemoting(declaration);
		}

		public static RemotableOperationMaster GetRemoteOperationMaster(string machineName, MelmetoDeclaration declaration)
		{
			try
			{
				string uri = GetRemoteURI(machineName, declaration);

				RemotableOperationMaster om = (RemotableOperationMaster)Activator.GetObject(typeof(RemotableOperationMaster), uri);
				// Activator.GetObject only builds a proxy, so reading Name makes a real call, and
				// an unreachable server throws here and yields null.
				string _ = om.Name;

				return om;
			}
			catch (Exception)
			{
			}

			return null;
		}

		private static string GetBaseURI(MelmetoDeclaration declaration)
		{
			// Because uriBase already ends in a dot, the URI has two dots before the release id,
			// as in Melmeto..<id>; server and client both build it here, so they match.
			return string.Format("{0}.{1}", uriBase, declaration.ReleaseInformation.ReleaseId.ToString());
		}

		private static string GetRemoteURI(string machineName, MelmetoDeclaration declaration)
		{
			try
			{
				RemotingData data = GetRemotingData(declaration);

				return string.Format("tcp://{0}:{1}/{2}", machineName, data.Port.ToString(), GetBaseURI(declaration));
			}
			catch (Exception)
			{
			}

			return string.Empty;
		}

		private static RemotingData GetRemotingData(MelmetoDeclaration declaration)
		{
			return RemotingData.Create(GetRemotingDataFileName(declaration));
		}

		private static string GetRemotingDataFileName(MelmetoDeclaration declaration)
		{
			return Path.Combine(declaration.GetFunctionFolder("Configs"), "OperationMaster.Remoting.config");
		}

		private void ConfigureRemoting(MelmetoDeclaration declaration)
		{
			lock (syncLock)
			{
				int port = 8421;

				for (int i = 0; i < 128; i++)
				{
					IChannel channel = null;
					try
					{
						// The port alternates around 8421: i=0 keeps 8421, then 8420, 8422, 8419,
						// 8423 and so on.
						if ((i % 2) == 0)
						{
							port += i;
						}
						else
						{
							port -= i;
						}
						IServerChannelSinkProvider provider = new BinaryServerFormatterSinkProvider()
						{
							TypeFilterLevel = TypeFilterLevel.Full
						};
						IDictionary channelProperties = new Hashtable();
						channelProperties["name"] = string.Format("RemotableOperationMasterChannel - {0}", declaration.ReleaseInformation.ReleaseId.ToString());
						channelProperties["port"] = port;
						channelProperties["useIPAddress"] = false;
						channel = new TcpChannel(channelProperties, null, provider);
						ChannelServices.RegisterChannel(channel, false);
						// The port goes to the same file GetRemoteURI reads, so clients can find
						// the server.
						new RemotingData(port).Write(GetRemotingDataFileName(declaration));
						RemotingServices.Marshal(this, GetBaseURI(declaration));
						return;
					}
					catch (Exception)
					{
						// Only a channel that actually got registered is removed before the next
						// port is tried.
						if (channel != null && Array.IndexOf(ChannelServices.RegisteredChannels, channel) >= 0)
						{
							ChannelServices.UnregisterChannel(channel);
						}
						// After the last attempt the exception is rethrown instead of being
						// swallowed.
						if (i >= 127)
						{
							throw;
						}
					}
				}
			}
		}
	}
}
