/*
 * Static helpers convert arrays of field mappings to and from untyped sequences, hand each element
 * to FieldMapping and keep the element order.
 */
namespace Melmeto.Data.Configuration
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Melmeto.Data.Configuration.ReSharper;

    internal class FieldMappings : Dictionary<string, string>
    {
        [PublicAPI]
        public static FieldMapping[] Deserialise(IEnumerable rawMappings)
        {
            // Each raw element must be an IDictionary<string, object>; any other element makes the
            // cast throw during enumeration.
            return rawMappings.Cast<IDictionary<string, object>>().Select(rawMapping => FieldMapping.Deserialise(rawMapping)).ToArray();
        }

        [PublicAPI]
        public static IEnumerable Serialise(FieldMapping[] fieldMappings)
        {
            var sFieldMappings = new ArrayList();
            // A null array serialises as an empty list rather than null.
            if (fieldMappings == null)
            {
                return sFieldMappings;
            }
            foreach (var fieldMapping in fieldMappings)
            {
                sFieldMappings.Add(FieldMapping.Serialise(fieldMapping));
            }
            return sFieldMappings;
        }

        [PublicAPI]
        public static bool Validate(FieldMapping[] fieldMappings, List<string> errors)
        {
            var initialErrorCount = errors.Count;
            // The per-mapping results are ignored; the error count compared across the whole loop
            // already fails the array if any single mapping fails.
            foreach (var fieldMapping in fieldMappings)
            {
                FieldMapping.Validate(fieldMapping, errors);
            }
            return errors.Count == initialErrorCount;
        }
    }
}
