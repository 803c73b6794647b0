/*
 * Type converter for QrLoCodeExc values in property grids: ExpandableObjectConverter lets them
 * expand into sub-properties, and converting one to a string gives an empty string, so the
 * collapsed row shows no text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Melmeto.Data.Converters;
using Melmeto.Messaging;
using Melmeto.QRCode;

namespace Melmeto.Data.Templates.Components
{
    public sealed class QrLoCodeExcTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reports QrLoCodeExc as a supported target type; the conversion itself is left to the
            // base converter.
            if (destinationType == typeof(QrLoCodeExc))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                         Type destinationType)
        {
            if (destinationType == typeof(string) && value is QrLoCodeExc)
                return string.Empty;

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
