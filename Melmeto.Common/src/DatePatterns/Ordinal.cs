namespace Melmeto.Common.DatePatterns
{
	using System;


	#region enum Ordinal
	/// <summary>
	/// Defines standard values for expressing ordinality of a week in a month, including the last week.
	/// </summary>
	[Serializable]
	public enum Ordinal
	{
		/// <summary>
		/// Values run from zero in order, so the first four map to week index minus one; last is
		/// separate.
		/// </summary>
		first,
		second,
		third,
		fouth,
		last
	}
	#endregion
}
