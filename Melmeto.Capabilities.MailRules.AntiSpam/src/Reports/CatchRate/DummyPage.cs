/*
 * A page panel type for report providers that adds nothing to the base PagePanel.
 */
using Melmeto.Console.Elements;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Console;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Reports.CatchRate
{
    public class DummyPage : PagePanel<ReportProvider>
    {
    }
}
