/*
 * Describes one output column: which source fields feed it, the .NET type its values take, and an
 * optional default. Deserialise reads these from a dictionary, mapping type names to Type objects
 * through GetInternalType. Serialise writes them back through ToExternalType, so names are
 * normalised on a round trip, e.g. "Integer" comes back as "int".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Melmeto.Data.Configuration
{
    public class DestinationColumn
    {
        private const string SourceKey = "source";
        private const string SourcesKey = "sources";
        private const string TypeKey = "type";
        private const string DefaultKey = "default";

        [ReSharper.PublicAPI]
        public string Arity { get; set; }

        [ReSharper.PublicAPI]
        public string[] Sources { get; set; }

        [ReSharper.PublicAPI]
        public Type Type { get; set; }

        /// <summary>
        /// Derived on read from whether a non-empty default string was given. It is never
        /// serialised, so it is recomputed on every read.
        /// </summary>
        [ReSharper.PublicAPI]
        public bool HasDefault { get; set; }

        [ReSharper.PublicAPI]
        public string Default { get; set; }

        [ReSharper.PublicAPI]
        public static DestinationColumn Deserialise(IDictionary<string, object> dictionary)
        {
            DestinationColumn destinationColumn = new DestinationColumn();

            foreach (string key in dictionary.Keys)
            {
                switch (key)
                {
                    // "source" and "sources" both fill Sources, and the later key in the
                    // dictionary wins. A single string becomes a one-element array.
                    case SourceKey:
                        destinationColumn.Sources = new[] { (string)dictionary[SourceKey] };
                        break;
                    case SourcesKey:
                        // JavaScriptSerializer gives a JSON array as an ArrayList.
                        // ToArray(typeof(string)) throws if any element is not a string, e.g. a
                        // number.
                        destinationColumn.Sources = ((System.Collections.ArrayList)dictionary[SourcesKey]).ToArray(typeof(string)).Cast<string>().ToArray();
                        break;
                    case TypeKey:
                        destinationColumn.Type = GetInternalType((string)dictionary[TypeKey]);
                        break;
                    case DefaultKey:
                        // The as cast turns a non-string default, such as the number 5, into null,
                        // so HasDefault is false and Default stays null. An empty string is
                        // treated the same way.
                        destinationColumn.HasDefault = (!String.IsNullOrEmpty((dictionary[DefaultKey] as string)));
                        if (destinationColumn.HasDefault)
                            destinationColumn.Default = (string)dictionary[DefaultKey];
                        break;
                }
            }

            return destinationColumn;
        }

        [ReSharper.PublicAPI]
        public static Dictionary<string, object> Serialise(DestinationColumn destinationColumn)
        {
            // Sources is always written under "sources", and Default is written even when null.
            Dictionary<string, object> dictionary = new Dictionary<string, object>
			{
				{ SourcesKey, destinationColumn.Sources },
				{ TypeKey, ToExternalType(destinationColumn.Type) },
				{ DefaultKey, destinationColumn.Default }
			};

            return dictionary;
        }

        [ReSharper.PublicAPI]
        public static void DeserialiseComplete(Configuration config)
        {
        }

        [ReSharper.PublicAPI]
        public static bool Validate(DestinationColumn destination, List<string> errors)
        {
            int count = errors.Count;

            // The message doesn't say which column failed, so several failing columns add
            // identical entries.
            if (destination.Sources == null || destination.Sources.Length == 0)
                errors.Add("Invalid Source in Configuration.Destination.Columns");

            return errors.Count == count;
        }

        private static Type GetInternalType(string value)
        {
            // A missing type name and any unrecognised name both fall back to string. Matching
            // ignores case, so "BOOL" and "Boolean" both give bool.
            if (value == null)
                return typeof(string);

            switch (value.ToLower())
            {
                case "string":
                    return typeof(string);
                case "image":
                    return typeof(Image);
                case "date":
                    return typeof(DateTime);
                case "boolean":
                case "bool":
                    return typeof(bool);
                case "integer":
                case "int":
                    return typeof(int);
                case "byte[]":
                    return typeof(byte[]);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Reverses GetInternalType with one name per type, so the aliases "boolean" and "integer"
        /// are written as "bool" and "int". A null or unlisted Type becomes "string".
        /// </summary>
        [ReSharper.PublicAPI]
        public static string ToExternalType(Type value)
        {
            if (value == typeof(string))
                return "string";
            if (value == typeof(Image))
                return "image";
            if (value == typeof(DateTime))
                return "date";
            if (value == typeof(bool))
                return "bool";
            if (value == typeof(int))
                return "int";
            if (value == typeof(byte[]))
                return "byte[]";

            return "string";
        }
    }
}
