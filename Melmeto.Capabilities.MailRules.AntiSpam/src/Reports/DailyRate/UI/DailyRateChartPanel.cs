/*
 * The "Daily Spam Chart" tab of the daily-rate report, shown with the shared reports icon. Its
 * layout comes from InitializeComponent in the designer part. Implementing IReportPanel lets
 * ReportProvider.Refresh and Print reach it, and LoadUI only defers to the base.
 */
using Melmeto.Console.Elements;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using reso = Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.DailyRate.UI
{
    public partial class DailyRateChartPanel : PagePanel<ReportProvider>, IReportPanel
    {
        #region Constructors

        public DailyRateChartPanel()
        {
            // Sets the panel's size and font-based scaling, so it must run before the panel is
            // shown.
            InitializeComponent();
        }
        #endregion

        #region Overridden Methods

        public override string TabCaption
        {
            get { return "Daily Spam Chart"; }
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
        }

        public void Print()
        {
        }
        #endregion
    }
}
