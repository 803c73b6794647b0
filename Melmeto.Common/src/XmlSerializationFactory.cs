using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text;
using System.Xml.Serialization;
using Melmeto.Diagnostics;

namespace Melmeto.Common
{
    /// <summary>
    /// Optimized XML serialization factory to maximize performance and reduce out of memory issues
    /// </summary>
    /// <remarks>
    /// Serializer assemblies are cached so that they can be reused between instances of the same application.
    /// 
    /// Xml serialization has two major concerns, speed, the ability for the serializer to work (this includes a range of security issues).
    /// Fast XmlSerializer constructors unfortunately leak, so the XmlSerializationFactory provides pooled (and reused) assembly loading, 
    /// while the built cache is completely thread safe.
    /// </remarks>
    /// <remarks>
    /// XmlSerializer performance trouble shooting is well documented on the web, in summary these topics appear a lot
    /// 1) use XmlTextReader.Create(...)
    /// 2) ensure that the Serializer Dlls generated through caching your serializer and not those in temp
    /// 3) make it so the framework doesn't delete files in temp (see clr key group policy)
    /// 4) considerations for out of memory (due to AppDomain issue)
    /// </remarks>
    public class XmlSerializationFactory
    {
        /// <summary>
        ///   <para>Provides a static method to create instances of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class.</para>
        /// </summary>
        /// <param name="typeofSerializer">
        ///   <see cref="T:System.Type" />
        /// </param>
        /// <returns>A new instance of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class.</returns>
        public static XmlSerializer Create(Type typeofSerializer)
        {
            return FindCachedSerializer(typeofSerializer, null, null, null, null);
        }

        /// <summary>
        ///   <para>Provides a static method to create instances of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class that can serialize objects of the specified type into an XML document instance, using the specified default namespace.</para>
        /// </summary>
        /// <param name="defaultNamespace">The default namespace to use for all XML elements.</param>
        /// <param name="type">
        /// The XML <see cref="T:System.Type" /> that the <see cref="T:System.Xml.Serialization.XmlSerializer" /> can serialize.
        /// </param>
        /// <returns>A new instance of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class.</returns>
        public static XmlSerializer Create(Type type, string defaultNamespace)
        {
            return FindCachedSerializer(type, null, null, null, defaultNamespace);
        }

        /// <summary>
        ///   <para>Provides a static method to create instances of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class that can serialize an object of the specified type into an XML document instance incorporating the specified types.</para>
        /// </summary>
        /// <param name="extraTypes">
        ///   An <see cref="T:System.Array" /> of <see cref="T:System.Type" /> objects that identifies the derived types of the content of the <see cref="T:System.Xml.Serialization.XmlSerializer" />.
        /// </param>
        /// <param name="typeofSerializer">
        ///   <see cref="T:System.Type" />
        /// </param>
        /// <returns>A new instance of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class.</returns>
        public static XmlSerializer Create(Type typeofSerializer, Type[] extraTypes)
        {
            return FindCachedSerializer(typeofSerializer, null, extraTypes, null, null);
        }

        /// <summary>
        ///   <para>Provides a static method to create instances of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class that can serialize objects of the specified type into an XML document instance, using the specified overrides.</para>
        /// </summary>
        /// <param name="overrides">
        /// An <see cref="T:System.Xml.Serialization.XmlAttributeOverrides" /> that overrides any of the XML attributes that affect the serialization or deserialization of an object.
        /// </param>
        /// <param name="type">
        /// The XML <see cref="T:System.Type" /> that the <see cref="T:System.Xml.Serialization.XmlSerializer" /> can serialize.
        /// </param>
        /// <returns>A new instance of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class.</returns>
        public static XmlSerializer Create(Type type, XmlAttributeOverrides overrides)
        {
            return FindCachedSerializer(type, overrides, null, null, null);
        }

