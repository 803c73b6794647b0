using System;
using System.Reflection;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Names a field a template reads: either a property of the imprint (PropertyInfo) or a
    /// source ("AD", ...) and the property name within it.
    /// </summary>
    [Serializable]
    public class TemplateField
    {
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

        [System.Xml.Serialization.XmlIgnore]
        public PropertyInfo PropertyInfo { get; set; }

        /// <summary>The imprint property this field reads, looked up on the given imprint type when not given.</summary>
        public PropertyInfo GetProperty(Type imprintType)
        {
            if (PropertyInfo != null)
                return PropertyInfo;
            return imprintType == null ? null : imprintType.GetProperty(Name);
        }
    }
}
