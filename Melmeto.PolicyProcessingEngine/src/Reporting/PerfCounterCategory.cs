/*
 * Describes one performance counter category read from XML, registers it with Windows when needed,
 * and records its counter values over time in a CSV file named after its Id in the reporting
 * folder. Initialize must run before Load, because Load needs the reporting declaration to find
 * that folder. Load then creates a wrapper for each declared counter and prepares the file's
 * header and last row. PersistsCounters appends a row of counter values at most once per
 * calculated interval, and for the Count type restarts the counters for the next interval.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.PolicyProcessingEngine.Reporting.Persistence;
using Melmeto.PolicyProcessingEngine.Reporting;

namespace Melmeto.PolicyProcessingEngine.Reporting
{
    public class PerfCounterCategory: PPEObject
    {
        /// <summary>
        /// The last row written to or read from the file; its RowID is the base for the next row's
        /// number.
        /// </summary>
        private CsvDataRow LastDataRow;
        /// <summary>
        /// Created in Load; the counters' GetHistory reads from it.
        /// </summary>
        internal CsvDataFile DataFile;

        public String CategoryName { get; set; }
        /// <summary>
        /// DefaultValue attributes let XmlSerializer omit properties that still hold their
        /// defaults.
        /// </summary>
        [DefaultValue("")]
        public String Description { get; set; }
        [DefaultValue(false)]
        public Boolean DoNotRegister { get; set; }
        /// <summary>
        /// Each declaration appears as a PerformanceCounter element in the XML.
        /// </summary>
        [XmlElement("PerformanceCounter")]
        public PPEObjectCollection<PerfCounterDeclaration> PerfCounterDeclarations { get; set; }
        [DefaultValue(CalculatedType.None)]
        public CalculatedType CalculatedType { get; set; }
        [DefaultValue("")]
        public String CalculatedInterval { get; set; }
        [XmlIgnore]
        public PPEObjectCollection<MelmetoPerfCounter> PerfCounters { get; private set; }
        /// <summary>
        /// Starts at the minimum date, so the first PersistsCounters call always writes a row.
        /// </summary>
        DateTime lastPersistedDate = DateTime.MinValue;
        [XmlIgnore]
        public ReportingDeclaration ReportingDeclaration { get; internal set; }
        [XmlIgnore]
        public Boolean Loaded { get; private set; }

        public PerfCounterCategory()
        {
            this.PerfCounterDeclarations = new PPEObjectCollection<PerfCounterDeclaration>();
            this.Description = string.Empty;
            this.Loaded = false;
            this.CalculatedType = CalculatedType.None;
            this.CalculatedInterval = String.Empty;
        }

        protected override void DefineProperties()
        {
        }

        /// <summary>
        /// Sets the reporting declaration and gives each counter declaration its back-reference,
        /// which the XML does not carry.
        /// </summary>
        internal void Initialize(ReportingDeclaration declaration)
        {
            this.ReportingDeclaration = declaration;
            foreach (PerfCounterDeclaration pcd in this.PerfCounterDeclarations)
            {
                pcd.Category = this;
            }
        }

        /// <summary>
        /// Parses CalculatedInterval as an XML duration, for example PT5M for five minutes. Text
        /// that does not parse gives zero, so every PersistsCounters call then writes.
        /// </summary>
        private TimeSpan CalculatedIntervalTimeSpan
        {
            get
            {
                TimeSpan retval = TimeSpan.FromSeconds(0);

                try
                {
                    retval = System.Xml.XmlConvert.ToTimeSpan(CalculatedInterval);
                }
                catch (FormatException)
                {
                    //ignore this exception - it means that CalculatedInterval 
                    //doesn't conform to ISO 8601 standard
                }

               
                return retval;
            }
        }

        /// <summary>
        /// Runs only once, because BuildDataUpdateHeader sets Loaded at its end and later calls
        /// return at once.
        /// </summary>
        public void Load()
        {
            if (this.Loaded)
            {
                return;
            }

            // Only writable declarations become counters in a newly created category, and the
            // category is made multi-instance if any of them is multi-instance. An existing
            // category is left as it is, even if its counters differ from the declarations.
            if ((this.DoNotRegister == false) && (PerformanceCounterCategory.Exists(this.CategoryName) == false))
            {
                CounterCreationDataCollection counterCreationData = new CounterCreationDataCollection();
                PerformanceCounterCategoryType counterType = PerformanceCounterCategoryType.SingleInstance;
                foreach (PerfCounterDeclaration perfDecl in this.PerfCounterDeclarations)
                {
                    if (perfDecl.ReadOnly == false)
                    {
                        counterCreationData.Add(new CounterCreationData(perfDecl.Name, perfDecl.Description, perfDecl.CounterType));
                        if (perfDecl.MultiInstance)
                        {
                            counterType = PerformanceCounterCategoryType.MultiInstance;
                        }
                    }
                }

                PerformanceCounterCategory.Create(this.CategoryName, this.Description, counterType, counterCreationData);
            }
            // Every declaration, read-only or not, gets a wrapper; wrappers whose counter cannot
            // be opened stay in the collection with IsValid false.
            this.PerfCounters = new PPEObjectCollection<MelmetoPerfCounter>();
            foreach (PerfCounterDeclaration perfDecl in this.PerfCounterDeclarations)
            {
                this.PerfCounters.Add(new MelmetoPerfCounter(perfDecl, this));
            }
            this.DataFile = new CsvDataFile(Path.Combine(this.ReportingDeclaration.MelmetoDeclaration.GetFunctionFolder("Reporting"), string.Format("{0}.csv", this.Id.ToString())));

            BuildDataUpdateHeader();
        }

        /// <summary>
        /// A new or empty file gets headers made of the counter Ids and one row at once, which also
        /// sets LastDataRow; otherwise the headers are read from the file's first line. The last
        /// row, whether just written or read, is then given this category to initialize the
        /// counters from.
        /// </summary>
        private void BuildDataUpdateHeader()
        {
            if (this.DataFile.IsEmpty)
            {
                System.Collections.Generic.List<string> headers = new System.Collections.Generic.List<string>();
                foreach (PerfCounterDeclaration counter in this.PerfCounterDeclarations)
                {
                    headers.Add(counter.Id.ToString());
                }
                this.DataFile.SetHeaders(headers);
                this.PersistsCounters();
            }
            else
            {
                this.DataFile.ReadHeaders();
            }

            if (this.LastDataRow == null)
            {
                this.LastDataRow = this.DataFile.ReadLastRecord();
            }
            if (this.LastDataRow != null)
            {
                this.LastDataRow.InitializeCounters(this);
            }
            this.Loaded = true;
        }

        /// <summary>
        /// Example: with a five-minute interval and the last write at 10:00, a call at 10:03 does
        /// nothing and a call at 10:05 writes. Row numbers continue from the last row, or start at
        /// 0.
        /// </summary>
        public void PersistsCounters()
        {
            DateTime executionTime = lastPersistedDate + this.CalculatedIntervalTimeSpan;
            if (executionTime <= DateTime.Now)
            {
                Boolean ResetCounters = false;
                // Only the Count type resets counters after each row; every other type lets values
                // keep accumulating.
                switch (this.CalculatedType)
                {
                    case CalculatedType.Count:
                        ResetCounters = true;
                        break;
                }
                CsvDataRow newRow = new CsvDataRow(this.DataFile);
                if (this.LastDataRow != null)
                {
                    newRow.RowID = this.LastDataRow.RowID + 1;
                }
                else
                {
                    newRow.RowID = 0;
                }
                // Reset the offset
                if (ResetCounters)
                {
                    foreach (MelmetoPerfCounter pc in this.PerfCounters)
                    {
                        // Any counters which require resetting should also have a calculated type greater than None 
                        // however, this is only used in one instance, so this code will have to change if that were
                        // to change

                        pc.Offset = 0;
                    }
                }
                // The row is built between the two reset loops, when offsets are already zero but
                // raw values still hold this interval's counts.
                newRow.PersistCounters(this);
                DataFile.AppendRecord(newRow);
                this.LastDataRow = newRow;

                // Reset the raw value
                if (ResetCounters)
                {
                    foreach (MelmetoPerfCounter pc in this.PerfCounters)
                    {
                        // Any counters which require resetting should also have a calculated type greater than None 
                        // however, this is only used in one instance, so this code will have to change if that were
                        // to change

                        pc.RawValue = 0;
                    }
                }
                // Set only after a write, so skipped calls do not push the next write later.
                lastPersistedDate = DateTime.Now;
            }
        }
    }
}
