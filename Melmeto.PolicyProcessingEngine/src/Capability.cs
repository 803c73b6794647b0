/*
 * Models one capability. It owns its policies and features as defined properties and holds
 * settings that are either deserialized from an XML initialization file beside the executing
 * assembly or created by its declaration. It passes upgrade, repair and install work down to
 * features, settings and policy configurations. Upgrades walk version numbers from the version an
 * object's type belongs to up to the current declaration, converting whenever the declared class
 * name changes. Commit and revert events from the base object are forwarded to the settings,
 * removing a policy from the collection kills it, and OnDeserialize restores the back-references
 * that XML does not carry.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;
using Melmeto.Common.Extensions;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Licensing;

namespace Melmeto.PolicyProcessingEngine
{
    [Serializable]
    public class Capability : PPEObject, IPPEFeatureHost, IDisposable
	{
        /// <summary>
        /// Keys into the base Properties table. Policies and Features are defined in
        /// DefineProperties, while Settings is defined only on its first non-null assignment.
        /// </summary>
        public struct PropertyNames
        {
			public static readonly string Settings = "Capability.Settings";
			public static readonly string Policies = "Capability.Policies"; 
			public static readonly string Features = "Capability.Features"; 
		}

		private Connector _connector;
		private CapabilityDeclaration _declaration;

        /// <summary>
        /// The removal handlers are attached to the collection instance created here, so a policy
        /// is killed whether it is removed singly or as part of a range.
        /// </summary>
        protected override void DefineProperties()
		{
            DefineProperty(PropertyNames.Policies, typeof(PPEObjectCollection<Policy>), new PPEObjectCollection<Policy>());
            DefineProperty(PropertyNames.Features, typeof(PPEObjectCollection<Feature.Feature>), new PPEObjectCollection<Feature.Feature>());

            Policies.ObjectRemoved += Policies_ObjectRemoved;
            Policies.RangeRemoved += Policies_RangeRemoved;
        }

        void Policies_RangeRemoved(object sender, PPECollectionRangeEventArgs<Policy> eventArgs)
        {
            foreach (Policy policy in eventArgs.Items)
            {
                policy.Kill();
            }
        }

        /// <summary>
        /// Linear search by Id that returns the first matching policy, or null when no policy has
        /// that Id.
        /// </summary>
        public Policy this[Guid Index]
        {
            get
            {
                Policy p = null;
                foreach (Policy policy in Policies)
                {
                    if (policy.Id == Index)
                    {
                        p = policy;
                        break;
                    }
                }
                return p;
            }
        }

        void Policies_ObjectRemoved(object sender, PPECollectionChangeEventArgs eventArgs)
        {
            Policy policy = eventArgs.Object as Policy;
            policy.Kill();
        }

        /// <summary>
        /// The two-argument constructor chains here, so NoBubbleModify is set and the commit and
        /// revert handlers are attached before settings or features exist.
        /// </summary>
        public Capability()
        {
            NoBubbleModify = true;
            PPEObjectReverting += Capability_PPEObjectReverting;
            PPEObjectCommitted += Capability_PPEObjectCommitted;
        }

        /// <summary>
        /// Forwards the commit to the settings object, so Settings must already be assigned when a
        /// commit happens; the revert handler below has the same requirement.
        /// </summary>
        void Capability_PPEObjectCommitted(object sender, EventArgs e)
        {
            Settings.CapabilityCommitted();
        }

        void Capability_PPEObjectReverting(object sender, PPEObjectRevertingEventArgs e)
        {
            Settings.CapabilityReverting();
        }

        public Capability(Connector connector, CapabilityDeclaration declaration): this()
        {
        	// Declaration must be assigned before LoadSettingsFromFile runs, because the loader
        	// reads its InitializationFile; assigning it also copies its Id to this object.
        	Connector = connector;
        	Declaration = declaration;
            Settings = LoadSettingsFromFile();    

            // A null from the file loader leaves Settings undefined, because the setter ignores
            // null, so the getter returns null and the declaration's default settings are created
            // instead.
            if (Settings == null)
            {
                Settings = Declaration.CreateSettings(this);
            }
        
        	// Features are built from the declaration's root declaration with this capability as
        	// host, after settings exist.
        	Features.AddRange(FeatureHelper.GetFeatures(declaration.RootDeclaration, this));
        }

        /// <summary>
        /// Resolves the declared file name relative to the folder that contains the executing
        /// assembly, not the current directory.
        /// </summary>
        private string InitializationFile
        {
            get
            {
                return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Declaration.InitializationFile);
            }
        }

        /// <summary>
        /// Returns null without touching disk when no initialization file is declared; otherwise
        /// the file must exist, because FileMode.Open throws when it does not.
        /// </summary>
        private CapabilitySettings LoadSettingsFromFile()
        {
            if (string.IsNullOrEmpty(Declaration.InitializationFile))
            {
                return null;
            }

            // The declaration is asked for a settings object with no capability only to learn its
            // concrete type, which XmlSerializer needs in order to read the derived class.
            Type capabilityType = Declaration.CreateSettings((Capability)null).GetType();
            
            XmlSerializer serializer = new XmlSerializer(capabilityType);

            using (FileStream reader = new FileStream(InitializationFile, FileMode.Open, FileAccess.Read))
            {
                CapabilitySettings settings = serializer.Deserialize(reader) as CapabilitySettings;
                // The declaration is not part of the XML, so it is attached after reading.
                settings.CapabilityDeclaration = Declaration;
                return settings;
            }
        }

        public PPEObjectCollection<Feature.Feature> Features
        {
			get
            {
                return Properties[PropertyNames.Features].Value as PPEObjectCollection<Feature.Feature>;
            }
        }

        /// <summary>
        /// The property type is fixed by the runtime type of the first value assigned, and later
        /// assignments only replace the value. Null assignments are ignored, so Settings cannot be
        /// cleared once set.
        /// </summary>
        public CapabilitySettings Settings
        {
            get
            {
                if (IsPropertyDefined(PropertyNames.Settings))
                {
                    return Properties[PropertyNames.Settings].Value as CapabilitySettings;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    if (IsPropertyDefined(PropertyNames.Settings))
                    {
                        Properties[PropertyNames.Settings].Value = value;
                    }
                    else
                    {
                        DefineProperty(PropertyNames.Settings, value.GetType(), value);
                    }
                }
            }
        }

		/// <summary>
		/// Assigning the declaration also sets this object's Id from it, so a null declaration
		/// throws when its Id is read.
		/// </summary>
		[XmlIgnore]
        public CapabilityDeclaration Declaration
        {
            get
			{
				return _declaration;
			}
            set
			{
				_declaration = value;
				Id = Declaration.Id;
			}
        }

        [XmlIgnore]
        public Connector Connector 
        {
            get
			{
            	return _connector;
			}
            set
			{
            	_connector = value;
			}
        }
        
		/// <summary>
		/// Builds a new version object from the declaration's assembly on every read.
		/// </summary>
		[XmlIgnore]
        public CapabilityVersion CapabilityVersion
        {
            get
            {
                return new CapabilityVersion(Declaration.Assembly);
            }
        }

        public PPEObjectCollection<Policy> Policies
        {
        	get
        	{
        		return Properties[PropertyNames.Policies].Value as PPEObjectCollection<Policy>;
        	}
        }

        /// <summary>
        /// Declaration is excluded from XML, so it must be assigned before this runs. The settings
        /// and each policy then get their back-references to this capability and its declaration
        /// before the base handler runs.
        /// </summary>
        public override void OnDeserialize()
       {
            Settings.CapabilityDeclaration = Declaration;
            Settings.Capability = this;

            foreach (Policy policy in Policies)
            {
                policy.Capability = this;
            }
            
            base.OnDeserialize();
        }

        /// <summary>
        /// Appends a counter in parentheses to the original name and rescans from the start after
        /// each clash, because setting i to -1 makes the loop resume at 0. Example: with policies
        /// named A and A (1), input A becomes A (1), then A (2), which matches nothing and is
        /// returned. Suffixes are always built from the original name, never stacked.
        /// </summary>
        public string CreateUniquePolicyName(string name)
        {
            string original = name;
            int counter = 1;
            for (int i = 0; i < Policies.Count; i++)
            {
                if (Policies[i].GeneralInfo.Name == name)
                {
                    name = original + string.Format(" ({0})", counter.ToString());
                    counter++;
                    i = -1;
                }
            }
            return name;
        }

        /// <summary>
        /// Computed on every read by the connector's license configuration.
        /// </summary>
        public LicenseState LicenseState
        {
            get
            {
                return Connector.MelmetoConfiguration.LicenseConfiguration.GetCapabilityState(this);
            }
        }

        /// <summary>
        /// Maps three license states to user messages, and every other state gives an empty string.
        /// The unlicensed message reads Settings and its Resources.
        /// </summary>
        public string LicenseStateDescription
        {
            get
            {
                switch (LicenseState)
                {
                    case LicenseState.VersionMismatch:
                        return "Capability version is different to licensed version. Please update your license.";
                    case LicenseState.Unlicensed:
                        return string.Format("Capability {0} is unlicensed. Please obtain a license from http://www.licensing.example.", this.Settings.Resources.DisplayName);
                    case LicenseState.AboutToExpire:
                        return "Your license is about to expire. Please visit the Licensing information page to find out more information.";
                    default:
                        return string.Empty;
                }
            }
        }

        private void UpgradeFeatures()
        {
            FeatureHelper.UpgradeFeature(this);
        }

        private void UpgradePolicyConditions(Policy policy)
        {
            foreach (Condition condition in policy.Conditions)
            {
                condition.DoUpgrade();
            }

            foreach (Condition condition in policy.Exclusions)
            {
                condition.DoUpgrade();
            }
        }

        /// <summary>
        /// Finds the legacy declaration whose configuration type matches the policy's current
        /// configuration, creating a throwaway configuration for each candidate. With no match the
        /// configuration counts as current, so no upgrade steps run.
        /// </summary>
        private int GetPolicyConfigurationVersion(Policy policy)
        {
            CapabilityDeclaration declaration = Declaration.LegacyDeclarations.Find(
                item => item.CreateConfiguration(policy).GetType() == policy.Configuration.GetType());

            return declaration == null ? this.Declaration.Version : declaration.Version;
        }

        private CapabilityDeclaration GetLegacyDeclaration(int version)
        {
            return Declaration.LegacyDeclarations.Find(item => item.Version == version);
        }

        /// <summary>
        /// Steps through each version after the configuration's own up to the current one, using a
        /// legacy declaration for intermediate versions and the current declaration for the last.
        /// Example: a configuration at version 2 with current version 4 visits legacy 3, then
        /// current 4. Conversion happens only when the declared class name differs from the
        /// configuration's type, and each conversion receives the previous configuration.
        /// </summary>
        private void UpgradePolicyConfiguration(Policy policy)
        {
            int version = GetPolicyConfigurationVersion(policy);

            for (int i = version + 1; i <= Declaration.Version; i++)
            {
                CapabilityDeclaration declaration;

                if (i == Declaration.Version)
                {
                    declaration = Declaration;
                }
                else
                {
                    declaration = GetLegacyDeclaration(i);
                }

                if (declaration.ConfigurationClass != policy.Configuration.GetType().FullName)
                {
                    policy.Configuration = declaration.CreateConfiguration(policy, policy.Configuration);
                }
            }
        }

        /// <summary>
        /// Conditions and configuration are upgraded in separate try blocks, so a failure in one is
        /// logged and the other still runs, and the loop goes on with the next policy.
        /// </summary>
        private void UpgradePolicies()
        {
            foreach (Policy policy in Policies)
            {
                try
                {
                    UpgradePolicyConditions(policy);
                }
                catch (Exception e)
                {
                    Common.ApplicationEventLog appEventLog = new Common.ApplicationEventLog(policy.Capability.Connector.MelmetoConfiguration.Declaration.ConfigurationServiceName);
                    appEventLog.LogError(e, string.Format("Error upgrading policy conditions for {0}", policy.GeneralInfo.Name));
                }

                try
                {
                    UpgradePolicyConfiguration(policy);
                }
                catch (Exception e)
                {
                    Common.ApplicationEventLog appEventLog = new Common.ApplicationEventLog(policy.Capability.Connector.MelmetoConfiguration.Declaration.ConfigurationServiceName);
                    appEventLog.LogError(e, string.Format("Error upgrading policy {0}", policy.GeneralInfo.Name));
                }
            }
        }

        /// <summary>
        /// Uses the same lookup as for policy configurations: settings whose type matches no legacy
        /// declaration count as current. CreateSettings is called with this capability for each
        /// candidate.
        /// </summary>
        private int GetSettingsVersion()
        {
            CapabilityDeclaration declaration = Declaration.LegacyDeclarations.Find(
                item => item.CreateSettings(this).GetType() == Settings.GetType());

            return declaration == null ? this.Declaration.Version : declaration.Version;
        }

        /// <summary>
        /// Walks the same version steps as UpgradePolicyConfiguration and replaces Settings with a
        /// converted object whenever the class name changes. Any failure stops the remaining steps
        /// and is logged rather than thrown.
        /// </summary>
        private void UpgradeSettings()
        {
            try
            {
                int version = GetSettingsVersion();

                for (int i = version + 1; i <= Declaration.Version; i++)
                {
                    CapabilityDeclaration declaration;

                    if (i == Declaration.Version)
                    {
                        declaration = Declaration;
                    }
                    else
                    {
                        declaration = GetLegacyDeclaration(i);
                    }

                    // Conversion uses the declaration of the version being stepped through.
                    if (declaration.SettingsClass != Settings.GetType().FullName)
                    {
                        Settings = declaration.CreateSettings(Settings);
                    }
                }
            }
            catch (Exception e)
            {
                Common.ApplicationEventLog appEventLog = new Common.ApplicationEventLog(Connector.MelmetoConfiguration.Declaration.ConfigurationServiceName);
                appEventLog.LogError(e, string.Format("Error upgrading capability {0}", Settings.Resources.NodeName));
            }
        }

		/// <summary>
		/// Runs features first, then settings, then policies. Settings and policy failures are
		/// logged and swallowed, but an exception from the feature upgrade propagates and skips the
		/// later steps.
		/// </summary>
		public void DoUpgrade()
		{
            UpgradeFeatures();
            UpgradeSettings();
            UpgradePolicies();
		}

        /// <summary>
        /// Repairs features, settings and every policy configuration in that order; unlike
        /// DoUpgrade, no step catches exceptions.
        /// </summary>
        public void DoRepair()
        {
            FeatureHelper.RepairFeature(this);
            Settings.DoRepair();

            foreach (Policy policy in this.Policies)
            {
                policy.Configuration.DoRepair();
            }
        }

        /// <summary>
        /// Uses the same order as DoRepair and calls the install hooks instead.
        /// </summary>
        public void DoInstall()
        {
            FeatureHelper.InstallFeature(this);
            Settings.DoInstall();

            foreach (Policy policy in this.Policies)
            {
                policy.Configuration.DoInstall();
            }
        }

        /// <summary>
        /// These host members place this capability in the feature tree, with the connector as
        /// parent and the policies as children.
        /// </summary>
        FeatureVisibility IPPEFeatureHost.SupportedFeatureVisibility
        {
            get { return FeatureVisibility.Capability; }
        }

        PPEObject IPPEFeatureHost.Instance
        {
            get { return this; }
        }

        IPPEFeatureHost IPPEFeatureHost.Parent
        {
            get { return this.Connector; }
        }

        /// <summary>
        /// Wraps a fresh list in a read-only collection, so the result is a snapshot that does not
        /// follow later changes to Policies.
        /// </summary>
        ICollection<IPPEFeatureHost> IPPEFeatureHost.Children
        {
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<Feature.IPPEFeatureHost>(this.Policies.Cast<Feature.IPPEFeatureHost>().ToList()); }
        }

        /// <summary>
        /// Disposes every feature and policy but leaves them in their collections.
        /// </summary>
        public void Dispose()
        {
            if (this.Features != null)
            {
                foreach (Feature.Feature feature in this.Features)
                {
                    feature.Dispose();
                }
            }

            if (this.Policies != null)
            {
                foreach (Policy policy in this.Policies)
                {
                    policy.Dispose();
                }
            }
        }
    }
}
