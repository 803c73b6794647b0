/*
 * Packs a configuration into a zip archive and rebuilds a configuration from such an archive.
 * Export writes the main configuration file first. If asked, it then writes a deployment XML file
 * gathered from every IRemoteDeploy object. After that come folders for connectors, capabilities,
 * policies and features, named by Id, and finally an "External Files" folder. Import creates the
 * configuration from the main file, optionally feeds the deployment values back by Id, then walks
 * connectors, capabilities and policies again and looks up the same Id-named folders. Both
 * directions share one serializer cached in a static field, and they rely on each side deriving
 * folder names from Ids in the same way.
 */
namespace Melmeto.PolicyProcessingEngine.Export
{
    using Common;
    using Compression.FileSystem;
    using Compression.Zip;
    using Diagnostics;
    using Feature;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Holds no state except the cached serializer; each public entry point wraps a file or stream
    /// in a new ZipArchive and hands it to an internal walk.
    /// </summary>
    public static class ExportHelper
    {
        /// <summary>
        /// Built once from the first declaration passed in and reused afterwards, so types from a
        /// later, different declaration are not included.
        /// </summary>
        private static XmlSerializer _xmlSerializer;

        /// <summary>
        /// Restores deployment values for each feature of the host, logging the feature's node name
        /// when an operation is given. A configuration that is not a PPEObject becomes null through
        /// the as cast, and RemoteDeployLoad then skips it because null is not an IRemoteDeploy.
        /// </summary>
        private static void RemoteDeployLoadFeatures(IPPEFeatureHost featureHost, DeploymentState data, Operation operation)
        {
            foreach (Feature feature in featureHost.Features)
            {
                if (operation != null)
                {
                    operation.Info(String.Format("Loading deployment data for feature: {0}", feature.Configuration.Resources.NodeName));
                }

                RemoteDeployLoad(feature.Configuration as PPEObject, data, operation);
            }            
        }

        /// <summary>
        /// Export counterpart of RemoteDeployLoadFeatures; only feature configurations implementing
        /// IRemoteDeploy add an entry to the state.
        /// </summary>
        private static void RemoteDeployFeatures(IPPEFeatureHost featureHost, DeploymentState data, Operation operation)
        {
            foreach (Feature feature in featureHost.Features)
            {
                RemoteDeploy(feature.Configuration as PPEObject, data, operation);
            }            
        }

        /// <summary>
        /// Objects that do not implement IRemoteDeploy are skipped without reading the state, so
        /// they neither need nor consume an entry.
        /// </summary>
        private static void RemoteDeployLoad(PPEObject ppeObject, DeploymentState state, Operation operation)
        {
            var declaration = ppeObject as IRemoteDeploy;
            if (declaration != null)
            {
                // Matches deployment entries to objects by Id. A missing entry leaves data null,
                // and the loop then throws.
                DeploymentData data = state.Data.Find(x => x.Id == ppeObject.Id);
                // A fresh dictionary per object keeps the items of different objects apart.
                var dict = new Dictionary<string, object>();
                foreach (DeploymentItem deploymentItem in data.Data)
                {
                    if (operation != null)
                    {
                        operation.Info(String.Format("Loading deployment data item: {0}", deploymentItem.Key));
                    }

                    dict[deploymentItem.Key] = deploymentItem.Data;
                }

                // Everything is collected into one dictionary before Import is called; a repeated
                // key keeps its last value.
                declaration.Import(dict);
            }
        }

        /// <summary>
        /// Creates the entry and adds it to the state before Export runs, so an object that writes
        /// no items still has an entry with an empty item list. For example, settings with Id X
        /// give one DeploymentData whose Id is X.
        /// </summary>
        private static void RemoteDeploy(PPEObject ppeObject, DeploymentState data, Operation operation)
        {
            var declaration = ppeObject as IRemoteDeploy;
            if (declaration != null)
            {
                // One entry per IRemoteDeploy object, keyed by Id, which RemoteDeployLoad later
                // uses to find it.
                var deploymentData = new DeploymentData(ppeObject.Id);
                data.Data.Add(deploymentData);

                var info = new DeploymentInfo(deploymentData);
                // Export fills the entry through the DeploymentInfo wrapper rather than touching
                // the state list directly.
                declaration.Export(info);
            }            
        }

