/*
 * Presents a directory attribute as a reflection PropertyInfo, so code that discovers fields
 * through a property's name, type and custom attributes can treat directory attributes like real
 * properties. The constructors fill the directory field name, user property name and source,
 * syntax and value type from a bare name, a serialized copy or an attribute query result. The
 * attribute methods then build UserPropertyNameAttribute, ADFieldNameAttribute and
 * DisplayNameAttribute on demand, leaving out each one whose string is empty. Equality and hashing
 * use the name alone.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Globalization;
using System.Reflection;
using System.Xml.Serialization;
using Melmeto.Data.Templates.Components;
using Melmeto.DirectoryServices.UI;
using Melmeto.Common.Attributes;

namespace Melmeto.Data.Templates
{
    public class AdFieldPropertyInfo : PropertyInfo
    {
        private readonly string _name;
        /// <summary>
        /// Defaults to string, so PropertyType reports string until Type is assigned.
        /// </summary>
        private Type _type = typeof(string);

        /// <summary>
        /// Only the name is set, so the attribute methods can yield nothing but a
        /// DisplayNameAttribute.
        /// </summary>
        public AdFieldPropertyInfo(string name)
        {
            _name = name;
        }

        /// <summary>
        /// ADField takes the serialized Name, so ADField and Name start out equal.
        /// </summary>
        public AdFieldPropertyInfo(SerializableAdFieldPropertyInfo adField)
        {
            _name = adField.Name;
            ADField = adField.Name;
            Type = adField.Type;
            Syntax = adField.Syntax;
            UserProperty = adField.UserProperty;
            UserPropertySource = adField.UserPropertySource;
        }

        /// <summary>
        /// The source is always "AD" here, and the name, ADField and UserProperty all take the
        /// query's PropertyName.
        /// </summary>
        public AdFieldPropertyInfo(AttributeQueryProperty adField)
        {
            UserPropertySource = "AD";
            UserProperty = adField.PropertyName;
            ADField = adField.PropertyName;
            Syntax = adField.Syntax;
            Type = adField.GetBuiltInType();
            _name = adField.PropertyName; 
        }

        public string ADField { get; set; }
 
        public Type Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public ActiveDirectorySyntax Syntax { get; set; }

        public string UserProperty { get; set; }

        public string UserPropertySource { get; set; }

        /// <summary>
        /// Read-only and left out of XML serialization; only a constructor sets it.
        /// </summary>
        [XmlIgnore]
        public override string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Each of the three recognised attribute types gives a one-element array, or an empty
        /// array when its source string is null or empty; any other type gives an empty array, and
        /// inherit is not used.
        /// </summary>
        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            if(attributeType == typeof(UserPropertyNameAttribute))
            {
                if (string.IsNullOrEmpty(UserProperty))
                {
                    return new object[]{};
                }
                return new object[] {new UserPropertyNameAttribute(UserPropertySource, UserProperty, Syntax)};
            }
            if (attributeType == typeof(ADFieldNameAttribute))
            {
                if (string.IsNullOrEmpty(ADField))
                {
                    return new object[] { };
                }
                return new object[] { new ADFieldNameAttribute(ADField) };
            }
            if (attributeType == typeof(DisplayNameAttribute))
            {
                if (string.IsNullOrEmpty(Name))
                {
                    return new object[] { };
                }
                return new object[] { new DisplayNameAttribute(Name) };
            }
            return new object[]{};
        }

        /// <summary>
        /// Collects all synthesized attributes in the order user property, directory field, display
        /// name; e.g. new AdFieldPropertyInfo("mail") gives one DisplayNameAttribute. Unlike the
        /// typed overload, the user property attribute here is built without Syntax.
        /// </summary>
        public override object[] GetCustomAttributes(bool inherit)
        {
            List<object> attributes = new List<object>();
            if (!string.IsNullOrEmpty(UserProperty))
            {
                attributes.Add(new UserPropertyNameAttribute(UserPropertySource, UserProperty));
            }
            if (!string.IsNullOrEmpty(ADField))
            {
                attributes.Add(new ADFieldNameAttribute(ADField));
            }
            if (!string.IsNullOrEmpty(Name))
            {
                attributes.Add(new DisplayNameAttribute(Name));
            }
            return attributes.ToArray();
        }

        /// <summary>
        /// Instances with the same name are equal even when type, syntax or user property differ,
        /// consistent with GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            AdFieldPropertyInfo other = obj as AdFieldPropertyInfo;
            return other != null && (Name.Equals(other.Name));
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
        
        #region Not Implemented
        /// <summary>
        /// Returns the same stored type that the Type property reads and writes.
        /// </summary>
        [XmlIgnore]
        public override Type PropertyType
        {
            get { return _type; }
        }

        [XmlIgnore]
        public override PropertyAttributes Attributes
        {
            get { throw new NotImplementedException(); }
        }

        [XmlIgnore]
        public override bool CanRead
        {
            get { throw new NotImplementedException(); }
        }

        [XmlIgnore]
        public override bool CanWrite
        {
            get { throw new NotImplementedException(); }
        }

        public override MethodInfo[] GetAccessors(bool nonPublic)
        {
            throw new NotImplementedException(); 
        }

        public override MethodInfo GetGetMethod(bool nonPublic)
        {
            throw new NotImplementedException();
        }

        public override ParameterInfo[] GetIndexParameters()
        {
            throw new NotImplementedException();
        }

        public override MethodInfo GetSetMethod(bool nonPublic)
        {
            throw new NotImplementedException();
        }

        public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        [XmlIgnore]
        public override Type DeclaringType
        {
            get { return _type; }
        }

        public override bool IsDefined(Type attributeType, bool inherit)
        {
            throw new NotImplementedException();
        }

        [XmlIgnore]
        public override Type ReflectedType
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }

}
