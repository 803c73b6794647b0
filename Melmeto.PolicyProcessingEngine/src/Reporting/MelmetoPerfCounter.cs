/*
 * Wraps one Windows performance counter described by a declaration and adds an Offset that is
 * summed with the live raw value. If the counter cannot be opened, the wrapper stays in place with
 * no counter behind it, and IsValid reports this. ToString and TryParse write and read values as
 * text in the form offset/raw. GetHistory reads that text back from the category's CSV data file,
 * one column per counter Id, to build a timestamped series.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Melmeto.PolicyProcessingEngine.Reporting.Persistence;


namespace Melmeto.PolicyProcessingEngine.Reporting
{
    public class MelmetoPerfCounter : PPEObject, IDisposable
    {
        /// <summary>
        /// Actual Windows <see cref="PerformanceCounter"/> object referred to by this instance
        /// </summary>
        private PerformanceCounter PerformanceCounter { get; set; }

        /// <summary>
        /// The owning category, used to reach its data file in GetHistory.
        /// </summary>
        private PerfCounterCategory Category { get; set; }

        public MelmetoPerfCounter(PerfCounterDeclaration declaration, PerfCounterCategory category)
        {
            this.CounterDeclaration = declaration;
            this.Category = category;
            this.CreateCounter();
        }

        public PerfCounterDeclaration CounterDeclaration { get; private set; }
        /// <summary>
        /// Kept only in this object, not in the Windows counter; Value adds it to RawValue.
        /// </summary>
        public long Offset { get; set; }
        /// <summary>
        /// Reads and writes go straight to the wrapped counter, so they need IsValid to be true;
        /// the same applies to ReadOnly and to the increment and decrement methods.
        /// </summary>
        public long RawValue
        {
            get
            {
                return this.PerformanceCounter.RawValue;
            }
            set
            {
                this.PerformanceCounter.RawValue = value;
            }
        }
        /// <summary>
        /// Example: Offset 10 and RawValue 5 give 15.
        /// </summary>
        public long Value
        {
            get { return this.Offset + this.RawValue; }
        }
        public bool ReadOnly
        {
            get
            {
                return this.PerformanceCounter.ReadOnly;
            }

            set
            {
                this.PerformanceCounter.ReadOnly = value;
            }
        }

        public bool IsValid
        {
            get { return PerformanceCounter != null; }
        }

        /// <summary>
        /// Creates the wrapped Win32 <see cref="PerformanceCounter"/> object referred to by this instance
        /// </summary>
        private void CreateCounter()
        {
            if (CounterDeclaration != null)
            {
                // The Id is copied from the declaration before the counter is opened, so it is set
                // even when opening fails. Any exception, such as a missing category or counter,
                // is swallowed and leaves the counter null.
                try
                {
                    this.Id = CounterDeclaration.Id;
                    this.PerformanceCounter = new PerformanceCounter(CounterDeclaration.Category.CategoryName, CounterDeclaration.Name);
                    this.PerformanceCounter.ReadOnly = this.CounterDeclaration.ReadOnly;
                }
                catch
                {
                    this.PerformanceCounter = null;
                }
            }
        }

        /// <summary>
        /// Increments the value by 1
        /// </summary>
        public long Increment()
        {
            return this.PerformanceCounter.Increment();
        }

        public long IncrementBy(long value)
        {
            return this.PerformanceCounter.IncrementBy(value);
        }

        public long Decrement()
        {
            return this.PerformanceCounter.Decrement();
        }

        public IDictionary<DateTime, long> GetHistory()
        {
            Dictionary<DateTime, long> history = new Dictionary<DateTime, long>();

            // Work out which column in the datafile this counter refers to
            int counterColumnIndex = this.Category.DataFile.Headers.IndexOf(this.CounterDeclaration.Id.ToString());

            // The first record returned is the header line, which the loop skips. Rows whose cell
            // for this counter does not parse as offset/raw are left out, each kept value is
            // offset plus raw, and a file with no records gives an empty dictionary.
            IList<CsvDataRow> records = this.Category.DataFile.ReadAllRecords();
            bool headerRowFromCsvFile = true;
            if (records != null && records.Count > 0)
            {
                foreach (CsvDataRow row in records)
                {
                    if (headerRowFromCsvFile)
                    {
                        headerRowFromCsvFile = false;
                        continue;
                    }

                    long counterOffset = 0;
                    long counterRawValue = 0;
                    if (MelmetoPerfCounter.TryParse(row.Cells[counterColumnIndex], out counterOffset, out counterRawValue))
                    {
                        history.Add(row.DateTimeStamp, counterOffset + counterRawValue);
                    }
                }
            }

            return history;
        }

        /// <summary>
        /// Writes the offset and raw value separated by a slash, for example 10/5, which is the
        /// form TryParse reads back; an invalid counter gives an empty string.
        /// </summary>
        public override string ToString()
        {
            if (IsValid)
            {
                return string.Format("{0}/{1}", this.Offset, this.RawValue);
            }

            return string.Empty;
        }

        /// <summary>
        /// Needs at least two slash-separated parts and ignores any after the second, so 10/5/7
        /// gives offset 10 and raw 5. A single part such as 10 fails with both outputs 0. If the
        /// first part parses but the second does not, the method returns false while offset keeps
        /// the parsed number.
        /// </summary>
        public static bool TryParse(string value, out long offset, out long rawValue)
        {
            bool success = false;
            offset = 0;
            rawValue = 0;
            if (!string.IsNullOrEmpty(value))
            {
                string[] components = value.Split('/');
                if (components.Length > 1)
                {
                    if (long.TryParse(components[0], out offset))
                    {
                        if (long.TryParse(components[1], out rawValue))
                        {
                            success = true;
                        }
                    }
                }
            }

            return success;
        }

        #region IDisposable Members

        /// <summary>
        /// Cleans up the wrapped performance counter
        /// </summary>
        public void Dispose()
        {
            // Does nothing when the counter was never opened.
            if (this.PerformanceCounter != null)
            {
                this.PerformanceCounter.Close();
                this.PerformanceCounter.Dispose();
            }
        }

        #endregion

        protected override void DefineProperties()
        {
        }
    }
}
