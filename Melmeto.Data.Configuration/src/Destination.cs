/*
 * Describes where data goes: an optional path and a list of destination columns. Destination
 * converts to and from a dictionary, and validation delegates to each column.
 */
using System.Collections.Generic;

namespace Melmeto.Data.Configuration
{
    public class Destination
    {
        /// <summary>
        /// The path key is matched with a capital P and case-sensitively, so a lowercase "path" in
        /// the file is ignored. Serialise writes it back as "Path".
        /// </summary>
        private const string OverridePathKey = "Path";
        private const string DestColumnsKey = "columns";

        [ReSharper.PublicAPI]
        public DestinationColumns Columns { get; set; }

        /// <summary>
        /// Target Path
        /// </summary>
        [ReSharper.PublicAPI]
        public string Path { get; set; }

        [ReSharper.PublicAPI]
        public static Destination Deserialise(IDictionary<string, object> dictionary)
        {
            Destination destination = new Destination();

            foreach (string key in dictionary.Keys)
            {
                switch (key)
                {
                    case OverridePathKey:
                        destination.Path = (string)dictionary[OverridePathKey];
                        break;
                    case DestColumnsKey:
                        destination.Columns = DestinationColumns.Deserialise((System.Collections.IEnumerable)dictionary[DestColumnsKey]);
                        break;
                }
            }

            return destination;
        }

        [ReSharper.PublicAPI]
        public static Dictionary<string, object> Serialise(Destination destination)
        {
            // A null destination serialises as an empty object instead of throwing.
            if (destination == null)
            {
                return new Dictionary<string, object>();
            }

            Dictionary<string, object> dictionary = new Dictionary<string, object>
			{
				{ OverridePathKey, destination.Path },
				{ DestColumnsKey, DestinationColumns.Serialise(destination.Columns) }
			};

            return dictionary;
        }

        [ReSharper.PublicAPI]
        public static bool Validate(Destination destination, List<string> errors)
        {
            // Success is judged by the errors added during this call, not by the list's total, so
            // earlier errors from other checks don't make this return false.
            int count = errors.Count;

            // A destination without columns passes.
            if (destination.Columns != null)
            {
                DestinationColumns.Validate(destination.Columns, errors);
            }

            return errors.Count == count;
        }

        [ReSharper.PublicAPI]
        public static void DeserialiseComplete(Configuration config)
        {
        }
    }
}
