/*
 * Describes one feature as read from the declaration XML: display texts, the assembly file and
 * class names used to build its implementation and configuration, hidden flags for each kind of
 * host, a display position, and older versions kept in LegacyDeclarations. After deserialization,
 * Initialize links it to the root declaration and, optionally, to a connector. The create methods
 * then load the assembly named by AssemblyFile and instantiate the named class by reflection. Each
 * passes a callback that hands this declaration to the new object's Initialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.PolicyProcessingEngine.Resources;

namespace Melmeto.PolicyProcessingEngine.Feature
{
	[Serializable]
	public class FeatureDeclaration : PPEObject
	{
		#region Public Interface

		#region Name property

		public string Name { get; set; }

		#endregion

		#region Description property

		public string Description { get; set; }

		#endregion

		#region LegacyDeclarations property

		/// <summary>
		/// Created once with the object and exposed by reference without a setter, so XmlSerializer
		/// and callers fill it in place; it is never null.
		/// </summary>
		private List<FeatureDeclaration> m_LegacyDeclarations = new List<FeatureDeclaration>();

		public List<FeatureDeclaration> LegacyDeclarations
		{
			get
			{
				return m_LegacyDeclarations;
			}
		}

		#endregion

		#region FeatureProviderID property

		public Guid FeatureProviderId { get; set; }

		#endregion

		#region AssemblyFile property

		public string AssemblyFile { get; set; }

		#endregion

		#region ImplementationClass property

		public string ImplementationClass { get; set; }

		#endregion

		#region ConfigurationClass property

		public string ConfigurationClass { get; set; }

		#endregion

		#region ConsoleHidden property

		public bool ConsoleHidden { get; set; }
		#endregion

		#region ConnectorHidden property

		public bool ConnectorHidden { get; set; }

		#endregion

		#region CapabilityHidden property

		public bool CapabilityHidden { get; set; }

		#endregion

		#region PolicyHidden property

		public bool PolicyHidden { get; set; }

		#endregion

		#region Position property

		/// <summary>
		/// With DefaultValue(-1), XmlSerializer omits the attribute when the value is -1, the same
		/// value the constructor sets. A missing attribute and -1 therefore read back the same.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(-1)]
		public int Position { get; set; }

		#endregion

		#region InitializationFile property

		public string InitializationFile { get; set; }

		#endregion

		#region RootDeclaration property

		/// <summary>
		/// Not serialized; it stays null until Initialize runs after deserialization.
		/// </summary>
		[XmlIgnore]
		public MelmetoDeclaration RootDeclaration { get; private set; }

		#endregion

		#region ConnectorDeclaration property

		[XmlIgnore]
		public ConnectorDeclaration ConnectorDeclaration { get; private set; }

		#endregion

		#endregion

		#region Internal methods

		internal void Initialize(MelmetoDeclaration rootDeclaration)
		{
			Initialize(rootDeclaration, null);
		}

		/// <summary>
		/// connectorDeclaration may be null; the one-argument overload passes null.
		/// </summary>
		internal void Initialize(MelmetoDeclaration rootDeclaration, ConnectorDeclaration connectorDeclaration)
		{
			RootDeclaration = rootDeclaration;
			ConnectorDeclaration = connectorDeclaration;
		}


		internal IPPEFeatureImplementation CreateFeatureImplementation()
		{
			return ReflectionHelper.CreateInstance<IPPEFeatureImplementation>(FeatureAssembly, ImplementationClass, delegate(IPPEFeatureImplementation feature)
			{
				feature.Initialize(this);
			});
		}

		/// <summary>
		/// The owning feature is attached after the initialization callback, so the new
		/// configuration points back to the Feature that asked for it.
		/// </summary>
		internal IPPEFeatureConfiguration CreateFeatureConfiguration(Feature feature)
		{
			IPPEFeatureConfiguration configuration = ReflectionHelper.CreateInstance<IPPEFeatureConfiguration>(FeatureAssembly, ConfigurationClass, delegate(IPPEFeatureConfiguration config)
			{
				((IPPEInitialize<FeatureDeclaration>)config).Initialize(this);
			});

			configuration.Feature = feature;
			return configuration;
		}

		/// <summary>
		/// other is passed in the object array given to ReflectionHelper. Feature.DoUpgrade uses
		/// this overload to carry the previous configuration into each newer configuration class in
		/// turn.
		/// </summary>
		internal IPPEFeatureConfiguration CreateFeatureConfiguration(Feature feature, IPPEFeatureConfiguration other)
		{
			IPPEFeatureConfiguration configuration = ReflectionHelper.CreateInstance<IPPEFeatureConfiguration>(
				FeatureAssembly, ConfigurationClass, delegate(IPPEFeatureConfiguration config)
				{
					((IPPEInitialize<FeatureDeclaration>)config).Initialize(this);
				},
					new object[] { other });
			configuration.Feature = feature;
			return configuration;
		}

		#endregion

		#region PPEObject

		protected override void DefineProperties()
		{
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Position starts at -1 to match the DefaultValue attribute on the property.
		/// </summary>
		public FeatureDeclaration()
		{
			Name = Strings.defaultFeatureName;
			Description = Strings.defaultFeatureDescription;
			Position = -1;
		}

		#endregion

		#region Private properties

		private Assembly FeatureAssembly
		{
			get
			{
                AssemblyName name = FeatureAssemblyName;
				// A null assembly name gives a null assembly. Otherwise Assembly.Load is called on
				// every access, using the cached name.
				return name == null ? null : Assembly.Load(name);
			}
		}

		private AssemblyName m_FeatureAssemblyName;

		private AssemblyName FeatureAssemblyName
		{
			get
			{
				// The resolved name is cached on the first non-null result. A null result is
				// retried on each access, and later changes to AssemblyFile are not seen once a
				// name is cached.
				return m_FeatureAssemblyName ?? (m_FeatureAssemblyName = ReflectionHelper.GetAssemblyName(AssemblyFile));
			}
		}
		#endregion
	}
}
