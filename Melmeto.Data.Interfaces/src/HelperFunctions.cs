using System;

namespace Melmeto.Data.Interfaces
{
	/// <summary>
	/// Class HelperFunctions.
	/// </summary>
	public static class HelperFunctions
	{
		/// <summary>
		/// Gets the group prefix.
		/// </summary>
		/// <value>The group prefix.</value>
		public static string GroupPrefix
		{
			get { return "view_"; }
		}

		/// <summary>
		/// Creates the name of the group.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="escapeGroupName">if set to <c>true</c>, escape the grouping keys beforeselecting from the aggregation table.</param>
		/// <returns>A grouping key for the supplied name.</returns>
		/// <remarks>
		/// Grouping keys are expected to be in the following format(s):
		/// SELECT "view_{0}" FROM {0}
		/// so, E.g. group "foo" would expand to: SELECT "view_foo" FROM foo
		/// </remarks>
		public static string CreateGroupName(string name, bool escapeGroupName = true)
		{
			// double-quotes need double-quoting to prevent escaping them, disable with escapeGroupName=false
			if (escapeGroupName && name != null)
			{
				// An embedded quote is doubled so it stays inside the quoted name, e.g. a"b gives
				// "view_a""b".
				name = name.Replace("\"", "\"\"");
			}

			// A null name gives just the prefix, e.g. "\"view_\"" when quoting is on.
			return string.Format(escapeGroupName ? "\"{0}{1}\"" : "{0}{1}", GroupPrefix, name ?? String.Empty);
		}
	}
}
