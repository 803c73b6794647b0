/*
 * Looks up tooltip text by name in TooltipsRegistrar.xml in the installation folder, and caches
 * each result. GetTooltip checks the cache first. On a miss, HasEntry and GetEntry find the name's
 * element through RegistrarDocument. RegistrarDocument parses the file on first use and records
 * any failure in LoadError. Names with no entry are cached as null, so later lookups for them skip
 * the XML.
 */
using System.Collections.Generic;
using System.Xml;
using System;
using System.IO;

namespace Melmeto.Common.Help
{
    public static class TooltipsRegistrar
    {
        /// <summary>
        /// Holds both hits and misses. A name with no entry maps to null, so the dictionary never
        /// stores a half-filled Tooltip.
        /// </summary>
        private static Dictionary<string, Tooltip> tooltipsCache = new Dictionary<string, Tooltip>();
        private static XmlDocument registrarDocument;
        private static string loadError = null;

        public static string LoadError { get { return loadError; } }

        private static XmlDocument RegistrarDocument
        {
            get
            {
                // The file's existence is checked on every access. If the file disappears, null is
                // returned and LoadError is set, even when a parsed document is already held.
                if (File.Exists(RegistrarFilename))
                {
                    if (registrarDocument == null)
                    {
                        registrarDocument = new XmlDocument();
                        try
                        {
                            registrarDocument.Load(RegistrarFilename);
                        }
                        catch (Exception ex)
                        {
                            // Resetting to null makes the next access retry the load instead of
                            // returning a document that failed to parse.
                            registrarDocument = null;
                            loadError = ex.ToString();
                        }
                    }
                    return registrarDocument;
                }
                loadError = String.Format("File not found {0}", RegistrarFilename);
                return null;
            }
        }

        private static string RegistrarFilename
        {
            get { return Path.Combine(MelmetoSystemInformation.MelmetoInstallationFolder, "TooltipsRegistrar.xml"); }
        }

        public static Tooltip GetTooltip(string tooltipName)
        {
            // A cached null is returned for names already found missing, so each unknown name is
            // looked up in the XML only once.
            if (tooltipsCache.ContainsKey(tooltipName))
                return tooltipsCache[tooltipName];

            Tooltip tooltip = null;
            if (HasEntry(tooltipName))
            {
                tooltip = new Tooltip();
                tooltip.UserFriendlyName = GetUserFriendlyName(tooltipName);
                tooltip.Information = GetInformation(tooltipName);
                tooltip.Caption = GetCaption(tooltipName);
                tooltipsCache.Add(tooltipName, tooltip);
            }
            else
            {
                tooltipsCache.Add(tooltipName, null);
            }
            return tooltip;
        }

        private static XmlNode GetPropertyNode(string name)
        {
            try
            {
                // A name with spaces cannot be an element name, so it returns null early. Other
                // names that make the XPath invalid throw, and the catch turns that into null.
                if (name.Contains(" "))
                    return null;

                // Matches a child element named after the tooltip under the PropertyText root. For
                // example, "Save" finds PropertyText/Save.
                return RegistrarDocument.SelectSingleNode("PropertyText/" + name);
            }
            catch
            {
                return null;
            }
        }

        private static bool HasEntry(string name)
        {
            if (RegistrarDocument == null)
                return false;

            XmlNode node = GetPropertyNode(name);
            return (node != null);
        }

        /// <summary>
        /// Returns a fallback string rather than null. It gives LoadError when the document is
        /// unavailable, the name when there is no element, and "Save:Caption" when Save has no
        /// Caption child.
        /// </summary>
        private static string GetEntry(string node, string name)
        {
            if (RegistrarDocument == null)
                return LoadError;

            XmlNode propertyNode = GetPropertyNode(name);

            if (propertyNode == null)
                return name;
                
            XmlElement entry = propertyNode.SelectSingleNode(node) as XmlElement;
            if (entry == null)
                return name + ":" + node;

            return entry.InnerText;
        }

        internal static string GetUserFriendlyName(string name)
        {
            return GetEntry("UserFriendlyName", name);
        }

        internal static string GetInformation(string name)
        {
            return GetEntry("Information", name);
        }

        internal static string GetCaption(string name)
        {
            return GetEntry("Caption", name);
        }
    }

    public class Tooltip
    {
        public string UserFriendlyName
        {
            get;
            set;
        }

        public string Caption
        {
            get;
            set;
        }

        public string Information
        {
            get;
            set;
        }

    }
}
