/*
 * Names the generic list editor, closed over BlockedRecipient, as one control type that designer
 * code can create. It adds no members.
 */
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Melmeto.Console;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Recipients.UI
{
    public class BlockedRecipientsEditorControl : DataRecordListEditor<BlockedRecipient>
    {
    }
}