        /// <summary>
        ///   <para>Provides a static method to create instances of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class that can serialize an object of the specified type into an XML document instance incorporating the specified root element attribute.</para>
        /// </summary>
        /// <param name="type">
        /// The XML <see cref="T:System.Type" /> that the <see cref="T:System.Xml.Serialization.XmlSerializer" /> can serialize.
        /// </param>
        /// <param name="root">An <see cref="T:System.Xml.Serialization.XmlRootAttribute" />.</param>
        /// <returns>A new instance of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class.</returns>
        public static XmlSerializer Create(Type type, XmlRootAttribute root)
        {
            return FindCachedSerializer(type, null, null, root, null);
        }

        /// <summary>
        ///   <para>Provides a static method to create instances of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class that can serialize an object of the specified type into an XML document instance using the specified XML attribute overrides, an array of types to be serialized, an XML root element attribute, the location of types, and the default namespace.</para>
        /// </summary>
        /// <param name="overrides">
        /// An <see cref="T:System.Xml.Serialization.XmlAttributeOverrides" /> that overrides any of the XML attributes that affect the serialization or deserialization of an object.
        /// </param>
        /// <param name="extraTypes">
        ///   An <see cref="T:System.Array" /> of <see cref="T:System.Type" /> objects that identifies the derived types of the content of the <see cref="T:System.Xml.Serialization.XmlSerializer" />.
        /// </param>
        /// <param name="root">An <see cref="T:System.Xml.Serialization.XmlRootAttribute" />.</param>
        /// <param name="defaultNamespace">The default namespace to use for all XML elements.</param>
        /// <param name="type">
        /// The XML <see cref="T:System.Type" /> that the <see cref="T:System.Xml.Serialization.XmlSerializer" /> can serialize.
        /// </param>
        /// <returns>A new instance of the <see cref="T:System.Xml.Serialization.XmlSerializer" /> class.</returns>
        public static XmlSerializer Create(
            Type type,
            XmlAttributeOverrides overrides,
            Type[] extraTypes,
            XmlRootAttribute root,
            string defaultNamespace)
        {
            return FindCachedSerializer(type, overrides, extraTypes, root, defaultNamespace);
        }

        #region Properties 

        /// <summary>
        ///  Location where the cached assemblies are found / generated
        ///  this is normally the entry assembly but can be overridden to hoist the serializer cache into another directory (a helper dll may be handy here)
        /// </summary>
        public static string CachedAssemblyFolder { get; set; }

        #endregion

        #region Internal Methods

        
        /// <summary>
        /// One serializer per key for the life of the process; every access goes through a lock on
        /// this dictionary.
        /// </summary>
        private static Dictionary<String, XmlSerializer> _cache = new Dictionary<string, XmlSerializer>();


        // the main entry point to get a serializer
        private static XmlSerializer FindCachedSerializer(Type type, XmlAttributeOverrides overrides, Type[] extraTypes, XmlRootAttribute root, string defaultNamespace)
        {
            lock (_cache)
            {
                // The key covers the type, extraTypes, root and default namespace. Overrides have
                // no value identity, so calls with overrides are built each time.
                if (overrides != null)
                    return GenerateSerializer(type, overrides, extraTypes, root, defaultNamespace, null, null);
                var key = GenerateSerializerKey(type, extraTypes, false); // get cache key
                if (root != null)
                    key += "\0root\0" + root.ElementName + "\0" + (root.Namespace ?? "\u0001") + "\0" + root.DataType + "\0" + root.IsNullable;
                if (defaultNamespace != null)
                    key += "\0ns\0" + defaultNamespace;
                // Generation runs inside the lock, so concurrent callers wait rather than each
                // building the same assembly.
                if (!_cache.ContainsKey(key)) // wake up the cache if we don't have it
                    _cache[key] = GenerateSerializer(type, overrides, extraTypes, root, defaultNamespace, null, null);

                return _cache[key]; // done
            }
        }

