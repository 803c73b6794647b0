using System;

namespace Melmeto.PolicyProcessingEngine
{
    /// <summary>
    /// A weekly schedule telling the Policy Processing Engine at which times, within
    /// a date range, a <see cref="Policy"/> applies.
    /// </summary>
    public class WeeklySchedule : PPEObject
    {
        #region Property Names
        /// <summary>Property name container.</summary>
        public struct PropertyNames
        {
            public static readonly string ScheduleName = "Policy.DateApplicability.WeeklySchedule.Name";
            public static readonly string RangeFrom = "Policy.DateApplicability.WeeklySchedule.Range.From";
            public static readonly string RangeTo = "Policy.DateApplicability.WeeklySchedule.Range.To";
            public static readonly string ScheduleGrid = "Policy.DateApplicability.WeeklySchedule.Grid";
        }
        #endregion

        #region DailySchedule
        /// <summary>
        /// The WeeklySchedule stores its instructions in a bitmap encoded string.  Each
        /// day of the week contains an instance of this class that allows the user of
        /// the class to view and modify the bitmap as processed bytes.
        /// </summary>
        public class DailySchedule
        {
            /// <summary>
            /// The array holds 36 bytes, which is 288 bits: one bit per five-minute slot of a
            /// 24-hour day. Every bit starts set, so a new day applies at all times.
            /// </summary>
            private byte[] _data = new byte[36] {0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff,
                0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff,
                0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff};

            /// <summary>
            /// Slot n is bit n % 8 of byte n / 8, least significant bit first. Valid slots are 0 to
            /// 287; anything else indexes past the 36-byte array and throws.
            /// </summary>
            private bool isApplicable(int whichFiveMinute)
            {
                int byteOffset = whichFiveMinute / 8;
                int bitOffset = whichFiveMinute - byteOffset * 8;
                return (_data[byteOffset] & (0x01 << bitOffset)) != 0;
            }

            /// <summary>
            /// This uses the same bit layout as the private isApplicable. Setting or clearing one
            /// slot leaves the other seven bits in its byte unchanged.
            /// </summary>
            private void setApplicability(int whichFiveMinute, bool set)
            {
                int byteOffset = whichFiveMinute / 8;
                int bitOffset = whichFiveMinute - byteOffset * 8;

                if (set)
                    _data[byteOffset] |= (byte)(0x01 << bitOffset);
                else
                    _data[byteOffset] &= (byte)(~(0x01 << bitOffset));
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="DailySchedule"/> class.
            /// </summary>
            public DailySchedule()
            {

            }

            /// <summary>
            /// Returns a serialized string representing this objects state.
            /// </summary>
            /// <value>The serialization data.</value>
            public string SerializationData
            {
                // Each byte becomes two uppercase hex digits, so the result is always 72
                // characters long.
                get
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    for (int i = 0; i < 36; i++)
                    {
                        sb.AppendFormat("{0:X2}", _data[i]);
                    }
                    return sb.ToString();
                }

                // The value must hold at least 72 hex characters. A shorter or null string throws
                // before all 36 bytes are written, leaving a partly updated day.
                set
                {
                    for (int i = 0; i < 36; i++)
                    {
                        _data[i] = (byte)Convert.ToByte(value.Substring(i * 2, 2), 16);
                    }
                }
            }

            /// <summary>
            /// Determines the optimal granularity of this instance as represented by the
            /// representation bitmap.
            /// </summary>
            /// <value>The optimal granularity.</value>
            public GranularityValue OptimalGranularity
            {
                // This tries the coarsest block size first. A size wins when no block at that size
                // mixes set and cleared slots.
                get
                {
                    int i;

                    //optimal size is 1 hour?
                    for (i = 0; i < 24; i++)
                    {
                        //null is question mark, meaning mixed
                        if (isApplicable(i, GranularityValue.SixtyMinutes) == null)
                            break;
                    }

                    if (i == 24)
                        return GranularityValue.SixtyMinutes;

                    //optimal size is 30 minute?
                    for (i = 0; i < 48; i++)
                    {
                        //null is question mark, meaning mixed
                        if (isApplicable(i, GranularityValue.ThirtyMinutes) == null)
                            break;
                    }

                    if (i == 48)
                        return GranularityValue.ThirtyMinutes;

                    //optimal size is 20 mintute?
                    for (i = 0; i < 72; i++)
                    {
                        //null is question mark, meaning mixed
                        if (isApplicable(i, GranularityValue.TwentyMinutes) == null)
                            break;
                    }

                    if (i == 72)
                        return GranularityValue.TwentyMinutes;

                    //optimal size is 15 minute?
                    for (i = 0; i < 96; i++)
                    {
                        //null is question mark, meaning mixed
                        if (isApplicable(i, GranularityValue.FifteenMinutes) == null)
                            break;
                    }

                    if (i == 96)
                        return GranularityValue.FifteenMinutes;

                    //optimal size is 10 minute?
                    for (i = 0; i < 144; i++)
                    {
                        //null is question mark, meaning mixed
                        if (isApplicable(i, GranularityValue.TenMinutes) == null)
                            break;
                    }

                    if (i == 144)
                        return GranularityValue.TenMinutes;

                    return GranularityValue.FiveMinutes;
                }
            }

