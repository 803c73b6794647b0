/*
 * Evaluates a subject pattern condition the same way for routed and for submitted messages. Each
 * path passes the message subject and the configuration, cast with as to
 * MailRulesTextPatternConditionConfiguration, to PatternListTester.Test. It returns that result
 * unchanged and leaves summary as it was.
 */
using Melmeto.Connectors.MailRules.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Subject.Pattern
{
    public class Implementation : MailRulesConditionImplementation
    {
        public override bool DoRoutedEvaluation(PipelineRoutedMessage message, RoutedMessageEventArgs args, ref string summary)
        {
            return PatternListTester.Test(message.Envelope.Message.Subject, Configuration as MailRulesTextPatternConditionConfiguration);
        }

        public override bool DoSubmittedEvaluation(PipelineSubmittedMessage message, SubmittedMessageEventArgs args, ref string summary)
        {
            return PatternListTester.Test(message.Envelope.Message.Subject, Configuration as MailRulesTextPatternConditionConfiguration);
        }

        protected override void DefineProperties()
        {}
    }
}
