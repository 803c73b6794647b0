/*
 * Declares a user-interface assembly by file name. Each read of Assembly resolves that file to an
 * AssemblyName through ReflectionHelper and loads it by that name, caching nothing here.
 */
using System.Reflection;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
    public sealed class UserInterfaceDeclaration : PPEObject
    {
        #region Member Variables

        private AssemblyName AssemblyName
        {
            get { return ReflectionHelper.GetAssemblyName(AssemblyFileName); }
        }

        public Assembly Assembly
        {
            get
            {
                return Assembly.Load(AssemblyName);
            }
        }

        public string AssemblyFileName
        {
            get;
            set;
        }
        #endregion

        protected override void DefineProperties()
        {
        }
     }
}
