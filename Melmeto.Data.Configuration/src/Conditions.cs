/*
 * Holds a list of Condition and converts the whole list to and from a sequence of dictionaries,
 * one per condition, with Condition doing the per-element work.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melmeto.Data.Configuration
{
	public class Conditions : List<Condition>
	{
		[ReSharper.PublicAPI]
		public static Conditions Deserialise(IEnumerable rawConditions)
		{
			var conditions = new Conditions();
			// Each element must be a Dictionary<string, object>, the shape JavaScriptSerializer
			// gives a JSON object. Any other element makes the cast throw.
			conditions.AddRange(rawConditions.Cast<Dictionary<string, object>>().Select<Dictionary<string, object>, Condition>(condition => Condition.Deserialise(condition)));
			return conditions;
		}

		[ReSharper.PublicAPI]
		public static IEnumerable Serialise(IEnumerable<Condition> conditions)
		{
			var serialisedConditions = new ArrayList();
			foreach (Condition condition in conditions)
			{
				serialisedConditions.Add(Condition.Serialise(condition));
			}

			return serialisedConditions;
		}
	}
}
