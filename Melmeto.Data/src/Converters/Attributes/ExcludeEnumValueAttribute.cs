/*
 * Attaches one or more values to a property, each parsed from an invariant-culture string by the
 * type converter of the given type at construction.
 */
using System;
using System.ComponentModel;

namespace Melmeto.Data.Converters.Attributes
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    public sealed class ExcludeEnumValueAttribute : Attribute
    {
        public ExcludeEnumValueAttribute(Type enumType, string value)
        {
            Value = TypeDescriptor.GetConverter(enumType).ConvertFromInvariantString(value);
        }

        public object Value
        {
            get;
            private set;
        }
    }
}
