/*
 * Stores a week of schedules as seven DailySchedule masks indexed by (int)DayOfWeek, Sunday first,
 * and exposes them as a PPEProperty value. Reads and writes for a day go to that day's
 * DailySchedule, and serialization concatenates the seven 72-character hex strings into 504. When
 * compared against an older grid, Difference XORs each day's block bits and turns each flipped
 * block into a ChangeBlockGroup. It then merges adjacent flips with the same new state and emits
 * one ConfigurationDelta per merged run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Melmeto.PolicyProcessingEngine.PolicySchedule
{
    /// <summary>
    /// A run of consecutive changed five-minute blocks within one day that all move to the same
    /// state; Index is the first block and End the last, inclusive.
    /// </summary>
    class ChangeBlockGroup
    {
        internal ChangeBlockGroup(int dayIndex, int index, bool enabled)
        {
            DayIndex = (DayOfWeek)dayIndex;
            Index = index;
            // Each group starts as a single block; ConsolidateGroups grows Count as adjacent
            // blocks join.
            Count = 1;
            ToEnabled = enabled;
        }

        internal Int32 Count {get; set; }
        internal Int32 Index { get; private set; }
        internal Boolean ToEnabled { get; private set; }
        Int32 End { get { return Index + (Count - 1); } }
        private DayOfWeek DayIndex { get; set; }


        public ConfigurationDelta ToDelta(Func<List<string>, List<string>> setPath)
        {
            var timeRange = DailySchedule.TimeRangeFromFiveMinuteBlockRange(Index, End);
            // Blocks 12 to 14 on Monday give the path "[Monday] 01:00:00-01:14:59" and the item
            // name "ScheduleGridFiveMinuteBlock[12:14]".
            var timePath = String.Format("[{0}] {1}-{2}", DayIndex, timeRange.Key.ToString("HH:mm:ss"), timeRange.Value.ToString("HH:mm:ss"));
            // The old value is the opposite of ToEnabled because a group exists only where the
            // block's bit flipped.
            return new ConfigurationDelta(ConfigurationDelta.ChangeTypes.ChangedItem, setPath(new List<string>() { timePath }), String.Format("ScheduleGridFiveMinuteBlock[{0}:{1}]", Index, End), EnabledFromBit(!ToEnabled), EnabledFromBit(ToEnabled));
        }

        static string EnabledFromBit(bool bit)
        {
            if (!bit)
                return "Disabled";
            return "Enabled";
        }

        public override string ToString() {
            return new { Index, Count, ToEnabled }.ToString();
        }
    }
    public class ScheduleGrid : PPEProperty, ICloneable
    {
        #region Private Members
        readonly DailySchedule[] _scheduleData = new DailySchedule[] { new DailySchedule(), new DailySchedule(), new DailySchedule(), new DailySchedule(), new DailySchedule(), new DailySchedule(), new DailySchedule() };
        #endregion // Private Members

        #region Ctor/Dtor
        public ScheduleGrid()
        {
        }

        /// <summary>
        /// Copies through the hex round trip, so the new grid keeps its own DailySchedule instances
        /// and byte arrays, and later edits to either grid leave the other unchanged.
        /// </summary>
        public ScheduleGrid(ScheduleGrid other)
        {
            for (int i = 0; i < 7; i++)
                _scheduleData[i].SerializationData = other._scheduleData[i].SerializationData;
        }
        #endregion // Ctor/Dtor

        #region Public Properties
        public WeeklySchedule.GranularityValue OptimalGranularity
        {
            get
            {
                // Takes the smallest enum value among the seven days, starting from SixtyMinutes,
                // so one day needing a smaller value sets it for the whole week.
                var granularity = WeeklySchedule.GranularityValue.SixtyMinutes;
                for (int dayIndex = 0 ; dayIndex < 7 ; dayIndex += 1)
                    if (_scheduleData[dayIndex].OptimalGranularity < granularity)
                        granularity = _scheduleData[dayIndex].OptimalGranularity;
                return granularity;
            }
        }

        public string SerializationData
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0 ; i < 7 ; i += 1)
                    sb.Append(_scheduleData[i].SerializationData);

                return sb.ToString();
            }
            set
            {
                // Null or empty leaves the current data untouched. Otherwise day i is read from
                // offset i*72 (Tuesday, index 2, from 144), and a string shorter than 504 throws
                // partway, after earlier days are already overwritten.
                if (!string.IsNullOrEmpty(value))
                    for (int i = 0 ; i < 7 ; i += 1)
                        _scheduleData[i].SerializationData = value.Substring(i * 72, 72);
            }
        }
        #endregion // Public Properties

        #region Public Methods
        public bool isApplicable(DateTime dtTest)
        {
            // DayOfWeek's integer value picks the slot, so slot 0 is Sunday, matching ToString and
            // the day names in deltas.
            return _scheduleData[(int)dtTest.DayOfWeek].isApplicable(dtTest);
        }

        public bool? isApplicable(DayOfWeek dw, int col, WeeklySchedule.GranularityValue granularity)
        {
            return _scheduleData[(int)dw].isApplicable(col, granularity);
        }

        public void setApplicability(DayOfWeek dw, int col, WeeklySchedule.GranularityValue granularity, bool set)
        {
            _scheduleData[(int)dw].setApplicability(col, granularity, set);
        }

        public override string ToString()
        {
            return _scheduleData
                       .Select((day, index) => String.Format("[{0}] {1}", (DayOfWeek) index, day))
                       .Aggregate((a, b) => a + Environment.NewLine + b);
        }
        #endregion // Public Methods

        #region PPEProperty Overrides
        internal override IEnumerable<ConfigurationDelta> Difference(PPEProperty originalProperty, Func<List<string>, List<string>> setPath)
        {
            Object tmp = originalProperty.Value;

            // DetectChange returns true when the two serializations are equal, so deltas are built
            // only when the grids differ. An original value that is not a ScheduleGrid makes the
            // as-cast null and the comparison throw.
            if (!DetectChange(tmp))
            {
                // GetDeltas is an iterator, so the per-day comparison runs only when the caller
                // enumerates the result, against both grids' state at that time.
                return GetDeltas(setPath, tmp);
            }
            return new ConfigurationDelta[0];
        }


        #endregion // PPEProperty Overrides

        #region PPEProperty Protected Overrides
        protected override bool DetectChange(object thisOldValue)
        {
            return (thisOldValue as ScheduleGrid).SerializationData == SerializationData;
        }
        #endregion // PPEProperty Protected Overrides

        #region Private Methods
        /// <summary>
        /// Expects groups in ascending Index order, as GetDeltas produces them. A group joins the
        /// current run when it has the same ToEnabled and sits exactly at Index + Count, and the
        /// run's Count is mutated in place. Example: flips at 12, 13 and 14 to enabled, 15 to
        /// disabled and 20 to enabled yield (12, 3, enabled), (15, 1, disabled) and (20, 1,
        /// enabled).
        /// </summary>
        private IEnumerable<ChangeBlockGroup> ConsolidateGroups(IEnumerable<ChangeBlockGroup> groups)
        {
            ChangeBlockGroup current = null;
            foreach (ChangeBlockGroup changeBlockGroup in groups)
            {
                if (current == null)
                    current = changeBlockGroup;
                else if (changeBlockGroup.ToEnabled != current.ToEnabled || changeBlockGroup.Index > current.Index + current.Count)
                {
                    ChangeBlockGroup previous = current;
                    current = changeBlockGroup;
                    yield return previous;
                }
                else
                    current.Count++;
            }
            // Emits the final run, which the loop never yields; with no input nothing is emitted.
            if (current != null)
                yield return current;
        }
        #endregion //Private Methods

        #region Private Methods
        private IEnumerable<ConfigurationDelta> GetDeltas(Func<List<string>, List<string>> setPath, object thisOldValue)
        {
            var oldScheduleGrid = (thisOldValue as ScheduleGrid);

            for (int dayIndex = 0 ; dayIndex < 7 ; dayIndex++)
            {
                var oldDailySchedule = oldScheduleGrid._scheduleData[dayIndex];
                var newDailySchedule = _scheduleData[dayIndex];

                // Each day becomes 288 bits in block order. BitArray.Xor modifies its receiver, so
                // XOR runs on a clone, which marks the flipped blocks and leaves newBlockBits
                // intact for reading each block's new state.
                var oldBlockBits = new System.Collections.BitArray(oldDailySchedule.BlockBits.ToArray());
                var newBlockBits = new System.Collections.BitArray(newDailySchedule.BlockBits.ToArray());

                var diff = ((System.Collections.BitArray)newBlockBits.Clone()).Xor(oldBlockBits);

                var changeBlockGroups = diff
                    .Cast<bool>()
                    .Select((b, i) => !b ? null : new ChangeBlockGroup(dayIndex, i, newBlockBits[i]))
                    .Where(d => d != null)
                    .ToList();
                
                // Merging happens per day, so a run never crosses midnight into the next day.
                var coalescedChanges = ConsolidateGroups(changeBlockGroups)
                    .ToList();

                var convertedChanges = coalescedChanges
                    .Select(changeBlockGroup => changeBlockGroup.ToDelta(setPath))
                    .Where(d => d != null);

                foreach (var configurationDelta in convertedChanges)
                    yield return configurationDelta;
            }
        }
        #endregion // Private Methods

        #region ICloneable Implementation
        public object Clone()
        {
            return new ScheduleGrid(this);
        }
        #endregion ICloneable Implementation
    }
}
