using System;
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

		/// <summary>What runs in the domain stops before it is unloaded.</summary>
		protected virtual void Stop()
		{
		}

		public void Dispose()
		{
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
