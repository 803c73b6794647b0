using System;
using System.ServiceProcess;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Collections;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.ComponentModel;
using System.Windows.Forms;
namespace Melmeto.PolicyProcessingEngine.ConfigurationService
{
    public class MelmetoConfigurationService : ServiceBase
    {
		private IContainer components;

		public MelmetoConfigurationService()
		{
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

			InitializeComponent();
			if (!DesignMode)
			{
				MelmetoDeclaration declaration = MelmetoDeclaration.Create();
				ServiceName = declaration.ConfigurationServiceName;
				Log.ProductName = declaration.ProductAdaptorDeclaration.ProductAdaptor.ProductName;
			}
		}

		void ConfigureRemoting()
		{
			MelmetoDeclaration decl = MelmetoDeclaration.Create();
			string configurationLocation = Path.Combine(decl.GetFunctionFolder("Configs"), "MelmetoInstallation.Server.config");

			if(File.Exists(configurationLocation))
			{
				//Configure Remoting through a availble configuration file
				RemotingConfiguration.Configure(configurationLocation, false);
			}
			else
			{
				// The allocated port may be in use, try new allocation across
				// 128

				int port = decl.ConfigurationServicePort;

				for(int offset = 0; offset < 128; offset ++)
				{
					TcpChannel channel = null;
					bool registered = false;
					try
					{
						// Create the BinaryServerFormatterSinkProvider - used to
						//  serialize the communications (a new one per attempt: a channel
						//  that failed keeps the one it was given linked into its chain)
						BinaryServerFormatterSinkProvider binaryCustomFormatter
							= new BinaryServerFormatterSinkProvider();
						binaryCustomFormatter.TypeFilterLevel = TypeFilterLevel.Full;

						if(offset % 2 == 0)
						{
							port = port + offset;
						}
						else
						{
							port = port - offset;
						}

						// Create properties for the the TcpChannel -> incoming port,
						//  ip address, etc.
						IDictionary serverChannelProperties = new Hashtable();
						serverChannelProperties["name"]
							= "ServerChannel";

						serverChannelProperties["port"]
							= port;

						serverChannelProperties["useIPAddress"]
							= false;

						// Create the TcpChannel which will allow remoting objects also in
						//  have an address allowing other machines to remote here.
						channel
							= new TcpChannel(serverChannelProperties,
							null, //  Client channel uses the default formatter, so set to null
							binaryCustomFormatter);
                
						// Register the TcpChannel
						ChannelServices.RegisterChannel(channel, false);
						registered = true;

						// Register a well known service type
						RemotingConfiguration.RegisterWellKnownServiceType(
							typeof(MelmetoInstallation),
							"Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoInstallation",
							WellKnownObjectMode.Singleton);

						RemotingData data = new RemotingData(port);
						data.Write(Path.Combine(decl.GetFunctionFolder("Configs"), "Configuration.Remoting.config"));

						EventLog.WriteEntry(String.Format("Operating on Port {0}", port.ToString()));
					}
					catch(Exception e)
					{
						if(registered)
						{
							ChannelServices.UnregisterChannel(channel);
						}
						if(offset >= 127)
						{
							EventLog.WriteEntry(String.Format("Failed to configure remoting {0}",
								e.ToString()));
							throw;
						}
						continue;
					}
					// gone through ok, stop
					break;
				}
			}
		}

		/// <summary>
		/// The Main Thread: This is where your Service is Run.
		/// </summary>
		protected override void OnStart(string[] args)
		{
			ConfigureRemoting();
		}
 
		protected override void OnStop()
		{
		}

		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if (e.ExceptionObject != null)
				Log.LogWarning(e.ExceptionObject.ToString());
		}

		private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			Log.LogError(e.Exception);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ServiceName = "Melmeto Configuration Service";
		}
	}
}
