/*
 * The "Catch Rate Chart" tab of the catch-rate report, shown with the shared reports icon. Its
 * layout comes from InitializeComponent in the designer part. Implementing IReportPanel is what
 * lets ReportProvider.Refresh and Print reach this panel. LoadUI only defers to the base.
 */
using Melmeto.Console.Elements;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Capabilities.MailRules.AntiSpam.Resources;
using reso = Melmeto.Capabilities.MailRules.AntiSpam.Resources;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.CatchRate.UI
{
    public partial class CatchRatePanel : PagePanel<ReportProvider>, IReportPanel
    {
        #region Constructors

        public CatchRatePanel()
        {
            // Sets the panel's size and its font-based scaling, so it must run before the panel is
            // shown.
            InitializeComponent();
        }
        #endregion

        #region Overridden Methods

        public override string TabCaption
        {
            get { return "Catch Rate Chart"; }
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
