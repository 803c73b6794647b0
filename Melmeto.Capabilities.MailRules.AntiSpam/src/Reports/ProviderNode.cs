/*
 * A console tree node for a report provider, registered for the catch-rate and daily-rate types.
 * It is a leaf with no child objects, labelled with the provider's title and shown with its icon,
 * and it opens ProviderView and ProviderSheet. Unlike the classification node, it tracks no
 * enabled state. It therefore subscribes to no event and never shows a disabled overlay.
 */
using System;

using Melmeto.Common;
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.Imaging.Icons;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.DailyRate;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.CatchRate;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports
{
    [PPEObjectType(typeof(CatchRateReportProvider))]
    [PPEObjectType(typeof(DailyRateReportProvider))]
    public class ProviderNode : Node<ReportProvider>
    {
        #region Constructors

        public ProviderNode(ReportProvider owner)
            : base(owner)
        {
        }

        public ProviderNode(ReportProvider owner, bool canExpand)
            : base(owner, canExpand)
        {
        }
        #endregion

        #region Overridden Properties

        protected override PPEObjectCollection<PPEObject> OwnerChildren
        {
            // Null means the node has no child objects and appears as a leaf under the reports
            // feature.
            get { return null; }
        }

        protected override Type ViewType
        {
            get { return typeof(ProviderView); }
        }

        protected override Type SheetType
        {
            get { return typeof(ProviderSheet); }
        }

        public override IconHolder Icon
        {
            // A new holder is made from the provider's icon on every read, with no modifier
            // applied.
            get { return new IconHolder(Owner.Icon); }
        }

        protected override PPEProperty DisplayNameProperty
        {
            get { return null; }
        }

        public override string DisplayName
        {
            // The label always follows the provider's title, and the setter discards renames
            // because there is no name property behind it.
            get { return Owner.Title; }
            set { }
        }
        #endregion
    }
}
