/*
 * Wraps one AlgorithmicDate schedule and delegates applicability, validity, cloning and ordering
 * to it. The schedule's events are re-raised with the pattern as sender. The DateSchedule setter
 * keeps those subscriptions on whichever schedule is current. A new pattern starts with a
 * Daily_EveryNDays schedule, whose HitTest matches every day.
 */
using System;
using System.Diagnostics;

namespace Melmeto.Common.DatePatterns
{
    [Serializable]
    public class DatePattern : IApplicabilityCheck, IValidityCheck, ICloneable, IComparable, IComparable<DatePattern>
    {
        public event ApplicabilityCheckEventHandler ApplicabilityCheck;
        public event ValidityCheckEventHandler ValidityCheck;

        private AlgorithmicDate _dateSchedule;

        public DatePattern()
        {
            this.DateSchedule = new Algorithms.Daily_EveryNDays();
        }

        /// <summary>
        /// Clones the schedule so the copy does not share it; subscribers to the source's events
        /// are not carried over.
        /// </summary>
        public DatePattern(DatePattern other)
        {
            DateSchedule = other.DateSchedule.Clone() as AlgorithmicDate;
        }

        public AlgorithmicDate DateSchedule
        {
            get { return _dateSchedule; }
            set 
            {
                // Unsubscribing before the swap stops an old schedule from raising events through
                // this pattern.
                if (DateSchedule != null)
                {
                    DateSchedule.ApplicabilityCheck -= OnApplicabilityCheck;
                    DateSchedule.ValidityCheck -= OnValidityCheck;
                }

                _dateSchedule = value;
                
                if (DateSchedule != null)
                {
                    DateSchedule.ApplicabilityCheck += OnApplicabilityCheck;
                    DateSchedule.ValidityCheck += OnValidityCheck;
                }
            }

        
        }
        public bool IsApplicable(DateTime checkTime, object callbackValue)
        {
            // DateSchedule must be set; a null schedule throws NullReferenceException here.
            if (!DateSchedule.IsApplicable(checkTime, callbackValue))
                return false;
            return true;
        }

        public bool IsApplicable(DateTime checkTime)
        {
            return this.IsApplicable(checkTime, null);
        }

        public object Clone()
        {
            return new Melmeto.Common.DatePatterns.DatePattern(this);
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo(obj as DatePattern);
        }

        public int CompareTo(DatePattern other)
        {
            if (other == null) return 1;
            // The object overload dispatches to the schedule's own typed comparison. When the two
            // schedules are different algorithm types, the cast inside yields null and the result
            // is 1.
            int result = DateSchedule.CompareTo((object)other.DateSchedule);
            if (result != 0) return result;

            return result;
        }

        private void OnApplicabilityCheck(object sender, ApplicabilityCheckEventArgs e)
        {
            // Re-raised with the pattern as sender, and the event argument is unchanged.
            if (ApplicabilityCheck != null)
                ApplicabilityCheck(this, e);
        }

        private void OnValidityCheck(object sender, ValidityCheckEventArgs e)
        {
            if (ValidityCheck != null)
                ValidityCheck(this, e);
        }

        public ValidityState IsValid(object callbackValue)
        {
            // Starts at Valid and rises to the schedule's state when that is more severe.
            ValidityState result = ValidityState.Valid;

            ValidityState dateScheduleState = DateSchedule.IsValid(callbackValue);
            if (dateScheduleState > result)
                result = dateScheduleState;

            return result;
        }

        /// <summary>
        /// Shared by every pattern; its level is read from the application configuration under the
        /// name DatePatternDiags.
        /// </summary>
        public static TraceSwitch DatePatternDiags = new TraceSwitch("DatePatternDiags", "Date pattern diagnostics");
    }
}
