/*
 * Decides whether a date falls on one of the selected weekdays within every Nth block of seven
 * days, counted from the start of the inherited range. The selection is a seven-slot flag array
 * indexed by DayOfWeek, with Sunday at 0 through Saturday at 6. ValidDays turns it into a list,
 * which ToString joins into readable text. HitTest filters by week interval before checking the
 * weekday. IsValid adds interval and all-days warnings to the base result, and CompareTo orders by
 * interval, then flags, then the base.
 */
using Melmeto.Common.Resources;
using System;
using System.Collections.Generic;
using System.Text;

namespace Melmeto.Common.DatePatterns.Algorithms
{
    public class Weekly_EveryNWeeksOn
        : AlgorithmicDate, IComparable, IComparable<Weekly_EveryNWeeksOn>
    {
        public Weekly_EveryNWeeksOn()
            : base()
        {
            // The field initializer has already created the all-false array, so only the weekday
            // at the moment of construction ends up selected.
            ValidOnDay[(int)DateTime.Now.DayOfWeek] = true;
        }

        public Weekly_EveryNWeeksOn(Weekly_EveryNWeeksOn other)
            : base(other)
        {
            this.NWeeks = other.NWeeks;
            // The array is cloned so the copy's day selection can change without touching the
            // source.
            this.ValidOnDay = other.ValidOnDay.Clone() as bool[];
        }

        /// <summary>
        /// Seven entries are expected; HitTest, IsValid, CompareTo and ValidDays index it by
        /// DayOfWeek value up to 6.
        /// </summary>
        private bool[] _validOnDay = new bool[] { false, false, false, false, false, false, false };
        private int _nWeeks = 1;

        public int NWeeks
        {
            get { return _nWeeks; }
            set { _nWeeks = value; }
        }

        /// <summary>
        /// The setter stores the given array as is, with no length check.
        /// </summary>
        public bool[] ValidOnDay
        {
            get { return _validOnDay; }
            set { _validOnDay = value; }
        }

        public List<DayOfWeek> ValidDays
        {
            get
            {
                List<DayOfWeek> result = new List<DayOfWeek>();
                // Walks Sunday through Saturday, so the list is always in that order.
                for (DayOfWeek dow = DayOfWeek.Sunday; dow <= DayOfWeek.Saturday; dow++)
                {
                    if (ValidOnDay[(int)dow])
                        result.Add(dow);
                }
                return result;
            }
        }

        public override ApplicabilityCheckEventArgs HitTest(DateTime checkTime, object callbackValue)
        {
            TimeSpan span = checkTime - AlgorithmRange.Start;
            // Weeks are whole seven-day blocks from the range start, not calendar weeks. With
            // NWeeks 2, a date 13 days after the start gives 13 / 7 = 1 and remainder 1, so it
            // does not match; 14 days gives 2 and remainder 0.
            int weeksSinceStart = span.Days / 7;
            int remainder = weeksSinceStart % NWeeks;
            if (remainder == 0)
            {
                // Inside a matching week the weekday flag decides, so an unselected day in the
                // right week is rejected.
                if (!ValidOnDay[(int)checkTime.DayOfWeek])
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, false,
                        string.Format("the day {0} is not one of the selected days", checkTime.ToString("ddd"))
                        );

                else
                    if (NWeeks == 1)
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, true, 
                        string.Format("the day {0} is one of the selected days", checkTime.ToString("ddd"))
                        );
                // Reached only when NWeeks is not 1; the reason also reports the week index and
                // interval.
                return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, true,
                        string.Format("the day {0} is one of the selected days, and the date {1} falls in week {2}, and this is divisible by {3}", 
                        checkTime.ToString("ddd"), checkTime.ToShortDateString(), weeksSinceStart, NWeeks)
                        );
            }
            else
                return new ApplicabilityCheckEventArgs(
                    this, callbackValue, checkTime, false, 
                    string.Format("the date {0} falls in week {1}, and this is not divisibly by {2}", checkTime.ToShortDateString(), weeksSinceStart, NWeeks)
                    );
        }

        public override object Clone()
        {
            return new Weekly_EveryNWeeksOn(this);
        }

        public override int CompareTo(object obj)
        {
            return this.CompareTo(obj as Weekly_EveryNWeeksOn);
        }

        public override ValidityState IsValid(object callbackValue)
        {
            ValidityState result = base.IsValid(callbackValue);

            // Zero weeks would divide by zero in HitTest.
            if (NWeeks == 0)
            {
                FireValidityCheck(new ValidityCheckEventArgs(
                     this, callbackValue, ValidityState.Invalid, "The number of weeks cannot be 0")
                    );
                if (ValidityState.Invalid > result)
                    result = ValidityState.Invalid;
            }

            if (NWeeks > 16)
            {
                FireValidityCheck(new ValidityCheckEventArgs(
                     this, callbackValue, ValidityState.Warning,
                        string.Format("The number of weeks ({0}) being skipped by this pattern is excessive for a weekly pattern. Consider using a monthly or yearly one to acheive the same result", NWeeks))
                    );
                if (ValidityState.Warning > result)
                    result = ValidityState.Warning;
            }

            // Check if weekly pattern is effectively daily pattern
            if (ValidOnDay[(int)DayOfWeek.Sunday] &&
                ValidOnDay[(int)DayOfWeek.Monday] &&
                ValidOnDay[(int)DayOfWeek.Tuesday] &&
                ValidOnDay[(int)DayOfWeek.Wednesday] &&
                ValidOnDay[(int)DayOfWeek.Thursday] &&
                ValidOnDay[(int)DayOfWeek.Friday] &&
                ValidOnDay[(int)DayOfWeek.Saturday])
            {
                FireValidityCheck(new ValidityCheckEventArgs(
                     this, callbackValue, ValidityState.Warning,
                        string.Format("You have dictated that this pattern should be effective every day. Consider using the Daily, Every <n> days pattern instead.", NWeeks))
                    );
                if (ValidityState.Warning > result)
                    result = ValidityState.Warning;
            }

            return result;
        }

        public int CompareTo(Weekly_EveryNWeeksOn other)
        {
            if (other == null) return 1;

            int result = this.NWeeks.CompareTo(other.NWeeks);
            if (result != 0) return result;

            for (int i = 0; i < 7; i++)
            {
                // A false flag sorts before a true one, and the first differing weekday from
                // Sunday on decides.
                result = this.ValidOnDay[i].CompareTo(other.ValidOnDay[i]);
                if (result != 0) return result;
            }
            return base.CompareTo(other);
        }

        public override string ToString()
        {
            List<DayOfWeek> dayList = this.ValidDays;
            StringBuilder dayString = new StringBuilder();
            int count = 0;
            foreach (DayOfWeek dow in dayList)
            {
                // Builds "A", "A and B", or "A, B and C": commas between items and " and " before
                // the last. With no days selected the day text is empty.
                if (count == 0)
                    dayString.Append(dow.ToString());
                else if (count < dayList.Count - 1)
                {
                    dayString.Append(", ");
                    dayString.Append(dow.ToString());
                }
                else
                {
                    dayString.Append(" and ");
                    dayString.Append(dow.ToString());
                }
                count++;
            }
            
            return string.Format("weekly, every {0} week(s) on {1}", NWeeks, dayString.ToString());
        }
    }
}
