/*
 * Maps one line of a CSV counter file to typed values, with cells aligned by index to the owning
 * file's header list. Built-in headers hold the row id and a timestamp. Every other header is
 * parsed as a Guid that selects a counter in a category. PersistCounters writes each counter's
 * text into its cell and stamps the row. InitializeCounters reads cells in "a/b" form back and
 * sets each counter's Offset to their sum.
 */
using System;
using System.Collections.Generic;

namespace Melmeto.PolicyProcessingEngine.Reporting.Persistence
{
    /// <summary>
    /// A single row of a CSV data file holding persisted counter values
    /// </summary>
    public class CsvDataRow
    {
        #region Private Declarations
        /// <summary>
        /// Owning file whose Headers list fixes the order and meaning of every cell in this row.
        /// </summary>
        private CsvDataFile DataFile;
        #endregion

        #region Constructors

        /// <summary>
        /// Adds one empty cell per header, so Cells[i] always belongs to Headers[i] and the index
        /// writes below stay in range.
        /// </summary>
        public CsvDataRow(CsvDataFile dataFile)
        {
            DataFile = dataFile;
            Cells = new List<string>();
            foreach (string header in DataFile.Headers)
            {
                Cells.Add(string.Empty);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the row identifier
        /// </summary>
        public long RowID
        {
            // Returns 0 when the file has no row-id header or the cell is not a whole number, for
            // example while it is still the empty string from the constructor.
            get
            {
                int index = DataFile.Headers.IndexOf(CsvDataFile.BuiltinHeaders.RowId);
                long rowId;
                if (index >= 0 && Cells.Count > index && long.TryParse(Cells[index], out rowId))
                {
                    return rowId;
                }
                return 0L;
            }
            // Does nothing if the file has no row-id header, so the value is then lost without an
            // error.
            set
            {
                int index = DataFile.Headers.IndexOf(CsvDataFile.BuiltinHeaders.RowId);
                if (index >= 0 && Cells.Count > index)
                {
                    Cells[index] = value.ToString();
                }
            }
        }

        /// <summary>
        /// Gets or sets the time the row was written, stored as universal time
        /// </summary>
        public DateTime DateTimeStamp
        {
            // Parses the stored text and converts it to local time; a missing header or an
            // unparsable cell yields the current local time instead.
            get
            {
                int index = DataFile.Headers.IndexOf(CsvDataFile.BuiltinHeaders.DateTimeStamp);
                DateTime stamp;
                if (index >= 0 && Cells.Count > index && DateTime.TryParse(Cells[index], out stamp))
                {
                    return stamp.ToLocalTime();
                }
                return DateTime.Now;
            }
            // Stores the value as UTC in the round-trip "o" format, so the getter can parse it
            // back and convert it to local time.
            set
            {
                int index = DataFile.Headers.IndexOf(CsvDataFile.BuiltinHeaders.DateTimeStamp);
                if (index >= 0 && Cells.Count > index)
                {
                    Cells[index] = value.ToUniversalTime().ToString("o");
                }
            }
        }

        /// <summary>
        /// Gets or sets the cell values of the row
        /// </summary>
        public List<string> Cells { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Restores the counter offsets of a category from the values held in this row
        /// </summary>
        public void InitializeCounters(PerfCounterCategory category)
        {
            // Built-in headers are skipped, and every remaining header must be Guid text, because
            // new Guid throws a FormatException otherwise.
            foreach (string header in DataFile.Headers)
            {
                if (DataFile.IsBuiltInHeader(header))
                {
                    continue;
                }

                MelmetoPerfCounter counter = category.PerfCounters[new Guid(header)];
                int index = DataFile.Headers.IndexOf(header);
                if (index >= 0 && index < Cells.Count)
                {
                    string cell = Cells[index];
                    // Only cells with exactly one '/' and a whole number on each side are used;
                    // anything else leaves the counter's Offset unchanged.
                    string[] parts = cell.Split(new char[] { '/' });
                    if (parts.Length == 2)
                    {
                        long first = 0L;
                        long second = 0L;
                        // The two parts are added, so a cell of "120/30" sets Offset to 150.
                        if (long.TryParse(parts[0], out first) && long.TryParse(parts[1], out second))
                        {
                            counter.Offset = first + second;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the counter values of a category into this row
        /// </summary>
        public void PersistCounters(PerfCounterCategory category)
        {
            // Like InitializeCounters, this treats every non-built-in header as a counter Guid of
            // the given category.
            foreach (string header in DataFile.Headers)
            {
                if (DataFile.IsBuiltInHeader(header))
                {
                    continue;
                }

                // Writes by header index, so Cells must still be at least as long as Headers; if
                // Cells is replaced with a shorter list, this throws.
                MelmetoPerfCounter counter = category.PerfCounters[new Guid(header)];
                Cells[DataFile.Headers.IndexOf(header)] = counter.ToString();
            }
            // Stamps the row after all counters are written; the stamp is kept only if the file
            // has a timestamp header.
            DateTimeStamp = DateTime.Now;
        }

        #endregion
    }
}
