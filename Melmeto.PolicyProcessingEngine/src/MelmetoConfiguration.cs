/*
 * Builds, loads, reconciles and saves the engine's root configuration: connectors with their
 * capabilities and policies, features, job definitions, preferences, settings and license data,
 * all kept as named entries in the inherited Properties store. A configuration is made either
 * fresh from a declaration or by deserializing XML through one cached XmlSerializer. After
 * loading, OnDeserialize relinks declarations and parents, an MD5 of Checksum is compared with the
 * stored ExceptionInfo, Normalize aligns the contents with the declaration, and then an upgrade or
 * a repair may run. Save recomputes ExceptionInfo before writing, so that the load check matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Melmeto.DirectoryServices;
using Melmeto.Licensing;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.PolicyProcessingEngine.UI;
using System.Linq;

namespace Melmeto.PolicyProcessingEngine
{
    [Serializable]
    public class MelmetoConfiguration : PPEObject, IPPEFeatureHost, IDisposable
    {
        #region PropertyNames struct

        /// <summary>
        /// Keys for the Properties store; DefineProperties and every accessor below must use the
        /// same key, or the lookup finds no entry.
        /// </summary>
        public struct PropertyNames
        {
            #region General

            public static readonly string Connectors = "Configuration.Connectors";
            public static readonly string Preferences = "Configuration.Preferences";
            public static readonly string Settings = "Configuration.Settings";
            public static readonly string LicenseConfiguration = "Configuration.License";
            public static readonly string Features = "Configuration.Features";
            /// <summary>
            /// The key text differs from the member name, but the stored value is a nullable
            /// DateTime, as defined in DefineProperties.
            /// </summary>
            public static readonly string LastRemoteDeploymentImport = "Configuration.LastRemoteDeploymentFolder";
            public static readonly string JobDefinitions = "Configuration.JobDefinitions";

            #endregion
        }

        #endregion

        #region General

        /// <summary>
        /// Not serialized, because Declaration carries XmlIgnore; a loader must set it before
        /// OnDeserialize runs, since OnDeserialize reads the connector and job definition
        /// declarations from it.
        /// </summary>
        private MelmetoDeclaration _declaration;
        /// <summary>
        /// Filled lazily by ThisUser; it stays null when the lookup fails, so the lookup is tried
        /// again on the next access.
        /// </summary>
        private LocalDirectoryEntry _thisUser;
        private String _thisComputer;
        /// <summary>
        /// Shared by all instances. It is built from whichever declaration first reaches
        /// GetSerializer, and declarations passed on later calls are not used.
        /// </summary>
        private static XmlSerializer _xmlSerializer;


        /// <summary>
        /// Registers each property with its type and default value: empty collections for
        /// connectors, features and job definitions, fresh preference, settings and license
        /// objects, and null for the last remote deployment import.
        /// </summary>
        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.Connectors, typeof(PPEObjectCollection<Connector>), new PPEObjectCollection<Connector>());
            DefineProperty(PropertyNames.Preferences, typeof(Preferences), new Preferences());
            DefineProperty(PropertyNames.Settings, typeof(ConfigurationSettings), new ConfigurationSettings());
            DefineProperty(PropertyNames.LicenseConfiguration, typeof(LicenseConfiguration), new LicenseConfiguration());
            DefineProperty(PropertyNames.Features, typeof(PPEObjectCollection<Feature.Feature>), new PPEObjectCollection<Feature.Feature>());
            DefineProperty(PropertyNames.LastRemoteDeploymentImport, typeof(DateTime?), null);
            DefineProperty(PropertyNames.JobDefinitions, typeof(PPEObjectCollection<JobDefinition>), new PPEObjectCollection<JobDefinition>());

        }

        /// <summary>
        /// On the first call, builds the serializer from the declaration's dynamic types and XML
        /// attribute overrides, with root element MelmetoConfiguration and the given namespace;
        /// every later call returns that same cached instance.
        /// </summary>
        internal static XmlSerializer GetSerializer(MelmetoDeclaration declaration)
        {
            if (_xmlSerializer == null)
            {
                List<Type> dynamicTypes = new List<Type>();
                // The declaration fills the list with the extra types the serializer must know,
                // beyond those reachable from MelmetoConfiguration's own members.
                declaration.GetDynamicTypes(dynamicTypes);
                Type[] extraTypes = new Type[dynamicTypes.Count];
                dynamicTypes.CopyTo(extraTypes);
                _xmlSerializer = new XmlSerializer(typeof(MelmetoConfiguration),
                    declaration.GetXmlAttributeOverrides(), extraTypes,
                    new XmlRootAttribute("MelmetoConfiguration"), "www.Melmeto.com");
            }
            return _xmlSerializer;
        }

        public ConfigurationSettings ConfigurationSettings
        {
            get { return Properties[PropertyNames.Settings].Value as ConfigurationSettings; }
            set { Properties[PropertyNames.Settings].Value = value; }
        }

        /// <summary>
        /// Reads Connectors, so the property must already hold its default collection when this
        /// body runs; the machine name is captured once here and never refreshed.
        /// </summary>
        public MelmetoConfiguration()
        {
            Connectors.NoBubbleModify = true;
            _thisComputer = Environment.MachineName;
        }

        /// <summary>
        /// Links Preferences back to this configuration. Deserialized objects come through the
        /// parameterless constructor instead, and OnDeserialize makes the same link for them.
        /// </summary>
        public MelmetoConfiguration(MelmetoDeclaration declaration)
            : this()
        {
            Declaration = declaration;
            Preferences.MelmetoConfiguration = this;
        }

        public LocalDirectoryEntry ThisUser
        {
            get
            {
                // Asks for company, common name, mail and telephone only; any exception is
                // swallowed and null is returned.
                if (_thisUser == null)
                {
                    try
                    {
                        StringCollection props = new StringCollection();
                        props.AddRange(new[]
                                           {
                                               DirectoryAttributes.Company,
                                               DirectoryAttributes.CN,
                                               DirectoryAttributes.Mail,
                                               DirectoryAttributes.TelephoneNumber
                                           });
                        _thisUser = LocalDirectoryEntry.Me(props);
                    }
                    catch (Exception)
                    {
                        //We've tried, nevermind.
                    }
                }
                return _thisUser;
            }
        }

        public string ThisComputer
        {
            get { return _thisComputer; }
        }

        public PPEObjectCollection<Connector> Connectors
        {
            get { return Properties[PropertyNames.Connectors].Value as PPEObjectCollection<Connector>; }
        }

        public PPEObjectCollection<Feature.Feature> Features
        {
            get { return Properties[PropertyNames.Features].Value as PPEObjectCollection<Feature.Feature>; }
        }

        public PPEObjectCollection<JobDefinition> JobDefinitions
        {
            get { return (PPEObjectCollection<JobDefinition>)Properties[PropertyNames.JobDefinitions].Value; }
        }

        public DateTime? LastRemoteDeploymentImport
        {
            get { return (DateTime?)Properties[PropertyNames.LastRemoteDeploymentImport].Value; }
            set { Properties[PropertyNames.LastRemoteDeploymentImport].Value = value; }
        }

        /// <summary>
        /// Linear search on each connector's declaration Id; the first match wins, and null is
        /// returned when no connector matches.
        /// </summary>
        public Connector this[Guid Index]
        {
            get
            {
                Connector connectorToReturn = null;
                foreach (Connector conn in Connectors)
                {
                    if (conn.Declaration.Id == Index)
                    {
                        connectorToReturn = conn;
                        break;
                    }
                }

                return connectorToReturn;
            }
        }

        #endregion

        #region Not Serialized Stuff (io I mean General Stuff)

        [XmlIgnore]
        public MelmetoDeclaration Declaration
        {
            get { return _declaration; }
            set { _declaration = value; }
        }

        /// <summary>
        /// Fresh configuration from a declaration: one connector per connector declaration, then
        /// the features from FeatureHelper, then one job definition per job definition declaration.
        /// Unless trials are disabled, it also builds a license with one SKU per connector and
        /// stores the license text.
        /// </summary>
        public static MelmetoConfiguration Create(MelmetoDeclaration melmetoDeclaration)
        {
            MelmetoConfiguration melmetoConfiguration = new MelmetoConfiguration(melmetoDeclaration);
            if (!melmetoDeclaration.ReleaseInformation.TrialDisabled)
            {
                License license = License.Create(melmetoDeclaration.ReleaseInformation.ReleaseId);
                // Uses the first SKU license of the new license and replaces its SKU list with one
                // that is built below.
                SKULicense skuLicense = license.SKULicenses[0];
                skuLicense.SKUs = new List<SKU>();

                foreach (ConnectorDeclaration connectorDeclaration in melmetoDeclaration.ConnectorDeclarations)
                {
                    Connector connector = new Connector(melmetoConfiguration, connectorDeclaration);
                    melmetoConfiguration.Connectors.Add(connector);

                    SKU currentSKU = new SKU();
                    skuLicense.SKUs.Add(currentSKU);
                    // Every SKU gets Id 0; the SKUs differ by name, description and capabilities.
                    currentSKU.Id = 0;
                    currentSKU.Name = connector.Declaration.Name;
                    currentSKU.Description = connector.Declaration.Description;
                    currentSKU.ReleaseId = melmetoDeclaration.ReleaseInformation.ReleaseId;
                    // Each SKU is limited by mail flow processing count, with the argument stored
                    // as the text "5".
                    currentSKU.Limitation = new Limitation
                                                {
                                                    LimitationType = LimitationType.MailFlowProcessingCount,
                                                    LimitationArgument = 5.ToString()
                                                };

                    currentSKU.SKUCapabilities = new List<SKUCapability>();
                    // The SKU's capability list mirrors the connector's capabilities in their
                    // order; the support entry below is appended after them.
                    foreach (Capability capability in connector.Capabilities)
                    {
                        SKUCapability skuCapability = new SKUCapability();
                        skuCapability.CapabilityId = capability.Declaration.Id;


                        skuCapability.Name = capability.Declaration.Name;
                        skuCapability.Version = capability.CapabilityVersion;
                        currentSKU.SKUCapabilities.Add(skuCapability);
                    }

                    // Each SKU gets its own support entry with the same fixed Id, name and version
                    // 1.0, flagged as support.
                    SKUCapability support = new SKUCapability();
                    support.CapabilityId = new Guid("bd61d6d2-a082-4d93-ae95-ecd2c0f26cac");
                    support.Name = "Support Subscription";
                    support.Version = new CapabilityVersion(1, 0);
                    support.IsSupport = true;

                    currentSKU.SKUCapabilities.Add(support);
                }

                // The license text is written only after every connector's SKU has been added, so
                // it covers all of them.
                melmetoConfiguration.LicenseConfiguration.LicenseFileData = license.ToString();
            }
            else
            {
                //create the connectors, but don't populate the license information.
                foreach (ConnectorDeclaration connectorDeclaration in melmetoDeclaration.ConnectorDeclarations)
                {
                    Connector connector = new Connector(melmetoConfiguration, connectorDeclaration);
                    melmetoConfiguration.Connectors.Add(connector);
                }
            }
            
            // Features are added after the connectors exist, and FeatureHelper receives the
            // configuration along with the declaration.
            melmetoConfiguration.Features.AddRange(FeatureHelper.GetFeatures(melmetoDeclaration, melmetoConfiguration));

            foreach (JobDefinitionDeclaration jobDefinitionDeclaration in melmetoDeclaration.JobDefinitionDeclarations)
            {
                JobDefinition jobDefinition = new JobDefinition(jobDefinitionDeclaration, melmetoConfiguration);
                melmetoConfiguration.JobDefinitions.Add(jobDefinition);
            }
            
            return melmetoConfiguration;
        }

        /// <summary>
        /// Collects first and removes afterwards, because removing from Capabilities while
        /// enumerating it would break the enumeration; capabilities are matched by Id against the
        /// connector's declaration.
        /// </summary>
        private static void RemoveNonExistantCapabilities(Connector connector)
        {
            List<Capability> toRemove = new List<Capability>();
            foreach (Capability capability in connector.Capabilities)
            {
                if (!connector.Declaration.CapabilityDeclarations.Contains(capability.Id))
                {
                    toRemove.Add(capability);
                }
            }
            foreach (Capability capability in toRemove)
            {
                connector.Capabilities.Remove(capability);
            }
        }

        /// <summary>
        /// Drops connectors whose Id is no longer declared and prunes undeclared capabilities from
        /// those that remain, again in two passes.
        /// </summary>
        private static void RemoveNonExistantConnectors(MelmetoConfiguration configuration,
                                                        MelmetoDeclaration declaration)
        {
            List<Connector> toRemove = new List<Connector>();
            foreach (Connector connector in configuration.Connectors)
            {
                if (declaration.ConnectorDeclarations.Contains(connector.Id))
                {
                    RemoveNonExistantCapabilities(connector);
                }
                else
                {
                    toRemove.Add(connector);
                }
            }
            foreach (Connector connector in toRemove)
            {
                configuration.Connectors.Remove(connector);
            }
        }

        /// <summary>
        /// Inserts each missing connector at its index in the declaration list. Example:
        /// declarations A, B, C and stored A, C give an insert of B at 1, which yields A, B, C.
        /// Every earlier declaration is already present at each insert, so Count is at least i and
        /// Insert stays in range.
        /// </summary>
        private static void AddNewConnectors(MelmetoConfiguration configuration,
                                             MelmetoDeclaration declaration)
        {
            int i = 0;
            foreach (ConnectorDeclaration connectorDeclaration in declaration.ConnectorDeclarations)
            {
                if (!configuration.Connectors.Contains(connectorDeclaration.Id))
                {
                    configuration.Connectors.Insert(i, new Connector(configuration, connectorDeclaration));
                }
                i += 1;
            }
        }

        /// <summary>
        /// Same positional insertion as AddNewConnectors, applied to the capabilities declared for
        /// one connector.
        /// </summary>
        private static void AddNewCapabilities(Connector connector)
        {
            int i = 0;
            foreach (CapabilityDeclaration capabilityDeclaration in connector.Declaration.CapabilityDeclarations)
            {
                if (!connector.Capabilities.Contains(capabilityDeclaration.Id))
                {
                    connector.Capabilities.Insert(i, new Capability(connector, capabilityDeclaration));
                }
                i += 1;
            }
        }


        /// <summary>
        /// Dereferences feature.Declaration, so it is called only after features with a null
        /// Declaration have been removed.
        /// </summary>
        private static bool FeatureInList(IEnumerable<Feature.Feature> features, FeatureDeclaration featureDeclaration)
        {
            foreach (Feature.Feature feature in features)
            {
                if (feature.Declaration.Id == featureDeclaration.Id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Despite its name, this overload both removes and adds. It removes features with no
        /// declaration or an undeclared Id from one host, then inserts each missing declared
        /// feature at its declaration index and installs it.
        /// </summary>
        private static void RemoveNonExistantFeatures(IPPEFeatureHost ppeFeatureHost,
                                                      MelmetoDeclaration declaration)
        {
            // FeatureHelper decides which feature declarations apply to this particular host.
            PPEObjectCollection<FeatureDeclaration> featureDeclarations =
                FeatureHelper.GetFeatureDeclarations(declaration, ppeFeatureHost);

            List<Feature.Feature> toRemove = new List<Feature.Feature>();

            foreach (Feature.Feature feature in ppeFeatureHost.Features)
            {
                if (feature.Declaration == null || !featureDeclarations.Contains(feature.Declaration.Id))
                {
                    toRemove.Add(feature);
                }
            }

            // RemoveRange is called only when something is to be removed.
            if (toRemove.Count > 0)
            {
                ppeFeatureHost.Features.RemoveRange(toRemove);
            }

            //now look at new features.
            int i = 0;
            foreach (FeatureDeclaration featureDeclaration in featureDeclarations)
            {
                if (!FeatureInList(ppeFeatureHost.Features, featureDeclaration))
                {
                    Feature.Feature feature = new Feature.Feature(ppeFeatureHost, featureDeclaration);
                    ppeFeatureHost.Features.Insert(i, feature);
                    // The feature is installed after it has been inserted, so it is already in the
                    // host's list during DoInstall.
                    feature.DoInstall();
                }
                i += 1;
            }
        }

        /// <summary>
        /// Covers the capability and then each of its policies.
        /// </summary>
        private static void RemoveNonExistantFeatures(Capability capability, MelmetoDeclaration declaration)
        {
            RemoveNonExistantFeatures((IPPEFeatureHost)capability, declaration);
            foreach (Policy policy in capability.Policies)
            {
                RemoveNonExistantFeatures((IPPEFeatureHost)policy, declaration);
            }
        }

        /// <summary>
        /// Covers the connector and then each of its capabilities, which in turn cover their
        /// policies.
        /// </summary>
        private static void RemoveNonExistantFeatures(Connector connector, MelmetoDeclaration declaration)
        {
            RemoveNonExistantFeatures((IPPEFeatureHost)connector, declaration);
            foreach (Capability capability in connector.Capabilities)
            {
                RemoveNonExistantFeatures(capability, declaration);
            }
        }

        /// <summary>
        /// Entry point for the feature walk: configuration, then connectors, capabilities and
        /// policies, so every host in the tree is reconciled.
        /// </summary>
        private static void RemoveNonExistantFeatures(MelmetoConfiguration configuration,
                                                      MelmetoDeclaration declaration)
        {
            RemoveNonExistantFeatures((IPPEFeatureHost)configuration, declaration);
            foreach (Connector connector in configuration.Connectors)
            {
                RemoveNonExistantFeatures(connector, declaration);
            }
        }

        /// <summary>
        /// The order matters. Removing connectors before adding them keeps the insert positions in
        /// range. Capabilities are pruned during removal but added for every connector afterwards,
        /// new connectors included. Features run once the structure is settled, so new hosts get
        /// their features. Job definitions are handled last, again with removal before addition.
        /// </summary>
        private static void Normalize(MelmetoConfiguration configuration, MelmetoDeclaration declaration)
        {
            RemoveNonExistantConnectors(configuration, declaration);
            AddNewConnectors(configuration, declaration);

            foreach (Connector connector in configuration.Connectors)
            {
                AddNewCapabilities(connector);
            }

            RemoveNonExistantFeatures(configuration, declaration);

            RemoveNonExistantJobDefinitions(configuration, declaration);
            AddNewJobDefinitions(configuration, declaration);
        }

        private static void AddNewJobDefinitions(MelmetoConfiguration configuration, MelmetoDeclaration declaration)
        {
            // i holds the declaration count and j walks the indexes; each missing job definition
            // is inserted at its declaration index, in range because undeclared ones were removed
            // first.
            for (int i = declaration.JobDefinitionDeclarations.Count, j = 0; j < i; j++)
            {
                JobDefinitionDeclaration jobDefinitionDeclaration = declaration.JobDefinitionDeclarations[j];

                if (!configuration.JobDefinitions.Contains(jobDefinitionDeclaration.Id))
                {
                    configuration.JobDefinitions.Insert(j, new JobDefinition(jobDefinitionDeclaration, configuration));
                }
            }
        }

        /// <summary>
        /// Two-pass removal of job definitions whose Id is not declared, so the collection is not
        /// changed while it is enumerated.
        /// </summary>
        private static void RemoveNonExistantJobDefinitions(MelmetoConfiguration configuration, MelmetoDeclaration declaration)
        {
            List<JobDefinition> nonExistantJobDefinitions = new List<JobDefinition>();
            foreach (JobDefinition jobDefinition in configuration.JobDefinitions)
            {
                if (!declaration.JobDefinitionDeclarations.Contains(jobDefinition.Id))
                {
                    nonExistantJobDefinitions.Add(jobDefinition);
                }
            }

            foreach (JobDefinition jobDefinition in nonExistantJobDefinitions)
            {
                configuration.JobDefinitions.Remove(jobDefinition);
            }
        }

        /// <summary>
        /// Stamps the repair time in UTC, so a later load repairs again only when
        /// declaration.InstallTime is after this stamp.
        /// </summary>
        private static void DoRepair(MelmetoConfiguration configuration)
        {
            configuration.DoRepair();
            configuration.LastInstallUpdate = DateTime.UtcNow;
        }

        /// <summary>
        /// Records the declaration version, so the next load does not upgrade again, and stamps the
        /// time, so no repair follows either.
        /// </summary>
        private static void DoUpgrade(MelmetoConfiguration configuration, MelmetoDeclaration declaration)
        {
            configuration.DoUpgrade();
            configuration.CreatedWithDeclarationVersion = declaration.Version;
            configuration.LastInstallUpdate = DateTime.UtcNow;
        }

        /// <summary>
        /// Returns false for every input, so it never lets a mismatched ExceptionInfo through in
        /// Create.
        /// </summary>
        private static bool DebugOverrideExceptionInfo(string exceptionInfo)
        {
            return false;
        }

        /// <summary>
        /// Loads a configuration from XML. The reader resolves no external resources and skips
        /// whitespace. Declaration is set before OnDeserialize because OnDeserialize reads it.
        /// Unless ignore is true, a hash mismatch throws a user exception; after that the contents
        /// are normalized and an upgrade or repair may run.
        /// </summary>
        public static MelmetoConfiguration Create(Stream stream, MelmetoDeclaration declaration, bool ignore)
        {
            XmlTextReader xmlTextReader = new XmlTextReader(stream);
            xmlTextReader.XmlResolver = null;
            xmlTextReader.Normalization = false;
            xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;

            MelmetoConfiguration melmetoConfiguration =
                GetSerializer(declaration).Deserialize(xmlTextReader) as MelmetoConfiguration;
            melmetoConfiguration.Declaration = declaration;
            melmetoConfiguration.OnDeserialize();

            // The hash is recomputed after relinking but before Normalize, so it reflects the
            // contents as they were saved and not the items that Normalize later adds or removes.
            if (!ignore && melmetoConfiguration.EvaluateExceptionInfo() != melmetoConfiguration.ExceptionInfo
                && !DebugOverrideExceptionInfo(melmetoConfiguration.ExceptionInfo))
            {
                throw new Melmeto.Common.MelmetoUserException("Configuration File Modified Externally", "Your configuration file has been modified externally. The configuration cannot be read.");
            }

            Normalize(melmetoConfiguration, declaration);

            // Example: a declaration at Version 3 and a stored version of 2 lead to an upgrade.
            // With equal versions, a declaration InstallTime later than LastInstallUpdate leads to
            // a repair. Otherwise neither runs, and the two never run on the same load.
            if (declaration.Version > melmetoConfiguration.CreatedWithDeclarationVersion) //we upgraded!
            {
                DoUpgrade(melmetoConfiguration, declaration);
            }
            else if (declaration.InstallTime > melmetoConfiguration.LastInstallUpdate)
            {
                DoRepair(melmetoConfiguration);
            }

            return melmetoConfiguration;
        }

        public static MelmetoConfiguration Create(string configurationFile, MelmetoDeclaration declaration, bool ignore)
        {
            // FileMode.Open requires the file to exist; the stream is disposed when the load
            // returns or throws.
            using(FileStream fileStream = new FileStream(configurationFile, FileMode.Open))
            {
                MelmetoConfiguration melmetoConfiguration = Create(fileStream, declaration, ignore);
                fileStream.Close();
                return melmetoConfiguration;
            }
        }

        /// <summary>
        /// Walks the exception chain from the outermost exception to the innermost, passing each
        /// one to WriteExceptionInfo.
        /// </summary>
        public static void DumpException(System.Exception originalEx)
        {
            Exception ex = originalEx;

            WriteExceptionInfo(ex);
            ex = ex.InnerException;

            while (ex != null)
            {
                WriteExceptionInfo(ex);
                ex = ex.InnerException;
            }
        }

        public static void WriteExceptionInfo(Exception ex)
        {
        }


        /// <summary>
        /// Sums the checksums of every connector, capability and policy plus the license
        /// configuration; features, job definitions, preferences and settings are not included, so
        /// changes to them do not alter ExceptionInfo.
        /// </summary>
        public override long Checksum
        {
            get
            {
                long result = 0;

                foreach (Connector connector in Connectors)
                {
                    result += connector.Checksum;
                    foreach (Capability capability in connector.Capabilities)
                    {
                        result += capability.Checksum;
                        foreach (Policy policy in capability.Policies)
                        {
                            result += policy.Checksum;
                        }
                    }
                }

                result += LicenseConfiguration.Checksum;

                return result;
            }
        }

        /// <summary>
        /// Holds the hex digest that Save writes and that Create compares on load.
        /// </summary>
        public string ExceptionInfo { get; set; }

        /// <summary>
        /// MD5 of the decimal text of Checksum, encoded with Encoding.Default and rendered as
        /// lowercase hex. The 16-byte digest becomes 32 characters; for example, Checksum 42 hashes
        /// the bytes of "42".
        /// </summary>
        private string EvaluateExceptionInfo()
        {
            MD5 md5 = MD5.Create();
            byte[] byteChecksum = md5.ComputeHash(Encoding.Default.GetBytes((Checksum).ToString()));
            StringBuilder stringBuilder = new StringBuilder();
            foreach (byte bHex in byteChecksum)
            {
                stringBuilder.Append(bHex.ToString("x2"));
            }

            return stringBuilder.ToString();
        }

        #endregion

        #region Serializable stuff

        /// <summary>
        /// ExceptionInfo is set first so that the serialized output carries a hash that matches the
        /// state being written; the serializer is the shared one, which is built from Declaration
        /// if it does not exist yet.
        /// </summary>
        public void Save(Stream stream)
        {
            ExceptionInfo = EvaluateExceptionInfo();
            GetSerializer(Declaration).Serialize(stream, this);
            stream.Flush();
        }

        public void Save(string configurationFile)
        {
            // FileMode.Create overwrites an existing file or creates a new one.
            using (FileStream fileStream = new FileStream(configurationFile, FileMode.Create))
            {
                Save(fileStream);
                fileStream.Close();
            }
        }

        public Preferences Preferences
        {
            get { return Properties[PropertyNames.Preferences].Value as Preferences; }
            set { Properties[PropertyNames.Preferences].Value = value; }
        }

        /// <summary>
        /// Restores links that XML does not carry. Preferences point back to this configuration,
        /// and every feature host in the tree gets its features relinked. Each connector gets this
        /// configuration, but gets its declaration only when that is still declared. Job
        /// definitions get both only when declared. The base handler runs last.
        /// </summary>
        public override void OnDeserialize()
        {
            Preferences.MelmetoConfiguration = this;

            DeserializeFeatures(this);

            foreach (Connector connector in Connectors)
            {
                if (Declaration.ConnectorDeclarations.Contains(connector.Id))
                {
                    // Connectors that are no longer declared are skipped here; Normalize removes
                    // them afterwards.
                    connector.Declaration = Declaration.ConnectorDeclarations[connector.Id];
                }
                connector.MelmetoConfiguration = this;

                DeserializeFeatures(connector);
                foreach (Capability capability in connector.Capabilities)
                {
                    DeserializeFeatures(capability);
                    foreach (Policy policy in capability.Policies)
                    {
                        DeserializeFeatures(policy);
                    }
                }
            }

            foreach (JobDefinition jobDefinition in JobDefinitions)
            {
                if(Declaration.JobDefinitionDeclarations.Contains(jobDefinition.Id))
                {
                    jobDefinition.Declaration = Declaration.JobDefinitionDeclarations[jobDefinition.Id];
                    jobDefinition.MelmetoConfiguration = this;
                }
            }
            base.OnDeserialize();
        }

        /// <summary>
        /// Points each feature at its host and at this configuration's declaration.
        /// </summary>
        private void DeserializeFeatures(IPPEFeatureHost host)
        {
            foreach (Feature.Feature feature in host.Features)
            {
                feature.Parent = host;
                feature.MelmetoDeclaration = Declaration;
            }
        }

        public LicenseConfiguration LicenseConfiguration
        {
            get { return Properties[PropertyNames.LicenseConfiguration].Value as LicenseConfiguration; }
            set { Properties[PropertyNames.LicenseConfiguration].Value = value; }
        }

        /// <summary>
        /// Compared with declaration.Version in Create; only DoUpgrade, in this class, changes it.
        /// </summary>
        public int CreatedWithDeclarationVersion
        {
            get; set;
        }


        /// <summary>
        /// Compared with declaration.InstallTime in Create; set in UTC by the static repair and
        /// upgrade helpers.
        /// </summary>
        public DateTime LastInstallUpdate
        {
            get; set;
        }


        private void UpgradeFeatures()
        {
            FeatureHelper.UpgradeFeature(this);
        }

        private void UpgradeConnectors()
        {
            foreach (Connector connector in Connectors)
            {
                connector.DoUpgrade();
            }
        }

        #endregion

        /// <summary>
        /// Upgrades the configuration's features first, then each connector.
        /// </summary>
        public void DoUpgrade()
        {
            UpgradeFeatures();
            UpgradeConnectors();
        }

        /// <summary>
        /// Repairs each connector first, then the configuration's own features, which is the
        /// reverse of the upgrade order.
        /// </summary>
        public void DoRepair()
        {
            foreach (Connector connector in Connectors)
            {
                connector.DoRepair();
            }
            FeatureHelper.RepairFeature(this);
        }

        /// <summary>
        /// Installs each connector first, then the configuration's own features, in the same order
        /// as repair.
        /// </summary>
        public void DoInstall()
        {
            foreach (Connector connector in Connectors)
            {
                connector.DoInstall();
            }
            FeatureHelper.InstallFeature(this);
        }

        /// <summary>
        /// Searches the capabilities of each connector in turn and returns the first whose Id
        /// matches, or null; the second break stops the outer loop once a match is found.
        /// </summary>
        public Capability FindCapability(Guid capabilityId)
        {
            Capability capability = null;

            if (Connectors != null)
            {
                foreach (Connector connector in Connectors)
                {
                    if (connector.Capabilities != null)
                    {
                        foreach (Capability cap in connector.Capabilities)
                        {
                            if (cap.Id.Equals(capabilityId))
                            {
                                capability = cap;
                                break;
                            }
                        }
                    }
                    if (capability != null)
                    {
                        break;
                    }
                }
            }

            return capability;
        }


        /// <summary>
        /// Features hosted directly on the configuration use console visibility.
        /// </summary>
        FeatureVisibility IPPEFeatureHost.SupportedFeatureVisibility
        {
            get { return FeatureVisibility.Console; }
        }

        PPEObject IPPEFeatureHost.Instance
        {
            get { return this; }
        }

        /// <summary>
        /// The configuration is the root of the feature host tree, so it has no parent.
        /// </summary>
        IPPEFeatureHost IPPEFeatureHost.Parent
        {
            get { return null; }
        }

        ICollection<IPPEFeatureHost> IPPEFeatureHost.Children
        {
            // Builds a new read-only snapshot of the connectors on each call; later changes to
            // Connectors do not show up in a snapshot already returned.
            get { return new ReadOnlyCollection<IPPEFeatureHost>(Connectors.Cast<IPPEFeatureHost>().ToList()); }
        }

        /// <summary>
        /// Disposes the configuration's features, then its connectors, then calls Release.
        /// </summary>
        public void Dispose()
        {
            if (Features != null)
            {
                foreach (Feature.Feature t in Features)
                {
                    t.Dispose();
                }
            }
            if (Connectors != null)
            {
                foreach (Connector t in Connectors)
                {
                    t.Dispose();
                }
            }
            Release();
        }
    }
}
