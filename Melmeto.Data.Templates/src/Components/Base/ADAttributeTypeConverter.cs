using System;
using System.ComponentModel;
using System.Globalization;
using Melmeto.Data.Templates.Components;

namespace Melmeto.Data.Templates.Components.Base
{
    /// <summary>
    /// Used to convert object values to different representations, primarily used by a PropertyGrid.
    /// </summary>
    public class ADAttributeTypeConverter : TypeConverter
    {
        #region Public instance methods

        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="sourceType">A Type that represents the type you want to convert from.</param>
        /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Reports no source types, yet ConvertFrom below still handles strings and attribute
            // objects when called directly.
            return false;
        }

        /// <summary>
        /// Converts the given value object to the type of this converter, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <returns>An ExpandableFieldPart that represents the converted value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A plain string becomes a part holding a single constant fragment with that text.
            if (value is string)
            {
                ExpandableFieldPart part = new ExpandableFieldPart();
                part.AddFragment(new ConstantFragment(value as String));
                return part;
            }
            else if (value is Melmeto.DirectoryServices.UI.AttributeQueryProperty)
            {
                Melmeto.DirectoryServices.UI.AttributeQueryProperty property
                    = value as Melmeto.DirectoryServices.UI.AttributeQueryProperty;
                ExpandableFieldPart part = new ExpandableFieldPart();
                part.AddFragment(new ConstantFragment(property.PropertyName));
                return part;
            }

            // Any other value goes to the base TypeConverter, which throws NotSupportedException.
            return base.ConvertFrom(context, culture, value);
        }

        #endregion
    }
}
