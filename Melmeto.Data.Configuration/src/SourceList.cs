/*
 * Static helpers that apply Source's per-item operations to arrays of sources, plus a post-load
 * step. After the configuration is deserialised, DeserialiseComplete must run to give every
 * source, including nested joins, an UpdateQuery tied to the shared destination.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Configuration
{
    internal static class SourceList
    {
        [PublicAPI]
        public static Source[] Deserialise(IEnumerable sourceList, bool protectPasswords)
        {
            // Each element must be an IDictionary<string, object>, otherwise the cast throws
            // InvalidCastException.
            return
                sourceList.Cast<object>()
                    .Select(rawSource => Source.Deserialise((IDictionary<string, object>) rawSource, protectPasswords))
                    .ToArray();
        }

        [PublicAPI]
        public static bool Validate(Source[] sources, List<string> errors)
        {
            // Returns true only when no source added an error, using the same shared-list counting
            // as Source.Validate.
            var startCount = errors.Count;
            foreach (Source t in sources)
            {
                Source.Validate(t, errors);
            }

            return errors.Count == startCount;
        }

        [PublicAPI]
        public static IEnumerable Serialise(Source[] sources, bool protectPasswords)
        {
            var serialised = new ArrayList();
            // A null array yields an empty list rather than null, so serialised output always
            // carries a list.
            if (sources == null)
            {
                return serialised;
            }

            foreach (Source map in sources)
            {
                serialised.Add(Source.Serialise(map, protectPasswords));
            }

            return serialised;
        }

        [PublicAPI]
        public static void DeserialiseComplete(Configuration config) 
        {
            SetUpdateQuery(config.Destination, config.Sources);
        }

        [PublicAPI]
        public static void SetUpdateQuery(Destination destination, Source[] sources)
        {
            foreach (var source in sources)
            {
                // Replaces any existing UpdateQuery, discarding its cached commands and parameter
                // numbering.
                source.UpdateQueries = new UpdateQuery(destination, source);

                if (source.Join != null)
                    SetUpdateQuery(destination, source.Join);
            }
        }
    }
}
