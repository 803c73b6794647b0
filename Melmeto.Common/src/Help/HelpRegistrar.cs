/*
 * Holds per-feature help content in types shaped for XML serialization, and opens the
 * application's help file. FeatureHelpRegistrar reads FeaturesHelpRegistrar.xml from the
 * installation folder the first time it is used. It keeps the result in a static field, and
 * GetFeatureHelp answers lookups from that cached set. HelpRegistrar passes a topic or the table
 * of contents to the Windows Forms help viewer.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Melmeto.Common.Extensions;

namespace Melmeto.Common.Help
{
    /// <exclude/>
    [Serializable]
    public class FeaturesHelp
    {
        private FeatureHelp[] featuresHelp;

        /// <summary>
        /// Each Feature element becomes one entry; there is no wrapping array element.
        /// </summary>
        [XmlElement("Feature")]
        public FeatureHelp[] Features
        {
            get { return featuresHelp; }
            set { featuresHelp = value; }
        }

        public FeaturesHelp()
        {
            // Starts with an empty array so that enumerating Features works before anything is
            // loaded.
            Features = new FeatureHelp[0];
        }
    }

    [Serializable]
    public class FeatureHelp
    {
        private string featureId;
        private HelpTopic[] helpTopics;
        private string helpReferencesTitle;
        private HelpReference[] helpReferences;

        public string FeatureId
        {
            get { return featureId; }
            set { featureId = value; }
        }

        [XmlElement("HelpTopic")]
        public HelpTopic[] HelpTopics
        {
            get { return helpTopics; }
            set { helpTopics = value; }
        }

        public string HelpReferencesTitle
        {
            get { return helpReferencesTitle; }
            set { helpReferencesTitle = value; }
        }

        [XmlElement("HelpReference")]
        public HelpReference[] HelpReferences
        {
            get { return helpReferences; }
            set { helpReferences = value; }
        }
    }

    [Serializable]
    public class HelpTopic
    {
        private HelpIcon icon;
        private string headerText;
        private string headerUrl;
        private string bodyText;

        [XmlAttribute]
        public HelpIcon Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        public string HeaderText
        {
            get { return headerText; }
            set { headerText = value; }
        }

        public string HeaderUrl
        {
            get { return headerUrl; }
            set { headerUrl = value; }
        }

        public string BodyText
        {
            get { return bodyText; }
            set { bodyText = value; }
        }
    }

    [Serializable]
    public class HelpReference
    {
        private string title;
        private string url;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }
    }

    [Serializable]
    public static class FeatureHelpRegistrar
    {
        private static FeaturesHelp featuresHelp;

        private static FeaturesHelp FeaturesHelp
        {
            get
            {
                // The load runs only while the field is null, and LoadFeaturesHelp sets it first
                // thing, so the file is read at most once per process.
                if (featuresHelp == null)
                {
                    LoadFeaturesHelp();
                }
                return featuresHelp;
            }
        }

        private static void LoadFeaturesHelp()
        {
            // Assigned before the file is read so that a missing or unreadable file leaves an
            // empty set in place and is not retried.
            featuresHelp = new FeaturesHelp();

            var fileName = Path.Combine(MelmetoSystemInformation.MelmetoInstallationFolder, "FeaturesHelpRegistrar.xml");
            if (File.Exists(fileName))
            {
                try
                {
                    var xs = XmlSerializationFactory.Create(typeof(FeaturesHelp));
                    // The whole file is read into memory, and DTD processing is prohibited with no
                    // resolver, so no external entities or documents are fetched.
                    var xmlReader = XmlReader.Create(new StringReader(File.ReadAllText(fileName)), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
                    var loadFeaturesHelp = xs.Deserialize(xmlReader) as FeaturesHelp;
                    // The loaded set replaces the empty default only when deserialization returns
                    // a FeaturesHelp; any exception keeps the empty default.
                    if (loadFeaturesHelp != null)
                        featuresHelp = loadFeaturesHelp;
                }
                catch (Exception)
                {
                }
            }
        }

        public static FeatureHelp GetFeatureHelp(string featureId)
        {
            FeatureHelp selectedFeature = null;
            // Returns the first feature whose id matches ignoring case under the invariant
            // culture, or null when none matches; null entries are skipped.
            foreach (FeatureHelp featureHelp in FeaturesHelp.Features)
            {
                if (featureHelp != null && featureId.Equals(featureHelp.FeatureId, StringComparison.InvariantCultureIgnoreCase))
                {
                    selectedFeature = featureHelp;
                    break;
                }
            }
            return selectedFeature;
        }

    }

    public static class HelpRegistrar
    {
        public static void OpenUrl(Control parent, string url)
        {
            // The url is used as a topic inside the help file named by Information.HelpFileName,
            // not opened as a standalone address.
            System.Windows.Forms.Help.ShowHelp(parent, Information.HelpFileName, HelpNavigator.Topic, url);
        }

        public static void OpenTableOfContents(Control parent)
        {
            System.Windows.Forms.Help.ShowHelp(parent, Information.HelpFileName, HelpNavigator.TableOfContents);
        }
    }
}
