/*
 * Base for recurring date patterns that are limited to a date range. A check first asks
 * AlgorithmRange whether the time falls inside it. It then calls the derived HitTest for each day
 * in a window around the check date and shifts each hit to the start time of day of the range.
 * Finally it looks for a hit whose span of AlgorithmDuration covers the check time. Results are
 * reported through ApplicabilityCheck, which also relays events from AlgorithmRange, and equality
 * goes through the derived CompareTo(object).
 */
using System;
using System.Xml.Serialization;
using Melmeto.Common.DatePatterns.Algorithms;
using System.Collections.Generic;

namespace Melmeto.Common.DatePatterns
{
	/// <summary>
	/// The XmlInclude list names the derived types XmlSerializer may meet when a value is declared
	/// as this abstract type.
	/// </summary>
	[Serializable]
    [XmlInclude(typeof(Daily_EveryNDays))]
    [XmlInclude(typeof(Monthly_Ordinal))]
    [XmlInclude(typeof(Monthly_Cardinal))]
    [XmlInclude(typeof(Yearly_Ordinal))]
    [XmlInclude(typeof(Daily_EveryWeekday))]
    [XmlInclude(typeof(Yearly_Cardinal))]
    [XmlInclude(typeof(Daily_EveryWeekendDay))]
    [XmlInclude(typeof(Weekly_EveryNWeeksOn))]
    public abstract class AlgorithmicDate : IApplicabilityCheck, IValidityCheck, ICloneable, IComparable, IEquatable<AlgorithmicDate>
    {
        public event ApplicabilityCheckEventHandler ApplicabilityCheck;
        public event ValidityCheckEventHandler ValidityCheck;

        /// <summary>
        /// The field initializer bypasses the property setter, so no handlers are attached to this
        /// range; the constructors assign through AlgorithmRange to hook them.
        /// </summary>
        private DateRange _algorithmRange = new DateRange();
        private TimeSpan _algorithmDuration = TimeSpan.FromDays(1);


        /// <summary>
        /// Assigning through the setter replaces the initializer's range with one whose events are
        /// relayed.
        /// </summary>
        protected AlgorithmicDate() { AlgorithmRange = new DateRange(); }

        protected AlgorithmicDate(DateRange algorithmRange, TimeSpan algorithmDuration)
        {
            AlgorithmRange = algorithmRange;
            AlgorithmDuration = algorithmDuration;
        }

        protected AlgorithmicDate(AlgorithmicDate other)
        {
            // Clones the range so that the copy subscribes to its own DateRange instead of sharing
            // the other's.
            AlgorithmRange = other.AlgorithmRange.Clone() as DateRange;
            AlgorithmDuration = other.AlgorithmDuration;
        }


        public DateRange AlgorithmRange
        {
            get { return _algorithmRange; }
            set
            {
                // Unhooks the relay from the old range before hooking the new one, so a replaced
                // range no longer raises events through this object; a null range is allowed and
                // gets no handlers.
                if (AlgorithmRange != null)
                {
                    AlgorithmRange.ApplicabilityCheck -= OnApplicabilityCheck;
                    AlgorithmRange.ValidityCheck -= OnValidityCheck;
                }

                _algorithmRange = value;

                if (AlgorithmRange != null)
                {
                    AlgorithmRange.ApplicabilityCheck += OnApplicabilityCheck;
                    AlgorithmRange.ValidityCheck += OnValidityCheck;
                }
            }
        }

        /// <summary>
        /// The duration is persisted only through AlgorithmTicks, as a plain tick count.
        /// </summary>
        [XmlIgnore]
        public TimeSpan AlgorithmDuration
        {
            get { return _algorithmDuration; }
            set { _algorithmDuration = value; }
        }

        public long AlgorithmTicks
        {
            get { return _algorithmDuration.Ticks; }
            set { _algorithmDuration = new TimeSpan(value); }
        }

        private DateRange CalculateWorstPossibleRange(DateTime checkTime)
        {
            // Rounds the duration up to whole days and spreads that much on either side of the
            // check day, since a hit that far back can still cover it. For 36 hours the remainder
            // is 12 hours and the offset is 48 hours, so a check on day D gives D-2 to D+2, with
            // D+3 passed as the end.
            long durationTicks = AlgorithmDuration.Ticks % TimeSpan.TicksPerDay;
            TimeSpan durationOffsetTime = new TimeSpan(AlgorithmDuration.Ticks + (durationTicks == 0 ? 0 : TimeSpan.TicksPerDay - durationTicks));
            DateTime maxWorstCaseEnd = checkTime.Add(durationOffsetTime);
            DateTime minWorstCaseStart = checkTime.Add(durationOffsetTime.Negate());


            // A negative offset, as for a duration of minus one day, would put the end before the
            // start, so the two are swapped.
            if (maxWorstCaseEnd < minWorstCaseStart)
                return new DateRange(maxWorstCaseEnd, minWorstCaseStart.AddDays(1));

            return new DateRange(minWorstCaseStart, maxWorstCaseEnd.AddDays(1));
        }

