using System;
using System.ComponentModel;
using System.Globalization;

namespace Melmeto.Data.Templates.Components
{
    /// <summary>
    /// Used to convert a <see cref="HyperlinkedImage"/> to different representations,
    /// primarily used by a PropertyGrid when displaying the items of a <see cref="SocialMediaStrip"/>.
    /// </summary>
    public class HyperlinkedImageTypeConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="Type"/> that represents the type you want to convert to.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Claims conversion to HyperlinkedImage itself; any other target goes to the
            // expandable-object base.
            if (destinationType == typeof(HyperlinkedImage))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">A <see cref="CultureInfo"/>. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The <see cref="Object"/> to convert.</param>
        /// <param name="destinationType">The <see cref="Type"/> to convert the value parameter to.</param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // An empty string keeps each icon row's summary blank in the property grid while its
            // child properties can still be expanded.
            if (destinationType == typeof(string) && value is HyperlinkedImage)
            {
                //Dont show anything. 
                //This would generally show the full path but do 'nothing' as it looks.
                return string.Empty;
            }
            if (destinationType == typeof(HyperlinkedImage) && value is HyperlinkedImage)
                return value;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
