/*
 * Converts one condition between a loosely typed dictionary, as JSON parsing produces it, and
 * three string properties: source, operator and value. Deserialise and Serialise use the same
 * three lowercase keys, and IsUdf derives a flag from the operator alone.
 */
using System;
using System.Collections.Generic;
using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Configuration
{
    public class Condition
    {
        private const string OperatorKey = "operator";
        private const string SourceKey = "source";
        private const string ValueKey = "value";

        /// <summary>
        /// True only for the operator "CONTAINS" in any casing, e.g. "contains" or "Contains".
        /// Operator must be set first, because a null Operator makes the Equals call throw.
        /// </summary>
        [PublicAPI]
        public bool IsUdf => Operator.Equals("CONTAINS", StringComparison.InvariantCultureIgnoreCase);

        [PublicAPI]
        public string Operator { get; set; }

        [PublicAPI]
        public string Source { get; set; }

        [PublicAPI]
        public string Value { get; set; }

        [PublicAPI]
        public static Condition Deserialise(Dictionary<string, object> dictionary)
        {
            Condition cndMappings = new Condition();

            // Keys match case-sensitively, so "Source" is ignored. Unknown keys are skipped, and a
            // missing key leaves its property null. A value that is not a string makes the cast
            // throw.
            foreach (string key in dictionary.Keys)
            {
                switch (key)
                {
                    case SourceKey:
                        cndMappings.Source = (string) dictionary[SourceKey];
                        break;
                    case OperatorKey:
                        cndMappings.Operator = (string) dictionary[OperatorKey];
                        break;
                    case ValueKey:
                        cndMappings.Value = (string) dictionary[ValueKey];
                        break;
                }
            }

            return cndMappings;
        }

        [PublicAPI]
        public static Dictionary<string, object> Serialise(Condition condition)
        {
            // All three keys are always written, nulls included, so a key that was missing on
            // input comes back out with a null value.
            Dictionary<string, object> dictionary = new Dictionary<string, object>
            {
                {SourceKey, condition.Source},
                {OperatorKey, condition.Operator},
                {ValueKey, condition.Value}
            };

            return dictionary;
        }
    }
}
