/*
 * Supplies the view type that report provider nodes open; it adds nothing to the base View.
 */
using Melmeto.Console.Elements;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports
{
    public class ProviderView : View<ReportProvider>
    {
    }
}
