/*
 * Declares a list editor for excluded sender domain records.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.SenderId.UI
{
    public class BypassedSenderDomainEditorControl : DataRecordListEditor<ExcludedSenderDomain>
    {
    }
}
