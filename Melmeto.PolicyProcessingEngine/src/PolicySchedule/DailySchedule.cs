/*
 * Holds one day's on/off applicability as a 288-bit mask, one bit per five-minute block, packed
 * low bit first into 36 bytes. Public queries and updates turn a time or a granularity column into
 * block numbers, and Lookup turns each block number into a byte and bit. SerializationData and
 * ToString render the mask as 72 uppercase hex characters. BlockBits exposes the mask block by
 * block, and OptimalGranularity reports the coarsest column width at which no column mixes states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Melmeto.PolicyProcessingEngine.PolicySchedule
{
    public class DailySchedule
    {
        #region Private Members
        /// <summary>
        /// 36 bytes × 8 bits = 288 = 24 × 12 blocks; every byte starts at 0xFF, so a new schedule
        /// has every block applicable.
        /// </summary>
        private readonly byte[] _data = new byte[] {0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                                                    0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                                                    0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF};
        #endregion // Private Members

        #region Public Properties
        public IEnumerable<bool> BlockBits
        {
            get
            {
                const int blocksPerDay = 24 * 12; // 60 / 5 = 12
                // Select binds the method group to the private isApplicable(int), yielding 288
                // values in block order from midnight.
                return Enumerable.Range(0, blocksPerDay)
                                 .Select(isApplicable);
            }
        }

        public WeeklySchedule.GranularityValue OptimalGranularity
        {
            get
            {
                // Tries widths from coarsest to finest; each loop bound is the column count that
                // covers the day at that width (24, 48, 72, 96, 144). A width wins only when every
                // column is uniform; otherwise FiveMinutes is returned.
                int i;
                
                // If every hour is uniform, the day reports SixtyMinutes.
                for (i = 0 ; i < 24 ; i += 1)
                    if (!isApplicable(i, WeeklySchedule.GranularityValue.SixtyMinutes).HasValue)
                        break;

                if (i == 24)
                    return WeeklySchedule.GranularityValue.SixtyMinutes;


                for (i = 0 ; i < 48 ; i += 1)
                    if (!isApplicable(i, WeeklySchedule.GranularityValue.ThirtyMinutes).HasValue)
                        break;

                if (i == 48)
                    return WeeklySchedule.GranularityValue.ThirtyMinutes;

                for (i = 0 ; i < 72 ; i += 1)
                    if (!isApplicable(i, WeeklySchedule.GranularityValue.TwentyMinutes).HasValue)
                        break;

                if (i == 72)
                    return WeeklySchedule.GranularityValue.TwentyMinutes;

                for (i = 0 ; i < 96 ; i += 1)
                    if (!isApplicable(i, WeeklySchedule.GranularityValue.FifteenMinutes).HasValue)
                        break;

                if (i == 96)
                    return WeeklySchedule.GranularityValue.FifteenMinutes;

                for (i = 0 ; i < 144 ; i += 1)
                    if (!isApplicable(i, WeeklySchedule.GranularityValue.TenMinutes).HasValue)
                        break;

                if (i == 144)
                    return WeeklySchedule.GranularityValue.TenMinutes;
                                 
                return WeeklySchedule.GranularityValue.FiveMinutes;
            }
        }

        public string SerializationData
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                // Two uppercase hex digits per byte, byte 0 first, giving 72 characters.
                for (int i = 0 ; i < 36 ; i += 1)
                    sb.AppendFormat("{0:X2}", _data[i]);

                return sb.ToString();    
            }
            set
            {
                // Reads the first 72 characters as hex pairs. A shorter string makes Substring
                // throw and a non-hex pair makes Convert.ToByte throw, with bytes written before
                // the throw keeping their new values. Characters past 72 are ignored.
                for (int i = 0 ; i < 36 ; i += 1)
                    _data[i] = Convert.ToByte(value.Substring(i * 2, 2), 16);
            }
        }
        #endregion // Public Properties

        #region Public Methods
        public bool isApplicable(DateTime dtTest)
        {
            int whichFiveMinute = FiveMinuteBlockFromDateTime(dtTest);
            return isApplicable(whichFiveMinute);
        }

        /// <summary>
        /// Returns the value shared by every block in the column, or null when they differ. The
        /// arithmetic treats the granularity's integer value as minutes: for a value of 30, column
        /// 3 starts at block 3*30/5 = 18 and spans 6 blocks, 18 through 23.
        /// </summary>
        public bool? isApplicable(int col, WeeklySchedule.GranularityValue granularity)
        {
            int whichFiveMinute = col * (int)granularity / 5;

            bool firstValue = isApplicable(whichFiveMinute);

            int upperBound = whichFiveMinute + (int)granularity/5;
            for (int i = whichFiveMinute ; i < upperBound ; i += 1)
                if (isApplicable(i) != firstValue)
                    return null;

            return firstValue;
        }

        public void setApplicability(int col, WeeklySchedule.GranularityValue granularity, bool set)
        {
            int whichFiveMinute = col * (int)granularity / 5;
            int granularityLength = (int)granularity / 5;
            
            for (int i = whichFiveMinute; i < whichFiveMinute + granularityLength; ++i)
            {
                setApplicability(i, set);
            }
        }

        public override string ToString()
        {
            return _data
                       .Select(span => span.ToString("X2"))
                       .Aggregate((a, b) => a + b);
        }

        /// <summary>
        /// Start is the first second of blockStart and end the last second of blockEnd, both on
        /// DateTime.MinValue's date: blocks 12 to 14 give 01:00:00 and 01:14:59.
        /// </summary>
        internal static KeyValuePair<DateTime, DateTime> TimeRangeFromFiveMinuteBlockRange(int blockStart, int blockEnd) 
        {
            var startTime = TimeFromFiveMinuteBlock(blockStart, true);
            var endTime = TimeFromFiveMinuteBlock(blockEnd, false);
            return new KeyValuePair<DateTime, DateTime>(startTime, endTime);
        }
        #endregion // Public Methods

        #region Private Methods
        static int FiveMinuteBlockFromDateTime(DateTime dtTest)
        {
            // Seconds are dropped and minutes are floored to the block: 13:47 gives (780 + 47) / 5
            // = 165.
            return (dtTest.Hour * 60 + dtTest.Minute) / 5;
        }

        static void Lookup(int whichFiveMinute, out int byteIndex, out int bitIndex)
        {
            // Block 165 maps to byte 20, bit 5, and bit 0 of each byte is the earliest block in
            // it. A block past 287 indexes beyond the 36 bytes and throws.
            byteIndex = whichFiveMinute / 8;
            bitIndex = whichFiveMinute - (8 * byteIndex);
        }

        private static DateTime TimeFromFiveMinuteBlock(int block, bool startOfBlock = true)
        {
            var hourBegin = block / 12;
            var minuteBegin = (block % 12) * 5;

            // Block 165 gives 13:45:00; the end is 4 minutes 59 seconds later, 13:49:59.
            var timeBegin = DateTime.MinValue.Date.Add(new TimeSpan(hourBegin, minuteBegin, 0));
            var timeEnd = timeBegin.AddMinutes(4).AddSeconds(59);

            return startOfBlock ? timeBegin : timeEnd;
        }

        private bool isApplicable(int whichFiveMinute)
        {
            int byteIndex;
            int bitIndex;

            Lookup(whichFiveMinute, out byteIndex, out bitIndex);

            return (_data[byteIndex] & (1 << bitIndex)) != 0;
        }

        private void setApplicability(int whichFiveMinute, bool set)
        {
            int byteIndex;
            int bitIndex;

            Lookup(whichFiveMinute, out byteIndex, out bitIndex);

            // ~ yields an int, so it is cast back to byte and the AND clears only the chosen bit.
            if (set)
                _data[byteIndex] |= (byte) (1 << bitIndex);
            else
                _data[byteIndex] &= (byte) ~(1 << bitIndex);
        }
        #endregion // Private Methods
    }
}
