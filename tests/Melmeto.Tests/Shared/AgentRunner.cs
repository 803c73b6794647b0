using System;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;

namespace Melmeto.Tests.Shared
{
	/// <summary>
	/// Runs inside a ProgramDomain as the transport server does: P1 (the configuration service) runs, a client sets the
	/// configuration and saves it, and the transport host runs an input folder's messages through an agent factory.
	/// </summary>
	public class AgentRunner : MarshalByRefObject
	{
		/// <summary>Starts P1 as the service host does (OnStart).</summary>
		public static ServiceBase StartService()
		{
			var service = (ServiceBase)Assembly.Load( "Melmeto.PolicyProcessingEngine.ConfigurationService" )
				.CreateInstance( "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService" );
			service.GetType().GetMethod( "OnStart", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( service, new object[] { new string[0] } );
			return service;
		}

		public static void StopService( ServiceBase service )
		{
			service.GetType().GetMethod( "OnStop", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( service, null );
		}

		/// <summary>Saves the configuration through the client and waits (a minute at most) until P1 tells its clients.</summary>
		public static void Save( MelmetoInstallation client, MelmetoConfiguration configuration )
		{
			var changed = new ManualResetEvent( false );
			client.ClientConfigurationChanged += ( sender, args ) => changed.Set();
			client.SaveConfiguration( configuration, Guid.NewGuid() );
			changed.WaitOne( 60000 );
		}

		/// <summary>
		/// P1 runs; a client's configuration is set by configure and saved, unless configure gives a result of its own;
		/// then the transport host runs the input folder through the agent factory. Gives the files written.
		/// </summary>
		protected static string[] Run( string agentAssembly, string factoryType, string inputFolder, string outputFolder, Func<MelmetoConfiguration, string[]> configure )
		{
			Melmeto.DirectoryServices.DirectoryServerSettings.Server = "127.0.0.1:3890";
			ServiceBase service = StartService();
			try
			{
				using( var client = new MelmetoInstallation() )
				{
					MelmetoConfiguration configuration = client.Configuration;
					string[] result = configure( configuration );
					if( result != null )
						return result;
					Save( client, configuration );
				}
				return TransportHost.Program.Run( agentAssembly, factoryType, inputFolder, outputFolder ).ToArray();
			}
			finally
			{
				StopService( service );
			}
		}
	}
}
