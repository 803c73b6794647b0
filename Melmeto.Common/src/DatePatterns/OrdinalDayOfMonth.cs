/*
 * Describes a day by its position within a month, such as the first Sunday or the last weekday,
 * and turns it into a concrete date. Ordinal picks the position and OrdinalDay the kind of day
 * being counted. Month and Year are optional, and when either is null it is taken from the date
 * passed to CalculateOrdinalDate. Instances can be copied, ordered by ordinal, day kind, month and
 * year, and rendered as readable text.
 */
using System;

namespace Melmeto.Common.DatePatterns
{
    /// <summary>
    /// Ordinal date calculator. This calculates the date of the specified ordinal day.
    /// eg the last day of the month is December 31st, the first Sunday of every month
    /// etc.
    /// </summary>
    [Serializable]
    public class OrdinalDayOfMonth : IValidityCheck, ICloneable, IComparable, IComparable<OrdinalDayOfMonth>
    {
        public event ApplicabilityCheckEventHandler ApplicabilityCheck;
        public event ValidityCheckEventHandler ValidityCheck;

        /// <summary>
        /// Null means the year comes from the date given to CalculateOrdinalDate, so one instance
        /// can serve any year.
        /// </summary>
        private Nullable<Int32> _year;
        /// <summary>
        /// Null means the month comes from the date being checked, so the pattern repeats every
        /// month.
        /// </summary>
        private Nullable<Int32> _month;
        private Ordinal _ordinal;
        /// <summary>
        /// Defaults to counting every day of the month, so an ordinal alone picks a plain day
        /// number.
        /// </summary>
        private OrdinalDay _ordinalDay = OrdinalDay.day;

        public OrdinalDayOfMonth()
        {
        }

        /// <summary>
        /// Copies the four settings only; handlers attached to the events are not carried over to
        /// the copy.
        /// </summary>
        public OrdinalDayOfMonth(OrdinalDayOfMonth other)
        {
            Ordinal = other.Ordinal;
            OrdinalDay = other.OrdinalDay;
            Month = other.Month;
            Year = other.Year;
        }

        /// <summary>
        /// Fixes the month only; the year stays null and is taken from the date being checked.
        /// </summary>
        public OrdinalDayOfMonth(int month)
		{
			this.Month = month;
		}

        public Ordinal Ordinal
        {
            get
            {
                return _ordinal;
            }
            set
            {
                _ordinal = value;
            }
        }

        public OrdinalDay OrdinalDay
        {
            get
            {
                return _ordinalDay;
            }
            set
            {
                _ordinalDay = value;
            }
        }

        public Nullable<Int32> Month
        {
            get
            {
                return _month;
            }
            set
            {
                _month = value;
            }
        }

        public Nullable<Int32> Year
        {
            get
            {
                return _year;
            }
            set
            {
                _year = value;
            }
        }

        /// <summary>
        /// Calculates the date the ordinal day falls on this month in the year.
        /// </summary>
        /// <param name="checkTime">The month and year uses if the month and year are not specified.</param>
        /// <returns>The day of the month of the ordinal day.</returns>
        public DateTime CalculateOrdinalDate(DateTime checkTime)
        {
            // Stored values win over checkTime. For example, Month 2 with Year null and a
            // checkTime in some year gives February of that same year; the day and time of
            // checkTime are not used.
            int year = Year ?? checkTime.Year;
            int month = Month ?? checkTime.Month;
            // tally counts the matching days seen so far and last holds the most recent one;
            // DateTime.MinValue in last means nothing has matched yet.
            int tally = 0;
            DateTime last = DateTime.MinValue;

            // DateTime.DaysInMonth throws ArgumentOutOfRangeException if the month is outside 1 to
            // 12, which a stored Month could be.
            for (int day = 1; day <= DateTime.DaysInMonth(year, month); day++)
            {
                DateTime date = new DateTime(year, month, day);
                switch (OrdinalDay)
                {
                    case OrdinalDay.Sunday:
                    case OrdinalDay.Monday:
                    case OrdinalDay.Tuesday:
                    case OrdinalDay.Wednesday:
                    case OrdinalDay.Thursday:
                    case OrdinalDay.Friday:
                    case OrdinalDay.Saturday:
                        // Compares numeric values, so it relies on the seven named days of
                        // OrdinalDay having the same numbers as DayOfWeek.
                        if ((int)date.DayOfWeek == (int)OrdinalDay)
                        {
                            tally++;
                            last = date;
                        }
                        break;
                    case OrdinalDay.day:
                        tally++;
                        last = date;
                        break;
                    case OrdinalDay.weekday:
                        switch (date.DayOfWeek)
                        {
                            case DayOfWeek.Monday:
                            case DayOfWeek.Tuesday:
                            case DayOfWeek.Wednesday:
                            case DayOfWeek.Thursday:
                            case DayOfWeek.Friday:
                                tally++;
                                last = date;
                                break;
                        }
                        break;
                    case OrdinalDay.weekendday:
                        switch (date.DayOfWeek)
                        {
                            case DayOfWeek.Saturday:
                            case DayOfWeek.Sunday:
                                tally++;
                                last = date;
                                break;
                        }
                        break;
                }
                // Checked after every day, so the first day on which tally reaches the wanted
                // count is the matching day itself, because tally only rises on a match. For
                // example, if the 1st is a Wednesday, the first Sunday makes tally 1 on the 5th,
                // and the 5th is returned.
                switch (Ordinal)
                {
                    case Ordinal.first:
                        if (tally == 1) return date;
                        break;
                    case Ordinal.second:
                        if (tally == 2) return date;
                        break;
                    case Ordinal.third:
                        if (tally == 3) return date;
                        break;
                    case Ordinal.fouth:
                        if (tally == 4) return date;
                        break;
                }
            }
            // The last ordinal has no case above, so the loop runs to the end of the month and
            // last holds the final match. For a 31-day month whose 31st is a Saturday, the last
            // weekday is the 30th.
            if (Ordinal == Ordinal.last && last != DateTime.MinValue)
                return last;
            // Reached when no case inside the loop returned and the ordinal is not last, or when
            // no day in the month matched at all.
            throw new NotImplementedException(string.Format("Algorithm failed to calculate {0} {1} in month {2} of {3}"
                , Ordinal, OrdinalDay, month, year));
        }

