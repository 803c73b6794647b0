/*
 * Decides whether a segment should roll over, given its size, its record count and its start time.
 * It checks the record count first, then the size, then the age, and returns the first limit
 * reached. A null or non-positive limit switches that check off. QuantizeTime rounds the start
 * time down to a multiple of TimeSpan, so rollovers line up with fixed time boundaries.
 */
using System;
using Melmeto.Common;

namespace Melmeto.IO.Obsolete
{
    [Serializable]
    [Obsolete]
    public class RolloverMetrics
    {
        private int? m_count;
        private bool m_fQuantizeTime;
        private long? m_size;
        private TimeSpan? m_timeSpan;

        public int? Count
        {
            get { return m_count; }
            set { m_count = value; }
        }

        public bool QuantizeTime
        {
            get { return m_fQuantizeTime; }
            set { m_fQuantizeTime = value; }
        }

        public long? Size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        public TimeSpan? TimeSpan
        {
            get { return m_timeSpan; }
            set { m_timeSpan = value; }
        }

        /// <summary>
        /// Returns None when no limit is reached. For example, with Count 1000 and Size 1 MB, a
        /// segment holding 1000 records and 2 MB reports Records, because the count is checked
        /// first.
        /// </summary>
        public enumRolloverResult ShouldRollover(long currentSize, int currentCount, DateTime from)
        {
            if (Count != null && Count > 0 && currentCount >= (Count ?? int.MaxValue))
            {
                return enumRolloverResult.Records;
            }
            if (Size != null && Size > 0 && currentSize >= (Size ?? long.MaxValue))
            {
                return enumRolloverResult.Size;
            }
            if (TimeSpan != null && TimeSpan.Value.Ticks > 0)
            {
                // For example, with TimeSpan 1 hour and a start time of 10:40, qfrom is 10:00, so
                // the rollover comes at 11:00 rather than 11:40.
                DateTime qfrom = QuantizeTime
                                     ? new DateTime(from.Ticks - (from.Ticks%TimeSpan.Value.Ticks))
                                     : from;
                if ((DateTime.Now - qfrom) >= TimeSpan)
                    return enumRolloverResult.Time;
            }

            return enumRolloverResult.None;
        }

        #region Nested type: enumRolloverResult

        /// <summary>
        /// First is the reason given for the first segment of an empty chain. None means the
        /// current segment stays in use.
        /// </summary>
        public enum enumRolloverResult
        {
            [LocalizedEnumDescription(typeof(enumRolloverResult), "enumRolloverResult_None_EnumDescription")] None,
            [LocalizedEnumDescription(typeof(enumRolloverResult), "enumRolloverResult_First_EnumDescription")] First,
            [LocalizedEnumDescription(typeof(enumRolloverResult), "enumRolloverResult_Size_EnumDescription")] Size,
            [LocalizedEnumDescription(typeof(enumRolloverResult), "enumRolloverResult_Time_EnumDescription")] Time,
            [LocalizedEnumDescription(typeof(enumRolloverResult), "enumRolloverResult_Records_EnumDescription")] Records
        }

        #endregion
    }
}
