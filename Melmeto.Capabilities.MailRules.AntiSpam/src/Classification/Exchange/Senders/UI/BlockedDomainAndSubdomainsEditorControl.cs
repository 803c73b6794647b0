/*
 * List editor for blocked domain-and-subdomain entries, with all behaviour inherited.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Exchange.Senders.UI
{
    public class BlockedDomainAndSubdomainsEditorControl : DataRecordListEditor<BlockedDomainAndSubdomains>
    {
    }
}
