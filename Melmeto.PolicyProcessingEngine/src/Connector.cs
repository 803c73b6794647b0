/*
 * Builds a connector from a ConnectorDeclaration and a MelmetoConfiguration. It loads its settings
 * from the declared initialization file or creates default ones, adds one Capability per
 * capability declaration, gathers each capability's policy collection into Policies, and attaches
 * the features found from the root declaration. Commit and revert events on the connector are
 * forwarded to the settings object, so the settings follow the connector's lifecycle. After XML
 * deserialization, OnDeserialize restores the links that are not serialized. Upgrade walks
 * features, then settings version by version, then capabilities; repair and install visit
 * features, settings and capabilities in that order.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

using Melmeto.Diagnostics;
using Melmeto.Licensing;
using Melmeto.PolicyProcessingEngine.Feature;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// A component of the system that need to be able to interpret email policies
    /// </summary>
    [Serializable()]
    public class Connector : PPEObject, IPPEFeatureHost, IDisposable
    {
        #region Constants
        /// <summary>
        /// Starting value of FirstPolicyId for every new connector, also exposed through
        /// DefaultFirstPolicyId.
        /// </summary>
        static Guid _defaultFirstPolicyId = new Guid("{79ACB6E3-1A60-4a80-B561-1F74A549511C}");
        #endregion

        /// <summary>
        /// Assigned only through the Declaration setter, which also copies the declaration's Id
        /// onto the connector. It is XmlIgnore, so it must be set again after deserialization and
        /// before OnDeserialize runs.
        /// </summary>
        private ConnectorDeclaration _declaration;
        /// <summary>
        /// Not serialized. Clone copies it explicitly, and LicenseState and the feature-host Parent
        /// both read it.
        /// </summary>
        private MelmetoConfiguration _melmetoConfiguration;

        #region Propertydefinitons

        /// <summary>
        /// Keys into the property store. Settings has a key but is not registered in
        /// DefineProperties; the Settings setter defines it when a value is first assigned.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string Capabilities = "Connector.Capabilities";
            public static readonly string Policies = "Connector.Capabilities.Policies";
            public static readonly string Settings = "Connector.Settings";
            public static readonly string StatusSettings = "Connector.Status.Settings";
            public static readonly string Features = "Connector.Features";
        }

        /// <summary>
        /// Define properties
        /// </summary>
        protected override void DefineProperties()
        {
            // Settings is not defined here because its concrete type is known only once a settings
            // object exists.
            DefineProperty(PropertyNames.Capabilities, typeof(PPEObjectCollection<Capability>), new PPEObjectCollection<Capability>());
            // Holds one policy collection per capability, added in capability order. The
            // constructor and OnDeserialize fill it, because the property is XmlIgnore.
            DefineProperty(PropertyNames.Policies, typeof(PPEObjectCollection<PPEObjectCollection<Policy>>), new PPEObjectCollection<PPEObjectCollection<Policy>>());
            DefineProperty(PropertyNames.StatusSettings, typeof(ConnectorStatusSettings), new ConnectorStatusSettings());
            DefineProperty(PropertyNames.Features, typeof(PPEObjectCollection<Feature.Feature>), new PPEObjectCollection<Feature.Feature>());
        }

        public override object Clone()
        {
            // The configuration lives in a plain field, not in the property store, so it is set on
            // the clone by hand. Both connectors then refer to the same configuration object.
            var cloned = (Connector)base.Clone();
            cloned.MelmetoConfiguration = MelmetoConfiguration;

            return cloned;
        }

        private void Capabilities_ObjectAdded(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            Capability capability = eventArgs.Object as Capability;
        }

        /// <summary>
        /// Gets or sets the ConnectorStatus
        /// </summary>
        public ConnectorStatusSettings StatusSettings
        {
            get
            {
                return Properties[PropertyNames.StatusSettings].Value as ConnectorStatusSettings;
            }
            set
            {
                Properties[PropertyNames.StatusSettings].Value = value;
            }
        }

        #endregion

        private void Connector_PPEPropertyChanged(object sender, PPEPropertyEventArgs args)
        {
        }

        public Connector()
        {
            this.NoBubbleModify = true;
            this.Capabilities.NoBubbleModify = true;

            // These handlers dereference Settings, so settings must exist before any commit or
            // revert is raised. The declaration constructor guarantees this; the parameterless
            // path depends on deserialization supplying them.
            this.PPEObjectReverting += Connector_PPEObjectReverting;
            this.PPEObjectReverted += Connector_PPEObjectReverted;
            this.PPEObjectCommitted += Connector_PPEObjectCommitted;
            this.PPEObjectCommitting += Connector_PPEObjectCommitting;
        }

        void Connector_PPEObjectCommitting(object sender, EventArgs e)
        {
            this.Settings.ConnectorCommitting();
        }

        void Connector_PPEObjectReverted(object sender, EventArgs e)
        {
            this.Settings.ConnectorReverted();
        }

        void Connector_PPEObjectCommitted(object sender, EventArgs e)
        {
            this.Settings.ConnectorCommitted();
        }

        void Connector_PPEObjectReverting(object sender, PPEObjectRevertingEventArgs e)
        {
            this.Settings.ConnectorReverting();
        }

        /// <summary>
        /// Creates a new Connector.
        /// </summary>
        public Connector(MelmetoConfiguration configuration, ConnectorDeclaration declaration)
            : this()
        {
            // Must run first: the setter copies the Id, and the file loading, the fallback
            // settings and the capability loop below all read Declaration.
            this.Declaration = declaration;
            this.MelmetoConfiguration = configuration;

            // Returns null when no initialization file is declared. The Settings setter ignores
            // null, so the property stays undefined until the fallback assigns declaration
            // defaults.
            this.Settings = this.LoadSettingsFromFile();

            if (this.Settings == null)
            {
                this.Settings = Declaration.CreateSettings();
            }

            // Creates one capability per declaration, in declaration order.
            foreach (CapabilityDeclaration capDecl in Declaration.CapabilityDeclarations)
            {
                this.Capabilities.Add(new Capability(this, capDecl));
            }

            // Runs after every capability exists, so the entry at index i in Policies belongs to
            // the capability at index i in Capabilities.
            foreach (Capability cap in this.Capabilities)
            {
                this.Policies.Add(cap.Policies);
            }
            // Features are taken from the root declaration, with this connector passed as their
            // host.
            Features.AddRange(FeatureHelper.GetFeatures(declaration.RootDeclaration, this));
        }

        [XmlIgnore()]
        public MelmetoConfiguration MelmetoConfiguration
        {
            get
            {
                return this._melmetoConfiguration;
            }
            set
            {
                this._melmetoConfiguration = value;
            }
        }

        public static Guid DefaultFirstPolicyId
        {
            get
            {
                return Connector._defaultFirstPolicyId;
            }
        }

        /// <summary>
        /// Each instance starts with the shared default id and can be overwritten through the
        /// public property, for example by deserialization.
        /// </summary>
        private Guid _firstPolicyId = Connector._defaultFirstPolicyId;
        public Guid FirstPolicyId
        {
            get
            {
                return this._firstPolicyId;
            }
            set
            {
                this._firstPolicyId = value;
            }
        }

        /// <summary>
        /// A guid index that returns a single capability
        /// </summary>
        public Capability this[Guid Index]
        {
            get
            {
                // Linear search on the capability's declaration Id, not on the capability's own
                // Id. The first match wins, and the result is null when nothing matches.
                Capability returnValue = null;

                foreach (Capability cp in this.Capabilities)
                {
                    if (cp.Declaration.Id == Index)
                    {
                        returnValue = cp;
                        break;
                    }
                }

                return returnValue;
            }
        }

        [XmlIgnore()]
        public PPEObjectCollection<PPEObjectCollection<Policy>> Policies
        {
            get
            {
                return this.Properties[PropertyNames.Policies].Value as PPEObjectCollection<PPEObjectCollection<Policy>>;
            }
        }

        public PPEObjectCollection<Capability> Capabilities
        {
            get
            {
                return Properties[PropertyNames.Capabilities].Value as PPEObjectCollection<Capability>;
            }
        }

        public PPEObjectCollection<Feature.Feature> Features
        {
            get { return Properties[PropertyNames.Features].Value as PPEObjectCollection<Feature.Feature>; }
        }

        #region Classsettings
        /// <summary>
        /// Gets or sets the ConnectorDeclaration of this connector
        /// </summary>
        [XmlIgnore()]
        public ConnectorDeclaration Declaration
        {
            get
            {
                return _declaration;
            }
            set
            {
                this._declaration = value;
                // since we SHOULD always have the 
                // id set, set our id to this declaration
                this.Id = this.Declaration.Id;
            }
        }

        public ConnectorSettings Settings
        {
            get
            {
                // Because Settings is defined only on first assignment, this getter returns null
                // until a non-null settings object has been set.
                if (this.IsPropertyDefined(PropertyNames.Settings))
                    return Properties[PropertyNames.Settings].Value as ConnectorSettings;
                else
                    return null;
            }
            set
            {
                // Null assignments are ignored, so settings can be replaced but never cleared.
                if (value != null)
                {
                    if (this.IsPropertyDefined(PropertyNames.Settings))
                        this.Properties[PropertyNames.Settings].Value = value;
                    else
                        this.DefineProperty(PropertyNames.Settings, value.GetType(), value);
                }
            }
        }
        #endregion

        public override void OnDeserialize()
        {
            // Requires Declaration and Settings to be set already, because both are dereferenced
            // here.
            this.Settings.ConnectorDeclaration = this.Declaration;

            foreach (Capability capability in Capabilities)
            {
                capability.Connector = this;
                // A capability whose Id is missing from the declaration keeps whatever Declaration
                // it already had.
                if (Declaration.CapabilityDeclarations.Contains(capability.Id))
                {
                    // Each capability MUST be accompanied by a declaration.
                    capability.Declaration = Declaration.CapabilityDeclarations[capability.Id];
                }
                // Rebuilds Policies, which is not serialized, in capability order, matching the
                // constructor.
                this.Policies.Add(capability.Policies);
            }
            
            // The base handling runs only after the connector's links have been restored.
            base.OnDeserialize();
        }


        internal Policy FindPolicy(Guid policyId)
        {
            // Asks each capability in order and stops at the first non-null result. It returns
            // null when no capability has the id or there are no capabilities.
            Policy policy = null;

            foreach (Capability cap in this.Capabilities)
            {
                policy = cap.Policies[policyId];
                if (policy != null)
                    break;
            }

            return policy;
        }

        public LicenseState LicenseState
        {
            get
            {
                // Only the first enabled capability decides the result. For example, with A
                // disabled, B enabled and Expiring, and C enabled and NotFound, the result is
                // Expiring. Whenever capabilities exist, MelmetoConfiguration must be set.
                foreach (var capability in this.Capabilities)
                {
                    // Only check capability is enabled, ignore disabled capability.
                    if (this.MelmetoConfiguration.LicenseConfiguration.CapabilityEnabled(capability))
                        return this.MelmetoConfiguration.LicenseConfiguration.GetCapabilityState(capability);
                }

                // If no capability is enabled, return valid.
                return LicenseState.Valid; 
            }
        }

        public string LicenseStateDescription
        {
            get
            {
                // Recomputes LicenseState on every read. Valid and any state not listed produce an
                // empty string.
                switch (this.LicenseState)
                {
                    case LicenseState.InvalidVersion:
                        return "There is one or more capablities in this connector with versions different to licensed versions. Please update your license.";

                    case LicenseState.NotFound:
                        return "There is one or more unlicensed capabilities in this connector. Please obtain license from http://www.vendor.example.";

                    case LicenseState.Expiring:
                        return "There is one or more capabilities with license is about to expire. Please visit Licensing information page to find out more information.";
                }

                return string.Empty;
            }
        }

        private string InitializationFile
        {
            get
            {
                // Resolves the declared file name against the folder of the executing assembly, so
                // folder D and name x.xml give D\x.xml. A rooted name is returned unchanged by
                // Path.Combine.
                return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                    Declaration.InitializationFile);
            }
        }

        private ConnectorSettings LoadSettingsFromFile()
        {
            // A null or empty name makes the constructor fall back to default settings from the
            // declaration.
            if (string.IsNullOrEmpty(Declaration.InitializationFile))
            {
                return null;
            }

            // A settings instance is created only to learn the concrete type the XmlSerializer
            // must read.
            Type settingsType = Declaration.CreateSettings().GetType();

            XmlSerializer ser = new XmlSerializer(settingsType);
            // FileMode.Open throws when the file is missing, and the exception propagates out of
            // the connector constructor.
            using (FileStream fs = new FileStream(InitializationFile, FileMode.Open, FileAccess.Read))
            {
                var connSettings = ser.Deserialize(fs) as ConnectorSettings;
                // The declaration is not part of the file, so it is attached after reading.
                connSettings.ConnectorDeclaration = Declaration;

                return connSettings;
            }
        }

        private void UpgradeFeatures()
        {
            FeatureHelper.UpgradeFeature(this);            
        }

        #region Upgrade and Repair

        private void UpgradeCapabilities()
        {
            // Each capability upgrades itself, in collection order.
            foreach (var capability in Capabilities)
            {
                capability.DoUpgrade();
            }
        }

        /// <summary>
        /// Gets the version of settings (May or may not be the same version with declaration)
        /// </summary>
        /// <returns></returns>
        private int GetSettingsVersion()
        {
            // Finds the settings version by matching the runtime type of the current Settings
            // against the type each legacy declaration creates. The first match wins; with no
            // match, the settings count as the current declaration's version.
            var settingsDeclaration = Declaration.LegacyDeclarations.Find(item => item.CreateSettings().GetType() == Settings.GetType());
            if(settingsDeclaration == null)
                settingsDeclaration = Declaration;

            return settingsDeclaration.Version;
        }

        /// <summary>
        /// Get the specific version of ConnectorDeclaration
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private ConnectorDeclaration GetLegacyDeclaration(int version)
        {
            // Returns null when no legacy declaration has that version.
            return Declaration.LegacyDeclarations.Find(item => item.Version == version);
        }

        /// <summary>
        /// This upgrades all the settings
        /// </summary>
        private void UpgradeSettings()
        {
            var settingsVersion = GetSettingsVersion();

            // Steps through every version after the settings version up to the current one,
            // inclusive. For settings at version 2 and a declaration at version 4, step 3 uses
            // legacy declaration 3 and step 4 uses Declaration. Settings already at the current
            // version skip the loop. Every intermediate version needs a legacy declaration.
            for(int i = settingsVersion + 1; i <= Declaration.Version; i++)
            {
                ConnectorDeclaration decl;
                // The current version comes from Declaration itself, because the legacy list is
                // searched only for earlier versions.
                if(i == Declaration.Version)
                    decl = Declaration;
                else
                    decl = GetLegacyDeclaration(i);

                // When the settings class changes at a step, the settings are converted with that
                // step's declaration before that step's upgrade runs.
                if (decl.SettingsClass != Settings.GetType().FullName)
                {
                    // Converts the existing settings into that step's class. The setter stores the
                    // result in the already defined property.
                    Settings = decl.CreateSettings(Settings);
                }
                
                // Runs at every step, whether or not a conversion happened.
                Settings.DoUpgrade();
            }
        }

        /// <summary>
        /// Upgrade the connector. It can be a toolbox upgrade or Software update.
        /// </summary>
        public void DoUpgrade()
        {
            // Features first, then settings, which reach the current version before capabilities
            // upgrade.
            UpgradeFeatures();
            UpgradeSettings();
            UpgradeCapabilities();
        }

        public void DoRepair()
        {
            // Same order as install, without any version walk. Settings must exist.
            FeatureHelper.RepairFeature(this);
            Settings.DoRepair();

            foreach (var capability in Capabilities)
            {
                capability.DoRepair();
            }
        }

        #endregion

        #region Install/UnInstall methods

        public void DoInstall()
        {
            // Installs features, then settings, then each capability.
            FeatureHelper.InstallFeature(this);
            Settings.DoInstall();

            foreach (var capability in Capabilities)
            {
                capability.DoInstall();
            }
        }

        #endregion

        #region Implementation of IPPEFeatureHost

        /// <summary>
        /// In the feature tree the connector has Connector visibility, the configuration as its
        /// parent and its capabilities as its children.
        /// </summary>
        FeatureVisibility IPPEFeatureHost.SupportedFeatureVisibility
        {
            get { return FeatureVisibility.Connector; }
        }

        PPEObject IPPEFeatureHost.Instance
        {
            get { return this; }
        }

        IPPEFeatureHost IPPEFeatureHost.Parent
        {
            get { return this.MelmetoConfiguration; }
        }

        ICollection<IPPEFeatureHost> IPPEFeatureHost.Children
        {
            get
            {
                // For consistency we use ReadOnlyCollection to wrap the generic collection.
                return new System.Collections.ObjectModel.ReadOnlyCollection<IPPEFeatureHost>(
                    
                    // Cast to IPPEFeatureHost is necessary because the collection is
                    // supposed to be covariant for read operations but this feature is only available from .NET 4.0
                    Capabilities.Cast<IPPEFeatureHost>().ToList());
            }
        }

        #endregion

        public void Dispose()
        {
            // Disposes the connector's features, then each capability. The null checks cover
            // properties that return null.
            if (Features != null)
            {
                foreach (var feature in Features)
                {
                    feature.Dispose();
                }
            }

            if (Capabilities != null)
            {
                foreach (var capability in Capabilities)
                {
                    capability.Dispose();
                }
            }
        }
    }
}
