using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using Melmeto.Common;

namespace Melmeto.Data.Templates
{
    [Serializable]
    public class TemplateManifest : ICloneable, IComparable, IComparable<TemplateManifest>
    {

        #region Constants and Fields

        /// <summary>
        /// Used both as the initial field value and as the DefaultValue argument, so a property
        /// grid treats the stock text as the default. Attribute arguments must be compile-time
        /// constants, which is why this is a const.
        /// </summary>
        private const string DefaultCopyright = "Copyright © 2001-2021 Melmeto Ltd.  All rights reserved.";

        private string _name;                   
        private string _copyright               = DefaultCopyright;
        private bool _readOnly;                   
        private string m_category;                 
        private string m_description;                 
        /// <summary>
        /// Each new instance starts with the local time at construction. Setting other properties
        /// never updates it.
        /// </summary>
        private DateTime _dateModified          = DateTime.Now;
        private string _compiledTypeName;
        private bool _draft;                   

        #endregion

        #region Constructors and Destructors

        public TemplateManifest()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets Name.
        /// </summary>
        [LocalizedDescription(typeof(TemplateManifest), "TemplateManifest_DisplayName_Description")]
        [LocalizedCategory(typeof(TemplateManifest), "TemplateManifest_DisplayName_Category")]
        public string DisplayName
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets Copyright.
        /// </summary>
        [LocalizedDescription(typeof(TemplateManifest), "TemplateManifest_Copyright_Description")]
        [DefaultValue(DefaultCopyright)]
        public string Copyright
        {
            get { return _copyright; }
            set { _copyright = value; }
        }

        /// <summary>
        /// Gets or sets ReadOnly.
        /// </summary>
        [LocalizedDescription(typeof(TemplateManifest), "TemplateManifest_ReadOnly_Description")]
        [LocalizedCategory(typeof(TemplateManifest), "TemplateManifest_ReadOnly_Category")]
        [ReadOnly(true)]
        public bool ReadOnly
        {
            // ReadOnly(true) only stops editing in a property grid. Code can still set the value.
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        /// <summary>
        /// Gets or sets Category.
        /// </summary>
        [LocalizedDescription(typeof(TemplateManifest), "TemplateManifest_Category_Description")]
        [LocalizedCategory(typeof(TemplateManifest), "TemplateManifest_Category_Category")]
        public string Category
        {
            // A null or empty stored value reads back as "User Defined". Setting "" and then
            // reading gives "User Defined", and Clone copies that substituted text, not the null.
            get { return string.IsNullOrEmpty(m_category) ? "User Defined" : m_category; }
            set { m_category = value; }
        }

        /// <summary>
        /// Gets or sets Description.
        /// </summary>
        [Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        [LocalizedDescription(typeof(TemplateManifest), "TemplateManifest_Description_Description")]
        [LocalizedCategory(typeof(TemplateManifest), "TemplateManifest_Description_Category")]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        
        /// <summary>
        /// Gets or sets DateModified.
        /// </summary>
        [LocalizedDescription(typeof(TemplateManifest), "TemplateManifest_DateModified_Description")]
        [LocalizedCategory(typeof(TemplateManifest), "TemplateManifest_DateModified_Category")]
        [ReadOnly(true)]
        public DateTime DateModified
        {
            get { return _dateModified; }
            set { _dateModified = value; }
        }

        /// <summary>
        /// Gets or sets Product.
        /// </summary>
        [Browsable(false)]
        public int Product
        {
            // Hidden from the grid, and left out of both Clone and CompareTo.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets an indication as to whether a local resource may exist for the template.
        /// </summary>
        [Browsable(false)]
        public bool Local
        {
            // Like Product, left out of Clone and CompareTo.
            get; set;
        }

        [LocalizedDescription(typeof(TemplateManifest), "TemplateManifest_CompiledTypeName_Description")]
        [LocalizedCategory(typeof(TemplateManifest), "TemplateManifest_CompiledTypeName_Category")]
        [ReadOnly(true)]
        public string CompiledTypeName
        {
            get { return _compiledTypeName; }
            set { _compiledTypeName = value; }
        }

        /// <summary>
        /// Gets or sets whether the template is a draft.
        /// </summary>
        [LocalizedDescription(typeof(TemplateManifest), "TemplateManifest_Draft_Description")]
        [LocalizedCategory(typeof(TemplateManifest), "TemplateManifest_Draft_Category")]
        [ReadOnly(true)]
        [DefaultValue(false)]
        public bool Draft
        {
            get { return _draft; }
            set { _draft = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Serializes the current object graph to the stream provided.
        /// </summary>
        /// <param name="stream">The stream to serialize the current object graph to.</param>
        public void Serialize(StreamWriter stream)
        {
            // Writes the whole instance through the serializer the factory creates for
            // TemplateManifest.
            XmlSerializationFactory.Create(typeof(TemplateManifest)).Serialize(stream, this);
        }

        /// <summary>
        /// Deserializes the given stream to create an instance of <see cref="TemplateManifest"/>.
        /// </summary>
        /// <param name="stream">The stream to deserialize from.</param>
        /// <returns>An instance of <see cref="TemplateManifest"/>.</returns>
        public static TemplateManifest Deserialize(StreamReader stream)
        {
            // The "as" cast yields null, not an exception, if the deserialized object is not a
            // TemplateManifest.
            return XmlSerializationFactory.Create(typeof(TemplateManifest)).Deserialize(stream) as TemplateManifest;

        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Copies seven properties. DateModified, Product and Local are not copied, so the
            // clone has its own construction time, Product 0 and Local false.
            var clone = new TemplateManifest
            {
                Category         = Category,
                CompiledTypeName = CompiledTypeName,
                Copyright        = Copyright,
                DisplayName      = DisplayName,
                Description      = Description,
                ReadOnly         = ReadOnly,
                Draft            = Draft
            };
            return clone;
        }

        #endregion

        public int CompareTo(object obj)
        {
            // Any argument that is not a TemplateManifest becomes null here and so gets -1.
            return CompareTo(obj as TemplateManifest);
        }

        public int CompareTo(TemplateManifest other)
        {
            // A null argument makes this instance sort first.
            if (other == null) return -1;

            // Ordinal comparison uses character codes and ignores culture. "Zeta" sorts before
            // "alpha" because 'Z' (90) is less than 'a' (97). A null name sorts before any
            // non-null name, and two nulls compare equal.
            int result = string.Compare(DisplayName, other.DisplayName, StringComparison.Ordinal);
            if (result != 0) return result;

            result = string.Compare(Copyright, other.Copyright, StringComparison.Ordinal);
            if (result != 0) return result;

            // For bool, false sorts before true.
            result = ReadOnly.CompareTo(other.ReadOnly);
            if (result != 0) return result;

            // Compares the substituted values, so a null category, an empty one and "User Defined"
            // all compare equal.
            result = string.Compare(Category, other.Category, StringComparison.Ordinal);
            if (result != 0) return result;

            result = string.Compare(Description, other.Description, StringComparison.Ordinal);
            if (result != 0) return result;

            // Compared by ticks, so two manifests created a moment apart already differ here.
            result = DateModified.CompareTo(other.DateModified);
            if (result != 0) return result;

            result = string.Compare(CompiledTypeName, other.CompiledTypeName, StringComparison.Ordinal);
            if (result != 0) return result;

            result = Draft.CompareTo(other.Draft);
            if (result != 0) return result;

            // Every compared property matched. Product and Local may still differ.
            return 0;
        }
    }
}
