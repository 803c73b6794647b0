/*
 * Defines the abstract product adaptor that each product supplies, and the declaration that loads
 * it from an assembly. ProductAdaptorDeclaration.Initialize records the root declaration and then
 * creates the adaptor. It does this by loading the assembly named by AssemblyFile and
 * instantiating ImplementationClass. A callback gives the new adaptor a back-reference to its
 * declaration and then runs its virtual Initialize hook. The adaptor's abstract members describe
 * product names, connectors, UI and wizard creation, and its virtual members give defaults that
 * products may override.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Serialization;
using Melmeto.Console.Host.Interfaces;
using Melmeto.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Management.Automation.Runspaces;
using System.Management.Automation;
using Melmeto.Common;

namespace Melmeto.PolicyProcessingEngine
{
    #region ProductAdaptor Class

    [Serializable]
    public abstract class ProductAdaptor : PPEObject
    {
        #region Fields

        ProductAdaptorDeclaration m_Declaration;

        #endregion //Fields

        #region Abstract members

        public abstract string ProductName { get; }

        public abstract string FullProductName { get; }

        public abstract string SaveConfigurationMessage { get; }

        public abstract Guid PrimaryConnector { get; }

        public abstract bool UsesRemoteDeployment { get; }

        public abstract bool UsePickupFolderForStatusMails { get; }

        public abstract bool HasConfigurationWizard { get; }

        public abstract string SystemSender { get; }

        public abstract void InitializeUI(IContainer container);

        public abstract IMelmetoSplashForm CreateSplashForm();

        public abstract IPPEConfigurationWizard CreateConfigurationWizard();

        public abstract ConnectorResources GetConnectorResources(Guid connectorId);

        #endregion //Abstract members

        #region Lifecycle

        /// <summary>
        /// Stores the declaration before calling the overridable hook, so overrides of Initialize
        /// run with m_Declaration already set.
        /// </summary>
        internal void Initialize(ProductAdaptorDeclaration declaration)
        {
            m_Declaration = declaration;
            Initialize();
        }

        protected virtual void Initialize()
        {
        }

        #endregion //Lifecycle

        #region Virtual members

        public virtual void CreatePolicy(IPPEConfigurationManager configurationManager, IPPEUIController controller)
        {
        }

        public virtual Icon RootNodeIcon
        {
            get { return null; }
        }

        public virtual string RootNodeDisplayName
        {
            get { return "Melmeto"; }
        }

        /// <summary>
        /// Returns the resources of PrimaryConnector by passing it to the abstract overload.
        /// </summary>
        public virtual ConnectorResources GetConnectorResources()
        {
            return GetConnectorResources(PrimaryConnector);
        }

        /// <summary>
        /// Returns true by default, so products without import steps accept every import.
        /// </summary>
        public virtual bool CompleteImport(Operation operation, MelmetoConfiguration oldConfiguration, MelmetoConfiguration newConfiguration)
        {
            return true;
        }

        #endregion //Virtual members
    }

    #endregion //ProductAdaptor Class

    #region ProductAdaptorDeclaration Class

    
    public class ProductAdaptorDeclaration: PPEObject
    {
        #region Fields

        AssemblyName m_ProductAdaptationAssemblyName;
        
        #endregion //Fields

        #region Private properties

        /// <summary>
        /// Returns null when no assembly name is available; otherwise calls Assembly.Load on every
        /// access rather than caching the assembly here.
        /// </summary>
        Assembly ProductAdaptationAssembly
        {
            get
            {
                return ProductAdaptationAssemblyName == null ? null : Assembly.Load(ProductAdaptationAssemblyName);
            }
        }

        private AssemblyName ProductAdaptationAssemblyName
        {
            // The name is derived from AssemblyFile once and cached; changing AssemblyFile later
            // does not change the cached name.
            get { return m_ProductAdaptationAssemblyName ?? (m_ProductAdaptationAssemblyName = ReflectionHelper.GetAssemblyName(AssemblyFile)); }
        }

        #endregion //Private properties

        #region Internal methods

        internal ProductAdaptor CreateImplementation()
        {
            // The callback passes this declaration to the new adaptor, which then runs its own
            // Initialize hook.
            return ReflectionHelper.CreateInstance<ProductAdaptor>(ProductAdaptationAssembly, ImplementationClass, (ProductAdaptor Adaptor) => Adaptor.Initialize(this));
        }

        #endregion //Internal methods

        #region PPEObject members

        /// <summary>
        /// Defines no PPE properties; AssemblyFile and ImplementationClass are plain
        /// auto-properties.
        /// </summary>
        protected override void DefineProperties()
        {
        }

        #endregion //PPEObject members

        #region Lifecycle

        internal void Initialize(MelmetoDeclaration declaration)
        {
            // RootDeclaration is assigned before the adaptor is created, so it is already set when
            // the adaptor's Initialize hook runs.
            RootDeclaration = declaration;

            ProductAdaptor = CreateImplementation();
        }

        #endregion //Lifecycle

        #region Loadable properties

        public string AssemblyFile
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the class deriving from ProductAdaptor
        /// </summary>
        public string ImplementationClass
        {
            get;
            set;
        }

        #endregion //Loadable properties

        #region Computed properties

        /// <summary>
        /// Computed at run time by Initialize and left out of XML serialization, unlike
        /// AssemblyFile and ImplementationClass.
        /// </summary>
        [XmlIgnore]
        public ProductAdaptor ProductAdaptor { get; private set; }
        
        [XmlIgnore]
        public MelmetoDeclaration RootDeclaration { get; private set; }        

        #endregion //Computed properties

    }
    #endregion //ProductAdaptorDeclaration Class
}
