/*
 * Converts one inclusion, a value with an optional replacement, between a dictionary and two
 * string properties. Key matching ignores case on read, while Serialise always writes the
 * lowercase keys.
 */
using System.Collections.Generic;

namespace Melmeto.Data.Configuration
{
    public class Inclusion
    {
        private const string IncludeKey = "value";
        private const string ReplacementKey = "replacement";

        [ReSharper.PublicAPI]
        public string Value { get; set; }

        [ReSharper.PublicAPI] 
        public string Replacement { get; set; }

        [ReSharper.PublicAPI]
        public static Inclusion Deserialise(IDictionary<string, object> dictionary)
        {
            Inclusion inclusion = new Inclusion();

            foreach (string key in dictionary.Keys)
            {
                // The same pattern as Exclusion: a mixed-case key matches the switch and is
                // read back with its own casing.
                switch (key.ToLower())
                {
                    case IncludeKey:
                        // A value that is not a string, such as a number, makes the cast throw. A
                        // missing key leaves its property null.
                        inclusion.Value = (string)dictionary[key];
                        break;
                    case ReplacementKey:
                        inclusion.Replacement = (string)dictionary[key];
                        break;
                }
            }

            return inclusion;
        }

        [ReSharper.PublicAPI]
        public static IDictionary<string, object> Serialise(Inclusion inclusion)
        {
            // Both keys are written even when null, so an inclusion read without a replacement
            // comes back out with "replacement" set to null.
            var dictionary = new Dictionary<string, object>
			{
				{ IncludeKey, inclusion.Value },
				{ ReplacementKey, inclusion.Replacement }
			};

            return dictionary;
        }
    }
}
