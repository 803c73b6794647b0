/*
 * Decides whether a date is a chosen ordinal day within every Nth month, counted from the start
 * month of the inherited range. A nested OrdinalDayOfMonth computes the candidate date. Its
 * applicability and validity events are re-raised through this object's own Fire methods, so
 * listeners on the monthly pattern also hear the component. HitTest first filters by month
 * interval and only then asks the component for a date. IsValid merges the base, component and
 * interval checks, keeping the most severe state.
 */
using Melmeto.Common.Resources;
using System;

namespace Melmeto.Common.DatePatterns.Algorithms
{
    [Serializable]
    public class Monthly_Ordinal
        : AlgorithmicDate, IComparable, IComparable<Monthly_Ordinal>
    {
        /// <summary>
        /// Creates the default component through the property so its events are wired; NMonths
        /// stays at 1.
        /// </summary>
        public Monthly_Ordinal()
        {
            OrdinalDayOfMonth = new OrdinalDayOfMonth();
        }

        public Monthly_Ordinal(Monthly_Ordinal other)
            : base(other)
        {
            // The component is cloned, not shared, so the copy's ordinal day can change without
            // affecting the source. Assigning through the property subscribes the copy to the
            // clone's events.
            OrdinalDayOfMonth = other.OrdinalDayOfMonth.Clone() as OrdinalDayOfMonth;
            NMonths = other.NMonths;
        }

        private OrdinalDayOfMonth _ordinalDayOfMonth;
        public OrdinalDayOfMonth OrdinalDayOfMonth
        {
            get { return _ordinalDayOfMonth; }
            set 
            { 
                // Handlers are detached from the outgoing component before the swap, so a replaced
                // component no longer raises events through this pattern. A null value leaves
                // nothing subscribed.
                if (OrdinalDayOfMonth != null)
                {
                    OrdinalDayOfMonth.ApplicabilityCheck -= OnApplicabilityCheck;
                    OrdinalDayOfMonth.ValidityCheck -= OnValidityCheck;
                }

                _ordinalDayOfMonth = value;

                if (OrdinalDayOfMonth != null)
                {
                    OrdinalDayOfMonth.ApplicabilityCheck += OnApplicabilityCheck;
                    OrdinalDayOfMonth.ValidityCheck += OnValidityCheck;
                }
            }
        }

        private int _nMonths = 1;
        public int NMonths
        {
            get { return _nMonths; }
            set { _nMonths = value; }
        }

        public override ApplicabilityCheckEventArgs HitTest(DateTime checkTime, object callbackValue)
        {
            // Month index counted from the range start, ignoring days. A November 2020 start and a
            // February 2021 check give (2021*12+2) - (2020*12+11) = 3, so with NMonths 3 the
            // remainder is 0.
            int thisMonth = ((checkTime.Year * 12) + checkTime.Month) - ((this.AlgorithmRange.Start.Year * 12) + this.AlgorithmRange.Start.Month);
            int remainder = thisMonth % NMonths;
            
            if (remainder == 0)
            {
                // The component is consulted only for months that pass the interval test.
                DateTime result = OrdinalDayOfMonth.CalculateOrdinalDate(checkTime);

                // Compared with checkTime.Date, so the time of day in checkTime plays no part.
                if (result != checkTime.Date)
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, false, 
                        string.Format("the date {0} does not match the calculated date {1}", checkTime.Date.ToShortDateString(), result.ToShortDateString())
                        );

                if (NMonths == 1)
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, true, 
                        string.Format("the date {0} matches the calculated date {1}", checkTime.Date.ToShortDateString(), result.ToShortDateString())
                        );
                else
                    return new ApplicabilityCheckEventArgs(
                        this, callbackValue, checkTime, true, 
                        string.Format("the date {0} matches the calculated date {1}, and falls in month {2}, and this is divisible by {3}", 
                        checkTime.Date.ToShortDateString(), result.ToShortDateString(), thisMonth, NMonths)
                        );
            }
            else
                return new ApplicabilityCheckEventArgs(
                    this, callbackValue, checkTime, false, 
                    string.Format("the date {0} falls in month {1}, and this is not divisible by {2}", checkTime.ToShortDateString(), thisMonth, NMonths)
                    );   
        }

        public override object Clone()
        {
            return new Monthly_Ordinal(this);
        }

        public override int CompareTo(object obj)
        {
            return this.CompareTo(obj as Monthly_Ordinal);
        }

        public override ValidityState IsValid(object callbackValue)
        {
            ValidityState result = base.IsValid(callbackValue);
            // The component may raise its own ValidityCheck events while validating; these reach
            // this pattern's listeners through OnValidityCheck.
            ValidityState odomState = OrdinalDayOfMonth.IsValid(callbackValue);
            if (odomState > result)
                result = odomState;

            // Zero months would divide by zero in HitTest.
            if (NMonths == 0)
            {
                FireValidityCheck(new ValidityCheckEventArgs(
                     this, callbackValue, ValidityState.Invalid, "The number of months cannot be 0"
                    ));
                if (ValidityState.Invalid > result)
                    result = ValidityState.Invalid;
            }

            // More than 12 months only warns; the pattern still evaluates.
            if (NMonths > 12)
            {
                FireValidityCheck(new ValidityCheckEventArgs(
                     this, callbackValue, ValidityState.Warning,
                        string.Format("The number of months ({0}) being skipped by this pattern is excessive for a monthly pattern. Consider using yearly to acheive the same result", NMonths)
                    ));
                if (ValidityState.Warning > result)
                    result = ValidityState.Warning;
            }

            return result;
        }

        public int CompareTo(Monthly_Ordinal other)
        {
            if (other == null) return 1;

            // Keys in order: ordinal day, then interval, then the base comparison.
            int result = OrdinalDayOfMonth.CompareTo(other.OrdinalDayOfMonth);
            if (result != 0) return result;

            result = NMonths.CompareTo(other.NMonths);
            if (result != 0) return result;

            return base.CompareTo(other);
        }

        /// <summary>
        /// Passes the component's event argument on unchanged through the inherited
        /// FireApplicabilityCheck.
        /// </summary>
        private void OnApplicabilityCheck(object sender, ApplicabilityCheckEventArgs e)
        {
            FireApplicabilityCheck(e);
        }

        private void OnValidityCheck(object sender, ValidityCheckEventArgs e)
        {
            FireValidityCheck(e);
        }

        public override string ToString()
        {
            return string.Format(Localize.Monthly_Ordinal_ToString_monthly__on__0__of_every__1__month_s_, OrdinalDayOfMonth.ToString(), NMonths);
        }
    }
}