            /// <summary>
            /// For a given DateTime object, returns whether or not the schedule does
            /// applies.
            /// </summary>
            /// <param name="dtTest">The NonLocalizable.dt test.</param>
            /// <returns></returns>
            public bool isApplicable(DateTime dtTest)
            {
                // This is the minute of the day, from 0 to 1439. Dividing by 5 gives the slot
                // index: 13:47 is minute 827, which is slot 165. Seconds are ignored.
                int whichFiveMinute = dtTest.Hour * 60 + dtTest.Minute;
                int whichByte = whichFiveMinute / 5;
                return isApplicable(whichByte);
            }

            /// <summary>
            /// Determines whether this schedule applies for a given granularity and
            /// column of time (0-12).
            /// </summary>
            /// <param name="col">The col.</param>
            /// <param name="granularity">The granularity of each column.</param>
            /// <returns>null corresponds to mixed</returns>
            public bool? isApplicable(int col, GranularityValue granularity)
            {
                // The col argument counts blocks of the given granularity. For example, col 3 at
                // TwentyMinutes starts at slot 12 and spans 4 slots, 12 to 15. Valid cols run up
                // to 1440 / granularity - 1.
                int whichFiveMinute = (col * (int)granularity) / 5;
                int len = (int)granularity / 5;

                bool value = isApplicable(whichFiveMinute);
                // The loop compares every slot in the block with the first one. Any difference
                // yields null, meaning the block is mixed.
                for (int i = whichFiveMinute + len, j = whichFiveMinute; j < i; j++)
                {
                    if (isApplicable(j) != value)
                        return null; //null is question mark, meaning mixed
                }

                return value;
            }

            /// <summary>
            /// Sets the intereted state of a column within this schedule according to a passed in
            /// granularity value.
            /// </summary>
            /// <param name="col">The col.</param>
            /// <param name="granularity">The granularity.</param>
            /// <param name="set">if set to <c>true</c> [set].</param>
            public void setApplicability(int col, GranularityValue granularity, bool set)
            {
                // This uses the same block arithmetic as isApplicable(col, granularity). Every
                // slot in the block is overwritten with the same value.
                int whichFiveMinute = (col * (int)granularity) / 5;
                int len = (int)granularity / 5;

                for (int i = whichFiveMinute + len, j = whichFiveMinute; j < i; j++)
                {
                    setApplicability(j, set);
                }
            }
        }
        #endregion

        #region ScheduleGrid
        /// <summary>
        /// An object holding the days of a <see cref="WeeklySchedule"/> object,
        /// coresponding to behavior per-DayOfWeek.
        /// </summary>
        public class ScheduleGrid : System.ICloneable
        {
            /// <summary>
            /// There is one DailySchedule per day, indexed by the DayOfWeek numeric value, so
            /// Sunday is 0 and Saturday is 6.
            /// </summary>
            private DailySchedule[] _scheduleData = new DailySchedule[]{new DailySchedule(), new DailySchedule(),
                                                                        new DailySchedule(), new DailySchedule(),
                                                                        new DailySchedule(), new DailySchedule(),
                                                                        new DailySchedule()};

            /// <summary>
            /// Initializes a new instance of the <see cref="ScheduleGrid"/> class.
            /// </summary>
            public ScheduleGrid()
            {

            }
            #region ICloneable Members

            /// <summary>
            /// Create an exact copy of the <see cref="ScheduleGrid"/>
            /// </summary>
            /// <param name="other">The other.</param>
            public ScheduleGrid(ScheduleGrid other)
            {
                // Copying goes through the hex strings, so the new grid shares no byte arrays with
                // other.
                for (int i = 0; i < 7; i++)
                {
                    _scheduleData[i].SerializationData = other._scheduleData[i].SerializationData;
                }
            }

            /// <summary>
            /// Returns a serialized string representing this objects state.
            /// </summary>
            /// <value>The serialization data.</value>
            public string SerializationData
            {
                // This concatenates the seven 72-character days, Sunday first, into 504
                // characters.
                get
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    for (int i = 0; i < 7; i++)
                    {
                        sb.Append(_scheduleData[i].SerializationData);
                    }

                    return sb.ToString();
                    
                }

                set
                {
                    // A null or empty value leaves the current grid unchanged. Any other value
                    // shorter than 504 characters throws from Substring.
                    if (!string.IsNullOrEmpty(value))
                    {
                        // The offset agrees with the size returned from _scheduleData[i].
                        for (int i = 0; i < 7; i++)
                        {
                            _scheduleData[i].SerializationData = value.Substring(i * 72, 72);
                        }
                    }
                }
            }

            /// <summary>
            /// Computes the most optimal less dense granularity presentable by all scheduling
            /// blocks.
            /// </summary>
            /// <value>The optimal granularity.</value>
            public GranularityValue OptimalGranularity
            {
                get
                {
                    // GranularityValue compares by its minute value, so taking the smallest across
                    // the days picks the finest size that every day needs.
                    GranularityValue lowest = GranularityValue.SixtyMinutes;
                    for (int i = 0; i < 7; i++)
                    {
                        if (_scheduleData[i].OptimalGranularity < lowest)
                            lowest=_scheduleData[i].OptimalGranularity;
                    }

                    return lowest;
                }
            }

