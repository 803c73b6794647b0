/*
 * Converts one field mapping between a loosely typed string-keyed dictionary and typed string
 * properties, and checks it for required values. Deserialise copies each recognised key into its
 * property, Serialise writes all six keys back, and Validate appends messages to an error list the
 * caller owns. The key constants are shared by both conversion directions, so a dictionary written
 * by Serialise reads back unchanged through Deserialise.
 */
namespace Melmeto.Data.Configuration
{
    using System.Collections.Generic;
    using ReSharper;

    public class FieldMapping
    {
        /// <summary>
        /// The switch in Deserialise compares these keys exactly, case included, so a stored key
        /// must match this spelling; the casing differs from key to key, for example displayName
        /// against legacypropertyname.
        /// </summary>
        private const string CategoryKey = "category";

        private const string CurlyKey = "curly";

        private const string DescriptionKey = "description";

        private const string DisplayNameKey = "displayName";

        private const string LegacyPropertyNameKey = "legacypropertyname";

        private const string SourceKey = "source";

        [PublicAPI]
        public string Category { get; set; }

        [PublicAPI]
        public string Curly { get; set; }

        [PublicAPI]
        public string Description { get; set; }

        [PublicAPI]
        public string DisplayName { get; set; }

        [PublicAPI]
        public string LegacyPropertyName { get; set; }

        [PublicAPI]
        public string Source { get; set; }

        /// <param name="dictionary"> the dictionary </param>
        /// <returns> The Field Mapping  </returns>
        [PublicAPI]
        public static FieldMapping Deserialise(IDictionary<string, object> dictionary)
        {
            // Properties whose key is absent stay null, and Validate later reports this for the
            // required ones.
            var fieldMapping = new FieldMapping();
            foreach (var key in dictionary.Keys)
            {
                // Keys with no matching case are ignored; a value that is neither a string nor
                // null makes its cast throw InvalidCastException.
                switch (key)
                {
                    case SourceKey:
                        fieldMapping.Source = (string)dictionary[SourceKey];
                        break;
                    case CurlyKey:
                        fieldMapping.Curly = (string)dictionary[CurlyKey];
                        break;
                    case LegacyPropertyNameKey:
                        fieldMapping.LegacyPropertyName = (string)dictionary[LegacyPropertyNameKey];
                        break;
                    case DisplayNameKey:
                        fieldMapping.DisplayName = (string)dictionary[DisplayNameKey];
                        break;
                    case CategoryKey:
                        fieldMapping.Category = (string)dictionary[CategoryKey];
                        break;
                    case DescriptionKey:
                        fieldMapping.Description = (string)dictionary[DescriptionKey];
                        break;
                }
            }

            return fieldMapping;
        }

        [PublicAPI]
        public static void DeserialiseComplete(Configuration config)
        {
        }

        [PublicAPI]
        public static Dictionary<string, object> Serialise(FieldMapping fieldMapping)
        {
            // All six keys are written even when a property is null, so the output always has the
            // same key set.
            var sDictionary = new Dictionary<string, object>
                              {
                                  { SourceKey, fieldMapping.Source },
                                  { CurlyKey, fieldMapping.Curly },
                                  { LegacyPropertyNameKey, fieldMapping.LegacyPropertyName },
                                  { DisplayNameKey, fieldMapping.DisplayName },
                                  { CategoryKey, fieldMapping.Category },
                                  { DescriptionKey, fieldMapping.Description }
                              };
            return sDictionary;
        }

        [PublicAPI]
        public static bool Validate(FieldMapping fieldMapping, List<string> errors)
        {
            // The list may already hold errors from other objects, so only the count added here
            // decides the result: with 2 errors before and 3 after, the method returns false.
            var initialErrorCount = errors.Count;
            // Only Source, Curly and LegacyPropertyName are required; each one that is null or
            // empty adds one message, so at most three are added per call.
            if (string.IsNullOrEmpty(fieldMapping.Source))
            {
                errors.Add("Invalid Source in Configuration.FieldMapping");
            }
            if (string.IsNullOrEmpty(fieldMapping.Curly))
            {
                errors.Add("Invalid Curly in Configuration.FieldMapping");
            }
            if (string.IsNullOrEmpty(fieldMapping.LegacyPropertyName))
            {
                errors.Add("Invalid PropertyName in Configuration.FieldMapping");
            }
            return errors.Count == initialErrorCount;
        }
    }
}
