using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Melmeto.Common.XmlSerialization;
using Melmeto.Diagnostics;
using Melmeto.IO;

namespace Melmeto.PolicyProcessingEngine.ConfigurationProviders
{
    /// <summary>
    /// Defines the base class for stream-based providers
    /// </summary>
    public abstract class StreamProvider : IMelmetoConfigurationStreamProvider, IPPEInitialize<MelmetoConfigurationProviderDeclaration>, IPersistMelmetoConfiguration
    {
        #region private variables
        /// <summary>
        /// Stays null until Initialize is called; the overloads that use the root declaration need
        /// it set first.
        /// </summary>
        private MelmetoConfigurationProviderDeclaration _declaration;
        private Stream _stream;
        #endregion
        #region protected methods
        protected abstract MelmetoConfiguration LoadImpl(Guid configurationId, MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options);
		  protected abstract MelmetoConfiguration LoadExiting(Guid configurationId, MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options);
        protected abstract void SaveImpl(MelmetoConfiguration configuration);
        #endregion
        #region constructor
        protected StreamProvider(Stream stream)
        {
            // Null is accepted here; the failure comes only when a load or save is attempted.
            this.Stream = stream;
        }
        #endregion
        #region public properties
        public MelmetoConfigurationProviderDeclaration Declaration { get { return this._declaration; } private set { this._declaration = value; } }
        public Stream Stream { get { return this._stream; } private set { this._stream = value; } }
        #endregion
        #region public methods

        /// <summary>
        /// Sets the declaration to use for the component
        /// </summary>
        /// <param name="declaration"></param>
        public void Initialize(MelmetoConfigurationProviderDeclaration declaration)
        {
            this.Declaration = declaration;
        }
        /// <summary>
        /// Loads a default configuration from the root declaration
        /// </summary>
        /// <returns></returns>
        public MelmetoConfiguration Load()
        {
            // Guid.Empty selects the default configuration, and declarations are always resolved
            // on this path.
            return this.LoadImpl(Guid.Empty, this.Declaration.RootDeclaration, ConfigurationProviderLoadOptions.ResolveDeclarations);
        }
        /// <summary>
        /// Loads a specific configuration with the root declaration
        /// </summary>
        /// <param name="configurationId"></param>
        /// <returns></returns>
        public MelmetoConfiguration Load(Guid configurationId)
        {
            return this.LoadImpl(configurationId, this.Declaration.RootDeclaration, ConfigurationProviderLoadOptions.ResolveDeclarations);
        }
        /// <summary>
        /// Loads a specific configuration with a specific declaration
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="declaration"></param>
        /// <returns></returns>
        public MelmetoConfiguration Load(Guid configurationId, MelmetoDeclaration declaration)
        {
            return this.LoadImpl(configurationId, declaration, ConfigurationProviderLoadOptions.ResolveDeclarations);
        }
        /// <summary>
        /// Loads a specific configuration with a specific declaration & options
        /// </summary>
        /// <param name="declaration"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public MelmetoConfiguration Load(Guid configurationId, MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options)
        {
            return this.LoadImpl(configurationId, declaration, options);
        }
        /// <summary>
        /// Loads the default configuration with a specific declaration & options
        /// </summary>
        /// <param name="declaration"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public MelmetoConfiguration Load(MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options)
        {
            return this.LoadImpl(Guid.Empty, declaration, options);
        }
        /// <summary>
        /// Reads the default configuration but also wires the declaration and deserialize hook
        /// before completing the load.
        /// </summary>
        public MelmetoConfiguration LoadExisting(MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options)
        {
            return this.LoadExiting(Guid.Empty, declaration, options);
        }
        /// <summary>
        /// Save a configuration to our provider
        /// </summary>
        /// <param name="configuration"></param>
        public void Save(MelmetoConfiguration configuration)
        {
            this.SaveImpl(configuration);
        }
        #endregion
    }

    public class XmlStreamProvider : StreamProvider
    {
        #region private variables
        /// <summary>
        /// Shared by every instance; one serializer is kept per declaration.
        /// </summary>
        private static readonly Dictionary<MelmetoDeclaration, XmlSerializer> _serializers = new Dictionary<MelmetoDeclaration, XmlSerializer>();
        private static object _loadImplLock = new object();
        #endregion
        /// <summary>
        /// Public, mutable and shared across all instances.
        /// </summary>
        public static bool UpdatedConfig = true;

