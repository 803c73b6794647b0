using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;

namespace Melmeto.Tests.Shared
{
	/// <summary>
	/// An application domain laid out as an installation's: its program folder a copy of the test binaries (by default
	/// under Root, a temp folder of its own) with a declaration of the test's; the services and agents run in it as in
	/// their own process, and their clients read the declaration there as in theirs. Disposing unloads it and deletes Root.
	/// </summary>
	public class ProgramDomain : IDisposable
	{
		private AppDomain m_Domain;

		/// <param name="app">A program folder to use instead of a new copy under Root.</param>
		public ProgramDomain( string prefix, string app = null )
		{
			Root = Path.Combine( Path.GetTempPath(), prefix + Guid.NewGuid().ToString( "N" ) );
			App = app ?? CopyBinaries( Path.Combine( Root, "app" ) );
		}

		public string Root { get; private set; }

		public string App { get; private set; }

		/// <summary>A new folder with a copy of the test binaries.</summary>
		public static string CopyBinaries( string folder )
		{
			Directory.CreateDirectory( folder );
			foreach( string file in Directory.GetFiles( AppDomain.CurrentDomain.BaseDirectory ) )
				File.Copy( file, Path.Combine( folder, Path.GetFileName( file ) ) );
			return folder;
		}

		/// <summary>
		/// The program folder's declaration (or, given a product, that product's, installed in its place) with its data
		/// under Root/data and P1 on a free port, as edit leaves it.
		/// </summary>
		public void WriteDeclaration( Action<XmlDocument> edit, string product = null )
		{
			string file = Path.Combine( App, "MelmetoDeclaration.Config" );
			var declaration = new XmlDocument();
			declaration.Load( product == null ? file : PolicyEngine.ProductDeclaration.Path( product ) );
			declaration.DocumentElement["BaseFolder"].InnerText = Path.Combine( Root, "data" );
			var listener = new TcpListener( IPAddress.Loopback, 0 );
			listener.Start();
			declaration.DocumentElement["ConfigurationServicePort"].InnerText = ( (IPEndPoint)listener.LocalEndpoint ).Port.ToString();
			listener.Stop();
			edit( declaration );
			declaration.Save( file );
		}

		/// <summary>Of the declaration's connectors, their capabilities and features, the feature providers and the jobs, those whose Id is one of ids.</summary>
		public static void Keep( XmlDocument declaration, params Guid[] ids )
		{
			Keep( declaration, element => ids.Contains( new Guid( element["Id"].InnerText ) ) );
		}

		/// <summary>Of the declaration's connectors, their capabilities and features, the feature providers and the jobs, those keep keeps.</summary>
		public static void Keep( XmlDocument declaration, Predicate<XmlElement> keep )
		{
			foreach( XmlElement element in declaration.SelectNodes( "//ConnectorDeclaration|//ConnectorDeclaration/CapabilityDeclarations/CapabilityDeclaration"
				+ "|//ConnectorDeclaration/FeatureDeclarations/FeatureDeclaration|//FeatureProviderDeclaration|//JobDefinitionDeclaration" ).Cast<XmlElement>().ToList() )
				if( !keep( element ) )
					element.ParentNode.RemoveChild( element );
		}

		/// <summary>Opens the domain over the program folder (with the tests' configuration file where given) and makes a T in it.</summary>
		public T Open<T>( string name, bool configurationFile = false )
		{
			var setup = new AppDomainSetup { ApplicationBase = App };
			string configFile = Path.Combine( App, "Melmeto.Tests.dll.config" );
			if( configurationFile && File.Exists( configFile ) )
				setup.ConfigurationFile = configFile;
			m_Domain = AppDomain.CreateDomain( name, null, setup );
			return (T)m_Domain.CreateInstanceAndUnwrap( typeof( T ).Assembly.FullName, typeof( T ).FullName );
		}

		private Process m_Service;

		/// <summary>
		/// Starts a service of the program folder as the README does (mono-service, in a process of its own, so its
		/// clients reach it over TCP only) and waits until it listens on port.
		/// </summary>
		public void StartService( string exe, int port )
		{
			m_Service = Process.Start( new ProcessStartInfo( "mono-service", "--no-daemon -l:\"" + Path.Combine( Root, exe + ".lock" ) + "\" -d:\"" + App + "\" " + exe )
				{ UseShellExecute = false } );
			for( int i = 0; i < 600; i++ )
			{
				try
				{
					using( new TcpClient( "127.0.0.1", port ) )
						return;
				}
				catch( SocketException )
				{
					if( m_Service.HasExited )
						break;
					System.Threading.Thread.Sleep( 100 );
				}
			}
			throw new InvalidOperationException( exe + " did not start listening on " + port );
		}

		/// <summary>Stops the service started: as the system does (SIGTERM, OnStop runs), or at once (killed, as a crash).</summary>
		public void StopService( bool kill = false )
		{
			if( m_Service == null )
				return;
			if( kill )
				m_Service.Kill();
			else
				using( Process term = Process.Start( new ProcessStartInfo( "kill", m_Service.Id.ToString() ) { UseShellExecute = false } ) )
					term.WaitForExit();
			m_Service.WaitForExit( 60000 );
			m_Service.Dispose();
			m_Service = null;
		}

		/// <summary>What runs in the domain stops before it is unloaded.</summary>
		protected virtual void Stop()
		{
		}

		public void Dispose()
		{
			StopService( true );
			try
			{
				if( m_Domain != null )
				{
					Stop();
					AppDomain.Unload( m_Domain );
				}
			}
			catch( CannotUnloadAppDomainException )
			{
			}
			try
			{
				Directory.Delete( Root, true );
			}
			catch( IOException )
			{
			}
		}
	}
}
