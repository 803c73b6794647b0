/*
 * Root of the engine's declaration. It is read from an XML file beside the executing assembly and
 * holds collections of connector, preference, service provider, feature provider and job
 * definition declarations, plus product adaptor, reporting and release information. Create
 * deserializes it with a shared XmlSerializer and then runs Initialize, which links every child
 * declaration to this root and builds the service providers; the object is not ready for use
 * before that call. The folder helpers build and create data folders under the machine-wide
 * application data folder. The dynamic type and attribute override helpers walk connectors,
 * capabilities, conditions and preferences so that Feature's XML reading and writing can handle
 * configuration types known only at run time.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Melmeto.Common;
using Microsoft.Win32;

namespace Melmeto.PolicyProcessingEngine
{
	/// <summary>
	/// This class represents the declaration of a Policy Processing Engine install.  It clearly defines all of the component parts.
	/// </summary>
	[System.Serializable]
	public class MelmetoDeclaration : PPEObject
	{
		#region ConfigurationServiceName Property

		/// <summary>
		/// ConfigurationServiceName : string
		/// </summary>
		private string _configurationServiceName = "Melmeto Configuration Service";

		/// <summary>
		/// Gets or sets the ConfigurationServiceName property value.
		/// </summary>
		/// <value>A string value.</value>
		public string ConfigurationServiceName
		{
			get
			{
				return _configurationServiceName;
			}
			set
			{
				_configurationServiceName = value;
			}
		}

		#endregion

		#region BaseFolder Property

		/// <summary>
		/// BaseFolder : string
		/// </summary>
		private string _baseFolder = "";

		/// <summary>
		/// Gets or sets the BaseFolder property value.
		/// </summary>
		/// <value>A string value.</value>
		public string BaseFolder
		{
			get
			{
				return _baseFolder;
			}
			set
			{
				_baseFolder = value;
			}
		}

		#endregion

		#region ConfigurationServicePort Property

		/// <summary>
		/// ConfigurationServicePort : int
		/// </summary>
		private int _configurationServicePort = 8005;

		/// <summary>
		/// Gets or sets the ConfigurationServicePort property value.
		/// </summary>
		/// <value>An int value.</value>
		public int ConfigurationServicePort
		{
			get
			{
				return _configurationServicePort;
			}
			set
			{
				_configurationServicePort = value;
			}
        }

        #endregion

        #region ServiceProviders Property

        /// <summary>
        /// Not serialized. It is filled by Initialize, keyed by each service provider declaration's
        /// Id, and is empty right after deserialization.
        /// </summary>
        [XmlIgnore]
        public Dictionary<System.Guid, IPPEServiceProvider> ServiceProviders
        {
            get { return _serviceProviders; }
        }

        #endregion

        #region ServiceProviderDeclarations Property

        /// <summary>
        /// This and the other declaration collections are created in the constructor and have no
        /// setter, so XmlSerializer fills them in place.
        /// </summary>
        public PPEObjectCollection<ServiceProviderDeclaration> ServiceProviderDeclarations
        {
            get { return _serviceProviderDeclarations; }
        }

        #endregion

        #region ConnectorDeclarations Property

        public PPEObjectCollection<ConnectorDeclaration> ConnectorDeclarations
		{
			get { return _connectorDeclarations; }
		}

		#endregion

		#region PreferenceDeclarations Property

		public PPEObjectCollection<PreferenceDeclaration> PreferenceDeclarations
		{
			get { return _preferenceDeclarations; }
		}

		#endregion

		#region FeatureProviderDeclarations Property

		public PPEObjectCollection<Feature.FeatureProviderDeclaration> FeatureProviderDeclarations
		{
			get { return _featureProviderDeclarations; }
		}

		#endregion

		#region JobDefinitionDeclarations Property

		public PPEObjectCollection<JobDefinitionDeclaration> JobDefinitionDeclarations
		{
			get { return _jobDefinitionDeclarations; }
		}

		#endregion
		
		#region Install Entry Point

		#region UsesPowershell Property

		/// <summary>
		/// Defines whether Powershell is to be used in the core policy processing engine
		/// </summary>
		public bool UsesPowershell { get; set; }

		#endregion

		#region RootDataFolder Property

		/// <summary>
		/// Static and machine-wide: the common application data folder, independent of any
		/// instance.
		/// </summary>
		public static string RootDataFolder
		{
			get
			{
				return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
			}
		}

		#endregion

		#region GetFunctionBaseFolder Method

		/// <summary>
		/// The folder is created if missing, so callers always receive an existing directory; every
		/// call touches the file system.
		/// </summary>
		public string GetFunctionBaseFolder()
		{
			string folderName = System.IO.Path.Combine(RootDataFolder, BaseFolder);
			System.IO.Directory.CreateDirectory(folderName);
			return folderName;
		}

		#endregion

		#region GetConfigFolder Method

		/// <summary>
		/// Version 0 maps to "Configs". Version 1 also maps to "Configs" when
		/// ConnectorDeclarations.Contains reports the fixed id as present. Any other version n maps
		/// to "Config" plus n; for example, version 3 gives "Config3". Each result is created under
		/// the base folder.
		/// </summary>
		public string GetConfigFolder(int version)
		{
			// Legacy configurations are kept in the "Configs" folder.
			if ((version == 0) ||
				((ConnectorDeclarations.Contains(new System.Guid("0affc841-0fac-4eb9-81fe-35f9d4e4921d"))) && (version == 1)))
				return GetFunctionFolder("Configs");
			else
				return GetFunctionFolder(string.Format("Config{0}", version.ToString()));
		}

		/// <summary>
		/// Uses this declaration's own Version.
		/// </summary>
		public string GetConfigFolder()
		{
			return GetConfigFolder(Version);
		}

		#endregion

		#region GetFunctionFolder Method

		/// <summary>
		/// Both the base folder and the subfolder are created if missing.
		/// </summary>
		public string GetFunctionFolder(string function)
		{
			string folderName = System.IO.Path.Combine(GetFunctionBaseFolder(), function);
			System.IO.Directory.CreateDirectory(folderName);
			return folderName;
		}

		#endregion

		#region GetConfigFileName Method

		/// <summary>
		/// The file name is the same in every folder, so versions that map to "Configs" share one
		/// path.
		/// </summary>
		public string GetConfigFileName(int version)
		{
			return System.IO.Path.Combine(GetConfigFolder(version), "MelmetoConfiguration.config");
		}

		#endregion

		#region ConfigurationFileName Property

		/// <summary>
		/// Same path as GetConfigFileName(Version), including the side effect of creating the
		/// folders.
		/// </summary>
		public string ConfigurationFileName
		{
			get
			{
				return System.IO.Path.Combine(GetConfigFolder(), "MelmetoConfiguration.config");
			}
		}

		#endregion

		#region DeclarationFileName Property

		/// <summary>
		/// Looks beside the executing assembly, not in the data folder; the parameterless Create
		/// reads from here.
		/// </summary>
		public static string DeclarationFileName
		{
			get
			{
				return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "MelmetoDeclaration.Config");
			}
		}

		#endregion

		#endregion
		#region Private Methods

		/// <summary>
		/// The order matters. Connectors are linked first. Then every service provider is created
		/// and stored before any is initialized, so during each provider's Initialize all created
		/// providers are already in ServiceProviders. Feature providers, the product adaptor and
		/// job definitions follow. ProductAdaptorDeclaration must be present here, while
		/// ReportingDeclaration is optional.
		/// </summary>
		private void Initialize()
		{
			foreach (ConnectorDeclaration connectorDeclaration in ConnectorDeclarations)
			{
				connectorDeclaration.Initialize(this);
			}

			foreach (ServiceProviderDeclaration serviceProviderDeclaration in ServiceProviderDeclarations)
			{
				IPPEServiceProvider serviceProvider = serviceProviderDeclaration.CreateServiceProvider();

				// A declaration whose CreateServiceProvider returns null is skipped and gets no
				// entry.
				if (serviceProvider != null)
				{
					// The indexer assignment means a second declaration with the same Id replaces
					// the earlier provider instead of throwing.
					ServiceProviders[serviceProviderDeclaration.Id] = serviceProvider;
				}
			}

			foreach (IPPEServiceProvider serviceProvider in ServiceProviders.Values)
			{
				serviceProvider.Initialize(this);
			}

			foreach (Melmeto.PolicyProcessingEngine.Feature.FeatureProviderDeclaration featureProviderDeclaration in FeatureProviderDeclarations)
			{
				featureProviderDeclaration.Initialize(this);
			}

            this.ProductAdaptorDeclaration.Initialize(this);
			
			foreach (JobDefinitionDeclaration jobDeclaration in JobDefinitionDeclarations)
			{
				jobDeclaration.Initialize(this);
			}

            if (ReportingDeclaration != null)
            {
                ReportingDeclaration.Initialize(this);   
            }
		}

		#endregion

		#region Constructor


		/// <summary>
		/// Empty collections are needed so that deserialization can add to the get-only properties.
		/// </summary>
		public MelmetoDeclaration()
		{
			_connectorDeclarations = new PPEObjectCollection<ConnectorDeclaration>();
			_preferenceDeclarations = new PPEObjectCollection<PreferenceDeclaration>();
			_serviceProviderDeclarations = new PPEObjectCollection<ServiceProviderDeclaration>();
			_serviceProviders = new Dictionary<System.Guid, IPPEServiceProvider>();
			_featureProviderDeclarations = new PPEObjectCollection<Feature.FeatureProviderDeclaration>();
			_jobDefinitionDeclarations = new PPEObjectCollection<JobDefinitionDeclaration>();
		}

		protected override void DefineProperties()
		{
		}
		#endregion

		#region Create From Config

		/// <summary>
		/// The file is opened read-only with FileMode.Open, so a missing file throws instead of
		/// being created.
		/// </summary>
		public static MelmetoDeclaration Create()
		{
			using (System.IO.FileStream fs = new System.IO.FileStream(DeclarationFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				MelmetoDeclaration mailDeclaration = Create(fs);
				fs.Close();
				return mailDeclaration;
			}
		}

		#endregion

		#region Create From Stream

		/// <summary>
		/// The static serializer is built on the first call and reused by later calls. Initialize
		/// runs on the result before it is returned.
		/// </summary>
		public static MelmetoDeclaration Create(System.IO.Stream stream)
		{
			if (_xmlSerializer == null)
				_xmlSerializer = new XmlSerializer(typeof(MelmetoDeclaration));

			MelmetoDeclaration declaration = _xmlSerializer.Deserialize(stream) as MelmetoDeclaration;
			declaration.Initialize();
			return declaration;
		}

		#endregion

		#region Save To File

		/// <summary>
		/// FileMode.Create overwrites any existing file; the writing itself is done by
		/// Save(Stream).
		/// </summary>
		public void Save(string declarationFile)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(MelmetoDeclaration));

			// Save to file:
			using (System.IO.FileStream fs = new System.IO.FileStream(declarationFile, System.IO.FileMode.Create))
			{
				this.Save(fs);
				fs.Close();
			}
		}
		#endregion
	
		#region Save To Stream

		/// <summary>
		/// A plain serializer for this type, with no extra types or overrides; members marked
		/// XmlIgnore, such as ServiceProviders, are not written.
		/// </summary>
		public void Save(System.IO.Stream stream)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(MelmetoDeclaration));
			xmlSerializer.Serialize(stream, this);
		}
		#endregion

		#region Xml serialization helpers

		#region Dynamic types

		/// <summary>
		/// Adds the type of this condition's configuration, then recurses into its sub-conditions.
		/// A non-legacy call also visits its legacy versions with legacy set to true; those skip
		/// their own legacy list but still visit their sub-conditions. For example, one condition
		/// with one sub-condition and one legacy version adds at least three types. The list is not
		/// deduplicated.
		/// </summary>
		private void GetConditionDynamicTypes(ConditionDeclaration conditionDeclaration, List<System.Type> dynamicTypes, bool legacy)
		{
			dynamicTypes.Add(conditionDeclaration.CreateConfiguration().GetType());

			foreach (ConditionDeclaration subCondition in conditionDeclaration.ConditionDeclarations)
			{
				GetConditionDynamicTypes(subCondition, dynamicTypes, false);
			}

			if (!legacy)
			{
				foreach (ConditionDeclaration subCondition in conditionDeclaration.LegacyDeclarations)
				{
					GetConditionDynamicTypes(subCondition, dynamicTypes, true);
				}
			}
		}

		/// <summary>
		/// Adds the settings type and the configuration type, obtained from instances created with
		/// a null owner. Legacy capabilities add only these two types. Conditions are collected
		/// only for the current declaration.
		/// </summary>
		private void GetCapabilityDynamicTypes(CapabilityDeclaration capabilityDeclaration, List<System.Type> dynamicTypes, bool legacy)
		{
			dynamicTypes.Add(capabilityDeclaration.CreateSettings((Capability)null).GetType());
			dynamicTypes.Add(capabilityDeclaration.CreateConfiguration(null).GetType());

			if (!legacy)
			{
				foreach (CapabilityDeclaration subCapability in capabilityDeclaration.LegacyDeclarations)
				{
					GetCapabilityDynamicTypes(subCapability, dynamicTypes, true);
				}

				foreach (ConditionDeclaration condition in capabilityDeclaration.ConditionDeclarations)
				{
					GetConditionDynamicTypes(condition, dynamicTypes, false);
				}
			}
		}

		/// <summary>
		/// Legacy connectors contribute only their settings type. Capabilities and conditions are
		/// walked for the current declaration only.
		/// </summary>
		private void GetConnectorDynamicTypes(ConnectorDeclaration connectorDeclaration, List<System.Type> dynamicTypes, bool legacy)
		{
			dynamicTypes.Add(connectorDeclaration.CreateSettings().GetType());

			if (!legacy)
			{
				foreach (ConnectorDeclaration legacyConnector in connectorDeclaration.LegacyDeclarations)
				{
					GetConnectorDynamicTypes(legacyConnector, dynamicTypes, true);
				}

				foreach (CapabilityDeclaration capability in connectorDeclaration.CapabilityDeclarations)
				{
					GetCapabilityDynamicTypes(capability, dynamicTypes, false);
				}

				foreach (ConditionDeclaration condition in connectorDeclaration.ConditionDeclarations)
				{
					GetConditionDynamicTypes(condition, dynamicTypes, false);
				}
			}
		}

		/// <summary>
		/// Appends to the caller's list. For each preference, the type of its DefaultValue is
		/// added, or the type of CreateValue() when there is no default.
		/// </summary>
		public void GetDynamicTypes(List<System.Type> dynamicTypes)
		{
			foreach (ConnectorDeclaration connectorDeclaration in ConnectorDeclarations)
			{
				GetConnectorDynamicTypes(connectorDeclaration, dynamicTypes, false);
			}

			foreach (PreferenceDeclaration preferenceDeclaration in PreferenceDeclarations)
			{
				if (preferenceDeclaration.DefaultValue != null)
				{
					dynamicTypes.Add(preferenceDeclaration.DefaultValue.GetType());
				}
				else
				{
					dynamicTypes.Add(preferenceDeclaration.CreateValue().GetType());
				}
			}
		}

		#endregion

		#region XmlAttributeOverrides

		/// <summary>
		/// Value types are skipped. Each reference type gets an XML type name equal to its full
		/// type name, so types sharing a short name in different namespaces get distinct XML names.
		/// Any exception while building or adding the override is swallowed, and the walk
		/// continues.
		/// </summary>
		private void AddTypeOverride(System.Type type, XmlAttributeOverrides attrOverrides)
		{
			if (type.IsValueType == false)
			{
				try
				{
					XmlAttributes xmlAttributes = new XmlAttributes();
					xmlAttributes.XmlType = new XmlTypeAttribute(type.FullName);
					attrOverrides.Add(type, xmlAttributes);
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// When the configuration type does not derive directly from ConditionConfiguration, its
		/// immediate base type is registered too. For example, with X deriving from Y and Y from
		/// ConditionConfiguration, both X and Y get overrides. Unlike the dynamic type walk, legacy
		/// conditions here do not visit their sub-conditions.
		/// </summary>
		private void AddConditionOverride(ConditionDeclaration conditionDeclaration, XmlAttributeOverrides attrOverrides, bool legacy)
		{
			ConditionConfiguration conditionConfiguration = conditionDeclaration.CreateConfiguration();
			AddTypeOverride(conditionConfiguration.GetType(), attrOverrides);

			if (conditionConfiguration.GetType().BaseType != typeof(ConditionConfiguration))
			{
				AddTypeOverride(conditionConfiguration.GetType().BaseType, attrOverrides);
			}

			if (!legacy)
			{
				foreach (ConditionDeclaration condition in conditionDeclaration.ConditionDeclarations)
				{
					AddConditionOverride(condition, attrOverrides, false);
				}

				foreach (ConditionDeclaration condition in conditionDeclaration.LegacyDeclarations)
				{
					AddConditionOverride(condition, attrOverrides, true);
				}
			}
		}

		/// <summary>
		/// Mirrors GetCapabilityDynamicTypes, registering the settings and configuration types,
		/// with the same null-owner creation and the same legacy rules.
		/// </summary>
		private void GetCapabilityXmlAttributeOverrides(CapabilityDeclaration capabilityDeclaration, XmlAttributeOverrides attrOverrides, bool legacy)
		{
			CapabilitySettings capabilitySettings = capabilityDeclaration.CreateSettings((Capability)null);
			CapabilityConfiguration capabilityConfiguration = capabilityDeclaration.CreateConfiguration(null);

			AddTypeOverride(capabilitySettings.GetType(), attrOverrides);
			AddTypeOverride(capabilityConfiguration.GetType(), attrOverrides);
			
			if (!legacy)
			{
				foreach (CapabilityDeclaration subCapability in capabilityDeclaration.LegacyDeclarations)
				{
					GetCapabilityXmlAttributeOverrides(subCapability, attrOverrides, true);
				}

				foreach (ConditionDeclaration conditionDeclaration in capabilityDeclaration.ConditionDeclarations)
				{
					AddConditionOverride(conditionDeclaration, attrOverrides, false);
				}
			}
		}

		/// <summary>
		/// Mirrors GetConnectorDynamicTypes: only the settings type for legacy connectors, and
		/// capabilities and conditions for the current declaration.
		/// </summary>
		private void GetConnectorXmlAttributeOverrides(ConnectorDeclaration connectorDeclaration, XmlAttributeOverrides attrOverrides, bool legacy)
		{
			ConnectorSettings configuration = connectorDeclaration.CreateSettings();
			AddTypeOverride(configuration.GetType(), attrOverrides);

			if (!legacy)
			{
				foreach (ConnectorDeclaration legacyConnector in connectorDeclaration.LegacyDeclarations)
				{
					GetConnectorXmlAttributeOverrides(legacyConnector, attrOverrides, true);
				}

				foreach (CapabilityDeclaration capabilityDeclaration in connectorDeclaration.CapabilityDeclarations)
				{
					GetCapabilityXmlAttributeOverrides(capabilityDeclaration, attrOverrides, false);
				}

				foreach (ConditionDeclaration conditionDeclaration in connectorDeclaration.ConditionDeclarations)
				{
					AddConditionOverride(conditionDeclaration, attrOverrides, false);
				}
			}
		}

		/// <summary>
		/// Builds a fresh overrides object on each call by walking the same declarations as
		/// GetDynamicTypes. Feature's ReadXml and WriteXml use both results together.
		/// </summary>
		public XmlAttributeOverrides GetXmlAttributeOverrides()
		{
			XmlAttributeOverrides attrOverrides = new XmlAttributeOverrides();

			foreach (ConnectorDeclaration connectorDeclaration in ConnectorDeclarations)
			{
				GetConnectorXmlAttributeOverrides(connectorDeclaration, attrOverrides, false);
			}

			foreach (PreferenceDeclaration preferenceDeclaration in PreferenceDeclarations)
			{
				if (preferenceDeclaration.DefaultValue != null)
				{
					AddTypeOverride(preferenceDeclaration.DefaultValue.GetType(), attrOverrides);
				}
				else
				{
					AddTypeOverride(preferenceDeclaration.CreateValue().GetType(), attrOverrides);
				}
			}

			return attrOverrides;
		}

		#endregion

		#endregion


		#region Release Information

		public ReleaseInformation ReleaseInformation
		{
			get
			{
				return m_ReleaseInformation;
			}
			set
			{
				m_ReleaseInformation = value;
			}
		}

		/// <summary>
		/// Opens the install subkey for the current release family under HKEY_LOCAL_MACHINE,
		/// read-only. ReleaseInformation must be set. The result is null when the key is absent,
		/// and the caller owns and disposes the key.
		/// </summary>
		private RegistryKey InstallKey
		{
			get
			{
				return Registry.LocalMachine.OpenSubKey(string.Format(@"Software\Melmeto Ltd\{0}\Install", ReleaseInformation.ReleaseFamily));
			}
		}

		/// <summary>
		/// Returns the current UTC time when the key is missing. Otherwise it converts the "Time"
		/// string value with Convert.ToDateTime, which uses the current culture. The key is
		/// disposed by the using block.
		/// </summary>
		public System.DateTime InstallTime
		{
			get
			{
				System.DateTime result = System.DateTime.UtcNow;

				using (RegistryKey key = InstallKey)
				{
					if (key != null)
					{
						string installTimeString = (string)key.GetValue("Time", string.Empty);
						result = System.Convert.ToDateTime(installTimeString);
					}
				}

				return result;
			}
		}

		#endregion

		#region Product Adaptors Property

		public ProductAdaptorDeclaration ProductAdaptorDeclaration { get; set; }

		#endregion

        #region Reporting Declaration Property

	    public Reporting.ReportingDeclaration ReportingDeclaration { get; set; }

	    #endregion

	    #region Members

	    private PPEObjectCollection<ConnectorDeclaration> _connectorDeclarations;
		private PPEObjectCollection<PreferenceDeclaration> _preferenceDeclarations;
		private PPEObjectCollection<ServiceProviderDeclaration> _serviceProviderDeclarations;
		
		private Dictionary<System.Guid, IPPEServiceProvider> _serviceProviders;

		/// <summary>
		/// Shared by all instances but used only by Create; Save builds its own serializer on each
		/// call.
		/// </summary>
		private static XmlSerializer _xmlSerializer;

		private PPEObjectCollection<Melmeto.PolicyProcessingEngine.Feature.FeatureProviderDeclaration> _featureProviderDeclarations;

		private PPEObjectCollection<JobDefinitionDeclaration> _jobDefinitionDeclarations;

		private ReleaseInformation m_ReleaseInformation;
		#endregion
	}
}
