/*
 * Filters property descriptors so that properties marked as advanced are hidden from a property
 * listing while they still hold their default value, unless a process-wide switch turns the filter
 * off. GetProperties asks TypeDescriptor for the normal set of descriptors. For each one it finds
 * the object that owns the value and calls ShouldDescriptorBeRemoved. That method first checks
 * IsDefault against any DefaultValueAttribute, then looks for an "Advanced" category or an
 * AdvancedPropertyAttribute with IsAdvanced set, so an advanced property that has been changed
 * stays visible.
 */
using System;
using System.ComponentModel;

namespace Melmeto.Data.Converters
{
    [AttributeUsage(AttributeTargets.Property)]
    public class AdvancedPropertyAttribute : Attribute
    {
        /// <summary>
        /// Static, so one setting applies to every caller in the process; false means advanced
        /// properties are filtered out.
        /// </summary>
        static bool _showAdvancedProperties = false;

        public AdvancedPropertyAttribute(bool isAdvanced)
        {
            IsAdvanced = isAdvanced;
        }

        public bool IsAdvanced { get; private set; }

        public static bool ShowAdvancedProperties
        {
            get { return _showAdvancedProperties; }
            set { _showAdvancedProperties = value; }
        }


        /// <summary>
        /// Returns whether the current value equals the value of the first DefaultValueAttribute
        /// found; with no such attribute the property counts as default, so an advanced property
        /// without one is always a candidate for removal.
        /// </summary>
        static bool IsDefault(object propertyOwner, PropertyDescriptor pd)
        {
            foreach (Attribute attribute in pd.Attributes)
            {
                if (attribute is DefaultValueAttribute)
                {
                    var dva = (DefaultValueAttribute)attribute;
                    // A null default matches only a null current value; calling Equals on a null
                    // default would throw.
                    if (dva.Value == null)
                        return pd.GetValue(propertyOwner) == null;

                    //Special case, DefaultValueAttribute uses == for Equals, so we have to special case two empty strings
                    //being equal even though they aren't instances of the same object
                    if (dva.Value.GetType().FullName == "System.String" && string.IsNullOrEmpty((string)dva.Value))
                        return string.IsNullOrEmpty((string)pd.GetValue(propertyOwner));

                    // Equals on the boxed default; e.g. a default of HorizontalAlignment.NotSet
                    // matches only while the property reads NotSet.
                    return dva.Value.Equals(pd.GetValue(propertyOwner));
                }
            }
            //there was no DefaultValueAttribute in place so use the default logic
            return true;
        }

        private static bool ShouldDescriptorBeRemoved(object propertyOwner, PropertyDescriptor pd)
        {
            // A property whose value differs from its default is kept even when advanced, so
            // changed settings stay visible.
            if (!IsDefault(propertyOwner, pd))
                return false;

            foreach (Attribute attribute in pd.Attributes)
            {
                // Either marker is enough: a category named "Advanced" in any casing, or this
                // attribute with IsAdvanced true; AdvancedPropertyAttribute(false) does not mark
                // the property.
                if (attribute is CategoryAttribute && ((CategoryAttribute)attribute).Category.Equals("Advanced", StringComparison.InvariantCultureIgnoreCase))
                    return true;
                if (attribute is AdvancedPropertyAttribute && ((AdvancedPropertyAttribute)attribute).IsAdvanced)
                    return true;
            }

            return false;
        }

        public static PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes, bool noCustomTypeDesc)
        {
            PropertyDescriptorCollection result = TypeDescriptor.GetProperties(component, attributes, noCustomTypeDesc);
            if (!ShowAdvancedProperties)
            {
                // When custom type descriptors are honoured, GetPropertyOwner gives the object
                // that actually holds each value, so the default check reads from that instance
                // rather than the component.
                ICustomTypeDescriptor ictd = null;
                if (!noCustomTypeDesc)
                    ictd = component as ICustomTypeDescriptor;

                // A new collection is built instead of removing items, so the collection returned
                // by TypeDescriptor is left as it was.
                PropertyDescriptorCollection correctedResult = new PropertyDescriptorCollection(null);
                foreach (PropertyDescriptor pd in result)
                {
                    if(!ShouldDescriptorBeRemoved(ictd == null ? component : ictd.GetPropertyOwner(pd), pd))
                        correctedResult.Add(pd);
                }
                result = correctedResult;
            }
            return result;
        }
    }
}
