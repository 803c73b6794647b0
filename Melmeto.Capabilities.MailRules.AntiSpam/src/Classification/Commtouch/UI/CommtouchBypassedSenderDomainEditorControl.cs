/*
 * A DataRecordListEditor for CommtouchBypassedSenderDomain records that adds no members of its
 * own.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI
{
    public class CommtouchBypassedSenderDomainEditorControl : DataRecordListEditor<CommtouchBypassedSenderDomain>
    {
    }
}
