/*
 * Decides whether a date falls on an every-N-days cycle counted from the start of the inherited
 * algorithm range, and checks that the day count is usable. HitTest returns an
 * ApplicabilityCheckEventArgs carrying the verdict and a readable reason. IsValid adds its own
 * checks to the base result, keeping the most severe state. CompareTo orders instances by NDays
 * alone.
 */
using Melmeto.Common.Resources;
using System;

namespace Melmeto.Common.DatePatterns.Algorithms
{
    [Serializable]
    public class Daily_EveryNDays
        : AlgorithmicDate, IComparable, IComparable<Daily_EveryNDays>
    {
        /// <summary>
        /// Defaults to 1, so a parameterless instance matches every day.
        /// </summary>
        private int _nDays = 1;

        public Daily_EveryNDays()
        {
        }

        public Daily_EveryNDays(DateRange algorithmRange, int nDays, TimeSpan algorithmDuration)
            : base(algorithmRange, algorithmDuration)
        {
            this.NDays = nDays;
        }

        /// <summary>
        /// Copies the base state through the base copy constructor and then the interval; Clone
        /// relies on this.
        /// </summary>
        public Daily_EveryNDays(Daily_EveryNDays other)
            : base(other)
        {
            this.NDays = other.NDays;
        }

        public int NDays
        {
            get { return _nDays; }
            set { _nDays = value; }
        }

        public override ApplicabilityCheckEventArgs HitTest(DateTime checkTime, object callbackValue)
        {
            // With an interval of 1 every date matches, so the range start is not read at all.
            if (NDays == 1)
                return new ApplicabilityCheckEventArgs(
                    this, callbackValue, checkTime, true, "it is effective every day");
            else
            {
                // span.Days counts whole elapsed days only. With the range starting Jan 1 at
                // midnight and NDays 3, a check on Jan 7 at 15:00 gives 6 days, 6 % 3 is 0, and
                // the date matches.
                TimeSpan span = checkTime - AlgorithmRange.Start;
                if (span.Days % NDays == 0)
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, true, 
                        string.Format("the date {0} falls on day {1}, and this is divisible by {2}", checkTime.ToShortDateString(), span.Days, NDays)
                        );
                else
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, false,
                        string.Format("the date {0} falls on day {1}, and this is not divisible by {2}", checkTime.ToShortDateString(), span.Days, NDays)
                        );
            }
        }

        public override object Clone()
        {
            return new Daily_EveryNDays(this);
        }

        public override int CompareTo(object obj)
        {
            return this.CompareTo(obj as Daily_EveryNDays);
        }

        public override ValidityState IsValid(object callbackValue)
        {
            ValidityState result = base.IsValid(callbackValue);

            // Zero days would divide by zero in HitTest.
            if (NDays == 0)
            {
                FireValidityCheck(new ValidityCheckEventArgs(
                     this, callbackValue, ValidityState.Invalid, "The number of days cannot be 0")
                    );
                // Keeps the worst state seen. The code treats a greater ValidityState as more
                // severe, so a base Warning is raised to Invalid, never lowered.
                if (ValidityState.Invalid > result)
                    result = ValidityState.Invalid;
            }

            // A large interval still evaluates; it only warns.
            if (NDays > 31)
            {
                FireValidityCheck(new ValidityCheckEventArgs(
                     this, callbackValue, ValidityState.Warning,
                        string.Format("The number of days ({0}) being skipped by this pattern is excessive for the daily, every <n> days pattern. Consider using weekly or monthly pattern to acheive the same result", NDays))
                    );
                if (ValidityState.Warning > result)
                    result = ValidityState.Warning;
            }


            return result;
        }

        public int CompareTo(Daily_EveryNDays other)
        {
            if (other == null) return 1;

            // Only the interval is compared and the base comparison is not consulted, so equal
            // NDays compare equal whatever the ranges.
            return this.NDays.CompareTo(other.NDays);
        }

        public override string ToString()
        {
            return string.Format(Localize.Daily_EveryNDays_ToString_daily__every__0__day_s_, this.NDays);
        }
    }
}
