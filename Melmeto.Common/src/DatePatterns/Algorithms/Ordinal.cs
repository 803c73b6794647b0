/*
 * Chooses which matching day of a month OrdinalDayOfMonth picks, first through fourth or the last.
 */
using System;

namespace Melmeto.Common.DatePatterns.Algorithms
{
	[Serializable]
	public enum Ordinal
	{
		first,
		second,
		third,
		fouth,
		last
	}
}
