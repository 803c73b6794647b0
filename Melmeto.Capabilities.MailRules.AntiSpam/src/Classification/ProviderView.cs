/*
 * Supplies the view type that classification provider nodes open; it adds nothing to the base
 * View.
 */
using Melmeto.Console.Elements;
using Melmeto.Common.Imaging.Icons;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification
{
    public class ProviderView : View<ClassificationProvider>
    {
    }
}
