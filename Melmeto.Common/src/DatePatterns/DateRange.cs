using System;
using System.Xml.Serialization;

namespace Melmeto.Common.DatePatterns
{
    public delegate void ApplicabilityCheckEventHandler(object sender, ApplicabilityCheckEventArgs e);
    public delegate void ValidityCheckEventHandler(object sender, ValidityCheckEventArgs e);

    /// <summary>
    /// DateRange defines a time range where the start and End times are usually on the
    /// same day, although this is not essential.
    /// </summary>
    [Serializable]
    public class DateRange : IApplicabilityCheck, IValidityCheck, ICloneable, IEquatable<DateRange>, IComparable, IComparable<DateRange>
    {
        /// <summary>
        /// Represents a method to be invoked when the IsApplicable method is called.
        /// </summary>
        public event ApplicabilityCheckEventHandler ApplicabilityCheck;
        /// <summary>
        /// Represents a method to be invoked when the IsValid method is called.
        /// </summary>
        public event ValidityCheckEventHandler ValidityCheck;

        /// <summary>
        /// Start and end are both taken from DateTime.Now, so a default range covers the local day
        /// in which the object was created.
        /// </summary>
        private DateTime _start = DateTime.Now.Date;
        private DateTime _end = DateTime.Now.Date.AddDays(1);
        /// <summary>
        /// The end is ignored until it is switched on, so a range built from a start alone runs on
        /// without limit.
        /// </summary>
        private bool _endApplicable = false;

        /// <summary>
        /// Initialises the range to cover the current day; from midnight last night to midnight tonight.
        /// </summary>
        public DateRange()
        {
        }

        /// <summary>
        /// Creates a range for the specified start time with no defined end, the range
        /// is from the start until the end of time.
        /// </summary>
        /// <param name="start">The fixed start time of the range.</param>
        public DateRange(DateTime start)
        {
            // Only the start is set, so the default end of tomorrow at midnight stays stored but
            // inactive while EndApplicable is false.
            Start = start;
        }

        /// <summary>
        /// Creates a range with a fixed start and a fixed end.
        /// </summary>
        /// <param name="start">The fixed start time of the range.</param>
        /// <param name="end">The fixed end time of the range.</param>
        public DateRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
            // The end is switched on explicitly because the End setter leaves EndApplicable
            // unchanged.
            EndApplicable = true;
        }

        /// <summary>
        /// Initialises the range with a start and timespan.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="span"></param>
        public DateRange(DateTime start, TimeSpan span)
        {
            Start = start;
            // The TimeSpan setter fixes the end and switches it on, so this range is bounded.
            TimeSpan = span;
        }

        /// <summary>
        /// Initialises the range with a start and timespan.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="ticks"></param>
        public DateRange(DateTime start, long ticks)
        {
            Start = start;
            // Ticks are read as a TimeSpan, so 864000000000 ticks makes a one-day range.
            TimeSpan = new TimeSpan(ticks);
        }

        /// <summary>
        /// The copy takes the stored End even when it is inactive, so the stored value carries over
        /// to the copy.
        /// </summary>
        public DateRange(DateRange other)
        {
            Start = other.Start;
            End = other.End;
            EndApplicable = other.EndApplicable;
        }

