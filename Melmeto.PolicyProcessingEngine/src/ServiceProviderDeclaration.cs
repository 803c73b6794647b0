/*
 * Describes a service provider by name, description, assembly file and implementation class, and
 * creates it at run time. The assembly file is resolved against the directory of the executing
 * assembly and is loaded by name. CreateServiceProvider then instantiates the class from it and
 * returns null whenever that fails.
 */
using System;
using System.IO;
using System.Reflection;

using Melmeto.PolicyProcessingEngine.Resources;

namespace Melmeto.PolicyProcessingEngine
{
    [Serializable]
    public class ServiceProviderDeclaration : PPEObject
    {
        /// <summary>
        /// These placeholder texts stay in effect until Name or Description is set.
        /// </summary>
        string _name = "Un-named Service Provider";
        string _description = "Un-described Service Provider";
        string _assemblyFile;
        string _implementationClass;

        #region Constructors

        public ServiceProviderDeclaration()
        {
        }

        #endregion

        #region Properties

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

        /// <summary>
        /// Combines the directory of the executing assembly with AssemblyFile and reads its
        /// identity without loading it; GetAssemblyName throws if the file is not there.
        /// </summary>
        public System.Reflection.AssemblyName AssemblyName
        {
            get
            {
                string execPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return System.Reflection.AssemblyName.GetAssemblyName(System.IO.Path.Combine(execPath, this.AssemblyFile));
            }
        }

        /// <summary>
        /// Calls Assembly.Load each time it is read.
        /// </summary>
        internal Assembly Assembly
        {
            get { return Assembly.Load(this.AssemblyName); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// CreateInstance looks up ImplementationClass by full type name. The result is null if the
        /// type is not found or does not implement IPPEServiceProvider. Any exception, such as a
        /// missing assembly file, also gives null, so callers must check the result.
        /// </summary>
        public IPPEServiceProvider CreateServiceProvider()
        {
            try
            {
                return Assembly.CreateInstance(this.ImplementationClass) as IPPEServiceProvider;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected override void DefineProperties()
        {
        }

        #endregion
    }
}
