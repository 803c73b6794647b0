/*
 * Adapts the standard enum converter so that a property can hide chosen enum members. Both
 * overrides read the ExcludeEnumValueAttribute instances on the property being edited, taken from
 * the type descriptor context. IsValid rejects an excluded value even when the enum defines it.
 * GetStandardValues removes the excluded members from the drop-down list. Without a context or
 * property descriptor, both give the base enum converter's result unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Melmeto.Data.Converters.Attributes;

namespace Melmeto.Data.Converters.TypeConverters
{
    using System.Linq;

    /// <summary>
    /// Provide the ability to filter out certain enumeration values from being displayed in the property grid.
    /// This is done by using the <see cref="ExcludeEnumValueAttribute"/>
    /// </summary>
    public sealed class FilteredEnumConverter : EnumConverter
    {
        public FilteredEnumConverter(Type type)
            : base(type)
        {
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            // Only values that the base converter accepts are checked against the exclusions, so a
            // value that is invalid to begin with stays invalid.
            var isValid = base.IsValid(context, value);
            if (isValid && context != null && context.PropertyDescriptor != null)
            {
                foreach (var attr in context.PropertyDescriptor.Attributes.OfType<ExcludeEnumValueAttribute>())
                {
                    // Object.Equals on boxed values, so the attribute's Value must be of the enum
                    // type itself; an integer with the same number would not match.
                    if (Equals(attr.Value, value))
                    {
                        isValid = false;
                        break;
                    }
                }
            }
            return isValid;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var standardValuesCollection = base.GetStandardValues(context);
            if (context != null && context.PropertyDescriptor != null)
            {
                // The list is copied only when at least one exclusion attribute exists, so
                // properties without exclusions reuse the base collection.
                List<object> values = null;
                foreach (var attr in context.PropertyDescriptor.Attributes.OfType<ExcludeEnumValueAttribute>())
                {
                    if (values == null)
                    {
                        values = new List<object>(standardValuesCollection.Cast<object>());
                    }
                    // Remove compares with Equals and drops only the first match; removing a value
                    // that is not in the list does nothing.
                    values.Remove(attr.Value);
                }

                if (values != null)
                {
                    standardValuesCollection = new StandardValuesCollection(values);
                }
            }
            return standardValuesCollection;
        }
    }
}