        /// <summary>
        /// Writes the assembly-qualified name, then the name of each generic argument recursively.
        /// Timestamps are added for every type, using the file times of the declaring
        /// assembly.
        /// </summary>
        private static void AddTypeInfo(StreamWriter sw, Type theType, bool includeAssemblyTimeStamps)
        {
            sw.Write(theType.AssemblyQualifiedName);
            if (theType.IsGenericType)
            {
                var genericParameters = theType.GetGenericArguments();
                foreach (var genericParameter in genericParameters)
                    AddTypeInfo(sw, genericParameter, includeAssemblyTimeStamps);
            }
            if (includeAssemblyTimeStamps)
            {
                var asmInfo = new FileInfo(theType.Assembly.Location);
                DateTime creationTime = asmInfo.CreationTime;
                DateTime lastWriteTime = asmInfo.LastWriteTime;
                sw.Write(creationTime.Ticks);
                sw.Write(lastWriteTime.Ticks);
            }
        }

        /// <summary>
        /// With timestamps the key changes whenever a referenced assembly file is rebuilt, so a
        /// stale on-disk serializer is not reused. Without them the key stays stable for the
        /// in-memory cache.
        /// </summary>
        private static string GenerateSerializerKey(Type type, Type[] extraTypes, bool includeAssemblyTimeStamps)
        {
            using (var ms = new MemoryStream())
            using (var sw = new StreamWriter(ms))
            {
                // First, we write the base type information (with assembly timestamp)
                AddTypeInfo(sw, type, includeAssemblyTimeStamps);

                // Next, we add extra types (with timestamps)
                if (extraTypes != null)
                    foreach (var extraType in extraTypes)
                        AddTypeInfo(sw, extraType, includeAssemblyTimeStamps);

                // Next, we use MD5 to compute a hash value of the above stream content
                sw.Flush();
                // The stream must be rewound after Flush, or the hash would read nothing and every
                // key would be the same.
                ms.Position = 0;
                byte[] hashValue;
                using (var md5 = new MD5CryptoServiceProvider())
                    hashValue = md5.ComputeHash(ms);

                // Next, we turn the hash value into a string
                var sb = new StringBuilder();
                // 16 MD5 bytes become 32 uppercase hex characters.
                for (var i = 0; i < hashValue.Length; i++)
                    sb.AppendFormat("{0:X2}", hashValue[i]);

                // Done, return the string
                return sb.ToString();
            }
        }