        /// <summary>
        /// The fixed Start time of the range.
        /// </summary>
        public DateTime Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
            }
        }

        /// <summary>
        /// The fixed End time of the range.
        /// </summary>
        public DateTime End
        {
            get
            {
                return _end;
            }
            set
            {
                _end = value;
            }
        }

        /// <summary>
        /// The end date value if the end is applicable, otherwise <see cref="DateTime.MaxValue"/>.
        /// </summary>
        public DateTime EffectiveEnd
        {
            get
            {
                if (EndApplicable)
                    return End;
                else
                    return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// If true the range will end at the set <see cref="End"/>, otherwise the range will continue
        /// until the end of time.
        /// </summary>
        public bool EndApplicable
        {
            get
            {
                return _endApplicable;
            }
            set
            {
                _endApplicable = value;
            }
        }

        /// <summary>
        /// Returns true if the start and end time are equal. It's important not to continue to test if a
        /// date/time falls within this date range, because of the way it defines the range, the scenario
        /// will always fail.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Start is compared with EffectiveEnd, so a range with no end is empty only when
                // Start is DateTime.MaxValue. A start after the end also counts as empty.
                return (Start >= EffectiveEnd);
            }
        }

        /// <summary>
        /// The <see cref="TimeSpan"/> between the <see cref="Start"/> and <see cref="End"/>.
        /// </summary>
        [XmlIgnore]
        public TimeSpan TimeSpan
        {
            get
            {
                // With no end, this is the time from Start up to DateTime.MaxValue.
                return (EffectiveEnd - Start);
            }
            set
            {
                // Zero ticks go to the else branch, which gives the same result as adding zero:
                // both ends equal Start.
                if (value.Ticks > 0)
                {
                    End = Start + value;
                }
                else
                {
                    // A negative span moves Start back and puts End at the old start. For example,
                    // a start of 10:00 with a span of -2h gives 08:00 to 10:00.
                    End = Start;
                    Start += value; // Negative value.
                }
                EndApplicable = true;
            }
        }

        /// <summary>
        /// Compares two different ranges to return a range that fits within both.
        /// </summary>
        /// <param name="min">The range to compare with.</param>
        /// <returns>The largest range that matches for Start and End times.</returns>
        public DateRange Min(DateRange min)
        {
            // The result always has an active end, even when neither input has one, in which case
            // the end is DateTime.MaxValue. If the ranges do not overlap, Start ends up after End
            // and IsValid reports the result as Invalid.
            return new DateRange((Start > min.Start) ? Start : min.Start, (EffectiveEnd < min.EffectiveEnd) ? EffectiveEnd : min.EffectiveEnd);
        }

        /// <summary>
        /// Compares two different ranges to return a range that covers both ranges.
        /// </summary>
        /// <param name="max">The other range to compare with.</param>
        /// <returns>The largest range that matches for Start and End times.</returns>
        public DateRange Max(DateRange max)
        {
            // The result always has an active end, which is DateTime.MaxValue if either input has
            // no end. Ranges that are far apart also span the gap between them.
            return new DateRange((Start < max.Start) ? Start : max.Start, (EffectiveEnd > max.EffectiveEnd) ? EffectiveEnd : max.EffectiveEnd);
        }


        /// <summary>
        /// Determines whether a specified date and time falls between the start and end <see cref="DateTime">times</see>.
        /// </summary>
        /// <param name="checkTime">The <see cref="DateTime"/> to check.</param>
        /// <returns>true if the time is between Start and End.</returns>
        public bool IsApplicable(DateTime checkTime, object callbackValue)
        {
            
            // An unbounded range tests only the start. A bounded range is half-open, so a time
            // equal to End is not applicable.
            if (EndApplicable == false)
            {
                bool applies = checkTime >= Start;

                // Handlers run before the result is returned and receive a description of the
                // outcome.
                if (ApplicabilityCheck != null)
                    ApplicabilityCheck(this, new ApplicabilityCheckEventArgs(this, callbackValue, checkTime, applies
                        , string.Format("the date {0} is {1} the start of the range {2}", checkTime, applies ? "after" : "before", Start)));

                return applies;
            }
            else
            {
                // When Start is equal to or after End, no time can pass this test.
                var applies = checkTime >= Start && checkTime < End;

                if (ApplicabilityCheck != null)
                    ApplicabilityCheck(this, new ApplicabilityCheckEventArgs(this, callbackValue, checkTime, applies
                        , string.Format("the date {0} {1} between the range {2} and {3}", checkTime, applies ? "is" : "is not", Start, End)));

                return applies;
            }
        }

        /// <summary>
        /// Determines whether a specified date and time falls between the start and end <see cref="DateTime">times</see>.
        /// </summary>
        /// <param name="checkTime">The <see cref="DateTime"/> to check.</param>
        /// <returns>true if the time is between Start and End.</returns>
        public bool IsApplicable(DateTime checkTime)
        {
            return IsApplicable(checkTime, null);
        }

        #region ICloneable Members

        /// <summary>
        /// Creates an independent copy of this range.
        /// </summary>
        /// <returns>The cloned range.</returns>
        public Object Clone()
        {
            return new DateRange(this);
        }

        #endregion

        #region IEquatable<DateRange> Members


        /// <summary>
        /// Equality compares the stored End but ignores EndApplicable. CompareTo uses EffectiveEnd,
        /// so two ranges can be Equal and still compare as nonzero.
        /// </summary>
        public bool Equals(DateRange other)
        {
            if (other == null)
                return false;

            if (!this.Start.Equals(other.Start)) return false;
            return (this.End.Equals(other.End));
        }

        #endregion

        #region IComparable Members


        /// <summary>
        /// Compares two time ranges.
        /// </summary>
        /// <param name="obj">The other range to compare to.</param>
        /// <returns>zero if the ranges are the same. if the start time is before the first then negative,
        /// if the start time is equal then negative if the end time is before the first and positive if
        /// it's after.</returns>
        public int CompareTo(Object obj)
        {
            return CompareTo(obj as DateRange);
        }

        #endregion

        #region IComparable<DateRange> Members

        public int CompareTo(DateRange other)
        {
            // A null argument sorts before this range.
            if (other == null)
                return 1;

            int result = Start.CompareTo(other.Start);
            if (result != 0)
                return result;

            return EffectiveEnd.CompareTo(other.EffectiveEnd);
        }

        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            return this.Equals(obj as DateRange);
        }

        public override int GetHashCode()
        {
            // The hash uses the stored End so that it matches Equals.
            return (Start.GetHashCode() * End.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("range {0}-{1}", Start, EffectiveEnd);
        }

        #endregion

        #region IValidityCheck Members

        /// <summary>
        /// Determines if this date pattern is valid or warns if it's obvious at build time that something is wrong.
        /// </summary>
        /// <returns>Validity state, pattern is valid, is not valid, or will have a problem.</returns>
        public ValidityState IsValid(object callbackValue)
        {
            // An unbounded range is checked against DateTime.MaxValue, so it is never Invalid
            // here.
            if (Start > EffectiveEnd)
            {
                if (ValidityCheck != null)
                    ValidityCheck(this, new ValidityCheckEventArgs(this, callbackValue, ValidityState.Invalid, "The start time is after the end time."));

                return ValidityState.Invalid;
            }

            // This is reached only when Start equals EffectiveEnd, because the greater-than case
            // has already returned.
            if (IsEmpty)
            {
                if (ValidityCheck != null)
                    ValidityCheck(this, new ValidityCheckEventArgs(this, callbackValue, ValidityState.Warning, "The range is not effective because the start and end times are equal."));

                return ValidityState.Warning;
            }

            return ValidityState.Valid;
        }

        #endregion

        #region Static methods

        public static DateRange Today
        {
            get
            {
                DateTime today = DateTime.Now.Date;
                return new DateRange(today, today.AddDays(1));
            }
        }

        public static DateRange Yesterday
        {
            get
            {
                return new DateRange(DateTime.Now.Date.AddDays(-1), DateTime.Now.Date);
            }
        }

        public static DateRange Empty
        {
            get
            {
                // Both ends are DateTime.MinValue and the end is active, so IsEmpty is true and
                // IsValid returns Warning.
                return new DateRange(DateTime.MinValue, DateTime.MinValue);
            }
        }

        public static DateRange CreateRange(int year, int month)
        {
            DateTime start = new DateTime(year, month, 1);
            // The end is the first of the next month and is exclusive, so the range covers exactly
            // that month. For example, (2020, 2) gives Feb 1 to Mar 1.
            return new DateRange(start, start.AddMonths(1));
        }
        
        #endregion
    }
}
