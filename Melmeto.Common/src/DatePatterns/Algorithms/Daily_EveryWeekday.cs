/*
 * Decides whether a date is Monday through Friday by looking only at its DayOfWeek, so the time of
 * day makes no difference. Each answer comes back as event args that carry the result and a reason
 * text. The class has no fields of its own, so copying, cloning, validation and comparison all
 * rest on the base state.
 */
using Melmeto.Common.Resources;
using System;

namespace Melmeto.Common.DatePatterns.Algorithms
{
    /// <summary>
    /// Applies Monday to Friday and ignores AlgorithmRange in the hit test.
    /// </summary>
    [Serializable]
    public class Daily_EveryWeekday
        : AlgorithmicDate, IComparable, IComparable<Daily_EveryWeekday>
    {
        public Daily_EveryWeekday() : base()
        {
        }

        public Daily_EveryWeekday(Daily_EveryWeekday other)
            : base(other)
        {
        }

        public override ApplicabilityCheckEventArgs HitTest(DateTime checkTime, object callbackValue)
        {
            // Saturday and Sunday fall through to the default case, which rejects the date.
            switch (checkTime.DayOfWeek)
            {
                case DayOfWeek.Monday:
                case DayOfWeek.Tuesday:
                case DayOfWeek.Wednesday:
                case DayOfWeek.Thursday:
                case DayOfWeek.Friday:
                    // The "ddd" format gives the current culture's short day name, so the reason
                    // text changes with culture.
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, true,
                        string.Format("the day ({0}) is a weekday", checkTime.ToString("ddd"))
                        );
                default:
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, false,
                        string.Format("the day ({0}) is not a weekday", checkTime.ToString("ddd"))
                        );
            }
        }

        public override object Clone()
        {
            return new Daily_EveryWeekday(this);
        }

        /// <summary>
        /// An object of any other type becomes null through the as cast, so the typed overload
        /// returns 1 for it.
        /// </summary>
        public override int CompareTo(object obj)
        {
            return this.CompareTo(obj as Daily_EveryWeekday);
        }

        /// <summary>
        /// Only the base checks apply, because this rule has no settings of its own to validate.
        /// </summary>
        public override ValidityState IsValid(object callbackValue)
        {
            return base.IsValid(callbackValue);
        }

        /// <summary>
        /// A null other sorts before this one; otherwise only the base state is compared.
        /// </summary>
        public int CompareTo(Daily_EveryWeekday other)
        {
            if (other == null) return 1;

            return base.CompareTo(other);
        }

        public override string ToString()
        {
            // No parameters are formatted in, so every instance returns the same localized text.
            return Localize.Daily_EveryWeekday_ToString_daily__every_weekday;
        }
    }
}
