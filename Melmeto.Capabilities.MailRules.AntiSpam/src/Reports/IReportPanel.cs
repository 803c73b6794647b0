/*
 * Contract for a report panel: the caller can ask it to refresh its contents or to print itself.
 */
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using Melmeto.Common;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports
{
    interface IReportPanel
    {
        void RefreshControl();

        void Print();        
    }
}
