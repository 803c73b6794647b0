/*
 * Holds the configuration for the reports feature. It owns the persisted collection of report
 * providers and makes sure that, after loading, there is one catch-rate provider and one
 * daily-rate provider. It also presents those providers to the console as the feature's children.
 * DefineProperties creates the Providers property and the mirror that Children returns.
 * OnDeserialize adds any missing provider types, reattaches stored providers to this object, and
 * initializes all of them before the base handling runs. The feature is always enabled, has no
 * input, output or panels of its own, and opens FeatureSheet as its sheet.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.CatchRate;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.DailyRate;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports
{
    public class Configuration : PPEObject, IPPEFeatureConfiguration
    {
        #region PropertyNames

        public static class PropertyNames
        {
            /// <summary>
            /// This is the key under which the provider collection is stored in Properties and read
            /// back by Providers.
            /// </summary>
            public const string Providers = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.Providers";
        }
        #endregion

        #region Private Variables

        /// <summary>
        /// The icon and node name for the feature, returned through Resources.
        /// </summary>
        private Resource resources = new Resource();

        /// <summary>
        /// Set by Initialize(FeatureDeclaration) and returned by Declaration; it is null until
        /// then.
        /// </summary>
        private FeatureDeclaration declaration;
        #endregion

        #region Properties

        public static Guid FeatureId { get { return _featureId; } }

        public PPEObjectCollection<ReportProvider> Providers
        {
            // The cast holds because DefineProperties registers this property with exactly this
            // collection type.
            get { return (PPEObjectCollection<ReportProvider>)this.Properties[PropertyNames.Providers].Value; }
        }
        #endregion
        #region Overridden Methods

        protected override void DefineProperties()
        {
            // Provider settings
            this.DefineProperty(
                PropertyNames.Providers,
                typeof(PPEObjectCollection<ReportProvider>),
                new PPEObjectCollection<ReportProvider>());

            // The mirror wraps Providers and is what Children returns, so Children is only valid
            // once DefineProperties has run.
            mirrorProviders = new PPEObjectCollectionMirror<ReportProvider>(Providers);
        }

        public override void OnDeserialize()
        {
            // This runs after the stored providers have been read, so each type ends up present
            // once. For example, a saved configuration that holds only a catch-rate provider keeps
            // it and gains a new daily-rate provider.
            AddProvider(new CatchRateReportProvider(this));
            AddProvider(new DailyRateReportProvider(this));

            foreach (ReportProvider provider in Providers)
            {
                // Providers that were just added and those read from storage are both initialized
                // here.
                provider.Initialize();
            }

            base.OnDeserialize();
        }

        private void AddProvider(ReportProvider provider)
        {
            bool add = true;
            foreach (ReportProvider item in Providers)
            {
                // Providers are matched by exact runtime type, not by title. When a stored
                // provider of the same class exists, the new instance is dropped.
                if (item.GetType().Equals(provider.GetType()))
                {
                    add = false;
                    // This restores the back reference that XmlIgnore keeps out of the stored
                    // data.
                    item.Configuration = this;
                    break;
                }
            }
            if (add)
            {
                Providers.Add(provider);
            }
        }
        #endregion
        #region Calls

        /// <summary>
        /// The fixed feature identifier returned by FeatureId.
        /// </summary>
        private static Guid _featureId = new Guid("503A2104-2AFC-4c5d-8B89-FA5A346CA906");

        private PPEObjectCollectionMirror<ReportProvider> mirrorProviders;
        #endregion
        #region IPPEFeatureConfiguration Members

        public void Initialize(FeatureDeclaration declaration)
        {
            this.declaration = declaration;
        }

        public FeatureDeclaration Declaration
        {
            get { return declaration; }
        }

        public System.Collections.Generic.IList<Control> ConfigurationPanels
        {
            get { return null; }
        }

        public System.Collections.Generic.IList<Control> InputPanels
        {
            get { return null; }
        }

        public System.Collections.Generic.IList<Control> OutputPanels
        {
            get { return null; }
        }

        public string WebType
        {
            get { throw new NotImplementedException(); }
        }

        public WebPanelDescriptor[] WebPanels
        {
            get { throw new NotImplementedException(); }
        }

        public IPPEFeatureInput Input
        {
            get { return null; }
        }

        public IPPEFeatureOutput Output
        {
            get { return null; }
        }

        public PPEObject Instance
        {
            // The configuration object itself serves as the feature instance.
            get { return this; }
        }

        [XmlIgnore]
        public PolicyProcessingEngine.Feature.Feature Feature { get; set; }

        public object this[string property]
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public IPPEFeatureResource Resources
        {
            get { return resources; }
        }

        public bool Hidden { get; set; }

        public bool Enabled
        {
            // Always true. Nothing in this class raises EnabledChanged by itself; OnEnabledChanged
            // only forwards the event for callers.
            get { return true; }
        }

        public event EventHandler EnabledChanged;

        public void OnEnabledChanged(EventArgs e)
        {
            // When there are no subscribers, nothing happens.
            if (EnabledChanged != null)
                EnabledChanged(this, e);
        }

        #endregion

        #region IPPEFeatureLifetime Members

        /// <summary>
        /// These lifetime hooks (repair, upgrade and install) do no work for this feature.
        /// </summary>
        public void DoRepair()
        {
        }

        public void DoUpgrade(bool firstTime)
        {
        }

        #endregion
        #region IPPEFeatureManagement Members

        public PPEObjectCollection<PPEObject> Children
        {
            // The feature's children are the report providers, exposed through the mirror created
            // in DefineProperties.
            get { return mirrorProviders; }
        }

        public Type SheetType
        {
            get { return typeof(FeatureSheet); }
        }

        public void DoUpgrade()
        {
        }

        public void DoInstall()
        {
        }

        #endregion
        #region IDisposable Members

        public void Dispose()
        {
        }
        #endregion
    }
}
