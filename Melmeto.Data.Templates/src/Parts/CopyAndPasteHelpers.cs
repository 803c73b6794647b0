/*
 * Packs serialized fragments and markup into one XML string for a copy, and splits such a string
 * back into its two parts on paste. Both methods rely on the element names held in the constants,
 * so those names must match on both sides.
 */
using System;
using System.Xml;

namespace Melmeto.Data.Templates.Parts
{
    class CopyAndPasteHelpers
    {
        private const string RootNodeName = "FormatPartBase";
        private const string SerializableFragmentsNodeName = "SerializableFragments";
        private const string MarkupNodeName = "Markup";

        public static string WrapForCopy(string serializableFragments, string markup)
        {
            var xmlDoc = new XmlDocument();
            var rootNode = xmlDoc.CreateElement(RootNodeName);

            var serializableFragmentsNode = xmlDoc.CreateElement(SerializableFragmentsNodeName);
            // InnerText escapes characters such as < and &. XML passed in is therefore stored as
            // text and comes back unchanged through InnerText on paste.
            serializableFragmentsNode.InnerText = serializableFragments;
            rootNode.AppendChild(serializableFragmentsNode);

            var markupNode = xmlDoc.CreateElement(MarkupNodeName);
            markupNode.InnerText = markup;
            rootNode.AppendChild(markupNode);

            xmlDoc.AppendChild(rootNode);

            return xmlDoc.OuterXml;
        }

        public static void UnWrapForPaste(string input, out string serializableFragments, out string markup)
        {
            serializableFragments = null;
            markup = null;

            var xmlDoc = new XmlDocument();
            // Malformed input makes LoadXml throw XmlException.
            xmlDoc.LoadXml(input);

            if (xmlDoc.DocumentElement == null)
                return;

            // The root's name is not checked, and element names are matched case-sensitively. A
            // missing element leaves its out value null, and a repeated one keeps the last value.
            foreach (XmlNode node in xmlDoc.DocumentElement)
            {
                if (node.Name.Equals(SerializableFragmentsNodeName))
                {
                    serializableFragments = node.InnerText;
                }
                else if (node.Name.Equals(MarkupNodeName))
                {
                    markup = node.InnerText;
                }
            }
        }
    }
}
