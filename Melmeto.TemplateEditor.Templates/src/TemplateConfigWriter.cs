/*
 * Reads and writes the template editor's XML config files, which are kept in the TemplatePath
 * folder: categories, payload mappings, policies and product type, plus a read-only view of the
 * actions file. Each Load method checks that its file exists, returns an empty result or
 * Products.None when the file or its root element is absent, and then walks child elements by
 * name. Each Save method builds a new document from scratch and overwrites the whole file, and
 * every one except the product save stamps the root with a lastUpdate attribute. The actions file
 * is read only here, through TryOpenRead, which retries when opening fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using Melmeto.Diagnostics;

namespace Melmeto.TemplateEditor.Templates
{
    public class TemplateConfigWriter
    {
        /// <summary>
        /// File names of the configs, each resolved against TemplatePath with Path.Combine.
        /// </summary>
        protected const string TemplateEditorActionsFile = "TemplateEditorActions.config";
        protected const string TemplateEditorCategoryFile = "TemplateEditorCategories.config";
        protected const string TemplateEditorPayloadFile = "TemplateEditorPayload.config";
        protected const string TemplateEditorPoliciesFile = "TemplateEditorPolicies.config";
        protected const string TemplateEditorProductFile = "TemplateEditorProduct.config";

        /// <summary>
        /// Folder that holds the config files; Path.Combine throws on null, so this must be set
        /// before any other member is called.
        /// </summary>
        public string TemplatePath { get; set; }

        /// <summary>
        /// Opens the file with FileShare.Read, so other readers can share it, but opening fails
        /// while another handle is writing. On any exception it waits 500 ms and tries again. The
        /// counter starts at 5 and the rethrow happens at 0, so there are six attempts and about
        /// 2.5 seconds of waiting before the last exception reaches the caller. The caller owns the
        /// returned stream and must dispose it.
        /// </summary>
        private static FileStream TryOpenRead(string filePath)
        {
            ExDebug.Print("TemplateConfigWriter", () => { return "TryOpenRead" + new { filePath }; });
            int retryCount = 5;
            while (true)
            {
                try
                {
                    var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    ExDebug.Print("TemplateConfigWriter", () => { return "TryOpenRead opened " + new { filePath }; });
                    return fileStream;
                }
                catch (Exception ex)
                {
                    ExDebug.Print("TemplateConfigWriter", 
                        () => {
                                return "TryOpenRead " + new { filePath, ex, retryCount, sleeping = 500 };
                            });
                    if (retryCount == 0)
                    {
                        // A bare throw rethrows the last failure with its original stack trace.
                        throw;
                    }
                    retryCount--;
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Returns the lastUpdate attribute of the root that TemplatePublisher writes, or null when
        /// the file, the root, a TemplateAction element or a parseable value is missing.
        /// </summary>
        public DateTime? TemplateActionsLastUpdated()
        {
            ExDebug.Print("TemplateConfigWriter", () => { return "TemplateActionsLastUpdated"; });
            // Only the actions file is read here; the categories, payload, policies and product
            // files play no part in this timestamp.
            var path = Path.Combine(TemplatePath, TemplateEditorActionsFile);
            var exists = File.Exists(path);
            ExDebug.Print("TemplateConfigWriter", new { path, exists }.ToString);
            if (!exists)
            {
                ExDebug.Print("TemplateConfigWriter", () => { return "TemplateActionsLastUpdated - config doesn't exist"; });
                return null;
            }

            var doc = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities that the
            // file refers to; every Load method in this class does the same.
            doc.XmlResolver = null;
            ExDebug.Print("TemplateConfigWriter", () => { return "TemplateActionsLastUpdated - Loop through and read all the TemplateConfig"; });
            // The stream is closed as soon as Load has read it, so the file is not held while the
            // document is examined.
            using (var fileStream = TryOpenRead(path))
            {
                doc.Load(fileStream);
            }
            ExDebug.Print("TemplateConfigWriter", () => { return "TemplateActionsLastUpdated - Spin round and read any additional template"; });

            // The indexer returns the first child element of the document with that name, which
            // here can only be the root.
            if (doc["TemplateEditor"] == null)
            {
                ExDebug.Print("TemplateConfigWriter", () => { return "TemplateActionsLastUpdated - no TemplateEditor configured"; });
                return null;
            }

            // GetElementsByTagName searches the whole document, so a TemplateAction element at any
            // depth counts. Finding one only gates the result, because the timestamp itself comes
            // from the root attribute.
            var nodeList = doc.GetElementsByTagName("TemplateAction");
            if (nodeList.Count == 0)
            {
                ExDebug.Print("TemplateConfigWriter", () => { return "TemplateActionsLastUpdated - no TemplateAction configured"; });
                return null;
            }

            var attributes = doc["TemplateEditor"].Attributes;
            if (attributes == null)
            {
                ExDebug.Print("TemplateConfigWriter", () => { return "TemplateActionsLastUpdated - no root attributes"; });
                return null;
            }

            if (attributes["lastUpdate"] == null)
            {
                ExDebug.Print("TemplateConfigWriter", () => { return "TemplateActionsLastUpdated - lastUpdate attribute"; });
                return null;
            }

            var rawValue = attributes["lastUpdate"].Value;
            DateTime lastUpdate;
            // The writers format lastUpdate with the invariant culture.
            if (DateTime.TryParse(rawValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastUpdate))
            {
                return lastUpdate;
            }
            else
            {
                ExDebug.Print("TemplateConfigWriter", () => { return "TemplateActionsLastUpdated - failed to parse lastUpdate value " + new { rawValue }; });
            }

            return null;
        }

        /// <summary>
        /// Returns true only when the category, policies, payload and product files all exist, and
        /// stops at the first one that is missing; the actions file is not checked.
        /// </summary>
        public bool ConfigFilesExist()
        {
            if (!File.Exists(Path.Combine(TemplatePath, TemplateEditorCategoryFile)))
            {
                return false;
            }

            if (!File.Exists(Path.Combine(TemplatePath, TemplateEditorPoliciesFile)))
            {
                return false;
            }

            if (!File.Exists(Path.Combine(TemplatePath, TemplateEditorPayloadFile)))
            {
                return false;
            }

            if (!File.Exists(Path.Combine(TemplatePath, TemplateEditorProductFile)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns one entry per Category element directly under the root, in file order. A
        /// Category with no Name child still adds an entry, with a null Name. Loading by path does
        /// not go through TryOpenRead, so a locked file throws at once, and malformed XML throws
        /// XmlException.
        /// </summary>
        public List<TemplateConfigCategory> LoadCategories()
        {
            var categories = new List<TemplateConfigCategory>();
            var path = Path.Combine(TemplatePath, TemplateEditorCategoryFile);
            if (!File.Exists(path))
            {
                return categories;
            }

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);

            var categoriesNode = doc["TemplateEditorCategories"];
            if (categoriesNode == null)
            {
                return categories;
            }

            // ChildNodes also contains text, whitespace and comment nodes, and the name check
            // skips them.
            for (var i = 0; i < categoriesNode.ChildNodes.Count; i++)
            {
                if (categoriesNode.ChildNodes[i].Name != "Category")
                {
                    continue;
                }

                var config = new TemplateConfigCategory();
                var childNode = categoriesNode.ChildNodes[i]["Name"];
                if (childNode != null)
                {
                    config.Name = childNode.InnerText;
                }

                categories.Add(config);
            }

            return categories;
        }

        /// <summary>
        /// Maps each Original text to its New file name, resolved under TemplatePath's payload
        /// folder. Only the first Payload element under the root is read, and only its direct
        /// Mapping children. A duplicate Original makes Dictionary.Add throw ArgumentException, so
        /// the whole load fails.
        /// </summary>
        public Dictionary<string, string> LoadPayload()
        {
            var payLoadMapping = new Dictionary<string, string>();
            var path = Path.Combine(TemplatePath, TemplateEditorPayloadFile);
            if (!File.Exists(path))
            {
                return payLoadMapping;
            }

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);

            var nodeTemplateEditorPayload = doc["TemplateEditorPayload"];
            if (nodeTemplateEditorPayload == null)
            {
                return payLoadMapping;
            }

            XmlNode payLoadNode = nodeTemplateEditorPayload["Payload"];

            if (payLoadNode == null)
            {
                return payLoadMapping;
            }

            foreach (XmlNode childNode in payLoadNode.ChildNodes)
            {
                if (childNode.Name.Equals("Mapping"))
                {
                    string original = null;
                    string newValue = null;

                    var xmlNode = childNode["Original"];
                    if (xmlNode != null)
                    {
                        original = xmlNode.InnerText;
                    }

                    xmlNode = childNode["New"];
                    if (xmlNode != null)
                    {
                        // For example, TemplatePath C:\T and New logo.png give
                        // C:\T\Payload\logo.png; if New is already a rooted path, Path.Combine
                        // returns it unchanged.
                        newValue = Path.Combine(Path.Combine(TemplatePath, TemplateConstants.PayloadFolderName), xmlNode.InnerText);
                    }

                    // An empty New element still combines to the payload folder path, so newValue
                    // is empty only when the New element is missing; an empty or missing Original
                    // drops the mapping.
                    if (!string.IsNullOrEmpty(original) && !string.IsNullOrEmpty(newValue))
                    {
                        payLoadMapping.Add(original, newValue);
                    }
                }
            }

            return payLoadMapping;
        }

        /// <summary>
        /// Builds one policy per Policy element directly under the root, in file order, and reads
        /// its Name and the Template GUIDs under Templates. The policy Id is neither read here nor
        /// written by SavePolicies.
        /// </summary>
        public List<TemplateConfigPolicy> LoadPolicies()
        {
            var policies = new List<TemplateConfigPolicy>();
            var path = Path.Combine(TemplatePath, TemplateEditorPoliciesFile);
            if (!File.Exists(path))
            {
                return policies;
            }

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);

            var policiesNode = doc["TemplateEditorPolicies"];
            if (policiesNode == null)
            {
                return policies;
            }

            for (int i = 0; i < policiesNode.ChildNodes.Count; i++)
            {
                if (policiesNode.ChildNodes[i].Name != "Policy")
                {
                    continue;
                }

                var policy = new TemplateConfigPolicy();
                var childNode = policiesNode.ChildNodes[i]["Name"];
                if (childNode != null)
                {
                    policy.Name = childNode.InnerText;
                }

                childNode = policiesNode.ChildNodes[i]["Templates"];
                if (childNode != null)
                {
                    foreach (XmlNode templateIdNode in childNode.ChildNodes)
                    {
                        if (templateIdNode.Name.Equals("Template"))
                        {
                            // new Guid throws FormatException on text that is not a GUID, and that
                            // aborts the whole load.
                            policy.Templates.Add(new Guid(templateIdNode.InnerText));
                        }
                    }
                }

                policies.Add(policy);
            }

            return policies;
        }

        /// <summary>
        /// Parses the Product text with Enum.Parse, which is case-sensitive and also accepts a
        /// numeric string, even one that names no member. A missing file, element or parse failure
        /// gives Products.None.
        /// </summary>
        public Products LoadProductType()
        {
            var path = Path.Combine(TemplatePath, TemplateEditorProductFile);
            if (!File.Exists(path))
            {
                return Products.None;
            }

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);

            var nodeTemplateEditorProduct = doc["TemplateEditorProduct"];
            if (nodeTemplateEditorProduct == null)
            {
                return Products.None;
            }

            var nodeProduct = nodeTemplateEditorProduct["Product"];
            if (nodeProduct == null)
            {
                return Products.None;
            }

            try
            {
                return (Products)Enum.Parse(typeof(Products), nodeProduct.InnerText);
            }
            catch (Exception)
            {
                return Products.None;
            }
        }

        /// <summary>
        /// Returns null when the file is missing, but an empty list when the TemplateEditor root is
        /// missing, so callers must handle both. Every TemplateAction element anywhere in the
        /// document becomes one entry, and a missing child leaves that field at its default. A
        /// malformed ID throws FormatException.
        /// </summary>
        public IEnumerable<TemplateAction> LoadTemplateActions()
        {
            var templateActions = new List<TemplateAction>();
            var path = Path.Combine(TemplatePath, TemplateEditorActionsFile);
            if (!File.Exists(path))
            {
                return null;
            }

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            // Goes through TryOpenRead like TemplateActionsLastUpdated, so a briefly locked
            // actions file is retried instead of failing at once.
            using (var fileStream = TryOpenRead(path))
            {
                doc.Load(fileStream);
            }

            if (doc["TemplateEditor"] == null)
            {
                return templateActions;
            }

            var nodeList = doc.GetElementsByTagName("TemplateAction");

            foreach (XmlNode node in nodeList)
            {
                var configAction = new TemplateAction();
                var childNode = node["Action"];

                if (childNode != null)
                {
                    configAction.Action = childNode.InnerText;
                }

                childNode = node["Name"];
                if (childNode != null)
                {
                    configAction.Name = childNode.InnerText;
                }

                childNode = node["ID"];
                if (childNode != null)
                {
                    configAction.ID = new Guid(childNode.InnerText);
                }

                childNode = node["Category"];
                if (childNode != null)
                {
                    configAction.Category = childNode.InnerText;
                }

                childNode = node["NewName"];
                if (childNode != null)
                {
                    configAction.NewName = childNode.InnerText;
                }

                childNode = node["NewCategory"];
                if (childNode != null)
                {
                    configAction.NewCategory = childNode.InnerText;
                }

                templateActions.Add(configAction);
            }

            return templateActions;
        }

        /// <summary>
        /// Replaces the categories file with exactly the given list, in order, so categories left
        /// out of the list are gone after the save. A missing folder makes Save throw.
        /// </summary>
        public void SaveCategories(List<TemplateConfigCategory> categories)
        {
            var path = Path.Combine(TemplatePath, TemplateEditorCategoryFile);
            var doc = new XmlDocument();
            var categoriesNode = doc.CreateElement("TemplateEditorCategories");
            var lastUpdated = doc.CreateAttribute("lastUpdate");
            // DateTime.ToString with the invariant culture writes month, day, year and time to the
            // second with no zone marker; an invariant-culture TryParse like the one in
            // TemplateActionsLastUpdated reads it back.
            lastUpdated.Value = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            // An element made by CreateElement always has an attribute collection, so lastUpdate
            // is always attached.
            if (categoriesNode.Attributes != null)
            {
                categoriesNode.Attributes.Append(lastUpdated);
            }

            foreach (var category in categories)
            {
                var categoryNode = doc.CreateElement("Category");
                var categoryName = doc.CreateElement("Name");
                categoryName.InnerText = category.Name;
                categoryNode.AppendChild(categoryName);

                categoriesNode.AppendChild(categoryNode);
            }

            doc.AppendChild(categoriesNode);
            doc.Save(path);
        }

        /// <summary>
        /// Writes the same layout as the TemplateConfigCategory overload, taking names directly.
        /// </summary>
        public void SaveCategories(List<string> categories)
        {
            var path = Path.Combine(TemplatePath, TemplateEditorCategoryFile);
            var doc = new XmlDocument();
            var categoriesNode = doc.CreateElement("TemplateEditorCategories");
            var lastUpdated = doc.CreateAttribute("lastUpdate");
            lastUpdated.Value = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            if (categoriesNode.Attributes != null)
            {
                categoriesNode.Attributes.Append(lastUpdated);
            }

            foreach (var category in categories)
            {
                var categoryNode = doc.CreateElement("Category");
                var categoryName = doc.CreateElement("Name");
                categoryName.InnerText = category;
                categoryNode.AppendChild(categoryName);

                categoriesNode.AppendChild(categoryNode);
            }

            doc.AppendChild(categoriesNode);
            doc.Save(path);
        }

        /// <summary>
        /// Each pair becomes a Mapping inside a single Payload element, which is the layout
        /// LoadPayload expects. Values are written as given. A full path that LoadPayload produced
        /// reads back unchanged, because Path.Combine keeps a rooted second argument.
        /// </summary>
        public void SavePayload(Dictionary<string, string> payLoadMapping)
        {
            var path = Path.Combine(TemplatePath, TemplateEditorPayloadFile);
            var doc = new XmlDocument();
            var payloadNode = doc.CreateElement("TemplateEditorPayload");
            var lastUpdated = doc.CreateAttribute("lastUpdate");
            lastUpdated.Value = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            if (payloadNode.Attributes != null)
            {
                payloadNode.Attributes.Append(lastUpdated);
            }

            var templateNode = doc.CreateElement("Payload");

            foreach (var payLoadPair in payLoadMapping)
            {
                var mappingNode = doc.CreateElement("Mapping");

                var originalNode = doc.CreateElement("Original");
                originalNode.InnerText = payLoadPair.Key;
                mappingNode.AppendChild(originalNode);

                originalNode = doc.CreateElement("New");
                originalNode.InnerText = payLoadPair.Value;
                mappingNode.AppendChild(originalNode);

                templateNode.AppendChild(mappingNode);
            }

            payloadNode.AppendChild(templateNode);
            doc.AppendChild(payloadNode);
            doc.Save(path);
        }

        /// <summary>
        /// Template IDs are written in list order, which TemplateConfigPolicy.Equals depends on.
        /// Guid.ToString gives the default hyphenated form, which new Guid in LoadPolicies parses.
        /// </summary>
        public void SavePolicies(List<TemplateConfigPolicy> policies)
        {
            var path = Path.Combine(TemplatePath, TemplateEditorPoliciesFile);
            var doc = new XmlDocument();
            var policiesNode = doc.CreateElement("TemplateEditorPolicies");
            var lastUpdated = doc.CreateAttribute("lastUpdate");
            lastUpdated.Value = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            if (policiesNode.Attributes != null)
            {
                policiesNode.Attributes.Append(lastUpdated);
            }

            foreach (var policy in policies)
            {
                var policyNode = doc.CreateElement("Policy");

                var childNode = doc.CreateElement("Name");
                childNode.InnerText = policy.Name;
                policyNode.AppendChild(childNode);

                childNode = doc.CreateElement("Templates");
                foreach (var templateId in policy.Templates)
                {
                    var templateIdNode = doc.CreateElement("Template");
                    templateIdNode.InnerText = templateId.ToString();
                    childNode.AppendChild(templateIdNode);
                }

                policyNode.AppendChild(childNode);

                policiesNode.AppendChild(policyNode);
            }

            doc.AppendChild(policiesNode);
            doc.Save(path);
        }

        /// <summary>
        /// Unlike the other saves, this root gets no lastUpdate attribute. The enum name that
        /// ToString writes is what LoadProductType parses back.
        /// </summary>
        public void SaveProductType(Products product)
        {
            var path = Path.Combine(TemplatePath, TemplateEditorProductFile);
            var doc = new XmlDocument();
            var nodeTemplateEditorProduct = doc.CreateElement("TemplateEditorProduct");

            var nodeProduct = doc.CreateElement("Product");
            nodeProduct.InnerText = product.ToString();
            nodeTemplateEditorProduct.AppendChild(nodeProduct);

            doc.AppendChild(nodeTemplateEditorProduct);
            doc.Save(path);
        }
    }
}
