/*
 * A type converter bound to one component and one property descriptor, so an editor driven by the
 * converter reads and writes that single property directly. The capability checks only compare the
 * requested type with the property's type. The conversions themselves ignore the meaning of the
 * incoming value and simply get or set the property. Because it derives from
 * ExpandableObjectConverter, it also lets a grid expand the value into sub-properties.
 */
using System;
using System.ComponentModel;

namespace Melmeto.Data.Templates
{
    /// <summary>
    /// Provides a way to connect a property on one object
    /// via a type converter based on a PropertyDescriptor
    /// </summary>
    public class IndirectPropertyTypeConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IndirectPropertyTypeConverter"/> class.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <param name="propDescriptor">The prop descriptor.</param>
        public IndirectPropertyTypeConverter(object component, PropertyDescriptor propDescriptor)
        {
            // Both values are stored as given. Every method below dereferences PropertyDescriptor,
            // so it must be non-null before any call.
            Component = component;
            PropertyDescriptor = propDescriptor;
        }

        /// <summary>
        /// Gets or sets the component whose property is being edited.
        /// </summary>
        /// <value>The component.</value>
        public Object Component { get; set; }
        /// <summary>
        /// Gets or sets the property descriptor describing which property.
        /// </summary>
        /// <value>The property descriptor.</value>
        public PropertyDescriptor PropertyDescriptor { get; set; }

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// <para>
        /// Is allowed if the context is for the property of the descriptor
        /// </para>
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="T:System.Type"></see> that represents the type you want to convert to.</param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Returns true only for an exact type match. A request for string on an int property
            // returns false, so no text conversion is offered.
            return (PropertyDescriptor.PropertyType == destinationType);
        }

        /// <summary>
        /// Converts the given value from this instance to a specified data type.
        /// <para>
        /// Converts by returning the appropriate property value of the component.
        /// </para>
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"></see>. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destType">The data type to convert the value to.</param>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            // The value, culture and destType arguments are not used. The result is always the
            // live property value read from Component, whatever conversion was requested.
            return PropertyDescriptor.GetValue(Component);
        }

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter by using the context.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="sourceType">A <see cref="T:System.Type"></see> that represents the type you want to convert from.</param>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Follows the same exact-type rule as CanConvertTo, so types derived from the property
            // type do not match.
            return (PropertyDescriptor.PropertyType == sourceType);
        }

        /// <summary>
        /// Converts the given object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"></see> to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object"></see> to convert.</param>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // The conversion is really a write: the value is stored on Component through the
            // descriptor, and null is returned instead of a converted object.
            PropertyDescriptor.SetValue(Component, value);
            return null;
        }
    }
}
