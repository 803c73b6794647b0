using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Collections;
using Melmeto.Common.Extensions;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.IO;
using Microsoft.Exchange.Data.Globalization;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
    /// <summary>
    /// Base class for all vCard properties.
    /// </summary>
    [Serializable, XmlRoot("vCardProperty")]
    public abstract class vCardPropertyBase: IvCardPropertyContainer, ICloneable<vCardPropertyBase>, IXmlSerializable
    {
        #region Fields

        private string m_Value;
        private readonly string m_DefaultValue;
        private IDictionary<string, vCardPropertyBase> m_Properties;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <c>vCardPropertyBase</c>.
        /// </summary>
        /// <param name="category">Gets the category.</param>
        /// <param name="displayName">Gets the display name to use in the grid editor.</param>
        /// <param name="description">Gets the description.</param>
        /// <param name="sortOrder">Gets the display order in the grid editor.</param>
        protected vCardPropertyBase(string category, string displayName, string description, int sortOrder)
            : this(category, displayName, description, sortOrder, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of <c>vCardPropertyBase</c>.
        /// </summary>
        /// <param name="category">Gets the category.</param>
        /// <param name="displayName">Gets the display name to use in the grid editor.</param>
        /// <param name="description">Gets the description.</param>
        /// <param name="sortOrder">Gets the display order in the grid editor.</param>
        /// <param name="name">Gets the node name for the vcf file.</param>
        protected vCardPropertyBase(string category, string displayName, string description, int sortOrder, string name)
            : this(category, displayName, description, sortOrder, name, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of <c>vCardPropertyBase</c>.
        /// </summary>
        /// <param name="category">Gets the category.</param>
        /// <param name="displayName">Gets the display name to use in the grid editor.</param>
        /// <param name="description">Gets the description.</param>
        /// <param name="sortOrder">Gets the display order in the grid editor.</param>
        /// <param name="name">Gets the node name for the vcf file.</param>
        /// <param name="value">Gets the value of this property.</param>
        protected vCardPropertyBase(string category, string displayName, string description, int sortOrder, string name, string value)
        {
            Category = category;
            DisplayName = displayName;
            Description = description;
            Name = name;
            SortOrder = sortOrder;
            // A non-empty constructor value is wrapped as a placeholder, so "Company" becomes
            // "{Company}". Null and empty stay as they are, so such a property has nothing to
            // render unless it is mandatory.
            m_Value = MakeCurlyField(value);
            // The default is captured after wrapping, so Reset and IsDefaultValue compare against
            // the wrapped form.
            m_DefaultValue = m_Value;
        }

        #endregion

        #region Methods

        private static Attribute[] GetAttributes(vCardPropertyBase property)
        {
            List<Attribute> attributes;

            if (property == null)
                throw new ArgumentNullException("property");

            attributes = new List<Attribute>();
            // Subclasses add their own attributes by overriding FillAttributes after calling the
            // base.
            property.FillAttributes(attributes);
            return attributes.ToArray();
        }

        private IDictionary<string, vCardPropertyBase> CreateProperties()
        {
            // Sub-property names are matched ignoring case, both in XML "name" attributes and in
            // the indexer.
            Dictionary<string, vCardPropertyBase> properties = CreatePropertyDictionary();

            // DefineProperties is virtual and runs the first time Properties is read. It never
            // runs from a constructor.
            DefineProperties(properties);
            return new ReadOnlyDictionary<string, vCardPropertyBase>(properties);
        }

        private static Dictionary<string, vCardPropertyBase> CreatePropertyDictionary()
        {
            return new Dictionary<string, vCardPropertyBase>(StringComparer.InvariantCultureIgnoreCase);
        }

        private void WriteXmlProperties(XmlWriter writer)
        {
            foreach (string propertyName in Properties.Keys)
            {
                vCardPropertyBase property = Properties[propertyName];

                // Children whose CanSerialize is false are left out of the XML. On read they keep
                // whatever value they already hold.
                if (property.CanSerialize)
                {
                    writer.WriteStartElement("vCardProperty");
                    writer.WriteStartAttribute("name");
                    // The dictionary key goes into the "name" attribute, and ReadXmlProperties
                    // uses it to find the same child again.
                    writer.WriteString(propertyName);
                    writer.WriteEndAttribute();
                    IXmlSerializable serializable = Properties[propertyName];
                    serializable.WriteXml(writer);
                    writer.WriteEndElement();
                }
            }
        }

        private bool ReadvCardProperty(XmlReader reader, IEqualityComparer<string> comparer)
        {
            bool handled = false;

            // The "Properties" element is always handled here. Every other element goes to
            // ReadXmlDetails, so overrides never see "Properties".
            if (comparer.Equals(reader.Name, "Properties"))
            {
                reader.ReadXmlElement("Properties", comparer, ReadXmlProperties);
                handled = true;
            }
            else
            {
                handled = ReadXmlDetails(reader, comparer);
            }

            return handled;
        }

        private bool ReadXmlProperties(XmlReader reader, IEqualityComparer<string> comparer)
        {
            bool handled = false;
            vCardPropertyBase property;

            // Elements with no "name" attribute, or a name no child defines, are reported as not
            // handled. MoveToElement returns the reader to the element before the child reads it,
            // because the child's ReadXml checks the element name.
            if (comparer.Equals(reader.Name, "vCardProperty") &&
                reader.HasAttributes &&
                reader.MoveToAttribute("name") &&
                Properties.TryGetValue(reader.Value, out property) &&
                reader.MoveToElement())
            {
                ((IXmlSerializable)property).ReadXml(reader);
                handled = true;
            }

            return handled;
        }

        private string GetCategory()
        {
            return Category;
        }

        private Encoding GetValueEncoding(IvCardContext context)
        {
            OutboundCodePageDetector detector = new OutboundCodePageDetector();
            // The code page is detected from the resolved text, not the template. The same
            // template can therefore need a charset for one sender and not for another.
            detector.AddText(context.ResolveValue(Value));
            Charset charset;

            // Falls back to ASCII when the detected code page maps to no known charset.
            if (!Charset.TryGetCharset(detector.GetCodePage(Charset.ASCII, true), out charset))
                charset = Charset.ASCII;

            // Returning the shared Encoding.ASCII instance lets RenderValueCharset recognise plain
            // text and skip the charset.
            if (charset == Charset.ASCII)
                return Encoding.ASCII;
            else
                return charset.GetEncoding();
        }

        internal virtual void ApplyTo(vCardPropertyBase destination)
        {
            if (destination == null)
                throw new ArgumentNullException("destination");

            // Copies only the value and the sub-property values. The destination keeps its own
            // name, category and other metadata.
            destination.Value = Value;
            Properties.ApplyProperties(destination.Properties);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Fill the specified list of attributes with the custom properties of the current property instance.
        /// </summary>
        /// <param name="attributes">The list that will be filled with attributes</param>
        protected virtual void FillAttributes(IList<Attribute> attributes)
        {
            // The default value lets the property grid tell changed values from defaults.
            attributes.Add(new DefaultValueAttribute(DefaultValue));
            attributes.Add(new DisplayNameAttribute(DisplayName));
            attributes.Add(new DescriptionAttribute(Description));

            // Browsable and ReadOnly attributes are added only when they differ from the grid's
            // usual behaviour.
            if (!IsVisible)
                attributes.Add(new BrowsableAttribute(false));

            if (!string.IsNullOrEmpty(Category))
                attributes.Add(new CategoryAttribute(GetCategory()));

            if (IsReadOnly)
                attributes.Add(new ReadOnlyAttribute(true));

            attributes.Add(new SequenceAttribute(SortOrder));
            attributes.Add(new ExclusiveValuesAttribute(IsExclusive));
        }

        /// <summary>
        /// Properties construction routine. All inherited classes should override this method in order to customize the properties collection in a desired way.
        /// </summary>
        /// <param name="properties">The dictionary which should be filled with all required properties.</param>
        protected abstract void DefineProperties(IDictionary<string, vCardPropertyBase> properties);

        /// <summary>
        /// Wraps a curly free-text property.
        /// </summary>
        /// <param name="field">The free-text property to add curly.</param>
        /// <returns>The wrapped curly value</returns>
        protected static string MakeCurlyField(string field)
        {
            string curlyField = field;

            // There is no check for an existing wrap, so "{Company}" would become "{{Company}}".
            if (!string.IsNullOrEmpty(curlyField))
                curlyField = "{" + field + "}";

            return curlyField;
        }

        /// <summary>
        /// Creates a full copy of the current instance - including all sub-properties.
        /// </summary>
        /// <returns>Full copy of this instance.</returns>
        protected virtual vCardPropertyBase DeepClone()
        {
            // MemberwiseClone would share m_Properties with the original. The children are cloned
            // here so that edits to the clone never reach the source.
            vCardPropertyBase clone = (vCardPropertyBase)MemberwiseClone();
            IDictionary<string, vCardPropertyBase> cloneProperties = Properties.CloneProperties(StringComparer.InvariantCultureIgnoreCase);
            clone.m_Properties = new ReadOnlyDictionary<string, vCardPropertyBase>(cloneProperties);
            return clone;
        }

        /// <summary>
        /// Writes the xml details.
        /// </summary>
        /// <remarks>
        /// All implementation of this method MUST conform to <seealso cref="ReadXmlDetails" />.
        /// </remarks>
        /// <param name="writer">The writer.</param>
        protected virtual void WriteXmlDetails(XmlWriter writer)
        {
            // An empty value writes no element. ReadXml clears the value before reading, so it
            // comes back empty.
            if (!string.IsNullOrEmpty(m_Value))
            {
                writer.WriteStartElement("Value");
                writer.WriteString(m_Value);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Tries to read a node's xml contents.
        /// </summary>
        /// <remarks>
        /// All implementations of this method MUST conform <seealso cref="WriteXmlDetails" />.
        /// </remarks>
        /// <param name="reader">The XmlReader to use to read the node.</param>
        /// <param name="comparer">An <see cref="IEqualityComparer&lt;T&gt;"/> to use when comparing attributes names.</param>
        /// <returns>true if the xml node was handled by this method, otherwise false.</returns>
        protected virtual bool ReadXmlDetails(XmlReader reader, IEqualityComparer<string> comparer)
        {
            bool handled = false;

            if (comparer.Equals(reader.Name, "Value"))
            {
                // Replaces the value with the stored text exactly as written, placeholders
                // included.
                m_Value = reader.ReadElementContentAsString();
                handled = true;
            }

            return handled;
        }

        protected string ResolveValue(string name, IvCardContext context)
        {
            // Throws KeyNotFoundException if name is not a sub-property defined by
            // DefineProperties.
            return context.ResolveValue(Properties[name].Value);
        }

        protected void RenderValueCharset(IvCardContext context)
        {
            Encoding encoding = GetValueEncoding(context);

            // Plain ASCII values leave the writer's encoding untouched. Any other charset is set
            // on the writer just before the value is written.
            if (!Encoding.ASCII.Equals(encoding))
            {
                // currently the Level-1 "CHARSET" is used.
                context.Writer.SetValueEncoding(new NoBOMEncoding(encoding));
            }
        }

        protected virtual bool ShouldRenderValue(IvCardContext context)
        {
            // A mandatory property renders even when its value resolves to empty text.
            return (IsMandatory || !string.IsNullOrEmpty(context.ResolveValue(Value)));
        }

        protected virtual void RendervCardProperty(IvCardContext context)
        {
            context.Writer.WriteProperty(Name);
        }

        protected virtual void RendervCardValue(IvCardContext context)
        {
            RendervCardValue(context, Value);
        }

        protected void RendervCardValue(IvCardContext context, string value)
        {
            value = context.ResolveValue(value);

            // Only Environment.NewLine sequences are replaced. For example, "Main St" + NewLine +
            // "Suite 4" becomes "Main St Suite 4".
            if (IsMultipleValueSupported)
                value = value.Replace(Environment.NewLine, " ");

            context.Writer.WriteValue(value);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a collection of the sub-properties. Sub-properties can be serialized/deserialized individually and transfered to another properties collection.
        /// </summary>
        /// <value>The properties.</value>
        protected IDictionary<string, vCardPropertyBase> Properties
        {
            // The set of sub-properties is defined by the subclass on first access.
            get { return m_Properties ?? (m_Properties = CreateProperties()); }
        }

        internal IEnumerable<vCardPropertyBase> SubProperties
        {
            get { return Properties.Values; }
        }

        /// <summary>
        /// Gets the category which is used to group properties together.
        /// </summary>
        /// <value>The category.</value>
        public string Category { get; private set; }

        /// <summary>
        /// Gets the displayed name of the property.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the name of the property in the final vCard file.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets or sets the value of the property.
        /// </summary>
        /// <value>The value.</value>
        public virtual string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>
        /// Gets whether this value will be inside a browsable window in the grid editor.
        /// </summary>
        /// <value>true, if is visible; otherwise, false.</value>
        public virtual bool IsVisible
        {
            get { return true; }
        }

        /// <summary>
        /// Gets whether the value is the same as the default value.
        /// </summary>
        /// <value>true if <see cref="Value"/> is the same as <see cref="DefaultValue"/> property.</value>
        public bool IsDefaultValue
        {
            // Case-sensitive, so "{company}" and "{Company}" count as different.
            get { return string.Equals(Value, DefaultValue, StringComparison.InvariantCulture); }
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public virtual string DefaultValue
        {
            get { return m_DefaultValue; }
        }

        /// <summary>
        /// Gets whether the value is supposed to be included in files or serialized in general
        /// </summary>
        public virtual bool CanSerialize
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; private set; }
        
        /// <summary>
        /// Gets the sort order.
        /// </summary>
        /// <value>The sort order.</value>
        public int SortOrder { get; private set; }

        /// <summary>
        /// Gets whether the value is required.
        /// </summary>
        public virtual bool IsMandatory
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether the value should not be edited even if it is not serializable.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the value requires 'Charset-Name;' substring to be added to the output.
        /// </summary>
        /// <value>true, if the field requires charset setting; otherwise, false.</value>
        public virtual bool IsCharsetRequired
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this property supports multiple values.
        /// </summary>
        /// <value>true, if this property supports multiple values; otherwise, false.</value>
        public virtual bool IsMultipleValueSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether only one value from the property could be selected at a time. In GUI it is rendered as dropdown box. The other values may be erased.
        /// </summary>
        /// <value>true, if only one value from the property could be selected at a time; otherwise, false.</value>
        public virtual bool IsExclusive
        {
            get { return false; }
        }

        #endregion

        #region IvCardPropertyContainer Members

        /// <summary>
        /// Renders property as an attribute for the parent (e.g. vcard) into the output context.
        /// </summary>
        /// <param name="context">The writer to use</param>                
        public void Render(IvCardContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            // The order is the property name, then the charset if required, then the value. The
            // writer receives these calls in this order.
            if (ShouldRenderValue(context))
            {
                RendervCardProperty(context);

                if (IsCharsetRequired)
                    RenderValueCharset(context);

                RendervCardValue(context);
            }
        }

        /// <summary>
        /// Resets the property to its default.
        /// </summary>
        public virtual void Reset()
        {
            // Do not use DefaultValueAttribute to Value property as it the may contain build time tokens.
            m_Value = DefaultValue;
        }

        #endregion

        #region Operators

        /// <summary>
        /// Returns the type's attributes of a property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns>The attributes for the property</returns>
        public static explicit operator Attribute[](vCardPropertyBase property)
        {
            // A null property gives null rather than throwing.
            return property == null ? null : GetAttributes(property);
        }

        #endregion

        #region Indexers

        /// <summary>
        /// Gets the child property by its name (actually acts like a multiple-jumps accessor to the properties hierarchy).
        /// </summary>
        public vCardPropertyBase this[string propertyName]
        {
            get
            {
                vCardPropertyBase property;

                // An unknown name returns null instead of throwing.
                if (Properties.TryGetValue(propertyName, out property))
                    return property;

                return null;
            }
        }

        #endregion

        #region ICloneable implementation

        CloneBehaviour ICloneable<vCardPropertyBase>.DefaultBehaviour
        {
            get { return CloneBehaviour.Deep; }
        }

        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        /// <returns>Full copy of the current instance.</returns>
        public vCardPropertyBase Clone()
        {
            return DeepClone();
        }

        vCardPropertyBase ICloneable<vCardPropertyBase>.Clone(CloneBehaviour behaviour)
        {
            switch (behaviour)
            {
                case CloneBehaviour.Deep:
                    return DeepClone();
                case CloneBehaviour.Shallow:
                    // A shallow clone shares the sub-property dictionary and its children with the
                    // original.
                    return (vCardPropertyBase)MemberwiseClone();
                default:
                    throw new ArgumentOutOfRangeException("behaviour", behaviour, "Unrecognized clone behaviour");
            }
        }

        bool ICloneable<vCardPropertyBase>.IsSupported(CloneBehaviour behaviour)
        {
            return true;
        }

        #endregion

        #region IXmlSerializable implementation

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            StringComparer comparer;

            if (reader == null)
                throw new ArgumentNullException("reader");

            comparer = StringComparer.InvariantCultureIgnoreCase;
            // Any other element is left unread and the state stays unchanged.
            if (comparer.Equals(reader.Name, "vCardProperty"))
            {
                // The value is cleared first, so a missing "Value" element means an empty value.
                // This matches WriteXmlDetails, which omits empty values.
                m_Value = string.Empty;
                reader.ReadXmlElement("vCardProperty", comparer, ReadvCardProperty);
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // Details are written before "Properties". The "Properties" element is omitted when
            // there are no sub-properties.
            WriteXmlDetails(writer);

            if (Properties.Count > 0)
            {
                writer.WriteStartElement("Properties");
                WriteXmlProperties(writer);
                writer.WriteEndElement();
            }
        }

        #endregion        
    }
}
