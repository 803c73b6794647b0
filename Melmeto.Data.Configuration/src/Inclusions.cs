/*
 * Holds inclusion entries that are converted to and from untyped sequences, and looks up an input
 * value to find the text it maps to.
 */
namespace Melmeto.Data.Configuration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Melmeto.Data.Configuration.ReSharper;

    public class Inclusions : List<Inclusion>
    {
        [PublicAPI]
        public static Inclusions Deserialise(IEnumerable rawInclusions)
        {
            var inclusions = new Inclusions();
            inclusions.AddRange(rawInclusions.Cast<IDictionary<string, object>>().Select(value => Inclusion.Deserialise(value)));
            return inclusions;
        }

        [PublicAPI]
        public static IEnumerable Serialise(Inclusions inclusions)
        {
            var sInclusions = new ArrayList();
            if (inclusions == null)
            {
                return sInclusions;
            }
            foreach (var value in inclusions)
            {
                sInclusions.Add(Inclusion.Serialise(value));
            }
            return sInclusions;
        }

        [PublicAPI]
        public string Contains(string value)
        {
            // Returns the first entry whose Value equals the input, ignoring case under the
            // invariant culture, and gives its Replacement if set or its own Value otherwise: for
            // an entry with Value "Foo" and an empty Replacement, Contains("foo") returns "Foo". A
            // null input or no match returns null.
            return value == null
                       ? null
                       : this.Where(inclusion => string.Equals(inclusion.Value, value, StringComparison.InvariantCultureIgnoreCase))
                             .Select(
                                 inclusion =>
                                 string.IsNullOrEmpty(inclusion.Replacement) ? inclusion.Value : inclusion.Replacement)
                             .FirstOrDefault();
        }
    }
}
