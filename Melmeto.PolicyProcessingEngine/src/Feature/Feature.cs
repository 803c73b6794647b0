using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine.Feature
{
	/// <summary>
	/// A configurable add-on hosted by a feature host; its configuration is stored as a dynamic
	/// property and written through custom XML serialization.
	/// </summary>
	[Serializable]
	public class Feature : PPEObject, IXmlSerializable, System.IDisposable
	{
		#region PropertyNames

		public static class PropertyNames
		{
			public static readonly string Configuration = "Feature.Configuration";
			public static readonly string FeatureProviderId = "Feature.FeatureProviderId";
		}

		#endregion

		#region Feature Configuration

		/// <summary>
		/// Populates the configuration property by loading the default config file for this feature
		/// </summary>
		private IPPEFeatureConfiguration LoadConfigurationFromFile()
		{
			if (string.IsNullOrEmpty(Declaration.InitializationFile))
				return null;

			Type configClassType = ReflectionHelper.GetType(Declaration.AssemblyFile, Declaration.ConfigurationClass);

			XmlSerializer serializer = new XmlSerializer(configClassType);

			using (System.IO.FileStream fs = new System.IO.FileStream(InitializationFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				IPPEFeatureConfiguration config = serializer.Deserialize(fs) as IPPEFeatureConfiguration;
				// Without this back reference the configuration could not reach its owning feature
				// after deserialization.
				config.Feature = this;

				(config as PPEObject).OnDeserialize();
				return config;
			}
		}

		/// <summary>
		/// Defines if the configuration referenced by this instance has been hidden in the UI
		/// </summary>
		/// <returns>True if is hidden, False otherwise</returns>
		private bool IsFeatureHidden()
		{
			// Each visibility reads its own hidden setting. Any visibility not
			// listed throws.
			switch (Parent.SupportedFeatureVisibility)
			{
				case FeatureVisibility.Capability:
					return Declaration.CapabilityHidden;
				case FeatureVisibility.Connector:
					return Declaration.ConnectorHidden;
				case FeatureVisibility.Console:
					return Declaration.ConsoleHidden;
				case FeatureVisibility.Policy:
					return Declaration.PolicyHidden;
			}

			throw new InvalidOperationException();
		}

		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// Matches only the exact name "Configuration", case-sensitive, and relinks the loaded
		/// configuration to this feature.
		/// </summary>
		private void OnDeserializeFeatureProperty(string propertyName, object value)
		{
			StringComparer comparer = StringComparer.Ordinal;
			//Saves Configuration's reference to this Feature
			if (comparer.Equals(propertyName, "Configuration"))
			{
				((IPPEFeatureConfiguration)value).Feature = this;
			}
		}

		System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
		{
			return null;
		}


		/// <summary>
		/// Reloads and initializes the whole declaration from disk on every read, since this
		/// instance has no declaration yet while being deserialized.
		/// </summary>
		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			CustomXmlSerializationHelper<Feature> xmlReader = new CustomXmlSerializationHelper<Feature>();

			MelmetoDeclaration melmetoDeclaration = MelmetoDeclaration.Create();

			List<Type> dynamicTypes = new List<Type>();
			melmetoDeclaration.GetDynamicTypes(dynamicTypes);

			xmlReader.ExtraTypes = dynamicTypes.ToArray();
			xmlReader.AttributeOverrides = melmetoDeclaration.GetXmlAttributeOverrides();

			EventHandler<CustomDeserializationInfoEventArgs> deserializedHandler =
				new EventHandler<CustomDeserializationInfoEventArgs>((object sender, CustomDeserializationInfoEventArgs e)
				=> { OnDeserializeFeatureProperty(e.Name, e.Value); });

			xmlReader.ItemDeserialized += deserializedHandler;
			xmlReader.Deserialize(reader, this);
			// The handler is detached so the helper holds no reference to this feature afterwards.
			xmlReader.ItemDeserialized -= deserializedHandler;
		}

		/// <summary>
		/// Unlike reading, this uses the declaration already attached, so it must be set before
		/// writing.
		/// </summary>
		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			CustomXmlSerializationHelper<Feature> xmlWriter = new CustomXmlSerializationHelper<Feature>();

			// Get all dynamic types defined for configurations, conditions and capabilities in the declaration:
			List<Type> dynamicTypes = new List<Type>();
			MelmetoDeclaration.GetDynamicTypes(dynamicTypes);

			// Set some information on the xml serialization instance.
			xmlWriter.ExtraTypes = dynamicTypes.ToArray();
			xmlWriter.AttributeOverrides = MelmetoDeclaration.GetXmlAttributeOverrides();
			xmlWriter.Serialize(writer, this);
		}
		#endregion

		#region Dispose method
		
		public void Dispose()
		{
			if (Configuration != null)
				Configuration.Dispose();
		}

		#endregion

		#region PPEObject

		protected override void DefineProperties()
		{
			DefineProperty(PropertyNames.FeatureProviderId, typeof(Guid));
		}

		#endregion

		#region Public Interface

		public Feature()
		{
		}

		#region parent Property

		[XmlIgnore]
		public IPPEFeatureHost Parent { get; set; }

		#endregion

		#region Declaration Property

		[XmlIgnore]
		public FeatureDeclaration Declaration { get; internal set; }

		#endregion

		#region MelmetoDeclaration Property

		[XmlIgnore]
		public MelmetoDeclaration MelmetoDeclaration { get; internal set; }

		#endregion



		/// <summary>
		/// Configuration comes from the initialization file when one is declared, otherwise from a
		/// default. The revert snapshot is taken last so it includes the hidden flag.
		/// </summary>
		public Feature(IPPEFeatureHost parent, FeatureDeclaration featureDeclaration)
			: this()
		{
			this.Parent = parent;
			this.FeatureProviderID = featureDeclaration.FeatureProviderId;
			this.Declaration = featureDeclaration;
			this.MelmetoDeclaration = featureDeclaration.RootDeclaration;

			// Try to load configuration from file:
			this.Configuration = LoadConfigurationFromFile();

			// If not loaded create a default:
			if (this.Configuration == null)
			{
				this.Configuration = featureDeclaration.CreateFeatureConfiguration(this);
			}

			this.Configuration.Hidden = IsFeatureHidden();
			RecordRevertObject();
		}

		[XmlElement("FeatureConfiguration")]
		public IPPEFeatureConfiguration Configuration
		{
			get
			{
				if (IsPropertyDefined(PropertyNames.Configuration))
				{
					return (IPPEFeatureConfiguration)Properties[PropertyNames.Configuration].Value;
				}
				else
				{
					return null;
				}
			}

			// Null is ignored, so a configuration can never be cleared once set. The property's
			// type is fixed by the first value assigned.
			set
			{
				if (value != null)
				{
					if (IsPropertyDefined(PropertyNames.Configuration))
					{
						Properties[PropertyNames.Configuration].Value = value;
					}
					else
					{
						DefineProperty(PropertyNames.Configuration, value.GetType(), value);
					}
				}
			}
		}

		#region Initialization File Property

		/// <summary>
		/// Returns the full path to the configuration file's location
		/// </summary>
		private string InitializationFile
		{
			get
			{
				string value = string.Empty;

				if (!string.IsNullOrEmpty(Declaration.InitializationFile))
				{
					value = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Declaration.InitializationFile);
				}
				
				return value;
			}
		}

		/// <summary>
		/// Returns the version of the configuration referenced by this instance
		/// </summary>
		private int GetFeatureConfigurationVersion()
		{
			// Finds the legacy declaration whose configuration type matches the current one; when
			// none matches, the current declaration's version is used.
			FeatureDeclaration selectedFeatureDeclaration =
				Declaration.LegacyDeclarations.Find(item => (item.CreateFeatureConfiguration(this).GetType() == Configuration.GetType()));

			if (selectedFeatureDeclaration == null)
			{
				selectedFeatureDeclaration = Declaration;
			}

			return selectedFeatureDeclaration.Version;
		}

		/// <summary>
		/// Finds the feature declaration for features
		/// </summary>
		/// <param name="version">
		/// The version of the feature
		/// </param>
		/// <returns>The related <see cref="Feature"/></returns>
		private FeatureDeclaration GetLegacyDeclaration(int version)
		{
			return Declaration.LegacyDeclarations.Find(item => (item.Version == version));
		}

		/// <summary>
		/// Upgrades the configuration referenced by this instance to the latest version of the configuration <see cref="Type"/>
		/// </summary>
		public void DoUpgrade()
		{
			// Upgrade configuration object:
			if (Configuration.GetType() != Declaration.CreateFeatureConfiguration(this).GetType())
			{
				int version = GetFeatureConfigurationVersion();

				// Steps one version at a time, each built from the previous, e.g. from 1 to 3
				// through legacy 2 then the current declaration. A gap in the legacy versions
				// makes GetLegacyDeclaration return null and this throws.
				for (int i = version + 1; i <= Declaration.Version; i++)
				{
					if (i == Declaration.Version)
					{
						Configuration = Declaration.CreateFeatureConfiguration(this, Configuration);
					}
					else
					{
						Configuration = GetLegacyDeclaration(i).CreateFeatureConfiguration(this, Configuration);
					}
				}
			}

			// Send upgrade message to configuration object:
			Configuration.DoUpgrade();
		}
		#endregion

		#region Provider Property


		[XmlIgnore]
		public IPPEFeatureProvider Provider
		{
			// The provider is looked up once and cached.
			get { return m_Provider ?? (m_Provider = GetProvider()); }
		}

		#endregion

		#region FeatureProviderID Property

		public Guid FeatureProviderID
		{
			get
			{
				return (Guid)Properties[PropertyNames.FeatureProviderId].Value;
			}
			set
			{
				Properties[PropertyNames.FeatureProviderId].Value = value;
			}
		}

		#endregion

		#region Feature Methods

        private IPPEFeatureProvider GetProvider()
        {
            FeatureProviderDeclaration providerDeclaration = MelmetoDeclaration.FeatureProviderDeclarations[FeatureProviderID];
            return providerDeclaration.Provider;
        }

		/// <summary>
		/// Repairs the feature
		/// </summary>
		public void DoRepair()
		{
			Configuration.DoRepair();
		}

		/// <summary>
		/// Installs the feature
		/// </summary>
		public void DoInstall()
		{
			Configuration.DoInstall();
		}

		#endregion

		#region OnDeserialize

		/// <summary>
		/// Parent must be set before this runs, because the provider finds the declaration by host.
		/// </summary>
		public override void OnDeserialize()
		{
			// Calls feature provider to look for our feature's (== this) declaration:
			Declaration = Provider.FindFeature(Parent);

			// Initializes feature (if needed by the feature provider's logic):
			if (Configuration == null)
			{
				Configuration = Declaration.CreateFeatureConfiguration(this);
			}

			Configuration.Feature = this;
			((IPPEInitialize<FeatureDeclaration>)Configuration).Initialize(Declaration);

			base.OnDeserialize();
		}
		#endregion

		public MelmetoConfiguration GetApplicationConfiguration()
		{
			IPPEFeatureHost currentHost = Parent;

			// Walks up to the console host; returns null when no ancestor is a console.
			while (currentHost != null && currentHost.SupportedFeatureVisibility != FeatureVisibility.Console)
			{
				currentHost = currentHost.Parent;
			}

			return (MelmetoConfiguration)currentHost;
		}

        /// <summary>
        /// The reference properties are excluded from serialization, so they are copied by hand;
        /// the clone shares them with the original.
        /// </summary>
        public override object Clone()
        {
            Feature clone = (Feature)base.Clone();

            clone.Declaration = this.Declaration;
            clone.Parent = this.Parent;
            clone.MelmetoDeclaration = this.MelmetoDeclaration;

            return clone;
        }

		private IPPEFeatureProvider m_Provider;

		#endregion

		
	}
}