        /// <summary>
        /// Extra types from the declaration allow polymorphic deployment items to be serialized.
        /// </summary>
        internal static XmlSerializer GetSerializer(MelmetoDeclaration declaration)
        {
            // The first caller builds the serializer; every later call returns the same instance
            // whatever declaration it passes.
            if (_xmlSerializer == null)
            {
                var typesList = new List<Type>();
                // GetDynamicTypes fills the list it is given with the extra types the serializer
                // must know about.
                declaration.GetDynamicTypes(typesList);

                // XmlSerializer takes the extra types as an array, so the list is copied into one
                // of the same length.
                var extraTypes = new Type[typesList.Count];
                typesList.CopyTo(extraTypes);

                // Uses the declaration's attribute overrides, the extra types, a root element
                // named DeploymentState and a fixed default namespace; the same settings must be
                // used to read what was written.
                _xmlSerializer = new XmlSerializer(
                    typeof(DeploymentState),
                    declaration.GetXmlAttributeOverrides(),
                    extraTypes,
                    new XmlRootAttribute("DeploymentState"),
                    "www.Melmeto.com"
                    );
            }

            return _xmlSerializer;
        }

        /// <summary>
        /// Writes the XML straight into the given stream; the caller's using block closes that
        /// stream afterwards.
        /// </summary>
        private static void SerializeDeploymentState(MelmetoConfiguration configuration, Stream deploymentStream, DeploymentState state)
        {
            XmlSerializer serializer = GetSerializer(configuration.Declaration);
            serializer.Serialize(deploymentStream, state);            
        }

        /// <summary>
        /// The as cast gives null rather than an exception if the root does not deserialize to a
        /// DeploymentState.
        /// </summary>
        private static DeploymentState DeserializeDeploymentState(MelmetoConfiguration configuration, Stream deploymentStream)
        {
            XmlSerializer serializer = GetSerializer(configuration.Declaration);
            var settings = new XmlReaderSettings();
            // DTDs are refused and no external resolver is used while the deployment XML is read.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            // XmlReaderSettings leaves CloseInput false by default, so disposing the reader leaves
            // the caller's stream open for the caller to close.
            using (XmlReader reader = XmlReader.Create(deploymentStream, settings))
            {
                return serializer.Deserialize(reader) as DeploymentState;
            }
        }

        /// <summary>
        /// Builds the deployment state from the whole tree without logging, because it passes null
        /// for the operation, then writes it out once.
        /// </summary>
        private static void SaveDeploymentConfig(MelmetoConfiguration configuration, Stream deploymentStream)
        {
            var state = new DeploymentState();

            // Walks connectors, capabilities and policies in the same order as
            // LoadDeploymentConfig.
            foreach (Connector connector in configuration.Connectors)
            {
                // For each connector the list receives the connector settings, then the
                // connector's features, then for each capability its settings, its features and
                // its policies with their features.
                RemoteDeploy(connector.Settings, state, null);

                RemoteDeployFeatures(connector, state, null);

                foreach (Capability capability in connector.Capabilities)
                {
                    RemoteDeploy(capability.Settings, state, null);

                    RemoteDeployFeatures(capability, state, null);

                    foreach (Policy policy in capability.Policies)
                    {
                        RemoteDeploy(policy.Configuration, state, null);

                        RemoteDeployFeatures(policy, state, null);
                    }
                }
            }

            // Serialization happens only after the whole tree has been walked, so the file holds
            // one complete DeploymentState.
            SerializeDeploymentState(configuration, deploymentStream, state);                        
        }

