using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Xml.Serialization;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Names a field a template reads: either a property of the imprint (PropertyInfo) or a
    /// source ("AD", ...) and the property name within it. The designer offers fields as
    /// insertable objects; inserting one creates the fragment type the property asks for.
    /// </summary>
    [Serializable]
    public class TemplateField : IInsertableObject
    {
        /// <summary>The property types a condition can test.</summary>
        public static readonly List<Type> ConditionTypes = new List<Type> { typeof(bool), typeof(bool?) };

        public TemplateField() { }

        public TemplateField(string source, string name)
        {
            Source = source;
            Name = name;
        }

        public TemplateField(PropertyInfo propertyInfo)
        {
            PropertyInfo = propertyInfo;
            Name = propertyInfo.Name;
        }

        public string Source { get; set; }

        public string Name { get; set; }

        [XmlIgnore]
        public PropertyInfo PropertyInfo { get; set; }

        [NonSerialized]
        private PropertyInfo _storeProperty;

        /// <summary>
        /// The property the field reads: the one it was made from, else the property of the
        /// store of its source that has its name as key (null when there is none).
        /// </summary>
        [XmlIgnore]
        public PropertyInfo PropInfo
        {
            get
            {
                if (PropertyInfo != null)
                    return PropertyInfo;
                if (_storeProperty == null && !string.IsNullOrEmpty(Source) && !string.IsNullOrEmpty(Name))
                    _storeProperty = Renderer.PropertyStoreController.FindProperty(Source, Name);
                return _storeProperty;
            }
        }

        /// <summary>True for a field that names nothing.</summary>
        [XmlIgnore]
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Name); }
        }

        /// <summary>The fragment a field is inserted as: the property's FragmentType, else a formatable string.</summary>
        [XmlIgnore]
        public Type FragmentType
        {
            get
            {
                if (PropInfo != null)
                {
                    object[] attributes = PropInfo.GetCustomAttributes(typeof(FragmentTypeAttribute), true);
                    if (attributes.Length > 0)
                        return ((FragmentTypeAttribute)attributes[0]).FragmentType;
                }
                return typeof(FormatableStringFragment);
            }
        }

        /// <summary>The imprint property this field reads, looked up on the given imprint type when not given.</summary>
        public PropertyInfo GetProperty(Type imprintType)
        {
            if (PropertyInfo != null)
                return PropertyInfo;
            return imprintType == null ? null : imprintType.GetProperty(Name);
        }

        #region IInsertableObject

        private T GetAttribute<T>() where T : Attribute
        {
            if (PropInfo == null)
                return null;
            object[] attributes = PropInfo.GetCustomAttributes(typeof(T), true);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        /// <summary>The property's display name, else its name.</summary>
        [XmlIgnore]
        public string DisplayName
        {
            get
            {
                DisplayNameAttribute attribute = GetAttribute<DisplayNameAttribute>();
                return attribute != null && !string.IsNullOrEmpty(attribute.DisplayName) ? attribute.DisplayName : Name;
            }
        }

        /// <summary>The property's category, else the source.</summary>
        [XmlIgnore]
        public string Category
        {
            get
            {
                CategoryAttribute attribute = GetAttribute<CategoryAttribute>();
                return attribute != null ? attribute.Category : Source;
            }
        }

        [XmlIgnore]
        public string CategorySort
        {
            get { return Category; }
        }

        [XmlIgnore]
        public string Description
        {
            get
            {
                DescriptionAttribute attribute = GetAttribute<DescriptionAttribute>();
                return attribute != null ? attribute.Description : string.Empty;
            }
        }

        [XmlIgnore]
        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>Source and name, e.g. "AD.DisplayName".</summary>
        [XmlIgnore]
        public string Key
        {
            get { return string.IsNullOrEmpty(Source) ? Name : Source + "." + Name; }
        }

        [XmlIgnore]
        public string Sort
        {
            get { return DisplayName; }
        }

        public int CompareTo(IInsertableObject other)
        {
            if (other == null)
                return -1;
            int result = string.Compare(CategorySort, other.CategorySort, StringComparison.CurrentCulture);
            if (result == 0)
                result = string.Compare(Sort, other.Sort, StringComparison.CurrentCulture);
            return result;
        }

        #endregion

        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>Names the fragment type a field is inserted as (e.g. a formatable date for a date).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FragmentTypeAttribute : Attribute
    {
        public FragmentTypeAttribute(Type fragmentType)
        {
            FragmentType = fragmentType;
        }

        public Type FragmentType { get; private set; }
    }
}
