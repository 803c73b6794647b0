/*
 * Describes one kind of condition: display text, child declarations, older versions kept for
 * upgrades, and the assembly file and class names from which configurations and implementations
 * are created by reflection. Each use of Assembly loads the assembly again by name.
 * CreateImplementation sets Exception before Configuration because the Configuration setter builds
 * child implementations that copy the Exception flag.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace Melmeto.PolicyProcessingEngine
{
	[Serializable]
	public class ConditionDeclaration : PPEObject
	{
		#region Properties

		private string _name = "unnamed condition";
		private string _description = "No description";
		private PPEObjectCollection<ConditionDeclaration> _conditionDeclarations = new PPEObjectCollection<ConditionDeclaration>();
		private string _assemblyFile;
		private string _implementationClass;
		private string _configurationClass;
		private List<ConditionDeclaration> _legacyDeclarations = new List<ConditionDeclaration>();

		#endregion Properties

		#region Constructors

		public ConditionDeclaration() {}

		#endregion Constructors

		#region Methods

		protected override void DefineProperties()
		{
		}

		/// <summary>
		/// Earlier versions of this declaration, searched by Condition when upgrading a stored
		/// configuration.
		/// </summary>
		public List<ConditionDeclaration> LegacyDeclarations
		{
			get { return this._legacyDeclarations; }
		}

		public string Name
		{
			get { return this._name; }
			set { this._name = value; }
		}

		public string Description
		{
			get { return this._description; }
			set { this._description = value; }
		}

		public PPEObjectCollection<ConditionDeclaration> ConditionDeclarations
		{
			get { return this._conditionDeclarations; }
		}

		public string AssemblyFile
		{
			get { return this._assemblyFile; }
			set { this._assemblyFile = value; }
		}

		public string ImplementationClass
		{
			get { return _implementationClass; }
			set { this._implementationClass = value; }
		}

		public string ConfigurationClass
		{
			get { return _configurationClass; }
			set { this._configurationClass = value; }
		}

		public System.Reflection.AssemblyName AssemblyName
		{
			// AssemblyFile is taken relative to the folder holding the executing assembly, not the
			// working directory.
			get
			{
				// Gets the current assembly path.
				string path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

				//convert to AssemblyName
				return AssemblyName.GetAssemblyName(System.IO.Path.Combine(path, AssemblyFile));
			}
		}

		internal Assembly Assembly
		{
			get
			{
				// load the Assembly.
				return System.Reflection.Assembly.Load(AssemblyName);
			}
		}

		public ConditionConfiguration CreateConfiguration()
		{
			return Assembly.CreateInstance(ConfigurationClass) as ConditionConfiguration;
		}

		/// <summary>
		/// Passes the given configuration to the class's constructor. The type name is matched
		/// without regard to case, and non-public constructors are allowed. Condition uses this for
		/// each step of an upgrade.
		/// </summary>
		public ConditionConfiguration CreateConfiguration(ConditionConfiguration configuration)
		{
			return Assembly.CreateInstance(ConfigurationClass, true, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, new object[] { configuration }, null, null) as ConditionConfiguration;
		}
		
		/// <summary>
		/// ImplementationClass must name a ConditionImplementation type in the assembly, otherwise
		/// the cast yields null.
		/// </summary>
		public ConditionImplementation CreateImplementation(ConditionConfiguration configuration, bool exception)
		{
			ConditionImplementation implementation = Assembly.CreateInstance(ImplementationClass) as ConditionImplementation;
			
			implementation.Exception = exception;
			implementation.Configuration = configuration;

			return implementation;
		}

		public override string ToString()
		{
			return Description;
		}

		#endregion Methods
	}
}
