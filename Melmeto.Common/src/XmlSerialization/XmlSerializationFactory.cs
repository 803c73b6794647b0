using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace Melmeto.Common.XmlSerialization
{
	/// <summary>
	/// Provides methods for creating or updating a cache of <see cref="XmlSerializer"/> and then returning these cached serializers when requested.
	/// </summary>
	public class XmlSerializationFactory
	{
		/// <summary>
		/// A process-wide cache keyed by the MD5 of the type names; every access goes through the
		/// lock in FindCachedSerializer.
		/// </summary>
		private static readonly Dictionary<string, XmlSerializer> _cache = new Dictionary<string, XmlSerializer>();

		/// <summary>
		/// Returns the cached folder path where generated XmlSerializers can be found.
		/// </summary>
		public static string CachedAssemblyFolder { get; set; }

		/// <summary>
		/// Creates an inputObject that can serialize input objects of the specified <paramref name="typeofSerializer"/> type into XML documents and deserialize XML documents into object instances of the specified type.
		/// </summary>
		/// <param name="typeofSerializer">The <see cref="T:System.Type"/> of an object to serialize.</param>
		public static XmlSerializer Create( Type typeofSerializer )
		{
			return FindCachedSerializer( typeofSerializer, null, null, null, null );
		}

		/// <summary>
		/// Creates an inputObject that can serialize input objects of the specified <paramref name="type" /> into XML documents and deserialize XML
		/// documents into object instances of the specified type. Specifies the default namespace for all XML elements.
		/// </summary>
		/// <param name="type">The <see cref="T:System.Type"/> of an object to serialize.</param>
		/// <param name="defaultNamespace">The default namespace for all generated XML elements.</param>
		/// <returns></returns>
		public static XmlSerializer Create(Type type, string defaultNamespace)
		{
			return FindCachedSerializer( type, null, null, null, defaultNamespace);
		}

		/// <summary>
		/// Creates an inputObject that can serialize a specified inputObject into XML documents and deserialize XML documents into
		/// object instances of the specified type. You can specify an array of types to be recognized.
		/// </summary>
		/// <param name="typeofSerializer">The <see cref="T:Type" /> of an object to serialize.</param>
		/// <param name="extraTypes">An array of <see cref="T:Type" /> inputObjects to recognize during serialization or deserialization.</param>
		/// <returns></returns>
		public static XmlSerializer Create(Type typeofSerializer, Type[] extraTypes)
		{
			return FindCachedSerializer( typeofSerializer, null, extraTypes, null, null );
		}

		/// <summary>
		/// Creates an inputObject that can serialize a specified <paramref name="type" /> into XML documents and deserialize XML documents into
		/// instances of the specified type.
		/// </summary>
		/// <param name="type">The <see cref="T:System.Type" /> of an object to serialize.</param>
		/// <param name="overrides">An <see cref="XmlAttributeOverrides" /> that extends and overrides the behavior of the objects that are serialized or deserialized.</param>
		/// <returns></returns>
		public static XmlSerializer Create(Type type, XmlAttributeOverrides overrides)
		{
			return FindCachedSerializer( type, overrides, null, null, null );
		}

		/// <summary>
		/// Creates an inputObject that can serialize the specified <paramref name="type"/> into XML documents and deserialize XML documents into
		/// object instances of the specified type. Specifies the default (<see cref="XmlRootAttribute" />) for an XML root element.
		/// </summary>
		/// <param name="type">The <see cref="System.Type" /> of an object to serialize.</param>
		/// <param name="root">An <see cref="XmlRootAttribute" /> that represents the XML root element.</param>
		/// <returns></returns>
		public static XmlSerializer Create(Type type, XmlRootAttribute root)
		{
			return FindCachedSerializer( type, null, null, root, null );
		}

		/// <summary>
		/// Creates an inputObject that can serialize the specified <paramref name="type"/> into XML documents and deserialize XML documents into object
		/// instances of the specified type. Specifies an <see cref="XmlAttributeOverrides"/>.
		/// </summary>
		/// <param name="type">The <see cref="System.Type" /> of an object to serialize.</param>
		/// <param name="overrides">An <see cref="XmlAttributeOverrides" /> that extends and overrides the behavior of the objects that are serialized or deserialized.</param>
		/// <param name="extraTypes">An array of <see cref="T:System.Type" /> inputObjects to recognize during serialization or deserialization.</param>
		/// <param name="root">An <see cref="XmlRootAttribute" /> that represents the XML root element.</param>
		/// <param name="defaultNamespace">The default namespace of all XML elements in the XML document.</param>
		/// <returns></returns>
		public static XmlSerializer Create(Type type, XmlAttributeOverrides overrides, Type[] extraTypes, XmlRootAttribute root, string defaultNamespace)
		{
			return FindCachedSerializer( type, overrides, extraTypes, root, defaultNamespace );
		}

		/// <summary>
		/// Each generic argument is recursed into; every type, generic or not, adds its assembly's
		/// creation and write ticks, so rebuilding that assembly changes the name.
		/// </summary>
		private static void AddTypeInfo( StreamWriter sw, Type theType, bool includeAssemblyTimeStamps )
		{
			sw.Write( theType.AssemblyQualifiedName );

			if ( theType.IsGenericType )
			{
				foreach ( Type innerType in theType.GetGenericArguments() )
				{
					AddTypeInfo( sw, innerType, includeAssemblyTimeStamps );
				}
			}

			if ( includeAssemblyTimeStamps )
			{
				FileInfo fileInfo = new FileInfo( theType.Assembly.Location );
				sw.Write( fileInfo.CreationTime.Ticks );
				sw.Write( fileInfo.LastWriteTime.Ticks );
			}
		}

		private static XmlSerializer FindCachedSerializer(Type type, XmlAttributeOverrides overrides, Type[] extraTypes, XmlRootAttribute root, string defaultNamespace)
		{
			Dictionary<string, XmlSerializer> lockTarget = _cache;

			Monitor.Enter( lockTarget );
			try
			{
				// The key covers only the type and extraTypes, so calls that pass overrides, root or
				// defaultNamespace get a serializer built for their own options, outside the cache.
				if ( overrides != null || root != null || defaultNamespace != null )
					return new XmlSerializer( type, overrides, extraTypes == null ? new Type[0] : extraTypes, root, defaultNamespace );

				string key = GenerateSerializerKey( type, extraTypes, false );
				
				if ( !_cache.ContainsKey( key ) )
				{
					_cache[key] = GenerateSerializer( type, overrides, extraTypes, root, defaultNamespace, null, null );
				}

				return _cache[key];
			}
			finally
			{
				Monitor.Exit( lockTarget );
			}
		}

		/// <remarks>
		/// In theory we're supposed to be granting FileIOPermissions here.  However, our main application
		/// is a Full Trust console application which is capable of both running locally, and remotely
		/// on an Exchange server (via Powershell).
		/// 
		/// If we naively attempt to grant ourselves access to the application directory [which is what
		/// our call to GenerateAssembly() below implies], we will lock ourselves out when running under
		/// a remote Powershell context because we explicitly revoke the permission to read from local
		/// file systems.  Since we need the ability to read from the WAN, this is a trap.
		///
		/// To prevent this, we explicitly assert that we have Full Trust rights so that the compiled
		/// serializer will be able to access the filesystem.
		/// 
		/// At least in theory, the GenerateAssembly() call will grant the compiled serializer read/writes
		/// from the current [i.e. /bin or /app/bin] directory.
		/// </remarks>
		[PermissionSet( SecurityAction.Demand, Name = "FullTrust" )]
		private static XmlSerializer GenerateSerializer( Type type, XmlAttributeOverrides overrides, Type[] extraTypes, XmlRootAttribute root, string defaultNamespace, string location, System.Security.Policy.Evidence evidence )
		{
			try
			{
				string assemblyName = GenerateSerializerName( type, extraTypes );
				Assembly assembly = null;

				// An existing file is reused; a new one is compiled only when no DLL with this
				// type-and-timestamp name exists yet.
				if ( !File.Exists( assemblyName ) )
				{
					XmlReflectionImporter importer = new XmlReflectionImporter( overrides , defaultNamespace );

					if ( extraTypes != null )
					{
						foreach ( Type extraType in extraTypes )
						{
							importer.IncludeType( extraType );
						}
					}

					XmlMapping mapping = importer.ImportTypeMapping( type, root, defaultNamespace );

					CompilerParameters compilerParameters = new CompilerParameters
					{
						GenerateInMemory = false ,
						OutputAssembly = assemblyName,
						Evidence = evidence
					};

					Assembly currentReflectionAssembly = typeof( XmlSerializer ).Assembly;
					// XmlSerializerCompilerParameters.Create and TempAssembly.GenerateAssembly are
					// internal to System.Xml and reached only through reflection; if either is
					// missing, the exception falls through to the catch below.
					object cplocal = currentReflectionAssembly.GetType( "System.Xml.Serialization.XmlSerializerCompilerParameters" ).GetMethod( "Create", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof( CompilerParameters ), typeof( bool ) }, null ).Invoke( null, new object[] { compilerParameters, false } );

					MethodInfo generateMethod = currentReflectionAssembly.GetType( "System.Xml.Serialization.TempAssembly" ).GetMethod( "GenerateAssembly", BindingFlags.Static | BindingFlags.NonPublic );
					Hashtable tempAssemblyCache = new Hashtable();
					assembly = generateMethod.Invoke( null, new object[] { new[] { mapping }, new[] { type }, defaultNamespace, evidence, cplocal, null, tempAssemblyCache } ) as Assembly;
				}
				else
				{
					assembly = Assembly.LoadFile( assemblyName );
				}

				// Generated serializer assemblies expose this contract type; GetSerializer can
				// return null, so a single typed serializer is used as a second choice.
				XmlSerializerImplementation contract = Activator.CreateInstance( assembly.GetType( "Microsoft.Xml.Serialization.GeneratedAssembly.XmlSerializerContract" ) ) as XmlSerializerImplementation;
				XmlSerializer serializer = contract.GetSerializer( type );
				if ( serializer != null )
					return serializer;

				Hashtable serializers = contract.TypedSerializers;
				// More than one candidate is ambiguous, so a standard runtime-built XmlSerializer
				// is returned instead.
				if ( serializers.Count != 1 )
					return new XmlSerializer(type, overrides, extraTypes == null ? new Type[0] : extraTypes, root, defaultNamespace, location, evidence);

				IEnumerator en = serializers.Values.GetEnumerator();
				en.MoveNext();
				serializer = en.Current as XmlSerializer;

				return serializer;
			}
			catch (Exception)
			{
				// Any failure falls back to a standard runtime-built XmlSerializer; extraTypes
				// must not be null for this constructor.
				return new XmlSerializer(type, overrides, extraTypes == null ? new Type[0] : extraTypes, root, defaultNamespace, location, evidence);
			}
		}

		private static string GenerateSerializerKey( Type type, Type[] extraTypes, bool includeAssemblyTimeStamps )
		{
			using ( MemoryStream stream = new MemoryStream() )
			{
				using ( StreamWriter sw = new StreamWriter( stream ) )
				{
					AddTypeInfo( sw, type, includeAssemblyTimeStamps );

					if ( extraTypes != null )
					{
						foreach ( Type extraType in extraTypes )
						{
							AddTypeInfo( sw, extraType, includeAssemblyTimeStamps );
						}
					}

					sw.Flush();
					// The writer is flushed and the stream rewound, or ComputeHash would read
					// nothing.
					stream.Position = 0;

					byte[] buffer;
					using ( MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider() )
						buffer = provider.ComputeHash( stream );
					StringBuilder sb = new StringBuilder();
					foreach ( byte b in buffer )
					{
						// 16 MD5 bytes give a 32-character uppercase hex key, for example "0A1B…".
						sb.AppendFormat( "{0:X2}", b );
					}

					return sb.ToString();
				}
			}
		}

		private static string GenerateSerializerName( Type type, Type[] extraTypes )
		{
			StringBuilder sb = new StringBuilder();

			if ( string.IsNullOrEmpty( CachedAssemblyFolder ) )
			{
				// Defaults to the entry assembly's folder; GetEntryAssembly can be null when
				// called from unmanaged hosts.
				CachedAssemblyFolder = Path.GetDirectoryName( Assembly.GetEntryAssembly().Location );
			}

			sb.Append( CachedAssemblyFolder );

			if ( !CachedAssemblyFolder.EndsWith( Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal ) )
			{
				sb.Append( Path.DirectorySeparatorChar );
			}

			sb.Append( "XmlSerializer." );
			// Generic types use the short Name, for example "List`1", because FullName would embed
			// assembly-qualified arguments that are too long for a file name.
			sb.Append( type.IsGenericType ? type.Name : type.FullName );
			sb.Append( "_" );
			sb.Append( GenerateSerializerKey( type, extraTypes, true ) );
			sb.Append( ".dll" );
			return sb.ToString();
		}
	}
}
