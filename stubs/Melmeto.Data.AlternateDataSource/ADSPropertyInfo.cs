// Stands in for the alternate data source's field description (ADSPropertyInfo) of the module
// absent from the slice: one string field of the data source, known by its column name.
using System;
using System.Globalization;
using System.Reflection;

namespace Melmeto.Data.AlternateDataSource
{
    public class ADSPropertyInfo : PropertyInfo
    {
        public ADSPropertyInfo(string propertyName)
        {
            PropertyName = propertyName;
        }

        /// <summary>The column name of the field in the data source.</summary>
        public string PropertyName { get; private set; }

        public override string Name
        {
            get { return PropertyName; }
        }

        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        public override PropertyAttributes Attributes
        {
            get { return PropertyAttributes.None; }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override Type DeclaringType
        {
            get { return typeof(ADSQuery); }
        }

        public override Type ReflectedType
        {
            get { return typeof(ADSQuery); }
        }

        public override MethodInfo[] GetAccessors(bool nonPublic)
        {
            return new MethodInfo[0];
        }

        public override MethodInfo GetGetMethod(bool nonPublic)
        {
            return null;
        }

        public override MethodInfo GetSetMethod(bool nonPublic)
        {
            return null;
        }

        public override ParameterInfo[] GetIndexParameters()
        {
            return new ParameterInfo[0];
        }

        public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
        {
            throw new NotSupportedException("A data source field is read through ADSQuery.GetObject");
        }

        public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
        {
            throw new NotSupportedException("A data source field is read-only");
        }

        public override object[] GetCustomAttributes(bool inherit)
        {
            return new object[0];
        }

        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            return (object[])Array.CreateInstance(attributeType, 0);
        }

        public override bool IsDefined(Type attributeType, bool inherit)
        {
            return false;
        }
    }
}