        private static string GenerateSerializerName(Type type, Type[] extraTypes)
        {
            var retVal = new StringBuilder();

            // If the application assembly path is not set, we will use the entry assembly location to guess
            // the appliction path
            if (string.IsNullOrEmpty(CachedAssemblyFolder))
            {
                // Falls back to the entry assembly's folder on first use and stores it for later
                // calls. Assembly.GetEntryAssembly returns null when there is no managed entry
                // point.
                CachedAssemblyFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            }

            // Compute the pattern: XmlSerializer.[Type full name]_[hash value].dll
            retVal.Append(CachedAssemblyFolder);
            if (!CachedAssemblyFolder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                retVal.Append(Path.DirectorySeparatorChar);
            retVal.Append("XmlSerializer.");
            // A generic type's FullName contains its argument list, so only the short name goes
            // into the file name; the hash keeps names apart. Example: XmlSerializer.List`1_<32
            // hex>.dll.
            if (type.IsGenericType)
            {
                retVal.Append(type.Name);
            }
            else
            {
                retVal.Append(type.FullName);
            }
            retVal.Append("_");
            retVal.Append(GenerateSerializerKey(type, extraTypes, true));
            retVal.Append(".dll");
            return retVal.ToString();
        }

        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        private static XmlSerializer GenerateSerializer(
            Type type,
            XmlAttributeOverrides overrides,
            Type[] extraTypes,
            XmlRootAttribute root,
            string defaultNamespace,
            string location,
            Evidence evidence)
        {
            try
            {
                // The on-disk file name covers only the types, so requests with overrides, root or
                // namespace are built in memory.
                if (overrides != null || root != null || defaultNamespace != null)
                    return new XmlSerializer(type, overrides, extraTypes ?? new Type[0], root, defaultNamespace, location,
                                             evidence);
                var serializerPath = GenerateSerializerName(type, extraTypes);
                Assembly serializerAssembly = null;

                // If the file already exists it is loaded and not rebuilt; the timestamp hash in
                // its name ties it to the current assembly builds.
                if (!File.Exists(serializerPath))
                {
                    // Create a generating XmlSerializer
                    var xriImporter = new XmlReflectionImporter(overrides, defaultNamespace);

                    // Add extra types, these could be derived types for example
                    if (extraTypes != null)
                        for (var i = 0; i < extraTypes.Length; i++)
                            xriImporter.IncludeType(extraTypes[i]);

                    // Applies the overrides, root and namespace to the mapping compiled into the
                    // assembly.
                    var xmlMappings = xriImporter.ImportTypeMapping(type, root, defaultNamespace);

                    // Setup the compiler parameters - we use reflection to access the lovely, but internal XmlSerializerCompilerParameters class
                    var parms = new CompilerParameters
                    {
                        GenerateInMemory = false,
                        OutputAssembly = serializerPath,
                        Evidence = evidence
                    };

                    var xmlSerializerAssembly = typeof(XmlSerializer).Assembly;
                    // These internal framework types and methods are reached by reflection, and
                    // the Create and GenerateAssembly signatures must match. If the lookup fails
                    // here, the catch below falls back to a plain XmlSerializer.
                    var xmlsCompParmType = xmlSerializerAssembly.GetType("System.Xml.Serialization.XmlSerializerCompilerParameters");
                    var xmlsCompParmCreateMethod = xmlsCompParmType.GetMethod("Create",
                                                                              BindingFlags.NonPublic | BindingFlags.Static, null,
                                                                              new[]
                                                                                  {
                                                                                      typeof (CompilerParameters),
                                                                                      typeof (bool)
                                                                                  }, null);
                    // The false argument is passed straight to the internal Create method.
                    var xmlsCompParm = xmlsCompParmCreateMethod.Invoke(null, new object[] { parms, false });

                    // Generate the serializer assembly, via the TempAssembly class (also internal we access this with more reflection FUN!)
                    var tempAssemblyType = xmlSerializerAssembly.GetType("System.Xml.Serialization.TempAssembly");
                    var tempAssemblyGenerateMethod = tempAssemblyType.GetMethod("GenerateAssembly", BindingFlags.NonPublic | BindingFlags.Static);

                    var mappingsToImport = new Hashtable();

                    serializerAssembly =
                        tempAssemblyGenerateMethod.Invoke(null,
                                                          new object[]
                                                              {
                                                                  new XmlMapping[] {xmlMappings},
                                                                  new[] {type},
                                                                  defaultNamespace,
                                                                  evidence,
                                                                  xmlsCompParm,
                                                                  null,
                                                                  mappingsToImport
                                                              }) as Assembly;
                }
                else
                {
                    // LoadFile locks the file for the life of the process and loads it again in
                    // each new process that uses it.
                    serializerAssembly = Assembly.LoadFile(serializerPath);
                }
                // We now have the generated assembly with the existing name, time to grab the type and construct our own serializer
                var xsc = serializerAssembly.GetType("Microsoft.Xml.Serialization.GeneratedAssembly.XmlSerializerContract");
                var serializerImplementation = Activator.CreateInstance(xsc) as XmlSerializerImplementation;

                // XmlSerializers are cached statically, so we have to check the static property
                var serializer = serializerImplementation.GetSerializer(type);

                if (serializer == null)
                {
                    // serializer can be null because the static property doesn't find us by type for some reason
                    // the next best thing (for our use cases) is to find if we're the only serializer present
                    var serializers = serializerImplementation.TypedSerializers;
                    // This fallback works only if exactly one serializer was generated; otherwise
                    // a normal runtime-built serializer is returned.
                    if (serializers.Count == 1)
                    {
                        var enumerator = serializers.Values.GetEnumerator();
                        enumerator.MoveNext();
                        serializer = (enumerator.Current as XmlSerializer);
                    }
                }

                return serializer ?? new XmlSerializer(type, overrides, extraTypes ?? new Type[0], root, defaultNamespace, location,
                                                       evidence);
            }
            catch (Exception)
            {
                // Ok, something went wrong, lets degrade to a normal serializer construction
                return new XmlSerializer(type, overrides, extraTypes ?? new Type[0], root, defaultNamespace, location,
                                         evidence);
            }
        }

        #endregion
    }
}
