/*
 * Base class for the reports shown under the reports feature. Each subclass supplies a title,
 * description, icon and a list of page panels. XmlInclude lets the XML serializer write and read
 * both concrete providers through this base type. The back reference to Configuration is not
 * serialized; Configuration.AddProvider sets it again after loading. Refresh and Print act only on
 * panels that implement IReportPanel. Refresh runs on the visible panels, and Print runs on the
 * panel whose tab is selected.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using System.Windows.Forms;
using Melmeto.Console;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.DailyRate;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.CatchRate;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports
{
    [XmlInclude(typeof(DailyRateReportProvider))]
    [XmlInclude(typeof(CatchRateReportProvider))]
    public abstract class ReportProvider : PPEObject
    {
        #region Constructors

        public ReportProvider(Configuration configuration)
        {
            Configuration = configuration;
        }

        public ReportProvider()
        {
        }
        #endregion

        #region Properties

        [XmlIgnore]
        public Configuration Configuration { get; set; }

        public abstract string Title { get; }

        public abstract string Description { get; }

        public abstract System.Drawing.Icon Icon { get; }

        public abstract System.Collections.Generic.IList<PagePanel<ReportProvider>> ConfigurationPanels { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Called by Configuration.OnDeserialize on every provider once the collection is complete.
        /// </summary>
        public virtual void Initialize()
        {
        }

        public void Refresh()
        {
            // ConfigurationPanels is read again on every call. Panels that don't implement
            // IReportPanel are skipped.
            foreach (PagePanel<ReportProvider> pagePanel in ConfigurationPanels)
            {
                IReportPanel page = pagePanel as IReportPanel;
                if (page != null)
                {
                    if (pagePanel.Visible)
                        page.RefreshControl();
                }
            }
        }

        public void Print()
        {
            foreach (PagePanel<ReportProvider> pagePanel in ConfigurationPanels)
            {
                IReportPanel page = pagePanel as IReportPanel;
                if (page != null)
                {
                    // A panel that isn't placed on a tab page has a null TabPage and is skipped.
                    if (pagePanel.TabPage != null && pagePanel.TabPage.IsSelected)
                        page.Print();
                }
            }
        }
        #endregion
    }
}
