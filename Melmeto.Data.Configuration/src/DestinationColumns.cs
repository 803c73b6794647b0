/*
 * Holds a list of DestinationColumn, converts it to and from a sequence of dictionaries, and
 * validates each column in turn into one shared error list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melmeto.Data.Configuration
{
	public class DestinationColumns : List<DestinationColumn>
	{
		[ReSharper.PublicAPI]
		public static DestinationColumns Deserialise(IEnumerable rawColumns)
		{
			var columns = new DestinationColumns();
			// Each element must be a JSON object dictionary; anything else makes the cast throw.
			columns.AddRange(rawColumns.Cast<IDictionary<string, object>>().Select<IDictionary<string, object>, DestinationColumn>(rawColumn => DestinationColumn.Deserialise(rawColumn)));
			return columns;
		}

		[ReSharper.PublicAPI]
		public static IEnumerable Serialise(DestinationColumns destinationColumns)
		{
			ArrayList serialisedDestinationColumns = new ArrayList();
			foreach (DestinationColumn destinationColumn in destinationColumns)
				serialisedDestinationColumns.Add(DestinationColumn.Serialise(destinationColumn));

			return serialisedDestinationColumns;
		}

		[ReSharper.PublicAPI]
		public static bool Validate(DestinationColumns destination, List<string> errors)
		{
			// Every column is checked even after one fails. The result compares the list size with
			// its size on entry.
			int count = errors.Count;

			foreach (DestinationColumn destinationColumn in destination)
				DestinationColumn.Validate(destinationColumn, errors);

			return errors.Count == count;
		}
	}
}
