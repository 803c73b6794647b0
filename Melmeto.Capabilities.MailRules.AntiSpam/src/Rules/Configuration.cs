/*
 * Gathers the anti-spam rules providers into one feature configuration and keeps them in step with
 * the capability's scenario. The providers live in a PPE collection property. After loading,
 * OnDeserialize makes sure one provider of each of six built-in types is present, reusing loaded
 * instances by exact type, then subscribes to their content changes and initializes them. From
 * then on any provider change switches the capability Settings to the Custom scenario, except
 * while isLoading is set during loading or a revert. The console tree reads the providers through
 * Children and opens them with FeatureSheet.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    using Melmeto.Console;
    using Melmeto.Console.Wizards;
    using Melmeto.Common;
    using Melmeto.Common.Imaging.Icons;
    using Melmeto.DirectoryServices;
    using Melmeto.PolicyProcessingEngine;
    using Melmeto.PolicyProcessingEngine.Feature;
    
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderBlockList;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderWhiteList;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RecipientWhiteList;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderId;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.ContentFiltering;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.SenderFiltering;
    using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.Commtouch;


    public class Configuration: PPEObject, IPPEFeatureConfiguration
    {
        /// <summary>
        /// Mirror of Providers exposed through Children, so the tree sees the providers as plain
        /// PPEObject children.
        /// </summary>
        FeatureDeclaration declaration;
        PPEObjectCollectionMirror<RulesProvider> mirrorProviders;
        /// <summary>
        /// True while loading or reverting; provider change notifications are ignored while it is
        /// set.
        /// </summary>
        private bool isLoading;

        #region Properties

        #region PropertyNames

        public static class PropertyNames
        {
            public const string Providers = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.Providers";
        }
        #endregion

        #endregion

        public Configuration()
        {
        }

        protected override void DefineProperties()
        {
            // The empty collection is the default; the mirror is built only afterwards because
            // Providers reads the value of this very property.
            base.DefineProperty(PropertyNames.Providers, typeof(PPEObjectCollection<RulesProvider>), new PPEObjectCollection<RulesProvider>());
            mirrorProviders = new PPEObjectCollectionMirror<RulesProvider>(this.Providers);
            
            // Reverts are bracketed by these two handlers, so values restored from the saved state
            // do not count as user edits.
            PPEObjectReverting += new EventHandler<PPEObjectRevertingEventArgs>(Configuration_PPEObjectReverting);
            PPEObjectReverted += new EventHandler(Configuration_PPEObjectReverted);
        }
        
        public override void OnDeserialize()
        {
            // Set first so that the subscriptions made below, and any changes raised by Initialize
            // and base.OnDeserialize, do not reset the scenario.
            isLoading = true;
            this.AddProvider(new SenderBlockListRulesProvider(this));
            this.AddProvider(new SenderWhiteListRulesProvider(this));
            this.AddProvider(new RecipientWhiteListRulesProvider(this));
            this.AddProvider(new SenderIdRulesProvider(this));
            this.AddProvider(new ContentFilteringRulesProvider(this));
            this.AddProvider(new CommtouchRulesProvider(this));
            
            // Runs only after all six types have been added or reconciled; loaded providers come
            // first in the collection, then the newly added ones in call order.
            foreach (RulesProvider provider in this.Providers)
            {
                provider.Initialize();
            }
            
            base.OnDeserialize();
            isLoading = false;
        }

        private void AddProvider(RulesProvider provider)
        {
            // Matches on the exact runtime type, so a subclass does not count as the same
            // provider. Example: if the stored configuration already holds a
            // SenderBlockListRulesProvider, the new one passed in is dropped, and the stored one
            // keeps its saved settings and is pointed at this configuration and subscribed
            // instead.
            bool found = false;
            foreach (RulesProvider existingProvider in this.Providers)
            {
                if (existingProvider.GetType().Equals(provider.GetType()))
                {
                    found = true;
                    existingProvider.Configuration = this;
                    existingProvider.PPEObjectContentChanged += new PPEObjectContentChangedEventHandler(provider_PPEObjectContentChanged);
                    break;
                }
            }
            // No stored provider of this type, so the new default instance is appended and
            // subscribed.
            if (!found)
            {
                this.Providers.Add(provider);
                provider.PPEObjectContentChanged += new PPEObjectContentChangedEventHandler(provider_PPEObjectContentChanged);
            }
        }
       

        #region Class Properties

        public PPEObjectCollection<RulesProvider> Providers 
        {
            get
            {
                // Null when the property value is not a PPEObjectCollection of RulesProvider.
                return this.Properties[PropertyNames.Providers].Value as PPEObjectCollection<RulesProvider>;
            }
        }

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
            get 
            {
                // An empty array, so the feature adds no configuration panels of its own.
                return new Control[0];
            }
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
            get { return this; }
        }

        /// <summary>
        /// Kept out of XML; it must be set before a provider change is handled, because
        /// CapabilitySettings walks from Feature.Parent to the connector.
        /// </summary>
        [XmlIgnore]
        public Feature Feature { get; set; }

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

        private Resource resources = new Resource();
        public IPPEFeatureResource Resources
        {
            get { return resources; }
        }

        public bool Hidden
        {
            get; set;
        }

        public bool Enabled
        {
            // Always reported as enabled; nothing in this class calls OnEnabledChanged.
            get { return true; }
        }

        public event EventHandler EnabledChanged;
        public void OnEnabledChanged(EventArgs e)
        {
            // The null check covers the case with no subscribers.
            if (EnabledChanged != null)
            {
                this.EnabledChanged(this, e);
            }
        }

        #endregion

        #region IConfigurable.DoRepair/DoUpgrade

        public void DoRepair()
        {
        }

        public void DoUpgrade(bool firstTime)
        {
        }

        #endregion // IConfigurable.DoRepair/DoUpgrade

        #region ITreeNodeMap Members

        public PPEObjectCollection<PPEObject> Children
        {
            get { return mirrorProviders; }
        }

        public Type SheetType
        {
            get
            {
                return typeof(FeatureSheet);
            }
        }

        #endregion

        #region IInstaller Members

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

        /// <summary>
        /// Any edit to any provider, such as changing a rejection code, sets the capability's
        /// scenario to Custom and raises OnScenarioChanged so listeners learn of the switch.
        /// </summary>
        private void provider_PPEObjectContentChanged(object sender, EventArgs eventArgs)
        {
            if(isLoading)
                return;

            this.CapabilitySettings.ScenarioType = ScenarioType.Custom;
            this.CapabilitySettings.OnScenarioChanged(EventArgs.Empty);
        }
        
        private Settings CapabilitySettings
        {
            get
            {
                // Returns the Settings of the first connector capability whose settings are of
                // that type, or null when there is none.
                foreach (Capability capability in (this.Feature.Parent as Connector).Capabilities)
                {
                    if (capability.Settings as Settings != null)
                    {
                        return capability.Settings as Settings;
                    }
                }
                return null;
            }
        }
                
        private void Configuration_PPEObjectReverting(object sender, PPEObjectRevertingEventArgs e)
        {
            isLoading = true;
        }

        private void Configuration_PPEObjectReverted(object sender, EventArgs e)
        {
            isLoading = false;
        }
    }
}