            /// <summary>
            /// For a given DateTime object, returns whether or not the schedule applies.
            /// </summary>
            /// <param name="dtTest">The NonLocalizable.dt test.</param>
            /// <returns></returns>
            public bool isApplicable(DateTime dtTest)
            {
                // The day comes from dtTest's own DayOfWeek; no time-zone conversion is made here.
                return _scheduleData[(int)dtTest.DayOfWeek].isApplicable(dtTest);
            }

            /// <summary>
            /// Determines whether this schedule applies for a given day of week, granularity
            /// and column of time (0-12).
            /// </summary>
            /// <param name="dw">The day of the week.</param>
            /// <param name="col">The col.</param>
            /// <param name="granularity">The granularity of each column.</param>
            /// <returns>null corresponds to mixed</returns>
            public bool? isApplicable(DayOfWeek dw, int col, GranularityValue granularity)
            {
                return _scheduleData[(int)dw].isApplicable(col, granularity);
            }

            /// <summary>
            /// Modify the setting of a column given a day of week, granularity, and column
            /// within the day.
            /// </summary>
            /// <param name="dw">The day of the week.</param>
            /// <param name="col">The col.</param>
            /// <param name="granularity">The granularity.</param>
            /// <param name="set">if set to <c>true</c> [set].</param>
            public void setApplicability(DayOfWeek dw, int col, GranularityValue granularity, bool set)
            {
                _scheduleData[(int)dw].setApplicability(col, granularity, set);
            }
            #endregion

            /// <summary>
            /// This returns a deep copy built with the copy constructor.
            /// </summary>
            public object Clone()
            {
                return new ScheduleGrid(this);
            }
        }

        /// <summary>
        /// Signifies an amount of time.
        /// </summary>
        public enum GranularityValue : int
        {
            /// <summary>5 minutes</summary>
            FiveMinutes = 5,
            /// <summary>10 minutes</summary>
            TenMinutes = 10,
            /// <summary>15 minutes</summary>
            FifteenMinutes = 15,
            /// <summary>20 minutes</summary>
            TwentyMinutes = 20,
            /// <summary>30 minutes</summary>
            ThirtyMinutes = 30,
            /// <summary>1 hour</summary>
            SixtyMinutes = 60
        }
        #endregion

        public string Name
        {
            get
            {
                return (string)(Properties[PropertyNames.ScheduleName].Value);
            }

            set
            {
                Properties[PropertyNames.ScheduleName].Value = value;
            }
        }

        public DateTime RangeFrom
        {
            get
            {
                return (DateTime)(Properties[PropertyNames.RangeFrom].Value);
            }

            set
            {
                Properties[PropertyNames.RangeFrom].Value = value;
            }
        }

        public DateTime RangeTo
        {
            get
            {
                return (DateTime)(Properties[PropertyNames.RangeTo].Value);
            }

            set
            {
                Properties[PropertyNames.RangeTo].Value = value;
            }
        }

        public ScheduleGrid Grid
        {
            get
            {
                return (ScheduleGrid)(Properties[PropertyNames.ScheduleGrid].Value);
            }

            set
            {
                Properties[PropertyNames.ScheduleGrid].Value = value;
            }
        }

        protected override void DefineProperties()
        {
            DefineProperty(PropertyNames.ScheduleName, typeof(string), string.Empty, validateName);
            // The default start is the date when the properties are defined, not a fixed date.
            DefineProperty(PropertyNames.RangeFrom, typeof(DateTime), DateTime.Now.Date, validateRange);
            // The default range ends at 1 January 2100.
            DefineProperty(PropertyNames.RangeTo, typeof(DateTime), new DateTime(2100,1,1), validateRange);
            DefineProperty(PropertyNames.ScheduleGrid, typeof(ScheduleGrid), new ScheduleGrid());
        }

        /// <summary>
        /// Test whether or not this schedule applies for a given time.
        /// </summary>
        /// <param name="dtTest">The datetime for which we are testing.</param>
        /// <returns></returns>
        public bool isApplicable(DateTime dtTest)
        {
            // Both bounds are inclusive. RangeTo is compared with its time part, so a midnight
            // RangeTo excludes the rest of that day.
            if (dtTest < RangeFrom || dtTest > RangeTo) return false;

            return Grid.isApplicable(dtTest);
        }

        private ValidationResult validateName(PPEProperty prop)
        {
            // Both null and empty names are invalid.
            return (string.IsNullOrEmpty(Name))?(prop.CreateValidationResult(Validity.Invalid)):(prop.CreateValidationResult(Validity.Valid));
        }

        private ValidationResult validateRange(PPEProperty prop)
        {
            // Equal bounds count as invalid; RangeFrom must be strictly earlier.
            return (RangeFrom >= RangeTo)?(prop.CreateValidationResult(Validity.Invalid)):(prop.CreateValidationResult(Validity.Valid));
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
