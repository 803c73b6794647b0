using System.Collections.Generic;
using System.Linq;

namespace Melmeto.Data.Interfaces
{
	/// <summary>
	/// Builds a group for aggregation
	/// </summary>
	public sealed class GroupEntry
	{
		/// <summary>
		/// Reserved word for the special reporting table
		/// </summary>
		private const string LiveTable = "Live";

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupEntry"/> class.
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		public GroupEntry(string groupName)
		{
			// "Live" is matched case-sensitively and kept bare; any other name becomes a quoted
			// prefixed name, e.g. "foo" gives "\"view_foo\"".
			Value = groupName == LiveTable ? groupName : HelperFunctions.CreateGroupName(groupName);
			IsUser = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupEntry"/> class.
		/// </summary>
		/// <param name="users">The users.</param>
		public GroupEntry(IEnumerable<string> users)
		{ 
			// ExpandKeyList doubles the braces so that string.Format turns "{{" back into "{",
			// e.g. users a{1} and b give "\"a{1}\",\"b\"".
			Value = string.Format(ExpandKeyList(users));
			IsUser = true;
		}
		
		private static string ExpandKeyList(IEnumerable<string> values)
		{
			// When the input is already a string array it is rewritten in place, so the caller's
			// array is changed.
			var list = values as string[] ?? values.ToArray();
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = string.Format("\"{0}\"", list[i].Replace("{", "{{").Replace("}", "}}"));
			}
			return string.Join(",", list);
		}

		/// <summary>
		/// Gets a value indicating whether this instance is group.
		/// </summary>
		/// <value><c>true</c> if this instance is group; otherwise, <c>false</c>.</value>
		public bool IsGroup
		{
			get
			{
				return !IsUser;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is user.
		/// </summary>
		/// <value><c>true</c> if this instance is user; otherwise, <c>false</c>.</value>
		public bool IsUser { get; set; }

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public string Value { get; set; }
	}
}
