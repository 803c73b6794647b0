/*
 * Describes a day such as the second Tuesday or the last weekday of a month, and finds its date.
 * CalculateOrdinalDate walks the month from day 1, counting days that fit OrdinalDay, and returns
 * the day where the count reaches Ordinal, or the final match for last. An unset Month or Year is
 * taken from the date passed in. Instances are copied through the copy constructor or Clone,
 * ordered field by field, and rendered as text. IsValid always answers Valid, and no code here
 * raises either event.
 */
using System;
using System.Text;
using Melmeto.Common.DatePatterns.Interfaces;

namespace Melmeto.Common.DatePatterns.Algorithms
{
	[Serializable]
	public class OrdinalDayOfMonth : IValidityCheck, ICloneable, IComparable, IComparable<OrdinalDayOfMonth>
	{
		private int? _month;
		/// <summary>
		/// With this default and the zero Ordinal (first), a new instance counts every day and so
		/// yields day 1 of the month.
		/// </summary>
		private OrdinalDay _ordinalDay = OrdinalDay.day;
		private Ordinal _ordinal;
		private int? _year;

		public OrdinalDayOfMonth()
		{
		}

		/// <summary>
		/// Copies all four values; Clone relies on this constructor.
		/// </summary>
		public OrdinalDayOfMonth(OrdinalDayOfMonth other)
		{
			Ordinal = other.Ordinal;
			OrdinalDay = other.OrdinalDay;
			Month = other.Month;
			Year = other.Year;
		}

		/// <summary>
		/// With the defaults this means the first day of that month.
		/// </summary>
		public OrdinalDayOfMonth(int month)
		{
			Month = month;
		}

		public int? Month
		{
			get { return _month; }
			set { _month = value; }
		}

		public Ordinal Ordinal
		{
			get { return _ordinal; }
			set { _ordinal = value; }
		}

		public OrdinalDay OrdinalDay
		{
			get { return _ordinalDay; }
			set { _ordinalDay = value; }
		}

		public int? Year
		{
			get { return _year; }
			set { _year = value; }
		}

		public event ApplicabilityCheckEventHandler ApplicabilityCheck;

		public DateTime CalculateOrdinalDate(DateTime checkTime)
		{
			// An unset part comes from checkTime. A Month outside 1 to 12 makes
			// DateTime.DaysInMonth throw ArgumentOutOfRangeException.
			int year = Year ?? checkTime.Year;
			int month = Month ?? checkTime.Month;

			var ordinalOccurance = 0;
			DateTime lastOccurance = DateTime.MinValue;

			//for each value of day in the month 
			for (var day = 1; day <= DateTime.DaysInMonth(year, month); day++)
			{
				var calculationDate = new DateTime(year, month, day);

				switch (OrdinalDay)
				{
					case OrdinalDay.Sunday:
					case OrdinalDay.Monday:
					case OrdinalDay.Tuesday:
					case OrdinalDay.Wednesday:
					case OrdinalDay.Thursday:
					case OrdinalDay.Friday:
					case OrdinalDay.Saturday:
						// Relies on the weekday members of OrdinalDay having the same underlying
						// numbers as System.DayOfWeek, where Sunday is 0.
						if ((int) calculationDate.DayOfWeek == (int) OrdinalDay)
						{
							ordinalOccurance += 1;
							lastOccurance = calculationDate;
						}
						break;
					case OrdinalDay.day:
						ordinalOccurance += 1;
						lastOccurance = calculationDate;
						break;
					case OrdinalDay.weekday:
						switch (calculationDate.DayOfWeek)
						{
							case DayOfWeek.Monday:
							case DayOfWeek.Tuesday:
							case DayOfWeek.Wednesday:
							case DayOfWeek.Thursday:
							case DayOfWeek.Friday:
								ordinalOccurance += 1;
								lastOccurance = calculationDate;
								break;
						}
						break;
					case OrdinalDay.weekendday:
						switch (calculationDate.DayOfWeek)
						{
							case DayOfWeek.Saturday:
							case DayOfWeek.Sunday:
								ordinalOccurance += 1;
								lastOccurance = calculationDate;
								break;
						}
						break;
				}

				// Checked after each day, so the first day whose count hits the target returns at
				// once. For the second weekday of a month whose day 1 is a Saturday, days 1 and 2
				// do not count, day 3 makes 1 and day 4 makes 2, so day 4 is returned.
				// Ordinal.last has no case here, so the loop runs to month end.
				switch (Ordinal)
				{
					case Ordinal.first:
						if (ordinalOccurance == 1)
						{
							return calculationDate;
						}
						break;
					case Ordinal.second:
						if (ordinalOccurance == 2)
						{
							return calculationDate;
						}
						break;
					case Ordinal.third:
						if (ordinalOccurance == 3)
						{
							return calculationDate;
						}
						break;
					case Ordinal.fouth:
						if (ordinalOccurance == 4)
						{
							return calculationDate;
						}
						break;
				}
			}

			// DateTime.MinValue marks that no day matched, so last then falls through to the
			// exception.
			if (Ordinal == Ordinal.last && lastOccurance != DateTime.MinValue)
			{
				return lastOccurance;
			}

			// Reached when the loop ends without returning: no day reached the requested count, or
			// for last no day matched at all.
			throw new NotImplementedException(
				string.Format("Algorithm failed to calculate {0} {1} in month {2} of {3}",
								Ordinal,
								OrdinalDay,
								month,
								year));
		}

