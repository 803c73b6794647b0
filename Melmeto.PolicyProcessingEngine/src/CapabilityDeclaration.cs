/*
 * Describes one capability as serializable data: names, an assembly file, and the names of the
 * classes to create from it. It also builds the runtime objects from that description. The builder
 * methods resolve AssemblyFile next to the executing assembly, load it, create the setup,
 * settings, configuration or implementation by class name, and set back-links such as Policy,
 * Capability and CapabilityDeclaration. RootDeclaration and CapabilitySetup stay unset until
 * Initialize runs. Condition, scenario and legacy declarations live in collections that the
 * constructor creates.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;

namespace Melmeto.PolicyProcessingEngine
{
    [Serializable]
    public class CapabilityDeclaration : PPEObject
    {
        private String _name					= "Un-named capabaility";
        private String _description			= "No description";
        private String _assemblyFile;
        private String _settingsClass;
        private String _setupClass;
        private String _implementationClass;
        private String _configurationClass;
        private PPEObjectCollection<ConditionDeclaration> _conditionDeclarations;
        private bool _overrideConnectorConditions;
        private CapabilitySetup _capabilitySetup;
        private bool _advancedUserFeature;

        private List<CapabilityDeclaration> _legacyDeclarations;
        private PPEObjectCollection<ScenarioDeclaration> _scenarios;

        /// <summary>
        /// Built by Initialize from SetupClass and kept out of XML.
        /// </summary>
        [XmlIgnore]
        public CapabilitySetup CapabilitySetup
        {
            get { return _capabilitySetup; }
            private set { _capabilitySetup = value; }
        }
        /// <summary>
        /// Sets RootDeclaration before creating the setup. When SetupClass is empty, or no
        /// CapabilitySetup can be created, the setup stays null and nothing more happens. Otherwise
        /// the setup receives the root declaration, the connector declaration and this declaration.
        /// </summary>
        internal void Initialize(MelmetoDeclaration declaration, ConnectorDeclaration connectorDeclaration)
        {
            this.RootDeclaration = declaration;
            CapabilitySetup = CreateSetup();
            if (CapabilitySetup != null)
            {
                CapabilitySetup.Initialize(declaration, connectorDeclaration, this);
            }
        }
        public bool AdvancedUserFeature
        {
            get { return _advancedUserFeature; }
            set { _advancedUserFeature = value; }
        }
        protected override void DefineProperties()
        {
        }
        
        #region Construction

        public CapabilityDeclaration()
        {
            _conditionDeclarations = new PPEObjectCollection<ConditionDeclaration>();
            _legacyDeclarations = new List<CapabilityDeclaration>();
            _scenarios = new PPEObjectCollection<ScenarioDeclaration>();
        }

        #endregion

        #region Properties
        public List<CapabilityDeclaration> LegacyDeclarations
        {
            get { return _legacyDeclarations; }
        }
        public PPEObjectCollection<ConditionDeclaration> ConditionDeclarations
        {
            get { return _conditionDeclarations; }
        }
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public String Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public String AssemblyFile
        {
            get { return _assemblyFile; }
            set { _assemblyFile = value; }
        }

        public String SetupClass
        {
            get { return _setupClass; }
            set { _setupClass = value; }
        }
        
        public String SettingsClass
        {
            get { return _settingsClass; }
            set { _settingsClass = value; }
        }

        public String ImplementationClass
        {
            get { return _implementationClass; }
            set { _implementationClass = value; }
        }

        public String ConfigurationClass
        {
            get { return _configurationClass; }
            set { _configurationClass = value; }
        }

        #endregion
        #region Builders

        /// <summary>
        /// AssemblyFile is taken relative to the directory of the executing assembly.
        /// GetAssemblyName reads the file's metadata and throws if the file is missing or is not an
        /// assembly. Path.Combine throws if AssemblyFile is null.
        /// </summary>
        public AssemblyName AssemblyName
        {
            get 
            {
                String currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				return AssemblyName.GetAssemblyName(Path.Combine(currentDirectory, AssemblyFile));
			}
        }

        /// <summary>
        /// Loads by name on every read; each builder below goes through this property.
        /// </summary>
        internal Assembly Assembly
        {
            get { return Assembly.Load(this.AssemblyName); }
        }

        /// <summary>
        /// Returns null for an empty SetupClass, for a type name the assembly does not contain, or
        /// for a type that is not a CapabilitySetup.
        /// </summary>
        public CapabilitySetup CreateSetup()
        {
            if (String.IsNullOrEmpty(SetupClass))
                return null;

            return Assembly.CreateInstance(SetupClass) as CapabilitySetup;
        }

        /// <summary>
        /// Copy path: matches the type name ignoring case and calls a public or non-public
        /// constructor that takes the given settings object as its one argument.
        /// </summary>
        public CapabilitySettings CreateSettings(CapabilitySettings settings)
        {
            return Assembly.CreateInstance(SettingsClass, true, BindingFlags.CreateInstance | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, new Object[] { settings }, null, null) as CapabilitySettings;
        }

        /// <summary>
        /// Uses the parameterless constructor. Hidden is taken from AdvancedUserFeature, replacing
        /// the default of true. If the class is missing or not a CapabilitySettings, the next line
        /// throws NullReferenceException.
        /// </summary>
        public CapabilitySettings CreateSettings(Capability capability)
        {
            CapabilitySettings settings = Assembly.CreateInstance(SettingsClass) as CapabilitySettings;
            settings.Hidden = AdvancedUserFeature;
            settings.CapabilityDeclaration = this;
            settings.Capability = capability;
            return settings;
        }

        public CapabilityConfiguration CreateConfiguration(Policy policy)
        {
            CapabilityConfiguration config = Assembly.CreateInstance(ConfigurationClass) as CapabilityConfiguration;
            config.Policy = policy;
            return config;
        }

        /// <summary>
        /// Creates a copy through a one-argument constructor, then sets Policy to the given policy
        /// whatever the copy received from the source.
        /// </summary>
        public CapabilityConfiguration CreateConfiguration(Policy policy, CapabilityConfiguration configuration)
        {
            CapabilityConfiguration config = Assembly.CreateInstance(ConfigurationClass, true, BindingFlags.CreateInstance | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, new Object[] { configuration }, null, null) as CapabilityConfiguration;
            config.Policy = policy;
            return config;
        }

        /// <summary>
        /// Sets Policy through its internal setter, which this assembly can reach.
        /// </summary>
        public CapabilityImplementation CreateImplementation(Policy policy)
        {
            CapabilityImplementation implementation = Assembly.CreateInstance(ImplementationClass) as CapabilityImplementation;
            implementation.Policy = policy;
            return implementation;
        }

        #endregion

        #region Initialization
	    public bool OverrideConnectorConditions
	    {
	        get { return _overrideConnectorConditions; }
	        set { _overrideConnectorConditions = value; }
	    }

        /// <summary>
        /// Set only in Initialize; null before that.
        /// </summary>
        [XmlIgnore]
        public MelmetoDeclaration RootDeclaration { get; private set; }

        public String InitializationFile { get; set; }

        public PPEObjectCollection<ScenarioDeclaration> Scenarios
        {
            get { return _scenarios; }
        }
        #endregion
    }
}
