/*
 * The "Daily Spam Table" tab of the daily-rate report, shown with the shared reports icon. Its
 * layout comes from InitializeComponent in the designer part. Implementing IReportPanel lets
 * ReportProvider.Refresh and Print reach it, and LoadUI only defers to the base.
 */
using Melmeto.Console.Elements;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using reso = Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.DailyRate.UI
{
    public partial class DailyRateTablePanel : PagePanel<ReportProvider>, IReportPanel
    {
        #region Constructors

        public DailyRateTablePanel()
        {
            // Sets the panel's size and font-based scaling, so it must run before the panel is
            // shown.
            InitializeComponent();
        }
        #endregion

        #region Overridden Methods

        public override string TabCaption
        {
            get { return "Daily Spam Table"; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return (System.Drawing.Icon)(new IconHolder(new IconHolder(typeof(reso.Icons), "Reports"))); }
        }

        public override void LoadUI()
        {
            base.LoadUI();
        }
        #endregion

        #region IReportPanel Members

        public void RefreshControl()
        {
            // One row per day: external messages received, those accepted, and the share turned away.
            if (table == null)
            {
                table = new System.Windows.Forms.ListView { Dock = System.Windows.Forms.DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true };
                table.Columns.Add("Day", 120);
                table.Columns.Add("Received", 90);
                table.Columns.Add("Accepted", 90);
                table.Columns.Add("Spam rate", 90);
                Controls.Add(table);
            }
            var received = ByDay(Features.Classification.Reports.PerfCounters.NumberOfMessagesReceivedPerHour);
            var accepted = ByDay(Features.Classification.Reports.PerfCounters.NumberOfMessagesAcceptedPerHour);
            table.Items.Clear();
            foreach (var day in received)
            {
                int acceptedCount;
                accepted.TryGetValue(day.Key, out acceptedCount);
                table.Items.Add(new System.Windows.Forms.ListViewItem(new[]
                {
                    day.Key.ToShortDateString(),
                    day.Value.ToString(),
                    acceptedCount.ToString(),
                    string.Format("{0:P0}", day.Value == 0 ? 0 : (double)(day.Value - acceptedCount) / day.Value)
                }));
            }
        }

        private System.Windows.Forms.ListView table;

        private static System.Collections.Generic.SortedDictionary<System.DateTime, int> ByDay(System.Guid counterId)
        {
            var days = new System.Collections.Generic.SortedDictionary<System.DateTime, int>();
            foreach (var hour in CounterCollectionClient.GetHourlyCounts(counterId))
            {
                int count;
                days.TryGetValue(hour.Key.Date, out count);
                days[hour.Key.Date] = count + hour.Value;
            }
            return days;
        }

        public void Print()
        {
        }
        #endregion
    }
}
