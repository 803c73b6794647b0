namespace Melmeto.Common.DatePatterns
{
	using System;


	#region enum OrdinalDay
	/// <summary>
	/// Defines standard values for days of the week as well as regular day.
	/// </summary>
	[Serializable]
	public enum OrdinalDay
	{
	    Sunday,
	    Monday,
	    Tuesday,
	    Wednesday,
	    Thursday,
	    Friday,
	    Saturday,
		/// <summary>
		/// The first seven values follow DayOfWeek order from Sunday at zero; later values name day
		/// groups.
		/// </summary>
		day,
		weekday,
		weekendday
	}
	#endregion
}
