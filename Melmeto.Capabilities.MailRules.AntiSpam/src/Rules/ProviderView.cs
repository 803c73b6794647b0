/*
 * List view for a rules provider; adds nothing to View.
 */
namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    using Melmeto.Console.Elements;

    public class ProviderView : View<RulesProvider>
    {
    }
}
