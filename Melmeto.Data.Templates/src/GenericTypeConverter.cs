/*
 * Lets a property grid show a reference type as expandable text: it converts only to and from
 * strings, writing values with ToString and reading text through the constructor of T that takes
 * one string.
 */
using System.Globalization;
using System;
using System.ComponentModel;

namespace Melmeto.Data.Templates 
{
    public class GenericTypeConverter<T> : ExpandableObjectConverter where T : class, new()
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (string.IsNullOrEmpty((string)value))
            {
                // Null or empty text yields a default T; other text needs a constructor of T that
                // takes a string, or Activator throws MissingMethodException.
                return new T();
            }
            return Activator.CreateInstance(typeof(T), (string)value);
        }
    }   
}
