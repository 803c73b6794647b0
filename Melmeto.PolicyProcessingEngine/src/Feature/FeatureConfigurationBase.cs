using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.PolicyProcessingEngine.Feature
{
    /// <summary>
    /// Basic implementation of IPPEFeatureConfiguration
    /// </summary>
    public abstract class FeatureConfigurationBase : FeatureLateBoundBase, IPPEFeatureConfiguration, IPPEInitialize<FeatureDeclaration>, IDisposable
    {
        #region Fields
        private IPPEFeatureResource m_Resources;
        private FeatureDeclaration m_Declaration;
        [NonSerialized]
        private EventHandler m_EnabledChanged;
        #endregion

        #region Methods

        /// <summary>
        /// Class constructor
        /// </summary>
        protected FeatureConfigurationBase()
        {
            // The default domain only ends with the process, so it is hooked on ProcessExit; any
            // other domain can be unloaded first, so DomainUnload is used there.
            var currentDomain = AppDomain.CurrentDomain;

            // Hook into AppDomain process exit event.
            if (currentDomain.IsDefaultAppDomain())
            {
                currentDomain.ProcessExit += AppDomain_Shutdown;
            }
            else
            {
                currentDomain.DomainUnload += AppDomain_Shutdown;
            }
        }

        private void AppDomain_Shutdown(object sender, System.EventArgs e)
        {
            // Disposal runs during shutdown, so a failure is written to the event log instead of
            // being thrown from the handler.
            try
            {
                DisposeObject(Input);
                DisposeObject(Output);
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(Application.ProductName, ex.ToString());
            }
        }

        private static void DisposeObject(object value)
        {
            // Input and Output need not implement IDisposable, and a null value is skipped by the
            // same check.
            var disposable = value as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        protected override void DefineProperties()
        {
            // The stored key is "FeatureSettings.Hidden" and it defaults to false, so the Hidden
            // getter can always unbox to bool.
            DefineProperty(PropertyNames.Hidden, typeof(bool), false);
        }

        /// <summary>
        /// Creates the instance of IPPEFeatureResource which provides resources to the feature
        /// </summary>
        /// <returns></returns>
        protected abstract IPPEFeatureResource CreateResources();

        /// <summary>
        /// This method is called before the feature is installed the first time. The default implementation does nothing.
        /// </summary>
        public virtual void DoInstall()
        {

        }

        /// <summary>
        /// This method is called when the feature has been instantiated in an upgrade. The defautl implementation sets the version to the current declaration version.
        /// </summary>
        public virtual void DoUpgrade()
        {
            // Only the version is brought up to date here; derived classes that override this must
            // still set it themselves if they do not call the base.
            Version = Declaration.Version;
        }

        /// <summary>
        /// This method is called when the feature is instantiated in a repair situation. The default implementation does nothing.
        /// </summary>
        public virtual void DoRepair()
        {

        }
        #endregion

        #region Properties

        PPEObject IPPEFeatureConfiguration.Instance
        {
            get { return this; }
        }

        /// <summary>
        /// Gets the current instance of class that implements IPPEFeatureResource.
        /// </summary>
        public IPPEFeatureResource Resources
        {
            // Resources are created on first access and reused after that; CreateResources is not
            // called again.
            get { return m_Resources ?? (m_Resources = CreateResources()); }
        }

        /// <summary>
        /// Gets a value indicating whether the feature is shown in the feature lists.
        /// </summary>
        public bool Hidden
        {
            get
            {
                // The cast assumes the stored value is a bool, which the default set in
                // DefineProperties provides.
                return (bool)Properties[PropertyNames.Hidden].Value;
            }
            set
            {
                Properties[PropertyNames.Hidden].Value = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the feature is enabled. Override to restrict the feature based on some other criteria.
        /// </summary>
        public virtual bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Occurs when the Enabled property of the feature has changed value.
        /// </summary>
        public event System.EventHandler EnabledChanged
        {
            // Handlers are added and removed with a lock-free compare-and-swap loop, retrying
            // until no other thread has changed the delegate in between.
            add { EventHandler current = m_EnabledChanged; EventHandler check; do { check = current; EventHandler result = (EventHandler)Delegate.Combine(check, value); current = System.Threading.Interlocked.CompareExchange(ref m_EnabledChanged, result, check); } while (current != check); }
            remove { EventHandler current = m_EnabledChanged; EventHandler check; do { check = current; EventHandler result = (EventHandler)Delegate.Remove(check, value); current = System.Threading.Interlocked.CompareExchange(ref m_EnabledChanged, result, check); } while (current != check); }
        }

        /// <summary>
        /// Raises a new <see cref="EnabledChanged"/> event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        public void OnEnabledChanged(EventArgs e)
        {
            // The field is read once into a local, so a handler removed on another thread between
            // the check and the call cannot leave it null.
            EventHandler handler = m_EnabledChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Feature"/> instance associated with this feature configuration.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Feature Feature { get; set; }

        /// <summary>
        /// Child objects in the PPEObject composite. The feature configuration does not have child properties.
        /// </summary>
        public PPEObjectCollection<PPEObject> Children
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the object type of the UI parent. The type of Feature is always the same so it may be returned here.
        /// </summary>
        public Type SheetType
        {
            get { return null; }
        }

        private static class PropertyNames
        {
            /// <summary>
            /// This key must match the name used in DefineProperties and in the stored settings.
            /// </summary>
            public static readonly string Hidden = "FeatureSettings.Hidden";
        }

        /// <summary>
        /// The declaration is stored as given, so Declaration is null until Initialize runs and
        /// DoUpgrade depends on it.
        /// </summary>
        public void Initialize(FeatureDeclaration declaration)
        {
            m_Declaration = declaration;
        }

        public FeatureDeclaration Declaration
        {
            get { return m_Declaration; }
        }

        #endregion

        #region IPPEFeatureConfiguration

        /// <summary>
        /// Gets a collection of System.Windows.Forms.Control instances, each one of which will be displayed in a tab on the feature config dialog.
        /// </summary>
        public abstract IList<Control> ConfigurationPanels { get; }

        /// <summary>
        /// Gets a collection of System.Windows.Forms.Control instances, each one of which will be displayed in a tab on the feature input dialog.
        /// </summary>
        public abstract IList<Control> InputPanels { get; }

        /// <summary>
        /// Gets a collection of System.Windows.Forms.Control instances, each one of which will be displayed in a tab on the feature output dialog.
        /// </summary>
        public abstract IList<Control> OutputPanels { get; }

        /// <summary>
        /// Gets an instance of IPPEFeatureInput which will be interrogated to provide values for the output.
        /// </summary>
        public abstract IPPEFeatureInput Input { get; }

        /// <summary>
        /// Gets an instance of IPPEFeatureOutput which will be set with the "answer" when the feature has been executed.
        /// </summary>
        public abstract IPPEFeatureOutput Output { get; }

        public virtual void Dispose()
        {
            AppDomain.CurrentDomain.ProcessExit -= AppDomain_Shutdown;
            AppDomain.CurrentDomain.DomainUnload -= AppDomain_Shutdown;
            AppDomain_Shutdown(this, EventArgs.Empty);
        }

        #endregion


    }
}
