/*
 * Matches a fixed month and day every year. HitTest ignores the check year and does not consult
 * the inherited range. Month and Day default to the date at construction. IsValid adds a leap-day
 * warning and an invalid-date error to the base result, using 2008 as a reference year for month
 * lengths and names. CompareTo orders by month, then day, then the base.
 */
using Melmeto.Common.Resources;
using System;

namespace Melmeto.Common.DatePatterns.Algorithms
{
    [Serializable]
    public class Yearly_Cardinal
        : AlgorithmicDate, IComparable, IComparable<Yearly_Cardinal>
    {
        /// <summary>
        /// Read when the instance is created, so a default instance matches the anniversary of its
        /// creation day.
        /// </summary>
        private int _month = DateTime.Now.Month;
        private int _day = DateTime.Now.Day;

        public Yearly_Cardinal()
        {
        }

        public Yearly_Cardinal(Yearly_Cardinal other)
            : base(other)
        {
            this.Day = other.Day;
            this.Month = other.Month;
        }

        public int Day
        {
            get { return _day; }
            set { _day = value; }
        }

        public int Month
        {
            get { return _month; }
            set { _month = value; }
        }

        private TimeSpan _algorithmDuration = new TimeSpan(10, 0, 0, 0);

        public override ApplicabilityCheckEventArgs HitTest(DateTime checkTime, object callbackValue)
        {
            // Only month and day are compared. With Month 3 and Day 15, both 2019-03-15 and
            // 2024-03-15 08:00 match.
            if (checkTime.Month == this.Month && checkTime.Day == this.Day)
                return new ApplicabilityCheckEventArgs(
                    this, callbackValue, checkTime, true, 
                    string.Format("the date {0} is {1} {2}", checkTime.ToShortDateString(), new DateTime(2008, this.Month, 1).ToString("MMMM"), this.Day)
                    );
            else
                return new ApplicabilityCheckEventArgs(
                    this, callbackValue, checkTime, false, 
                    string.Format("the date {0} is not {1} {2}", checkTime.ToShortDateString(), new DateTime(2008, this.Month, 1).ToString("MMMM"), this.Day)
                    );
        }

        public override object Clone()
        {
            return new Yearly_Cardinal(this);
        }

        public override int CompareTo(object obj)
        {
            return this.CompareTo(obj as Yearly_Cardinal);
        }

        public override ValidityState IsValid(object callbackValue)
        {            
            ValidityState result = base.IsValid(callbackValue);

            // Feb 29 is allowed but warned about, since it matches only in years that contain that
            // date.
            if ((Month == 2) && (Day == 29))
            {
                FireValidityCheck(new ValidityCheckEventArgs(
                    this, callbackValue, ValidityState.Warning,
                    string.Format("The specified date (Feb 29) will only trigger on a leap yeap. Check that this is what is required")
                    ));
                if (ValidityState.Warning > result)
                    result = ValidityState.Warning;
            }

            // 2008 is a leap year, so February has 29 days here and Feb 29 passes, leaving only
            // the warning above; Feb 30 or Apr 31 become Invalid. Month must be 1 to 12, otherwise
            // DaysInMonth throws ArgumentOutOfRangeException.
            int daysInThisMonth = DateTime.DaysInMonth(2008, Month);
            if (Day > daysInThisMonth)
            {
                FireValidityCheck(new ValidityCheckEventArgs(
                    this, callbackValue, ValidityState.Invalid,
                    string.Format("The specified date ({0} {1}) is not valid", new DateTime(2008, Month, 1).ToString("MMM"), Day)
                    ));
                if (ValidityState.Invalid > result)
                    result = ValidityState.Invalid;
            }

            return result;
        }

        /// <summary>
        /// Orders by month, then day, then the base comparison; a null other sorts before this one.
        /// </summary>
        public int CompareTo(Yearly_Cardinal other)
        {
            if (other == null) return 1;

            int result;
            result = this.Month.CompareTo(other.Month);
            if (result != 0) return result;
            result = this.Day.CompareTo(other.Day);
            if (result != 0) return result;
            return base.CompareTo(other);
        }

        public override string ToString()
        {
            // The abbreviated month name comes from the first of that month in the reference year
            // and follows the current culture.
            return string.Format(Localize.Yearly_Cardinal_ToString_yearly__every__0___1_, new DateTime(2008, this.Month, 1).ToString("MMM"), Day);
        }
    }
}
