/*
 * Describes a panel by assembly file and type name and builds it by reflection. The assembly is
 * loaded from the web application's bin directory or, when none is named, the caller's assembly is
 * used.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web;

namespace Melmeto.PolicyProcessingEngine
{
    public class WebPanelDescriptor
    {
        public WebPanelDescriptor() { }

        public WebPanelDescriptor(string panelType):this(string.Empty, panelType) { }

        public WebPanelDescriptor(string assembly, string panelType)
        {
            this.Assembly = assembly;
            this.PanelType = panelType;
        }

        #region Public properties

        public string Assembly { get; set; }

        public string PanelType { get; set; }

        #endregion

        #region Public methods

        public T CreateInstance<T>(params object[] args) where T: class
        {
            Assembly assembly;
            if (string.IsNullOrEmpty(this.Assembly))
            {
                // GetCallingAssembly returns the assembly whose code called CreateInstance, so the
                // one-argument constructor, which leaves Assembly empty, targets types in the
                // caller's assembly.
                assembly = System.Reflection.Assembly.GetCallingAssembly();
            }
            else
            {
                assembly = System.Reflection.Assembly.LoadFrom(Path.Combine(HttpRuntime.BinDirectory, this.Assembly));
            }

            // The type name match is case-sensitive and uses a public instance constructor that
            // fits args. A missing type yields null, which is reported below, and the cast throws
            // if the object is not a T.
            var instance = assembly.CreateInstance(
                this.PanelType, 
                false, 
                BindingFlags.Public | BindingFlags.Instance, 
                null, 
                args, 
                null, 
                null);

            if (instance == null)
            {
                throw new NullReferenceException(string.Format("Cannot create instance of panel {0} from assembly {1}", this.PanelType, assembly.FullName));
            }

            return (T)instance;
        }
        #endregion
    }
}
