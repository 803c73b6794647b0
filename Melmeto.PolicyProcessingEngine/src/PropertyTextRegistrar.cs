/*
 * Looks up display text for property names in an XML file that sits next to the running assembly.
 * A single instance is created when the class is first used. Its constructor loads the file into a
 * shared document, or, on any failure, leaves the document null and keeps the exception text. Each
 * lookup goes through GetEntry: it returns the load error if loading failed, the name itself if
 * there is no element for it, "name:node" if that element lacks the requested child, and otherwise
 * the child's inner text. The four getters differ only in which child element they ask for.
 */
using System;

using System.Xml;
using System.Reflection;

using Melmeto.Diagnostics;
using System.IO;

namespace Melmeto.PolicyProcessingEngine
{
    class PropertyTextRegistrar
    {
        #region Constructors

        /// <summary>
        /// Private, so the only instance is the one created by the static field.
        /// </summary>
        private PropertyTextRegistrar()
        {
            _registrarDocument = new XmlDocument();
            try
            {
                _registrarDocument.Load(PropertyTextRegistrar.RegistrarFilename);
            }
            catch (Exception e)
            {
                // Setting the document to null makes every later lookup return the stored error
                // text instead of querying the document.
                _registrarDocument = null;
                
                _loadError = e.ToString() ;
            }
        }

        #endregion Constructors

        #region Fields

        /// <summary>
        /// Static initializers run in textual order, and the two fields below have no initializers,
        /// so the values the constructor assigns to them are not overwritten afterwards.
        /// </summary>
        static private PropertyTextRegistrar _registrar = new PropertyTextRegistrar();
        static private XmlDocument _registrarDocument;
        private static string _loadError;

        #endregion Fields

        #region Methods
        XmlNode GetPropertyNode(string name)
        {
            // The name is concatenated into an XPath expression, so it must form a valid path
            // step; otherwise SelectSingleNode throws XPathException.
            return _registrarDocument.SelectSingleNode("PropertyText/" + name);
        }

        string GetEntry(string node, string name)
        {
            if (_registrarDocument == null)
                return _loadError;

            XmlNode propertyNode = GetPropertyNode(name);

            // Example: GetWarning("X") returns "X" when there is no PropertyText/X element, and
            // "X:Warning" when X exists but has no Warning child.
            if (propertyNode == null)
                return name;

            XmlElement informationElement = propertyNode.SelectSingleNode(node) as XmlElement;

            if (informationElement == null)
                return name + ":" + node;

            return informationElement.InnerText;
        }

        internal string GetUserFriendlyName(string name)
        {
            return GetEntry("UserFriendlyName", name);
        }

        internal string GetInformation(string name)
        {
            return GetEntry("Information", name);
        }

        internal string GetWarning(string name)
        {
            return GetEntry("Warning", name);
        }

        internal string GetError(string name)
        {
            return GetEntry("Error", name);
        }

        #endregion Methods

        #region Properties

        static internal string RegistrarFilename
        {        
            get
            {
                // Resolved on every access from the location of the assembly that contains this
                // code, not from the current working directory.
                string executingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return Path.Combine(executingDirectory, "PropertyTextRegistrar.xml");
            }
        }

        static internal PropertyTextRegistrar Registrar
        {
            get { return _registrar; }
        }

        #endregion Properties
    }
}
