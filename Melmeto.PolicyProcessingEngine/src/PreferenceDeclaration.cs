/*
 * Describes one preference: its type, default value, name and description, plus the class and
 * assembly file that supply its value object. The values live in plain fields, because
 * DefineProperties defines no PPE properties. CreateValue resolves the assembly file against the
 * directory of the running assembly, loads that assembly by name and creates an instance of the
 * named class.
 */
using System.Reflection;
using System.IO;

namespace Melmeto.PolicyProcessingEngine
{
    public class PreferenceDeclaration : PPEObject
    {
		#region Methods

		protected override void DefineProperties()
		{
		}

		#region Properties

		public PreferenceType PreferenceType
		{
			get { return _type; }
			set { _type = value; }
		}
	
		public object DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public string Class
		{
			get { return _class; }
			set { _class = value; }
		}

		public string AssemblyFile
		{
			get { return _assemblyFile; }
			set { _assemblyFile = value; }
		}

        /// <summary>
        /// Reads the assembly name from disk on every access, and a missing file throws
        /// FileNotFoundException. If AssemblyFile is an absolute path, Path.Combine returns it as
        /// is and the directory is ignored.
        /// </summary>
        public AssemblyName AssemblyName
        {
            get
            {
                string executingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return AssemblyName.GetAssemblyName(System.IO.Path.Combine(executingDirectory, this.AssemblyFile));
            }
        }
		
		#endregion Properties

		#region Methods

		internal Assembly Assembly
		{
			// Loads through the runtime's normal binding by name, not directly from the path used
			// to read the name.
			get { return Assembly.Load(this.AssemblyName); }
		}

		public object CreateValue()
		{
			// Assembly.CreateInstance returns null when the class name is not found, and it needs
			// a public parameterless constructor on the class.
			return this.Assembly.CreateInstance(this.Class);
		}

		#endregion Methods

		#endregion Methods

		#region Fields

        private string _name;
        private string _description;
		private PreferenceType _type;
		private object _defaultValue;
		private string _assemblyFile;
		private string _class;

		#endregion Fields
    }
}