		public override string ToString()
		{
			// Enum names print as declared, for example "the last weekday of" followed by the
			// month.
			var ordinalDisplay = new StringBuilder("the ");
			ordinalDisplay.Append(Ordinal);
			ordinalDisplay.Append(" ");
			ordinalDisplay.Append(OrdinalDay);

			if (Month != null)
			{
				ordinalDisplay.AppendFormat(" of {0}",
					new DateTime(2008, Month.Value, 1).ToString("MMM"));
			}

			if (Year != null)
			{
				ordinalDisplay.AppendFormat(" {0}",
					Year.Value);
			}

			return ordinalDisplay.ToString();

		}

		private void ShutTheCompilerUp()
		{
			if (ApplicabilityCheck != null)
				ApplicabilityCheck(this, new ApplicabilityCheckEventArgs(null, null, DateTime.Now, false, string.Empty));
		}

		#region ICloneable Members

		public object Clone()
		{
			return new OrdinalDayOfMonth(this);
		}

		#endregion

		#region IComparable Members

		public int CompareTo(object obj)
		{
			// The as cast turns any other type into null, so this instance then sorts first (-1).
			return CompareTo(obj as OrdinalDayOfMonth);
		}

		#endregion

		#region IComparable<OrdinalDayOfMonth> Members

		/// <summary>
		/// Orders by Ordinal, then OrdinalDay, then Month, then Year. A null other makes this
		/// instance sort first, and a set Month or Year sorts before an unset one.
		/// </summary>
		public int CompareTo(OrdinalDayOfMonth other)
		{
			if (other == null)
				return -1;

			int result;

			// Ordinal members compare by declaration order, so last sorts after all the others.
			result = Ordinal.CompareTo(other.Ordinal);
			if (result != 0)
				return result;
			
			result = OrdinalDay.CompareTo(other.OrdinalDay);
			if (result != 0)
				return result;
			
			if (Month.HasValue != other.Month.HasValue)
				return Month.HasValue ? -1 : 1;
			// result is still 0 here, since any other value returned above, so when both Months
			// are unset the check below passes on to Year.
			if (Month.HasValue)
				result = Month.Value.CompareTo(other.Month.Value);
			if (result != 0)
				return result;

			if (Year.HasValue != other.Year.HasValue)
				return Year.HasValue ? -1 : 1;
			// When both Years are unset result stays 0, and the two instances compare equal.
			if (Year.HasValue)
				result = Year.Value.CompareTo(other.Year.Value);

			return result;
		}

		#endregion

		#region IValidityCheck Members

		public event ValidityCheckEventHandler ValidityCheck;

		/// <summary>
		/// Ignores callbackValue and never raises ValidityCheck.
		/// </summary>
		public ValidityState IsValid(object callbackValue)
		{
			return ValidityState.Valid;
		}

		#endregion
	}
}