        #region constructor
        protected XmlStreamProvider(Stream stream)
            : base(stream)
        {
        }
        #endregion
        #region protected methods
        protected override MelmetoConfiguration LoadImpl(Guid configurationId, MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options)
        {
            // One static lock serialises every load across all instances.
            lock (_loadImplLock)
            {
                // A null stream is reported as an invalid state rather than left to fail inside
                // the reader.
                if (this.Stream == null)
                {
                    throw new InvalidOperationException("Stream not available");
                }

                // DTDs are prohibited, so a document containing a DOCTYPE fails to read instead of
                // expanding entities; whitespace-only nodes are dropped before deserialization.
                using (XmlTextReader reader = new XmlTextReader(this.Stream)
                {
                    Normalization = false,
                    DtdProcessing = DtdProcessing.Prohibit,
                    WhitespaceHandling = WhitespaceHandling.None
                })
                {
                    //create the configuration
                    MelmetoConfiguration result = (MelmetoConfiguration)GetSerializer(declaration).Deserialize(reader);
                   
                    // Resolution follows deserialization because it needs the fully built object
                    // graph; the options decide what CompleteLoad does.
                    MelmetoConfigurationProvider.CompleteLoad(result, declaration, options);
                    //return the result
                    return result;
                }
            }
        }
        protected override MelmetoConfiguration LoadExiting(Guid configurationId, MelmetoDeclaration declaration, ConfigurationProviderLoadOptions options)
        {
            lock (_loadImplLock)
            {
                if (this.Stream == null)
                {
                    throw new InvalidOperationException("Stream not available");
                }

                using (XmlTextReader reader = new XmlTextReader(this.Stream)
                {
                    Normalization = false,
                    DtdProcessing = DtdProcessing.Prohibit,
                    WhitespaceHandling = WhitespaceHandling.None
                })
                {
                    //create the configuration
                    MelmetoConfiguration result = (MelmetoConfiguration)GetSerializer(declaration).Deserialize(reader);
                    // The declaration is attached and OnDeserialize run before CompleteLoad, so
                    // resolution sees a configuration that already knows its declaration; LoadImpl
                    // skips both steps.
                    result.Declaration = declaration;
                    result.OnDeserialize();
                    MelmetoConfigurationProvider.CompleteLoad(result, declaration, options);
                    //return the result
                    return result;
                }
            }
        }
        /// <summary>
        /// Unlike the loads, saving takes no lock; only the serializer lookup is guarded.
        /// </summary>
        protected override void SaveImpl(MelmetoConfiguration configuration)
        {
            if (this.Stream == null)
            {
                throw new InvalidOperationException("Stream not available");
            }

            // Exception info is refreshed right before writing so the serialized form carries the
            // current values.
            configuration.RefreshExceptionInfo();

            // Writes at the stream's current position; the stream is neither rewound, truncated
            // nor closed here.
            GetSerializer(configuration.Declaration).Serialize(this.Stream, configuration);
        }
        #endregion
        #region private methods
        private static XmlSerializer GetSerializer(MelmetoDeclaration declaration)
        {
            // The serializer is built once per declaration and reused for later calls with that
            // same declaration, so its dynamic types and attribute overrides match the declaration.
            XmlSerializer serializer;
            lock (_serializers)
            if (!_serializers.TryGetValue(declaration, out serializer))
            {
                List<Type> types = new List<Type>();

                // GetDynamicTypes fills the list with the extra types the serializer must know
                // besides MelmetoConfiguration.
                declaration.GetDynamicTypes(types);

                Type[] typeArray = new Type[types.Count];

                types.CopyTo(typeArray);

                // The root element is always named MelmetoConfiguration in the given namespace,
                // so saved files must keep that root to load again.
                serializer = XmlSerializationFactory.Create(typeof(MelmetoConfiguration), declaration.GetXmlAttributeOverrides(), typeArray, new XmlRootAttribute("MelmetoConfiguration"), "www.policyengine.example");
                _serializers[declaration] = serializer;
            }

            return serializer;
        }
        #endregion
    }
}
namespace Melmeto.PolicyProcessingEngine.ConfigurationProviders.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        /// <summary>
        /// Wrapped with Synchronized so the single shared instance can be read from several
        /// threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings) (global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=sqlhost.example\\SQL2008;Initial Catalog=MailRules;Integrated Security=True")]
        public string MailRulesConnectionString {
            get {
                // Application-scoped, so it is read-only at run time; the value comes from app
                // config, falling back to the declared default.
                return ((string)(this["MailRulesConnectionString"]));
            }
        }
    }
}
