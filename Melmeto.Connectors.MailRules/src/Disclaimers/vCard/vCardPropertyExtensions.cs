using System;
using System.Collections.Generic;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	/// <summary>
	/// Copies and clones the sub-property dictionaries of vCard properties.
	/// </summary>
	internal static class vCardPropertyExtensions
	{
		/// <summary>
		/// Applies the value of each source property to the destination property of the same name;
		/// names the destination does not define are skipped.
		/// </summary>
		public static void ApplyProperties(this IDictionary<string, vCardPropertyBase> source, IDictionary<string, vCardPropertyBase> destination)
		{
			if (destination == null)
				throw new ArgumentNullException("destination");

			foreach (KeyValuePair<string, vCardPropertyBase> pair in source)
			{
				vCardPropertyBase target;
				if (destination.TryGetValue(pair.Key, out target))
					pair.Value.ApplyTo(target);
			}
		}

		/// <summary>
		/// Returns a new dictionary holding a deep copy of each property.
		/// </summary>
		public static IDictionary<string, vCardPropertyBase> CloneProperties(this IDictionary<string, vCardPropertyBase> source, IEqualityComparer<string> comparer)
		{
			Dictionary<string, vCardPropertyBase> clone = new Dictionary<string, vCardPropertyBase>(comparer);

			foreach (KeyValuePair<string, vCardPropertyBase> pair in source)
				clone.Add(pair.Key, pair.Value.Clone());

			return clone;
		}
	}
}
