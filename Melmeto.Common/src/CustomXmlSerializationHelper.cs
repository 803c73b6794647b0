/*
 * Writes the public read-write properties of T as child elements inside an element the caller has
 * already opened, and reads them back into an existing instance. Property and XmlElement names are
 * collected once per T by reflection. Simple values, enums and Guids are written as text, and
 * other objects go through XmlSerializer. A wrapper that records the runtime type is used when the
 * declared type is abstract or an interface. Getter-only properties holding a list are written
 * too, and read back by adding to the instance's own list, and each value set while reading raises
 * ItemDeserialized.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Melmeto.Common.Extensions;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

namespace Melmeto.Common
{
    public class CustomXmlSerializationHelper<T> where T : class
    {
        /// <summary>
        /// Keyed by element name, ignoring case, so reading can find a property from the element it
        /// meets; built once per closed T. Two properties whose element names differ only in case
        /// make Add throw, which fails the type's static initialization.
        /// </summary>
        private static readonly IDictionary<string, PropertyInfo> s_RWProperties = GetRWProperties();
        /// <summary>
        /// Mapping the empty prefix to the empty namespace stops XmlSerializer from adding its
        /// usual xsi and xsd declarations to each nested object.
        /// </summary>
        private static readonly XmlSerializerNamespaces s_EmptyNamespaces = CreateEmptyNamespaces();

        public event EventHandler<CustomDeserializationInfoEventArgs> ItemDeserialized
        {
            add { m_ItemDeserialized.AddHandler(value); }
            remove { m_ItemDeserialized.RemoveHandler(value); }
        }

        private EventRaiser<CustomDeserializationInfoEventArgs> m_ItemDeserialized = EventRaiser<CustomDeserializationInfoEventArgs>.Create();

        public CustomXmlSerializationHelper()
        {
            // These defaults mean the serializer factory never receives null extra types or
            // overrides unless a caller sets them that way.
            ExtraTypes = new Type[0];
            AttributeOverrides = new XmlAttributeOverrides();
        }

        private static IDictionary<string, PropertyInfo> GetRWProperties()
        {
            var props = new Dictionary<string, PropertyInfo>(StringComparer.InvariantCultureIgnoreCase);
            var xmlIgnoreType = typeof(XmlIgnoreAttribute);

            // Only properties with both a public getter and a setter qualify, and those marked
            // XmlIgnore are left out.
            foreach (var p in ReflectionHelper.GetProperties(typeof (T), PropertyOptions.Get | PropertyOptions.Set
                                                                         | PropertyOptions.Public | PropertyOptions.Instance).Values)
            {
                var xmlIgnore = p.IsDefined(xmlIgnoreType, true);
                if (!xmlIgnore)
                    props.Add(ResolveElementName(p), p);
            }

            return props;
        }

        /// <summary>
        /// Computed on each call rather than cached, because whether a getter-only property counts
        /// depends on the given instance holding a non-null IList at that moment; a null list is
        /// left out of both writing and reading.
        /// </summary>
        private static IDictionary<string, PropertyInfo> GetReadOnlyListProperties(T value)
        {
            var props = new Dictionary<string, PropertyInfo>(StringComparer.InvariantCultureIgnoreCase);
            var xmlIgnoreType = typeof(XmlIgnoreAttribute);


            foreach (var p in ReflectionHelper.GetProperties(typeof(T), PropertyOptions.Get | PropertyOptions.Public
                                                                        | PropertyOptions.Instance).Values)
            {
                var xmlIgnore = p.IsDefined(xmlIgnoreType, true);
                // Requiring CanWrite to be false keeps this set apart from the read-write
                // properties, so no property is handled twice.
                if (!xmlIgnore && !p.CanWrite)
                {
                    var list = p.GetValue(value, null) as System.Collections.IList;
                    if (list != null)
                        props.Add(ResolveElementName(p), p);
                }
            }

            return props;
        }


        private static void WriteProperty(XmlWriter writer, PropertyInfo property, object value)
        {
            // The element takes the XmlElement name, the key a simple property is read back by. A
            // null string writes no element, so reading leaves the property as it is.
            if (value == null)
                return;
            writer.WriteStartElement(ResolveElementName(property));
            writer.WriteValue(value);
            writer.WriteEndElement();
        }

        private void WriteObjectProperty(XmlWriter writer, PropertyInfo property, object value)
        {
            WriteObjectProperty(writer, property, value, property.PropertyType);
        }

        /// <summary>
        /// A concrete declared type is written by XmlSerializer under the property's element name.
        /// Otherwise a wrapper element records the file name of the value's assembly and the full
        /// type name, so the runtime type can be rebuilt when reading.
        /// </summary>
        private void WriteObjectProperty(XmlWriter writer, PropertyInfo property, object value, Type propertyType)
        {
            var elementName = ResolveElementName(property);
            // Value types and non-abstract classes take the direct path; an interface or an
            // abstract declared type such as AlgorithmicDate takes the wrapper.
            if (CanInstantiate(propertyType))
            {
                // The root attribute renames the serialized root to the property's element name,
                // which is the name Deserialize looks up.
                var serializer = XmlSerializationFactory.Create(propertyType, AttributeOverrides, ExtraTypes, new XmlRootAttribute(elementName), null);
                serializer.Serialize(writer, value, s_EmptyNamespaces);
            }
            else
            {
                writer.WriteStartElement(elementName);
                // A null value leaves the wrapper empty, and ReadCustomObject treats an empty
                // wrapper as no value.
                if (value != null)
                {
                    var valueType = value.GetType();

                    writer.WriteStartAttribute("Assembly");
                    var assembly = valueType.Assembly;
                    var assemblyName = Path.GetFileName(assembly.Location);
                    writer.WriteValue(assemblyName);
                    writer.WriteEndAttribute();

                    writer.WriteStartAttribute("Type");
                    writer.WriteValue(valueType.FullName);
                    writer.WriteEndAttribute();

                    // No root override here, so the inner element keeps the runtime type's own
                    // root name, matching the null root used in ReadCustomObject.
                    var serializer = XmlSerializationFactory.Create(valueType, AttributeOverrides, ExtraTypes, null, null);
                    serializer.Serialize(writer, value, s_EmptyNamespaces);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Uses the first XmlElement attribute when there are several, and the property name when
        /// there are none or the attribute gives no name.
        /// </summary>
        private static string ResolveElementName(PropertyInfo property)
        {
            string elementName;
            var xmlElementType = typeof(XmlElementAttribute);
            if (property.IsDefined(xmlElementType, true))
            {
                var attr = ((XmlElementAttribute[]) property.GetCustomAttributes(xmlElementType, true)).First();
                elementName = string.IsNullOrEmpty(attr.ElementName) ? property.Name : attr.ElementName;
            }
            else
                elementName = property.Name;
            return elementName;
        }


        private object ReadObjectProperty(XmlReader reader, PropertyInfo rwProperty)
        {
            return ReadObjectProperty(reader, rwProperty, rwProperty.PropertyType);
        }

        private object ReadObjectProperty(XmlReader reader, PropertyInfo rwProperty, Type propertyType)
        {
            object value = null;
            var elementName = ResolveElementName(rwProperty);

            // Mirrors the choice made in WriteObjectProperty, so a declared type is read back by
            // the same path it was written with.
            if (CanInstantiate(propertyType))
            {
                var serializer = XmlSerializationFactory.Create(propertyType, AttributeOverrides, ExtraTypes,
                                                new XmlRootAttribute(elementName), reader.NamespaceURI);

                try
                {
                    value = serializer.Deserialize(reader);
                }
                catch (InvalidOperationException)
                {
                    value = ReadCustomObject(reader, propertyType);
                }
            }
            else
            {
                value = ReadCustomObject(reader, propertyType);
            }
            return value;
        }

        private Object ReadCustomObject(XmlReader reader, Type expectedType)
        {
            object value = null;
            // The attributes and the empty flag are captured before ReadStartElement, because
            // afterwards the reader sits on the first child and they would describe that node
            // instead.
            var asmName = reader.GetAttribute("Assembly");
            var typeName = reader.GetAttribute("Type");
            var isEmpty = reader.IsEmptyElement;

            reader.ReadStartElement();
            // An empty wrapper, written for a null value, yields null, and Deserialize then leaves
            // the property unchanged.
            if (!isEmpty)
            {
                var type = ReflectionHelper.GetType(asmName, typeName);

                // The recorded type must be found and must be assignable to the declared type;
                // anything else throws rather than setting a value of the wrong type.
                if (type != null && expectedType.IsAssignableFrom(type))
                {
                    var serializer = XmlSerializationFactory.Create(type, AttributeOverrides, ExtraTypes,
                                                                    null, reader.NamespaceURI);
                    value = serializer.Deserialize(reader);
                    // Consumes the wrapper's end tag after the inner object, leaving the reader on
                    // the next sibling.
                    reader.ReadEndElement();
                }
                else
                {
                    throw new InvalidOperationException("Unknown type");
                }
            }
            return value;
        }

        private static bool CanInstantiate(Type type)
        {
            // Interfaces and abstract classes are the types that can't be built from the declared
            // type alone.
            return type.IsValueType || (type.IsClass && !type.IsAbstract);
        }

        private static object ReadProperty(XmlReader reader, PropertyInfo rwProperty)
        {
            // Reads the element text converted to the property type and moves past the end tag, so
            // the loop in Deserialize advances.
            return reader.ReadElementContentAs(rwProperty.PropertyType, null);
        }

        private static XmlSerializerNamespaces CreateEmptyNamespaces()
        {
            var ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);
            return ns;
        }

        protected virtual void OnItemDeserialized(CustomDeserializationInfoEventArgs e)
        {
            m_ItemDeserialized.Raise(this, e);
        }

        /// <summary>
        /// Writes only the child elements. The caller opens and closes the element for the object
        /// itself, and Deserialize expects the reader to be positioned on that element.
        /// </summary>
        public void Serialize(XmlWriter writer, T value)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");
            if (value == null)
                throw new ArgumentNullException("value");

            var guidType = typeof(Guid);
            foreach (var property in s_RWProperties.Values)
            {
                var propertyType = property.PropertyType;
                var propertyValue = property.GetValue(value, null);

                if (propertyType.IsEnum)
                {
                    // Enums and Guids cannot be null.
                    propertyValue = propertyValue.ToString();
                    // ToString gives the member name, which Enum.Parse in Deserialize reads back.
                    WriteProperty(writer, property, propertyValue);
                    continue;
                }

                // TypeCode.Object covers Guid, nullable and other structs, and every reference
                // type except string; DBNull falls to the default and throws.
                switch (Type.GetTypeCode(propertyType))
                {
                    case TypeCode.Boolean:
                    case TypeCode.Char:
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                    case TypeCode.UInt64:
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Decimal:
                    case TypeCode.DateTime:
                    case TypeCode.String:
                        WriteProperty(writer, property, propertyValue);
                        break;
                    case TypeCode.Object:
                        if (property.PropertyType == guidType)
                        {
                            // XmlConvert writes the form that XmlConvert.ToGuid parses in
                            // Deserialize.
                            propertyValue = XmlConvert.ToString((Guid) propertyValue);
                            WriteProperty(writer, property, propertyValue);
                        }
                        else
                        {
                            WriteObjectProperty(writer, property, propertyValue);
                        }
                        break;
                    default:
                        throw new NotSupportedException("Unsupported property type");
                }
            }

            // Written after the read-write properties, though reading matches elements by name, so
            // this order isn't needed when reading back.
            var readOnlyProps = GetReadOnlyListProperties(value);
            foreach (var p in readOnlyProps.Values)
            {
                var listValue = p.GetValue(value, null);
                // The runtime list type is used, so a concrete list takes the direct XmlSerializer
                // path even when the property is declared as an interface. The list is non-null
                // because GetReadOnlyListProperties skipped null ones just before.
                WriteObjectProperty(writer, p, listValue, listValue.GetType());
            }
        }

        /// <summary>
        /// Expects the reader on the start tag of the object's element and leaves it after the
        /// matching end tag; properties with no element in the XML keep their current values.
        /// </summary>
        public void Deserialize(XmlReader reader, T value)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (value == null)
                throw new ArgumentNullException("value");

            var guidType = typeof(Guid);
            // Taken before reading starts, from the lists the instance holds now.
            var readOnlyListProperties = GetReadOnlyListProperties(value);

            var rootName = reader.Name;
            // An object with nothing to write is an empty element, which has no end tag to stop at.
            var isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
                return;

            var comparer = StringComparer.InvariantCultureIgnoreCase;

            // Loops until the end tag whose name matches the root, ignoring case. Each branch must
            // move the reader forward, or the loop never ends; non-element nodes match no property
            // name and go to Skip.
            while (reader.NodeType != XmlNodeType.EndElement || !comparer.Equals(reader.Name, rootName))
            {
                PropertyInfo rwProperty;
                // Read-write properties are looked up first, so an element name shared with a
                // getter-only list goes to the read-write property.
                if (s_RWProperties.TryGetValue(reader.Name, out rwProperty))
                {
                    object propertyValue = null;
                    var propertyType = rwProperty.PropertyType;

                    if (propertyType.IsEnum)
                    {
                        // Enum.Parse accepts the member name Serialize wrote; this overload is
                        // case-sensitive and throws for an unknown name.
                        propertyValue = Enum.Parse(propertyType, reader.ReadElementContentAsString());
                    }
                    else
                    {
                        switch (Type.GetTypeCode(rwProperty.PropertyType))
                        {
                            case TypeCode.Boolean:
                            case TypeCode.Char:
                            case TypeCode.SByte:
                            case TypeCode.Byte:
                            case TypeCode.Int16:
                            case TypeCode.UInt16:
                            case TypeCode.Int32:
                            case TypeCode.UInt32:
                            case TypeCode.Int64:
                            case TypeCode.UInt64:
                            case TypeCode.Single:
                            case TypeCode.Double:
                            case TypeCode.Decimal:
                            case TypeCode.DateTime:
                            case TypeCode.String:
                                propertyValue = ReadProperty(reader, rwProperty);
                                break;
                            case TypeCode.Object:
                                if (rwProperty.PropertyType == guidType)
                                {
                                    propertyValue = XmlConvert.ToGuid(reader.ReadElementContentAsString());
                                }
                                else
                                {
                                    propertyValue = ReadObjectProperty(reader, rwProperty);
                                }
                                break;
                            default:
                                throw new NotSupportedException("Unsupported property type");
                        }
                    }

                    // Null results, which come from an empty wrapper, are skipped. The event
                    // arguments reject a null value, so this check also guards the event.
                    if (propertyValue != null)
                    {
                        rwProperty.SetValue(value, propertyValue, null);
                        // The event reports the property name, which can differ from the element
                        // name set by XmlElement.
                        OnItemDeserialized(new CustomDeserializationInfoEventArgs(rwProperty.Name, propertyValue));
                    }
                }
                else if (readOnlyListProperties.TryGetValue(reader.Name, out rwProperty))
                {
                    // The property has no setter, so the list read back is handed to AddRange on
                    // the instance's own list.
                    var localCollection = (System.Collections.IList)rwProperty.GetValue(value, null);
                    // The runtime type of the existing list selects the serializer, matching how
                    // Serialize wrote it.
                    var collection = (System.Collections.IList)ReadObjectProperty(reader, rwProperty, localCollection.GetType());
                    localCollection.AddRange(collection);
                    OnItemDeserialized(new CustomDeserializationInfoEventArgs(rwProperty.Name, collection));
                }
                else
                {
                    // Unknown elements are passed over along with their whole subtree, so extra
                    // content in the XML doesn't stop reading.
                    reader.Skip();
                }
            }

            // Consumes the root end tag the loop stopped on.
            reader.ReadEndElement();
        }

        public Type[] ExtraTypes { get; set; }
        public XmlAttributeOverrides AttributeOverrides { get; set; }
    }

    public class CustomDeserializationInfoEventArgs : EventArgs
    {
        public CustomDeserializationInfoEventArgs(string name, object value)
        {
            // Both arguments are required: an empty name or a null value throws.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (value == null)
                throw new ArgumentNullException("value");

            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }
}
