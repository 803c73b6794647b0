/*
 * Defines the daily-rate report: the title "Daily Spam Rate", an empty description, the shared
 * reports icon, and two panels, a chart and a table. It keeps no stored properties. The
 * parameterless constructor serves XML deserialization, and the other constructor records the
 * owning Configuration.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.DailyRate.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.DailyRate
{
    public class DailyRateReportProvider : ReportProvider
    {
        #region Constructors

        public DailyRateReportProvider()
        {
        }

        public DailyRateReportProvider(Configuration configuration) 
            : base(configuration)
        {
        }
        #endregion

        #region Properties

        public override string Title
        {
            get { return "Daily Spam Rate"; }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return Melmeto.Capabilities.MailRules.AntiSpam.Resources.Icons.Reports; }
        }

        public override IList<PagePanel<ReportProvider>> ConfigurationPanels
        {
            get
            {
                // New panels are created on every read. The chart comes before the table, which
                // fixes their tab order.
                return new List<PagePanel<ReportProvider>>(new PagePanel<ReportProvider>[]
                {
                    new DailyRateChartPanel(),
                    new DailyRateTablePanel()
                });
            }
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// Left empty because this provider keeps no settings of its own.
        /// </summary>
        protected override void DefineProperties()
        {
        }
        #endregion
    }
}
