/*
 * Holds a list of Exclusion entries, converts it to and from a sequence of dictionaries, and
 * answers whether a given string is excluded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melmeto.Data.Configuration
{
	public class Exclusions : List<Exclusion>
	{
		/// <summary>
		/// Overloads List.Contains to match by Value, ignoring case with invariant rules, so "ABC"
		/// matches an entry of "abc". A null argument matches nothing.
		/// </summary>
		[ReSharper.PublicAPI]
		public bool Contains(string value)
		{
			// An Exclusion has a null Value when its "value" key was absent; such entries never match.
			return this.Any(exclusion => exclusion.Value != null && exclusion.Value.Equals(value, StringComparison.InvariantCultureIgnoreCase));
		}
		[ReSharper.PublicAPI]
		public static Exclusions Deserialise(IEnumerable rawExclusions)
		{
			var exclusions = new Exclusions();
			exclusions.AddRange(rawExclusions.Cast<IDictionary<string, object>>().Select<IDictionary<string, object>, Exclusion>(value => Exclusion.Deserialise(value)));
			return exclusions;
		}
		[ReSharper.PublicAPI]
		public static IEnumerable Serialise(Exclusions exclusions)
		{
			var serialisedExclusions = new ArrayList();
			// A null list serialises as an empty array rather than throwing.
			if (exclusions == null)
			{
				return serialisedExclusions;
			}

			foreach (Exclusion exclusion in exclusions)
			{
				serialisedExclusions.Add(Exclusion.Serialise(exclusion));
			}
			return serialisedExclusions;
		}
	}
}
