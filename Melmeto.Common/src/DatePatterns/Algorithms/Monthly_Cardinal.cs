/*
 * Recurring pattern that matches a set day of the month in every NMonths-th month, counting months
 * from the month of AlgorithmRange.Start. HitTest returns a pass or a fail with a reason for each
 * day the base class tests. IsValid warns about days that some months lack and about long
 * intervals. Comparison orders by day, then interval, then the base range and duration.
 */
using System;
using System.Xml.Serialization;
using Melmeto.Common.Resources;

namespace Melmeto.Common.DatePatterns.Algorithms
{
    [Serializable]
    public class Monthly_Cardinal : AlgorithmicDate, IComparable, IComparable<Monthly_Cardinal>
    {
        /// <summary>
        /// Defaults to the day of the month on which the instance is created, so a parameterless
        /// instance depends on the date it was built.
        /// </summary>
        private int _dayN = DateTime.Now.Day;
        private int _nMonths = 1;

        public Monthly_Cardinal() { }
        public Monthly_Cardinal(DateRange algorithmRange, int dayN, int nMonths, TimeSpan algorithmDuration)
            : base(algorithmRange, algorithmDuration)
        {
            DayN = dayN;
            NMonths = nMonths;
        }
        public Monthly_Cardinal(Monthly_Cardinal other)
            : base(other)
        {
            DayN = other.DayN;
            NMonths = other.NMonths;
        }

        public int DayN
        {
            get { return _dayN; }
            set { _dayN = value; }
        }

        public int NMonths
        {
            get { return _nMonths; }
            set { _nMonths = value; }
        }


        public override ApplicabilityCheckEventArgs HitTest(DateTime checkTime, object callbackValue)
        {
            // Counts whole months between the start's month and the check's month, ignoring days.
            // With a start in January and a check on 15 April of the same year, this is 3; with
            // NMonths 3 the remainder is 0, and the day then decides.
            int checkMonths = checkTime.Year * 12 + checkTime.Month - (AlgorithmRange.Start.Year * 12 + AlgorithmRange.Start.Month);
            // For dates before the start month the count is negative, and the C# remainder takes
            // the dividend's sign: -3 with NMonths 3 still matches, while -1 gives -1 and fails.
            int residualMonths = checkMonths % NMonths;
            if (residualMonths == 0)
            {
                // A DayN that the check month lacks, such as 31 in April, never equals
                // checkTime.Day, so those months give no hit.
                if (checkTime.Day != DayN)
                    return new ApplicabilityCheckEventArgs(this, callbackValue, checkTime, false, string.Format("the day {0} is not the selected day of the month", checkTime.Day));

                if (NMonths == 1)
                    return new ApplicabilityCheckEventArgs(this, callbackValue, checkTime, true, string.Format("the day {0} is the selected day of the month", checkTime.Day));
                else
                    return new ApplicabilityCheckEventArgs(this, callbackValue, checkTime, true, string.Format("the day {0} is the selected day of the month, and the date {1} falls in month {2}, and this is divisible by {3}", checkTime.Day, checkTime.ToShortDateString(), checkMonths, NMonths));
            }

            return new ApplicabilityCheckEventArgs(this, callbackValue, checkTime, false, string.Format("the date {0} falls in month {1}, and this is not divisible by {2}", checkTime.ToShortDateString(), checkMonths, NMonths));
        }

        public override object Clone()
        {
            return new Monthly_Cardinal(this);
        }

        /// <summary>
        /// Anything that isn't a Monthly_Cardinal, including null, becomes null here, and this
        /// instance then compares as greater, so Equals is false.
        /// </summary>
        public override int CompareTo(object obj)
        {
            return CompareTo(obj as Monthly_Cardinal);
        }

        /// <summary>
        /// Raises a warning for each unusual setting, and an error for an interval of zero, and
        /// returns the most severe state.
        /// </summary>
        public override ValidityState IsValid(object callbackValue)
        {
            ValidityState retVal = base.IsValid(callbackValue);

            // Only days 29 to 31 are warned about; other values raise nothing here.
            switch (DayN)
            {
                case 29:
                    FireValidityCheck(new ValidityCheckEventArgs(this, callbackValue, ValidityState.Warning, string.Format("The day of the month (29) will only match February during leap years. Make sure this is what you intended")));
                    if (ValidityState.Warning > retVal) retVal = ValidityState.Warning;
                    break;
                case 30:
                    FireValidityCheck(new ValidityCheckEventArgs(this, callbackValue, ValidityState.Warning, string.Format("The day of the month (30) will never match February. Make sure this is what you intended")));
                    if (ValidityState.Warning > retVal) retVal = ValidityState.Warning;
                    break;
                case 31:
                    FireValidityCheck(new ValidityCheckEventArgs(this, callbackValue, ValidityState.Warning, string.Format("The day of the month (31) will never match February, April, June, September or November. Make sure this is what you intended")));
                    if (ValidityState.Warning > retVal) retVal = ValidityState.Warning;
                    break;
            }

            // Warns, for example, for 24, where a yearly pattern gives the same result.
            if (NMonths > 12)
            {
                FireValidityCheck(new ValidityCheckEventArgs(this, callbackValue, ValidityState.Warning, string.Format("The number of months ({0}) being skipped by this pattern is excessive for a monthly pattern. Consider using yearly to acheive the same result", NMonths)));
                if (ValidityState.Warning > retVal) retVal = ValidityState.Warning;
            }

            // Zero months would divide by zero in HitTest.
            if (NMonths == 0)
            {
                FireValidityCheck(new ValidityCheckEventArgs(this, callbackValue, ValidityState.Invalid, "The number of months cannot be 0"));
                if (ValidityState.Invalid > retVal) retVal = ValidityState.Invalid;
            }
            return retVal;
        }

        #region IComparable<Monthly_Cardinal> Members

        public int CompareTo(Monthly_Cardinal other)
        {
            if (other == null)
                return 1;

            int result;
            result = DayN.CompareTo(other.DayN);
            if (result != 0)
                return result;
            result = NMonths.CompareTo(other.NMonths);
            if (result != 0)
                return result;
            // Resolves to the base overload taking AlgorithmicDate, which compares the range and
            // then the duration.
            return base.CompareTo(other);
        }
        #endregion

        public override string ToString()
        {
            // The localized format string takes DayN as {0} and NMonths as {1}.
            return string.Format(Localize.Monthly_Cardinal_ToString_monthly__on_day__0__of_every__1__month_s_, DayN, NMonths);
        }
    }
}
