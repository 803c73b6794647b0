using System;
using System.Collections.Generic;
using System.Xml;

namespace Melmeto.Common.Extensions
{
    /// <exclude/>
    public static class XmlExtensions 
    {
        /// <summary>
        /// <see cref="ReadXmlElement"/> provides a template for how to read elements from an <see cref="System.Xml.XmlReader"/>.
        /// </summary>
        /// <param name="reader">The reader that will be used to read the elements.</param>
        /// <param name="elementName">The name of the element to be read.</param>
        /// <param name="comparer">The comparer used to compare two records that need to be compared, you can pass in a null comparer.</param>
        /// <param name="readAction">delegate to the method implementing the logic on reading the element.</param>
        /// <exception cref="ArgumentNullException"/>
        public static void ReadXmlElement(this XmlReader reader, string elementName, IEqualityComparer<string> comparer, Func<XmlReader, IEqualityComparer<string>, bool> readAction)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (string.IsNullOrEmpty(elementName))
            {
                throw new ArgumentNullException("elementName");
            }
            if (readAction == null)
            {
                throw new ArgumentNullException("readAction");
            }

            if (comparer == null)
            {
                comparer = StringComparer.InvariantCultureIgnoreCase;
            }

            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }

            reader.ReadStartElement();

            while (reader.NodeType != XmlNodeType.EndElement || comparer.Equals(reader.Name, elementName) == false)
            {
                if (readAction.Invoke(reader, comparer) == false)
                {
                    reader.Skip();
                }
            }

            reader.ReadEndElement();
        }
    }
}