        public List<ApplicabilityCheckEventArgs> GenerateHitResults(DateRange range, object callbackValue)
        {
            List<ApplicabilityCheckEventArgs> hits = new List<ApplicabilityCheckEventArgs>();

            // Steps one day at a time from the window start while the window still contains the
            // day; since the window starts at midnight, each step lands on a midnight.
            for (DateTime current = range.Start; range.IsApplicable(current); current = current.AddDays(1))
            {
                ApplicabilityCheckEventArgs result = HitTest(current, callbackValue);
                if (result != null)
                {
                    // HitTest is handed midnights, so the time of day of the range start is added
                    // to place each hit at the pattern's start time, for example 09:30 on each hit
                    // day.
                    result.CheckTime += (AlgorithmRange.Start - AlgorithmRange.Start.Date);
                    hits.Add(result);
                }
            }

            return hits;
        }

        private bool EvaluateHitResultsForSuccess(List<ApplicabilityCheckEventArgs> algorithmHits, DateTime checkTime)
        {
            foreach (ApplicabilityCheckEventArgs hit in algorithmHits)
            {
                if (hit.IsApplicable)
                {
                    DateRange effectiveApplicabilityRange = new DateRange(hit.CheckTime, AlgorithmDuration);
                    if (effectiveApplicabilityRange.IsApplicable(checkTime))
                    {
                        // The hit's arguments are changed to carry the time that was asked about
                        // before they are raised, and the search stops at the first covering hit.
                        hit.CheckTime = checkTime;
                        FireApplicabilityCheck(hit);
                        return true;
                    }
                }
            }

            return false;
        }

        private bool EvaluateHitResultsForFailure(List<ApplicabilityCheckEventArgs> algorithmHits, DateTime checkTime)
        {
            foreach (ApplicabilityCheckEventArgs hit in algorithmHits)
            {
                // Reached only when no passing hit covers the check time, to report the reason of
                // the first failing hit that does; the caller returns false either way.
                if (!hit.IsApplicable)
                {
                    DateRange effectiveApplicabilityRange = new DateRange(hit.CheckTime, AlgorithmDuration);
                    if (effectiveApplicabilityRange.IsApplicable(checkTime))
                    {
                        hit.CheckTime = checkTime;
                        FireApplicabilityCheck(hit);
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsApplicable(DateTime checkTime, object callbackValue)
        {
            if (!AlgorithmRange.IsApplicable(checkTime, callbackValue))
                return false;

            DateRange worstPossibleRange = CalculateWorstPossibleRange(checkTime.Date);
            List<ApplicabilityCheckEventArgs> algorithmHits = GenerateHitResults(worstPossibleRange, callbackValue);

            // An empty list means HitTest returned null for every day in the window.
            if (algorithmHits.Count == 0)
            {
                FireApplicabilityCheck(new ApplicabilityCheckEventArgs(this, callbackValue, checkTime, false, string.Format("there are no suitable dates between {0} and {1}", worstPossibleRange.Start, worstPossibleRange.EffectiveEnd)));
                return false;
            }

            if (EvaluateHitResultsForSuccess(algorithmHits, checkTime))
                return true;

            if (EvaluateHitResultsForFailure(algorithmHits, checkTime))
                return false;

            // No hit of either kind covers the check time, so nothing is raised and the answer is
            // false.
            return false;
        }

        public bool IsApplicable(DateTime checkTime)
        {
            return IsApplicable(checkTime, null);
        }

        public virtual ValidityState IsValid(object callbackValue)
        {
            // The base has nothing to check; derived classes start from this Valid and raise it.
            ValidityState retVal = ValidityState.Valid;

            return retVal;
        }

        protected int CompareTo(AlgorithmicDate other)
        {
            // A null other sorts this instance first.
            if (other == null)
                return -1;

            int iRetVal = AlgorithmRange.CompareTo(other.AlgorithmRange);
            if (iRetVal != 0)
                return iRetVal;

            return AlgorithmDuration.CompareTo(other.AlgorithmDuration);
        }

        public abstract ApplicabilityCheckEventArgs HitTest(DateTime test, object callbackValue);
        public abstract object Clone();
        public abstract int CompareTo(object obj);
        public override int GetHashCode() { return base.GetHashCode(); }
        public abstract override string ToString();

        protected void FireApplicabilityCheck(ApplicabilityCheckEventArgs args)
        {
            if (ApplicabilityCheck != null)
                ApplicabilityCheck(this, args);
        }

        protected void FireValidityCheck(ValidityCheckEventArgs args)
        {
            if (ValidityCheck != null)
                ValidityCheck(this, args);
        }

        private void OnApplicabilityCheck(object sender, ApplicabilityCheckEventArgs e)
        {
            // Relays range events with this object as the sender.
            if (ApplicabilityCheck != null)
                ApplicabilityCheck(this, e);
        }

        private void OnValidityCheck(object sender, ValidityCheckEventArgs e)
        {
            if (ValidityCheck != null)
                ValidityCheck(this, e);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AlgorithmicDate);
        }

        #region IEquatable<AlgorithmicDate> Members

        public bool Equals(AlgorithmicDate other)
        {
            if (other == null)
                return false;

            // Passing the argument as object selects the abstract CompareTo(object), so the
            // derived class compares its own settings and not only the range and duration compared
            // by the protected overload.
            object otherObject = other;
            return CompareTo(otherObject) == 0;
        }
        #endregion
    }
}
