/*
 * Capability implementation whose routed and submitted policy hooks do nothing, so messages at
 * those transport stages pass through it unchanged. In this document, anti-spam work is done by
 * the SMTP receive agent's handlers.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Feature;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.Connectors.MailRules;
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules;

namespace Melmeto.Capabilities.MailRules.AntiSpam
{
    class Implementation : MailRulesCapabilityImplementation
    {
        #region ApplyProcessingPolicy

        public override void ApplyRoutedPolicy(PipelineRoutedMessage message, RoutedMessageEventArgs args)
        {
        }

        public override void ApplySubmittedPolicy(PipelineSubmittedMessage message, SubmittedMessageEventArgs args)
        {
        }

        #endregion
    }
}
