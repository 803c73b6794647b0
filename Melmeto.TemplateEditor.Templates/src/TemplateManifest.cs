using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace Melmeto.TemplateEditor.Templates
{
    [Serializable()]
    public class TemplateManifest : ICloneable, IComparable, IComparable<TemplateManifest>
    {
        private const string DefaultCopyright = "Copyright © 2001-2021 Melmeto Ltd.  All rights reserved.";

        private string _copyright = DefaultCopyright;
        private string _name;
        private bool _readOnly;
        /// <summary>
        /// A manifest that is deserialized without a DateModified element keeps the time at which
        /// it was constructed.
        /// </summary>
        private DateTime _dateModified = DateTime.UtcNow;
        private string m_category;
        private string m_description;
        private string _compiledTypeName;
        private bool _draft;

        public string DisplayName
        {
            get { return _name; }
            set { _name = value; }
        }

        [DefaultValue(DefaultCopyright)]
        public string Copyright
        {
            get { return _copyright; }
            set { _copyright = value; }
        }

        [ReadOnly(true)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        /// <summary>
        /// A null or empty category reads as User Defined, so XmlSerializer writes that text and a
        /// round trip stores it explicitly. Because of this, CompareTo never sees a null Category.
        /// </summary>
        public string Category
        {
            get
            {
                if (string.IsNullOrEmpty(m_category))
                {
                    return "User Defined";
                }
                return m_category;
            }
            set { m_category = value; }
        }

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        [ReadOnly(true)]
        public DateTime DateModified
        {
            get { return _dateModified; }
            set { _dateModified = value; }
        }

        /// <summary>
        /// Browsable and ReadOnly only affect property-grid display and editing; XmlSerializer
        /// still reads and writes these members.
        /// </summary>
        [Browsable(false)]
        public int Product { get; set; }

        [Browsable(false)]
        public bool Local { get; set; }

        [ReadOnly(true)]
        public string CompiledTypeName
        {
            get { return _compiledTypeName; }
            set { _compiledTypeName = value; }
        }

        /// <summary>
        /// With DefaultValue false, a false Draft is left out of the XML and reads back as false.
        /// </summary>
        [ReadOnly(true)]
        [DefaultValue(false)]
        public bool Draft
        {
            get { return _draft; }
            set { _draft = value; }
        }

        #region Serialization

        /// <summary>
        /// A new XmlSerializer is created on each call, and the output goes to the caller's writer,
        /// which the caller keeps owning.
        /// </summary>
        public void Serialize(StreamWriter stream)
        {
            var xmlSerializer = new XmlSerializer(typeof(TemplateManifest));
            xmlSerializer.Serialize(stream, this);
        }

        public static TemplateManifest Deserialize(StreamReader stream)
        {
            var xmlSerializer = new XmlSerializer(typeof(TemplateManifest));
            return xmlSerializer.Deserialize(stream) as TemplateManifest;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// DateModified and Product are not copied, so the clone has its construction time and the
        /// default Product. Category is copied through its getter, so an empty category becomes
        /// User Defined.
        /// </summary>
        public object Clone()
        {
            return new TemplateManifest
            {
                Category = Category,
                CompiledTypeName = CompiledTypeName,
                Copyright = Copyright,
                DisplayName = DisplayName,
                Description = Description,
                ReadOnly = ReadOnly,
                Draft = Draft,
                Local = Local
            };
        }

        #endregion

        # region IComparable Members

        /// <summary>
        /// An object that is not a TemplateManifest becomes null through the cast, so the result is
        /// -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo(obj as TemplateManifest);
        }

        /// <summary>
        /// Any other instance sorts after this one when it is null. A null DisplayName on this
        /// instance makes the string comparison throw.
        /// </summary>
        public int CompareTo(TemplateManifest other)
        {
            if (other == null)
            {
                return -1;
            }

            int result = DisplayName.CompareTo(other.DisplayName);
            if (result != 0)
            {
                return result;
            }

            result = Copyright.CompareTo(other.Copyright);
            if (result != 0)
            {
                return result;
            }

            // For the bool keys, false sorts before true.
            result = ReadOnly.CompareTo(other.ReadOnly);
            if (result != 0)
            {
                return result;
            }

            result = Category.CompareTo(other.Category);
            if (result != 0)
            {
                return result;
            }

            // The static string.Compare accepts null and sorts it before any string, so
            // Description and CompiledTypeName never throw.
            result = string.Compare(Description, other.Description);
            if (result != 0)
            {
                return result;
            }

            result = DateModified.CompareTo(other.DateModified);
            if (result != 0)
            {
                return result;
            }

            result = string.Compare(CompiledTypeName, other.CompiledTypeName);
            if (result != 0)
            {
                return result;
            }

            result = Draft.CompareTo(other.Draft);
            if (result != 0)
            {
                return result;
            }

            return 0;
        }
        #endregion
    }
}
