/*
 * Decides whether a date is a Saturday or Sunday by looking only at its DayOfWeek, so neither the
 * time of day nor AlgorithmRange affects the result. Each answer comes back as event args that
 * carry the result and a reason text. The class has no fields of its own, so copying, validation
 * and comparison all come from the base class.
 */
using Melmeto.Common.Resources;
using System;

namespace Melmeto.Common.DatePatterns.Algorithms
{
    /// <summary>
    /// Applies on Saturday and Sunday, the inverse of the weekday rule.
    /// </summary>
    [Serializable]
    public class Daily_EveryWeekendDay
        : AlgorithmicDate, IComparable, IComparable<Daily_EveryWeekendDay>
    {
        public Daily_EveryWeekendDay()
            : base()
        {
        }

        public Daily_EveryWeekendDay(Daily_EveryWeekendDay other)
            : base(other)
        {
        }

        public override ApplicabilityCheckEventArgs HitTest(DateTime checkTime, object callbackValue)
        {
            // Weekdays are listed explicitly; every other day, meaning Saturday and Sunday, falls
            // to the default and counts as a weekend day.
            switch (checkTime.DayOfWeek)
            {
                case DayOfWeek.Monday:
                case DayOfWeek.Tuesday:
                case DayOfWeek.Wednesday:
                case DayOfWeek.Thursday:
                case DayOfWeek.Friday:
                    // The reason text uses "ddd", which is the current culture's short day name.
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, false, 
                        string.Format("the day ({0}) is not a weekend day", checkTime.ToString("ddd"))
                        );
                default:
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, true, 
                        string.Format("the day ({0}) is a weekend day", checkTime.ToString("ddd"))
                        );
            }
        }

        public override object Clone()
        {
            return new Daily_EveryWeekendDay(this);
        }

        /// <summary>
        /// A non-matching type becomes null through the as cast and so compares as 1.
        /// </summary>
        public override int CompareTo(object obj)
        {
            return this.CompareTo(obj as Daily_EveryWeekendDay);
        }

        public override ValidityState IsValid(object callbackValue)
        {
            return base.IsValid(callbackValue);
        }

        /// <summary>
        /// Two instances with equal base state compare as 0, because this rule adds no fields to
        /// the ordering.
        /// </summary>
        public int CompareTo(Daily_EveryWeekendDay other)
        {
            if (other == null) return 1;

            return base.CompareTo(other);
        }

        public override string ToString()
        {
            // Returns one fixed localized text, since there is nothing to format.
            return Localize.Daily_EveryWeekendDay_ToString_daily__every_weekend_day;
        }
    }
}
