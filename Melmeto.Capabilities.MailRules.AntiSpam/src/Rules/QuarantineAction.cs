/*
 * Quarantines the current message through the Exchange receive event source. The reason text comes
 * either from the QuarantineActionSettings stored in this action's property bag or, with the
 * overload that takes a parameter, from that parameter. Create builds an action with a stored
 * reason and clears Modified.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Exchange.Data.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public class QuarantineAction : AntiSpamAction
    {
        public QuarantineAction()
        {
        }

        public override void ApplyAction(ReceiveMessageEventSource source, EndOfDataEventArgs e)
        {
            // The null recipient list is cast so the call binds to the overload that takes
            // recipients. The reason is read from the settings at apply time.
            source.Quarantine((IEnumerable<EnvelopeRecipient>)null, ((QuarantineActionSettings)Settings).QuarantineReason);
        }

        public override void ApplyAction(ReceiveMessageEventSource source, EndOfDataEventArgs e, Object parameter)
        {
            // The parameter takes the place of the stored reason. Convert.ToString turns a null
            // parameter into an empty string and a number such as 5 into "5".
            source.Quarantine((IEnumerable<EnvelopeRecipient>)null, Convert.ToString(parameter));
        }

        protected override void DefineProperties()
        {
            base.DefineProperty(PropertyNames.Settings, typeof(QuarantineActionSettings), new QuarantineActionSettings());
        }

        public override AntiSpamActionSettings Settings
        {
            get { return (QuarantineActionSettings)base.Properties[PropertyNames.Settings].Value; }
            set { base.Properties[PropertyNames.Settings].Value = value; }
        }

        public override AntiSpamActionType ActionType
        {
            get { return AntiSpamActionType.Quarantine; }
        }

        public static QuarantineAction Create(RulesProvider owner, String reason)
        {
            QuarantineAction action = new QuarantineAction() { Owner = owner };
            ((QuarantineActionSettings)action.Settings).QuarantineReason = reason;
            action.Modified = false;
            return action;
        }

        public struct PropertyNames
        {
            public static String Settings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.QuarantineAction.Settings";
        }
    }
}
