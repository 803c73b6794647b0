/*
 * Describes one connector: its display text, the assembly and class names used to build its setup,
 * settings and implementation objects, its port and platform requirements, and collections of
 * capability, condition and feature declarations. XML serialization fills the plain properties and
 * collections. RootDeclaration and ConnectorSetup are excluded from it and are assigned only by
 * Initialize. Each factory method loads the assembly named by AssemblyFile and creates the named
 * class by reflection, so a class name must match a type in that assembly. Initialize must run
 * before anything reads RootDeclaration or ConnectorSetup.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
	#region ConnectorDeclaration (class)
	[Serializable]
	public class ConnectorDeclaration : PPEObject
	{
		/// <summary>
		/// No properties are registered; the declaration's data lives in the plain fields below.
		/// </summary>
		protected override void DefineProperties()
		{
			
		}

		/// <summary>
		/// Links the setup, capability and feature declarations back to the root declaration. Any
		/// exception is passed on to the caller, since a failure part way through leaves the later
		/// items uninitialized.
		/// </summary>
		internal void Initialize(MelmetoDeclaration declaration)
		{
			RootDeclaration = declaration;

			// The setup is created before any capability or feature is initialized, and a
			// declaration without SetupClass gets a null setup that is skipped.
			this.ConnectorSetup = this.CreateSetup();
			if (this.ConnectorSetup != null)
			{
				this.ConnectorSetup.Initialize(declaration, this);
			}

			foreach (CapabilityDeclaration capabilityDeclaration in this.CapabilityDeclarations)
			{
				capabilityDeclaration.Initialize(declaration, this);
			}

			foreach (Feature.FeatureDeclaration featureDeclaration in this.FeatureDeclarations)
			{
				featureDeclaration.Initialize(declaration, this);
			}
		}

		private PPEObjectCollection<CapabilityDeclaration> _capabilityDeclarations;

		private PPEObjectCollection<ConditionDeclaration> _conditionDeclarations;

		private PPEObjectCollection<Feature.FeatureDeclaration> _featureDeclarations;

		private List<Feature.FeatureDeclaration> _legacyFeatureDeclarations;

		private List<ConnectorDeclaration> _legacyDeclarations;

		/// <summary>
		/// Placeholder text returned when no name or description is supplied.
		/// </summary>
		private string _name = "Un-named Connector", _description = "Un-described Connector";
		
		private string _assemblyFile;
		private string _setupClass;
		private string _implementationClass;
		private string _installationClass;
		private string _settingsClass;
		/// <summary>
		/// Both requirement flags are combined as the default when no value is supplied.
		/// </summary>
		private PlatformRequirements _platformRequirements = PlatformRequirements.Vista | PlatformRequirements.MAPI;
		
		[XmlIgnore]
		public ConnectorSetup ConnectorSetup
		{
			get
			{
				return _connectorSetup;
			}
			private set
			{
				_connectorSetup = value;
			}
		}
		
		private ConnectorSetup _connectorSetup;

		/// <summary>
		/// Default port when none is supplied.
		/// </summary>
		private int _port = 8106;

		#region ConnectorDeclaration ()
		/// <summary>
		/// Every collection is created here and the fields are never reassigned, so the getters
		/// below never return null for a constructed object.
		/// </summary>
		public ConnectorDeclaration()
		{
			_capabilityDeclarations = new PPEObjectCollection<CapabilityDeclaration>();
			_conditionDeclarations = new PPEObjectCollection<ConditionDeclaration>();
			_featureDeclarations = new PPEObjectCollection<Feature.FeatureDeclaration>();
			_legacyFeatureDeclarations = new List<global::Melmeto.PolicyProcessingEngine.Feature.FeatureDeclaration>();
			_legacyDeclarations = new List<ConnectorDeclaration>();
		}
		#endregion

		public List<ConnectorDeclaration> LegacyDeclarations
		{
			get
			{
				return _legacyDeclarations;
			}
		}

		public List<Feature.FeatureDeclaration> LegacyFeatureDeclarations
		{
			get
			{
				return _legacyFeatureDeclarations;
			}
		}

		#region Port (property)
		public int Port
		{
			get
			{
				return _port;
			}
			set
			{
				_port = value;
			}
		}
		#endregion


		#region Name (property)
		/// <summary>
		///  A human readable name for the connector
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		#endregion

		#region Description (property)
		/// <summary>
		///  A human readable description of the connector
		/// </summary>
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}
		#endregion

		#region AssemblyFile (property)
		public string AssemblyFile
		{
			get
			{
				return _assemblyFile;
			}
			set
			{
				_assemblyFile = value;
			}
		}
		#endregion

		#region ImplementationClass (property)
		public string ImplementationClass
		{
			get
			{
				return _implementationClass;
			}
			set
			{
				_implementationClass = value;
			}
		}
		#endregion

		#region InstallationClass (property)
		public string InstallationClass
		{
			get
			{
				return _installationClass;
			}
			set
			{
				_installationClass = value;
			}
		}
		#endregion

		#region SetupClass (property)
		public string SetupClass
		{
			get
			{
				return _setupClass;
			}
			set
			{
				_setupClass = value;
			}
		}
		#endregion

		#region SettingsClass (property)
		public string SettingsClass
		{
			get
			{
				return _settingsClass;
			}
			set
			{
				_settingsClass = value;
			}
		}
		#endregion

		#region CapabilityDeclarations (property)
		
		public PPEObjectCollection<CapabilityDeclaration> CapabilityDeclarations
		{
			get
			{
				return _capabilityDeclarations;
			}
		}
		#endregion

		#region ConditionDeclarations (property)
		
		public PPEObjectCollection<ConditionDeclaration> ConditionDeclarations
		{
			get
			{
				return _conditionDeclarations;
			}
		}
		#endregion

		#region FeatureDeclarations (property)
		public PPEObjectCollection<Feature.FeatureDeclaration> FeatureDeclarations
		{
			get
			{
				return _featureDeclarations;
			}
		}
		#endregion

		#region RootDeclaration
		[XmlIgnore()]
		public MelmetoDeclaration RootDeclaration
		{
			get;
			private set;
		}
		#endregion

		#region PlatformRequirements (property)
		
		public PlatformRequirements PlatformRequirements
		{
			get
			{
				return _platformRequirements;
			}
			set
			{
				_platformRequirements = value;
			}
		}
		#endregion

		#region AssemblyName (property)
		/// <summary>
		/// Resolved from AssemblyFile on every read; nothing is cached.
		/// </summary>
		public AssemblyName AssemblyName
		{
			get
			{
				return ReflectionHelper.GetAssemblyName(this.AssemblyFile);
			}
		}
		#endregion

		#region Assembly (property)
		
		/// <summary>
		/// Calls Assembly.Load on each read, so every factory method below resolves and loads
		/// through this path again.
		/// </summary>
		internal Assembly Assembly
		{
			get
			{
				return Assembly.Load(this.AssemblyName);
			}
		}
		#endregion

		#region CreateSettings ()
		public ConnectorSettings CreateSettings()
		{
			// SettingsClass must name a ConnectorSettings subtype in the loaded assembly; the new
			// settings are tied back to this declaration.
			ConnectorSettings settings = this.Assembly.CreateInstance(this.SettingsClass) as ConnectorSettings;
			settings.ConnectorDeclaration = this;
			return settings;
		}
		#endregion

		#region CreateSettings ()
		public ConnectorSettings CreateSettings(ConnectorSettings settings)
		{
			// Finds the class ignoring case and calls its constructor, public or not, that accepts
			// the single settings argument. Unlike the overload above, it doesn't set
			// ConnectorDeclaration; the base copy constructor takes that from the source when the
			// subclass chains to it.
			ConnectorSettings newSettings = this.Assembly.CreateInstance(this.SettingsClass, true, BindingFlags.CreateInstance |
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] {settings}, null, null) as ConnectorSettings;
			return newSettings;
		}
		#endregion

		#region CreateSetup ()
		public ConnectorSetup CreateSetup()
		{
			// Setup is optional: an empty SetupClass returns null, which Initialize checks for.
			if (string.IsNullOrEmpty(this.SetupClass))
			{
				return null;
			}
			return this.Assembly.CreateInstance(this.SetupClass) as ConnectorSetup;
		}
		#endregion

		#region CreateImplementation ()
		public ConnectorImplementation CreateImplementation(Connector connector)
		{
			// ImplementationClass must name a ConnectorImplementation subtype; the result is bound
			// to the given connector before it is returned.
			ConnectorImplementation implementation = this.Assembly.CreateInstance(this.ImplementationClass) as ConnectorImplementation;
			implementation.Connector = connector;
			return implementation;
		}
		#endregion

		public string InitializationFile { get; set; }
	}
	#endregion
}
