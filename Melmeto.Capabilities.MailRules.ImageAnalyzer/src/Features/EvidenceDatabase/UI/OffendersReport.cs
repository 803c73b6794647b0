/*
 * The top-offenders report shown by TopOffendersPanel: one table per CategoryType (outbound, inbound,
 * internal), each listing the senders with suspect images in the chosen period, most suspect images
 * first, with their clean and total image counts. The counters are read through the MailStatistics
 * Get<field>(period) methods named by the category's CleanFieldName and SuspectFieldName attributes.
 * LimitUsers above 0 keeps only that many senders per table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.XtraPrinting;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Features.EvidenceDatabase.UI
{
    /// <summary>
    /// Each CreateDocument call rebuilds every report table from the MailStatistics items passed to
    /// SetDataSource, using the ReportPeriod and LimitUsers values set at that moment, so those
    /// should be set first. Counters are fetched by reflection for each item. The report creates
    /// the PrintingSystem in its constructor, owns it, and releases it in Dispose.
    /// </summary>
    internal class OffendersReport : IDisposable
    {
        private IEnumerable dataSource;

        public OffendersReport()
        {
            PrintingSystem = new PrintingSystem();
        }

        public int LimitUsers { get; set; }

        public MessageStatisticPeriod ReportPeriod { get; set; }

        public PrintingSystem PrintingSystem { get; private set; }

        public void SetDataSource(IEnumerable source)
        {
            dataSource = source;
        }

        public void CreateDocument()
        {
            // Clearing first makes repeated calls replace the tables rather than append to them.
            PrintingSystem.Tables.Clear();
            foreach (CategoryType category in Enum.GetValues(typeof(CategoryType)))
            {
                // GetMethod returns null when no public method has the built name; each method
                // found is later invoked with ReportPeriod as its only argument.
                MethodInfo clean = typeof(MailStatistics).GetMethod("Get" + CleanFieldNameAttribute.GetFieldName(category));
                MethodInfo suspect = typeof(MailStatistics).GetMethod("Get" + SuspectFieldNameAttribute.GetFieldName(category));
                // Each row pairs a sender's statistics with its counts, where index 0 holds the
                // suspect count and index 1 the clean count.
                List<KeyValuePair<MailStatistics, int[]>> rows = new List<KeyValuePair<MailStatistics, int[]>>();
                if (dataSource != null)
                {
                    foreach (object item in dataSource)
                    {
                        // Items that are not MailStatistics, including nulls, are skipped without
                        // error.
                        MailStatistics statistics = item as MailStatistics;
                        if (statistics == null)
                            continue;
                        int suspectCount = (int)suspect.Invoke(statistics, new object[] { ReportPeriod });
                        int cleanCount = (int)clean.Invoke(statistics, new object[] { ReportPeriod });
                        // Senders with no suspect images are left out, even when they have clean
                        // images.
                        if (suspectCount > 0)
                            rows.Add(new KeyValuePair<MailStatistics, int[]>(statistics, new[] { suspectCount, cleanCount }));
                    }
                }
                // Comparing b to a sorts by suspect count, highest first; List.Sort is unstable,
                // so tied senders may come out in any order.
                rows.Sort(delegate(KeyValuePair<MailStatistics, int[]> a, KeyValuePair<MailStatistics, int[]> b) { return b.Value[0].CompareTo(a.Value[0]); });
                // With 12 rows and LimitUsers 5, RemoveRange(5, 7) keeps the top five; a limit of
                // 0 or below keeps every row.
                if (LimitUsers > 0 && rows.Count > LimitUsers)
                    rows.RemoveRange(LimitUsers, rows.Count - LimitUsers);

                DocumentTable table = new DocumentTable(
                    string.Format("{0} ({1})", Melmeto.Common.EnumDescriptionAttribute.GetDescription(category),
                        Melmeto.Common.EnumDescriptionAttribute.GetDescription(ReportPeriod)),
                    "Sender", "Suspect Images", "Clean Images", "Total Images");
                foreach (KeyValuePair<MailStatistics, int[]> row in rows)
                    table.Rows.Add(new[] { row.Key.SenderDisplayName, row.Value[0].ToString(), row.Value[1].ToString(), (row.Value[0] + row.Value[1]).ToString() });
                PrintingSystem.Tables.Add(table);
            }
        }

        public void Dispose()
        {
            // Disposing the report also disposes the PrintingSystem exposed by the property, so
            // callers should stop using it afterwards.
            PrintingSystem.Dispose();
        }
    }
}
