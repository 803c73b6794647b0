/*
 * Exposes a static entry point that takes a counter identifier as a Guid: it counts one for the
 * current hour in the counter collection file, which the reports read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    /// <summary>
    /// Keeps per-counter hourly counts in one shared text file, reading and rewriting the whole
    /// file on each change. IncrementCounter loads every counter through Read, adds one to the
    /// current local hour's count, then hands the full set to Write. GetHourlyCounts only reads.
    /// Both public methods take the same static lock, so their calls from threads of one process
    /// never interleave.
    /// </summary>
    internal class CounterCollectionClient
    {
        /// <summary>
        /// The counter collection the agents write and the reports read: one line per counter and hour,
        /// "counter-id hour count".
        /// </summary>
        internal static string FileName = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            Path.Combine("Melmeto Ltd", Path.Combine("Anti-spam", "Counters.dat")));

        /// <summary>
        /// A plain object lock, so it orders threads in this process only.
        /// </summary>
        private static readonly object sync = new object();

        #region Methods
        internal static void IncrementCounter(Guid counterId)
        {
            lock (sync)
            {
                Dictionary<Guid, SortedDictionary<DateTime, int>> counters = Read();
                SortedDictionary<DateTime, int> hours;
                if (!counters.TryGetValue(counterId, out hours))
                {
                    counters[counterId] = hours = new SortedDictionary<DateTime, int>();
                }
                DateTime now = DateTime.Now;
                // Truncates local time to the hour, e.g. 14:37:52 becomes 14:00:00, matching the
                // yyyy-MM-ddTHH key that Write stores.
                DateTime hour = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
                int count;
                // A missing hour leaves count at 0, so the first increment stores 1.
                hours.TryGetValue(hour, out count);
                hours[hour] = count + 1;
                Write(counters);
            }
        }

        /// <summary>
        /// The counter's counts by hour, oldest first.
        /// </summary>
        internal static SortedDictionary<DateTime, int> GetHourlyCounts(Guid counterId)
        {
            lock (sync)
            {
                SortedDictionary<DateTime, int> hours;
                // Returns the dictionary parsed from the file, or a new empty one when the counter
                // has no lines.
                return Read().TryGetValue(counterId, out hours) ? hours : new SortedDictionary<DateTime, int>();
            }
        }

        private static Dictionary<Guid, SortedDictionary<DateTime, int>> Read()
        {
            var counters = new Dictionary<Guid, SortedDictionary<DateTime, int>>();
            // With no file yet, the first IncrementCounter starts from an empty set and Write
            // creates the file.
            if (!File.Exists(FileName))
            {
                return counters;
            }
            foreach (string line in File.ReadAllLines(FileName))
            {
                string[] fields = line.Split(' ');
                // Blank lines and lines without exactly three space-separated fields are skipped,
                // but a bad Guid, hour or count in a three-field line throws.
                if (fields.Length != 3)
                {
                    continue;
                }
                Guid id = new Guid(fields[0]);
                SortedDictionary<DateTime, int> hours;
                if (!counters.TryGetValue(id, out hours))
                {
                    counters[id] = hours = new SortedDictionary<DateTime, int>();
                }
                // A later line for the same counter and hour overwrites an earlier one.
                hours[DateTime.ParseExact(fields[1], "yyyy-MM-ddTHH", CultureInfo.InvariantCulture)] = int.Parse(fields[2], CultureInfo.InvariantCulture);
            }
            return counters;
        }

        private static void Write(Dictionary<Guid, SortedDictionary<DateTime, int>> counters)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            var lines = new List<string>();
            foreach (KeyValuePair<Guid, SortedDictionary<DateTime, int>> counter in counters)
            {
                foreach (KeyValuePair<DateTime, int> hour in counter.Value)
                {
                    lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1:yyyy-MM-ddTHH} {2}", counter.Key, hour.Key, hour.Value));
                }
            }
            // Overwrites the entire file, so only the counters passed in remain.
            File.WriteAllLines(FileName, lines.ToArray());
        }
        #endregion
    }
}
