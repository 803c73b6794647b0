/*
 * Hides properties that do not apply to the output format held in the static Format property.
 * GetProperties either gets descriptors from TypeDescriptor or takes a ready collection, then
 * keeps each descriptor unless a FormatSpecificPropertyAttribute on it lacks one of the bits in
 * Format. Properties without the attribute are always kept.
 */
using System;
using System.ComponentModel;

namespace Melmeto.Data.Converters
{
    [AttributeUsage(AttributeTargets.Property)]
    public class FormatSpecificPropertyAttribute : Attribute
    {
        /// <summary>
        /// Flags, so one attribute can name several formats; HTML and RTF are aliases with the same
        /// bit values as Html and Rtf.
        /// </summary>
        [Flags]
        public enum FormatFlags
        {
            Unknown = 0,
            Html = 1,
            Rtf = 2,
            PlainText = 4,
            Html5 = 8,
            HTML = Html,
            RTF = Rtf,
            All = Html | Rtf | PlainText | Html5
        }

        /// <summary>
        /// Static and shared by every caller; it must be set before GetProperties is called.
        /// </summary>
        public static FormatFlags Format { get; set; } 
        private FormatFlags ApplicableFormats { get; set; }

        public FormatSpecificPropertyAttribute(FormatFlags formats)
        {
            ApplicableFormats = formats;
        }

        public static PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes, bool noCustomTypeDesc)
        {
            var result = TypeDescriptor.GetProperties(component, attributes, noCustomTypeDesc);
            return GetProperties(result);
        }

        public static PropertyDescriptorCollection GetProperties(PropertyDescriptorCollection descriptors)
        {
            var result = new PropertyDescriptorCollection(null);
            foreach (PropertyDescriptor pd in descriptors)
            {
                if(!ShouldDescriptorBeRemoved(pd))
                    result.Add(pd);
            }
            return result;
        }

        static bool ShouldDescriptorBeRemoved(PropertyDescriptor pd)
        {
            foreach (var attribute in pd.Attributes)
            {
                var fsp = attribute as FormatSpecificPropertyAttribute;
                // Removal happens when ApplicableFormats lacks any bit of Format: with Format =
                // Html | Rtf, an attribute naming only Html is removed. While Format is Unknown
                // (0) the masked value is always 0, so nothing is removed.
                if(fsp != null && (fsp.ApplicableFormats & Format) != Format)
                    return true;
            }

            return false;
        }
    }
}