        #region ICloneable Members

        public object Clone()
        {
            return new OrdinalDayOfMonth(this);
        }

        #endregion

        #region IComparable Members


        /// <summary>
        /// Null is passed on and sorts before this instance; any other type throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if (obj != null && !(obj is OrdinalDayOfMonth))
                throw new ArgumentException("Object is not an OrdinalDayOfMonth.", "obj");
            return CompareTo(obj as OrdinalDayOfMonth);
        }

        #endregion

        #region IComparable<OrdinalDayOfMonth> Members

        /// <summary>
        /// Orders by ordinal, then kind of day, then month, then year, using the enums' own
        /// ordering for the first two.
        /// </summary>
        public int CompareTo(OrdinalDayOfMonth other)
        {
            if (other == null)
                return 1;

            int c = Ordinal.CompareTo(other.Ordinal);
            if (c != 0) return c;

            c = OrdinalDay.CompareTo(other.OrdinalDay);
            if (c != 0) return c;

            // When exactly one side has a month, the side without one sorts first.
            if (Month.HasValue != other.Month.HasValue) return Month.HasValue ? 1 : -1;
            // When both months are null, c is still 0 from the day comparison, so control moves on
            // to the year.
            if (Month.HasValue) c = Month.Value.CompareTo(other.Month.Value);
            if (c != 0) return c;

            if (Year.HasValue != other.Year.HasValue) return Year.HasValue ? 1 : -1;
            if (Year.HasValue) c = Year.Value.CompareTo(other.Year.Value);
            if (c != 0) return c;

            return c;
        }

        #endregion

        #region IValidityCheck Members

        public ValidityState IsValid(object callbackValue)
        {
            if (ValidityCheck != null)
            {
                return ValidityState.Valid;
            }
            return ValidityState.Valid;
        }

        #endregion

        #region ShutTheCompilerUp

        private void ShutTheCompilerUp()
        {
            // Keeps the 'event never used' warning away.
            if (ApplicabilityCheck != null)
                ApplicabilityCheck(this, new ApplicabilityCheckEventArgs(null, null, DateTime.Now, false, string.Empty)); 
        }
        #endregion

        /// <summary>
        /// Builds text such as "the first Sunday of Mar", using the enum member names, with the
        /// month and year parts left out when they are null.
        /// </summary>
        public override String ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("the ");

            stringBuilder.Append(Ordinal.ToString());
            stringBuilder.Append(" ");
            stringBuilder.Append(OrdinalDay.ToString());

            // Any year would do here; the date exists only so the month number can be formatted as
            // its abbreviated name in the current culture. A month outside 1 to 12 throws.
            if (Month != null)
                stringBuilder.AppendFormat(" of {0}", new DateTime(2008, Month.Value, 1).ToString("MMM"));

            if (Year != null)
                stringBuilder.AppendFormat(" {0}", Year.Value);

            return stringBuilder.ToString();
        }
    }
}
