/*
 * Defines the catch-rate report: the title "Spam Catch Rate", an empty description, the shared
 * reports icon, and a single catch-rate chart panel. It has no stored properties of its own. The
 * parameterless constructor is what XML deserialization uses; the other constructor records the
 * owning Configuration.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.CatchRate.UI;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.CatchRate
{
    public class CatchRateReportProvider : ReportProvider
    {
        #region Constructors

        public CatchRateReportProvider()
        {
        }

        public CatchRateReportProvider(Configuration configuration) 
            : base(configuration)
        {
        }
        #endregion

        #region Properties

        public override string Title
        {
            get { return "Spam Catch Rate"; }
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
                // A new list holding a new CatchRatePanel is built on every read, so separate
                // reads never share a panel instance.
                return new List<PagePanel<ReportProvider>>(new PagePanel<ReportProvider>[]
                {
                    new CatchRatePanel()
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
