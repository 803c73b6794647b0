/*
 * Rejects a message that matched an anti-spam rule. The stored RejectMessageActionSettings choose
 * between dropping the SMTP connection and rejecting with an SMTP reply built from a stored code
 * and text. Create fills in those settings and clears Modified, and ApplyAction always ends by
 * throwing MessageRejectedException.
 */
using System;
using Microsoft.Exchange.Data.Transport.Smtp;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;
using Microsoft.Exchange.Data.Transport;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public class RejectMessageAction : AntiSpamAction
    {
        public RejectMessageAction()
        {
        }

        public static RejectMessageAction Create(RejectMode rejectMode, RulesProvider owner)
        {
            // Uses an empty code and reply text, which ValidateString accepts only when the mode
            // is not RejectResponse.
            return Create(rejectMode, String.Empty, String.Empty, owner);
        }

        public static RejectMessageAction Create(RejectMode rejectMode, String rejectCode, String rejectResponce, RulesProvider owner)
        {
            RejectMessageAction action = new RejectMessageAction() { Owner = owner };
            RejectMessageActionSettings settings = action.Settings as RejectMessageActionSettings;
            settings.RejectMode = rejectMode;
            settings.RejectCode = rejectCode;
            settings.RejectResponce = rejectResponce;
            action.Modified = false;
            return action;
        }

        public override void ApplyAction(ReceiveMessageEventSource source, EndOfDataEventArgs e)
        {
            RejectMessageActionSettings settings = (RejectMessageActionSettings)Settings;
            // SilentDelete disconnects. RejectResponse sends the stored code, for example "550",
            // with an empty enhanced status code and the stored text as the only reply line.
            switch (settings.RejectMode)
            {
                case RejectMode.SilentDelete:
                    source.Disconnect();
                    break;
                case RejectMode.RejectResponse:
                    SmtpResponse response = new SmtpResponse(settings.RejectCode, String.Empty, new String[] { settings.RejectResponce });
                    source.RejectMessage(response);
                    break;
            }
            // Reached on every path, including modes with no case above, so the caller always
            // receives the rejection as an exception after the SMTP step.
            throw new MessageRejectedException();
        }

        protected override void DefineProperties()
        {
            base.DefineProperty(PropertyNames.Settings, typeof(RejectMessageActionSettings), new RejectMessageActionSettings());
        }

        public override AntiSpamActionSettings Settings
        {
            get { return (RejectMessageActionSettings)base.Properties[PropertyNames.Settings].Value; }
            set { base.Properties[PropertyNames.Settings].Value = value; }
        }

        public override AntiSpamActionType ActionType
        {
            get { return AntiSpamActionType.Reject; }
        }

        public struct PropertyNames
        {
            public static String Settings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.RejectMessageAction.Settings";
        }
    }
}