        /// <summary>
        /// Applies deployment values to a configuration that has just been created from the main
        /// file. Entries are found by Id, and Find returns the first match, so if two entries share
        /// an Id the first one wins.
        /// </summary>
        private static void LoadDeploymentConfig(MelmetoConfiguration configuration, Stream deploymentStream, Operation operation)
        {
            // The stream is read to the end here, before any object receives its values.
            DeploymentState state = DeserializeDeploymentState(configuration, deploymentStream);

            foreach (Connector connector in configuration.Connectors)
            {
                RemoteDeployLoad(connector.Settings, state, operation);

                RemoteDeployLoadFeatures(connector, state, operation);

                foreach (Capability capability in connector.Capabilities)
                {
                    RemoteDeployLoad(capability.Settings, state, operation);

                    RemoteDeployLoadFeatures(capability, state, operation);

                    foreach (Policy policy in capability.Policies)
                    {
                        RemoteDeployLoad(policy.Configuration, state, operation);

                        RemoteDeployLoadFeatures(policy, state, operation);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the archive entries in this order: main configuration, optional deployment file,
        /// connector folders, then external files.
        /// </summary>
        private static void InternalExportConfiguration(ZipArchive archive, MelmetoConfiguration configuration, ExportOptions options)
        {
            // The import side asks for "MelmetoConfig.config" in lower case, so finding it relies
            // on the archive matching names without regard to case.
            AbstractFile configFile = archive.CreateFile("MelmetoConfig.Config", true);
            using (Stream targetStream = configFile.OpenWrite(true))
            {
                // The main configuration is written into the archive entry that the import side
                // reads first.
                configuration.Save(targetStream);
            }

            // Deployment data is written only when requested; imports that are not for deployment
            // ignore it.
            if (options.RemoteDeployment)
            {
                AbstractFile deploymentConfig = archive.CreateFile("RemoteDeployment.Config", true);
                using (Stream deploymentStream = deploymentConfig.OpenWrite(true))
                {
                    SaveDeploymentConfig(configuration, deploymentStream);
                }
            }

            // Each connector gets its own folder at the archive root, named by its Id.
            foreach (Connector connector in configuration.Connectors)
            {
                InternalExportConnector(archive, connector, options);
            }

            // External files are written last, after all feature and policy folders.
            ExportExternalFiles(configuration, archive);
        }

        /// <summary>
        /// Mirror of InternalExportFeatures. Features whose configuration is not
        /// IConfigurationExport are skipped, as they are on export.
        /// </summary>
        private static void InternalImportFeatures(IPPEFeatureHost featureHost, AbstractFolder zipFolder, IPayloadHandlerFactory payloadHandlerFactory)
        {
            foreach (var item in featureHost.Features)
            {
                var exportable = item.Configuration as IConfigurationExport;
                if(exportable != null)
                {
                    // Feature folders are named by feature Id; a feature with no folder keeps its
                    // current data.
                    AbstractFolder featureFolder = zipFolder.GetFolder(item.Id.ToString());
                    if(featureFolder != null)
                    {
                        // The payload handler factory is passed on unchanged and may be null,
                        // depending on which import overload was used.
                        exportable.ImportData(featureFolder, payloadHandlerFactory);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a folder, named by the feature's Id, under the given folder for every exportable
        /// feature, then lets the feature write its data into that folder.
        /// </summary>
        private static void InternalExportFeatures(IPPEFeatureHost featureHost, AbstractFolder zipFolder, ExportOptions options)
        {
            foreach (var item in featureHost.Features)
            {
                var exportable = item.Configuration as IConfigurationExport;
                if(exportable != null)
                {
                    // Each exportable is told whether to export only in-use data before writing.
                    exportable.IncludeInUseOnly = options.IncludeInUseOnly;
                    AbstractFolder featureFolder = zipFolder.CreateFolder(item.Id.ToString());
                    exportable.ExportData(featureFolder);
                }
            }
        }

        /// <summary>
        /// Lays out one connector. For connector C with capability K and an exportable policy P,
        /// the archive gets folders C, C/K and C/P, a file C/P/P, and feature folders below C, C/K
        /// and C/P.
        /// </summary>
        private static void InternalExportConnector(ZipArchive archive, Connector connector, ExportOptions options)
        {                                        
            AbstractFolder connectorFolder = archive.CreateFolder(connector.Id.ToString());

            InternalExportFeatures(connector, connectorFolder, options);

            foreach(Capability capability in connector.Capabilities)
            {
                // The capability folder is created even when the capability has no exportable
                // features, because the import side needs it to reach the capability's policies.
                AbstractFolder capabilityFolder = connectorFolder.CreateFolder(capability.Id.ToString());

                InternalExportFeatures(capability, capabilityFolder, options);

                foreach (Policy policy in capability.Policies)
                {
                    IConfigurationExport exportable = policy.Configuration as IConfigurationExport;
                    // Policies whose configuration is not IConfigurationExport get no folder, so
                    // their features are not exported either.
                    if (exportable != null)
                    {
                        exportable.IncludeInUseOnly = options.IncludeInUseOnly;
                        // Policy folders sit under the connector folder, not the capability
                        // folder, so the import side looks them up there too.
                        AbstractFolder policyFolder = connectorFolder.CreateFolder(policy.Id.ToString());
                        // The policy's own data goes in a file named by the policy Id, inside a
                        // folder with the same name.
                        AbstractFile policyElement = policyFolder.CreateFile(policy.Id.ToString(), true);

                        // Policy features become subfolders next to the policy's own data file.
                        InternalExportFeatures(policy, policyFolder, options);
                        
                        using (Stream targetStream = policyElement.OpenWrite(true))
                        {
                            exportable.ExportData(targetStream);
                        }
                    }
                }            
            }                        
        }

        /// <summary>
        /// Exports to a file on disk using a new ExportOptions, so whether deployment data is
        /// written and whether in-use filtering applies follow that type's defaults.
        /// </summary>
        public static void ExportConfiguration(MelmetoConfiguration configuration, string fileName)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // An empty file name is rejected with the same exception as a null one.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // Any existing file is deleted first, so the archive is always built fresh.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            ZipArchive archive = new ZipArchive(new DiskFile(fileName));
            InternalExportConfiguration(archive, configuration, new ExportOptions());
        }

        /// <summary>
        /// The only overload that lets the caller choose ExportOptions, for example to include
        /// deployment data.
        /// </summary>
        public static void ExportConfiguration(MelmetoConfiguration configuration, Stream targetStream, ExportOptions options)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            if (targetStream == null)
            {
                throw new ArgumentNullException("targetStream");
            }

            // The caller's stream becomes the archive's backing file.
            ZipArchive archive = new ZipArchive(new StreamFile(targetStream));
            InternalExportConfiguration(archive, configuration, options);
        }

        /// <summary>
        /// Same as the stream overload but gives the archive's backing file a name; it uses default
        /// options.
        /// </summary>
        public static void ExportConfiguration(MelmetoConfiguration configuration, Stream targetStream, string name)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            if (targetStream == null)
            {
                throw new ArgumentNullException("targetStream");
            }

            if(string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            ZipArchive archive = new ZipArchive(new StreamFile(targetStream, name));
            InternalExportConfiguration(archive, configuration, new ExportOptions());
        }

        /// <summary>
        /// Rebuilds a configuration from an archive. Deployment data is read only when deployment
        /// is true, and log messages go to the operation only when it is not null.
        /// </summary>
        private static MelmetoConfiguration InternalImportConfiguration(ZipArchive archive, MelmetoDeclaration declaration, IPayloadHandlerFactory payloadHandlerFactory, bool deployment, Operation operation)
        {
            // An archive without this file makes configFile null, and opening it throws.
            AbstractFile configFile = archive.GetFile("MelmetoConfig.config");
            
            MelmetoConfiguration configuration;
            using (Stream fileStream = configFile.OpenRead())
            {                
                // The main configuration must be loaded first, since every later step walks its
                // connectors.
                configuration = MelmetoConfiguration.Create(fileStream, declaration, false);
                if (operation != null)
                {
                    operation.Info("Read configuration file");
                }
            }

            // Deployment values are applied before any connector folder is imported, so feature
            // and policy ImportData run after the IRemoteDeploy imports.
            if (deployment)
            {
                // Deployment data is optional; if the file is missing, the step is skipped.
                AbstractFile deploymentConfigFile = archive.GetFile("RemoteDeployment.Config");
                if (deploymentConfigFile != null)
                {
                    using (Stream fileStream = deploymentConfigFile.OpenRead())
                    {
                        if (operation != null)
                        {
                            operation.Info("Reading deployment information");
                        }
                       
                        LoadDeploymentConfig(configuration, fileStream, operation);
                    }
                }
            }

            // A connector with no folder in the archive keeps only what the main configuration
            // file gave it.
            foreach (Connector connector in configuration.Connectors)
            {
                InternalImportConnector(archive, connector, payloadHandlerFactory);
            }

            // External files are imported last, after all connector data.
            ImportExternalFiles(configuration, archive);

            return configuration;
        }
        
        /// <summary>
        /// Mirrors InternalExportConnector. A missing capability folder also skips that
        /// capability's policies, even though policy folders sit under the connector folder.
        /// </summary>
        private static void InternalImportConnector(ZipArchive archive, Connector connector, IPayloadHandlerFactory payloadHandlerFactory)
        {
            AbstractFolder connectorFolder = archive.GetFolder(connector.Id.ToString());
            if (connectorFolder != null)
            {
                InternalImportFeatures(connector, connectorFolder, payloadHandlerFactory);

                foreach (Capability capability in connector.Capabilities)
                {
                    // Only the presence of the capability folder matters here; its policies are
                    // then looked up one level up.
                    AbstractFolder capabilityFolder = connectorFolder.GetFolder(capability.Id.ToString());
                    if (capabilityFolder != null)
                    {
                        InternalImportFeatures(capability, capabilityFolder, payloadHandlerFactory);

                        foreach (Policy policy in capability.Policies)
                        {
                            // Looked up under the connector folder, matching the export layout.
                            AbstractFolder policyFolder = connectorFolder.GetFolder(policy.Id.ToString());
                            if (policyFolder != null)
                            {
                                InternalImportFeatures(policy, policyFolder, payloadHandlerFactory);
                            }

                            // The policy's own data file is read only if both the policy is
                            // exportable and its folder exists.
                            IConfigurationExport exportable = policy.Configuration as IConfigurationExport;
                            if (exportable != null && policyFolder != null)
                            {                            
                                // The file inside the policy folder carries the policy's Id as its
                                // name, as it was written on export.
                                AbstractFile policyElement = policyFolder.GetFile(policy.Id.ToString());
                                if(policyElement != null)
                                {
                                    using (Stream fileStream = policyElement.OpenRead())
                                    {
                                        // The size is cast to int, so an entry of 2 GB or more
                                        // would overflow.
                                        exportable.ImportData(fileStream, (int)policyElement.Size, payloadHandlerFactory);
                                    }
                                }
                            }                          
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads without deployment data and without an operation for logging.
        /// </summary>
        public static MelmetoConfiguration ImportConfiguration(MelmetoDeclaration declaration, string fileName)
        {
            // Without a payload handler factory, feature imports get null.
            ZipArchive archive = new ZipArchive(new DiskFile(fileName));            
            return InternalImportConfiguration(archive, declaration, null, false, null);
        }

        /// <summary>
        /// Same as the plain file import but passes a payload handler factory to feature and policy
        /// imports.
        /// </summary>
        public static MelmetoConfiguration ImportConfiguration(MelmetoDeclaration declaration, string fileName, IPayloadHandlerFactory payloadHandlerFactory)
        {
            ZipArchive archive = new ZipArchive(new DiskFile(fileName));
            return InternalImportConfiguration(archive, declaration, payloadHandlerFactory, false, null);
        }
        
        /// <summary>
        /// Reads from a stream, with no payload handler factory, no deployment data and no logging.
        /// </summary>
        public static MelmetoConfiguration ImportConfiguration(MelmetoDeclaration declaration, Stream importStream)
        {
            ZipArchive archive = new ZipArchive(new StreamFile(importStream));
            return InternalImportConfiguration(archive, declaration, null, false, null);            
        }

        /// <summary>
        /// The only entry point that passes deployment as true, so it is the only one that reads
        /// RemoteDeployment.Config.
        /// </summary>
        public static MelmetoConfiguration ImportConfigurationForDeployment(MelmetoDeclaration declaration, Stream importStream, IPayloadHandlerFactory payloadHandlerFactory, Operation operation)
        {
            ZipArchive archive = new ZipArchive(new StreamFile(importStream));
            return InternalImportConfiguration(archive, declaration, payloadHandlerFactory, true, operation);
        }

        /// <summary>
        /// Writes one external file when the export is marked Required; otherwise nothing is
        /// written. The file is named by the export's Label inside the folder named folderName
        /// under baseFolder.
        /// </summary>
        private static void ExportExternalFiles(IConfigurationExportEx configExport, AbstractFolder baseFolder, string folderName)
        {
            if (configExport.Required)
            {
                // This lookup result is kept only when a file with the same name already exists;
                // in every other case a folder is created.
                AbstractFolder folder = baseFolder.GetFolder(folderName);
                // The folder is created only when no file of that name exists.
                if (!baseFolder.GetFile(folderName).Exists)
                {
                    folder = baseFolder.CreateFolder(folderName);
                }

                // Several exports sharing one folder are told apart only by their Labels.
                AbstractFile file = folder.CreateFile(configExport.Label, true);
                using (Stream exportStream = file.OpenWrite(true))
                {
                    configExport.ExportData(exportStream);
                }
            }
        }
        /// <summary>
        /// Walks every property, looking into nested objects and collections, and puts each
        /// object's files in a folder named by that object's Id.
        /// </summary>
        private static void ExportExternalFiles(PPEObject ppeObject, AbstractFolder baseFolder, string folderName)
        {
            // Each property is checked in two separate ways: a value that is an export item is
            // written, and then, independently, nested objects and collections are walked.
            foreach (PPEProperty prop in ppeObject.Properties.Values)
            {
                if (prop.Value is IConfigurationExportEx)
                {
                    ExportExternalFiles(prop.Value as IConfigurationExportEx, baseFolder, folderName);
                }
                if (prop.IsPPEObject)
                {
                    if (prop.PPEObject is System.Collections.IEnumerable)
                    {
                        // Each item in the collection is assumed to be a PPEObject; any other item
                        // type makes the cast throw.
                        foreach (object item in ((System.Collections.IEnumerable)prop.Value))
                        {
                            PPEObject ppeItemObject = (PPEObject)item;
                            // Each item's folder is created directly under the base folder rather
                            // than inside its parent's folder, so the object tree is flattened:
                            // every object's folder sits directly in External Files.
                            ExportExternalFiles(ppeItemObject, baseFolder, ppeItemObject.Id.ToString());
                        }
                    }
                    else
                    {
                        ExportExternalFiles(prop.PPEObject, baseFolder, prop.PPEObject.Id.ToString());
                    }
                }
                else if (prop.Value is System.Collections.IEnumerable)
                {
                    // Plain collections of export items share the current object's folder instead
                    // of getting their own.
                    foreach (object item in ((System.Collections.IEnumerable)prop.Value))
                    {
                        if (item is IConfigurationExportEx)
                        {
                            ExportExternalFiles(item as IConfigurationExportEx, baseFolder, folderName);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The walk starts at the configuration itself, using its Id as the name of the first
        /// folder inside External Files.
        /// </summary>
        private static void ExportExternalFiles(MelmetoConfiguration configuration, ZipArchive archive)
        {
            ExportExternalFiles(configuration, archive.CreateFolder("External Files"), configuration.Id.ToString());
        }

        /// <summary>
        /// Restores one external file. A missing folder or file leaves the export item exactly as
        /// the main configuration created it.
        /// </summary>
        private static void ImportExternalFiles(MelmetoDeclaration declaration, IConfigurationExportEx configExport, AbstractFolder folder)
        {
            if (folder != null && folder.Exists)
            {
                AbstractFile file = folder.GetFile(configExport.Label);
                if (file != null && file.Exists)
                {
                    // Files that are not Universal are moved into the local "Imported Files"
                    // folder, keeping only the original file name.
                    if (!configExport.Universal)
                    {
                        // For example, a FileName of a\b\x.dat becomes x.dat inside the
                        // declaration's Imported Files folder. The path is changed before
                        // ImportData, so the data is handled under the new name.
                        configExport.FileName = Path.Combine(declaration.GetFunctionFolder("Imported Files"), Path.GetFileName(configExport.FileName));
                    }
                   
                    using (Stream importFile = file.OpenRead())
                    {
                        // Universal items keep their FileName and only receive the data.
                        configExport.ImportData(importFile);
                    }
                }
                
            }
        }
        /// <summary>
        /// Mirrors the export walk, so the folder names must match the Ids used when exporting.
        /// </summary>
        private static void ImportExternalFiles(MelmetoDeclaration declaration, PPEObject ppeObject, AbstractFolder baseFolder, string folderName)
        {
            // Walks properties exactly as the export walk does: export items first, then nested
            // objects and collections, each nested object using its own Id folder under the same
            // base folder.
            foreach (PPEProperty prop in ppeObject.Properties.Values)
            {
                if (prop.Value is IConfigurationExportEx)
                {
                    // GetFolder may return null here; the single-item overload treats that as
                    // nothing to import.
                    ImportExternalFiles(declaration, prop.Value as IConfigurationExportEx, baseFolder.GetFolder(folderName));
                }
                if (prop.IsPPEObject)
                {
                    if (prop.PPEObject is System.Collections.IEnumerable)
                    {
                        foreach (object item in ((System.Collections.IEnumerable)prop.Value))
                        {
                            PPEObject ppeItemObject = (PPEObject)item;
                            ImportExternalFiles(declaration, ppeItemObject, baseFolder, ppeItemObject.Id.ToString());
                        }
                    }
                    else
                    {
                        ImportExternalFiles(declaration, prop.PPEObject, baseFolder, prop.PPEObject.Id.ToString());
                    }
                }
                else if (prop.Value is System.Collections.IEnumerable)
                {
                    foreach (object item in ((System.Collections.IEnumerable)prop.Value))
                    {
                        if (item is IConfigurationExportEx)
                        {
                            // Collection items read from the current object's folder, matching
                            // where the export placed them.
                            ImportExternalFiles(declaration, item as IConfigurationExportEx, baseFolder.GetFolder(folderName));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Starts the import walk at the configuration root, with the configuration's Id as the
        /// first folder name, as on export.
        /// </summary>
        private static void ImportExternalFiles(MelmetoConfiguration configuration, ZipArchive archive)
        {
            // A missing "External Files" folder is passed on as null, which would make GetFolder
            // throw on the first external file.
            ImportExternalFiles(configuration.Declaration, configuration, archive.GetFolder("External Files"), configuration.Id.ToString());            
        }
    }
}
