/*
 * Defines the rule action that leaves a message untouched. Its settings hold no values and
 * ApplyAction does nothing, so a matching rule makes no change to the message or the connection.
 */
using System;
using Microsoft.Exchange.Data.Transport.Smtp;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    public class NoActionAction : AntiSpamAction
    {
        public NoActionAction()
        {
        }

        /// <summary>
        /// The body makes no call on source or e.
        /// </summary>
        public override void ApplyAction(ReceiveMessageEventSource source, EndOfDataEventArgs e)
        {
        }

        protected override void DefineProperties()
        {
            base.DefineProperty(PropertyNames.Settings, typeof(NoActionSettings), new NoActionSettings());
        }

        public override AntiSpamActionSettings Settings
        {
            get { return (NoActionSettings)base.Properties[PropertyNames.Settings].Value; }
            set { base.Properties[PropertyNames.Settings].Value = value; }
        }

        public override AntiSpamActionType ActionType
        {
            get { return AntiSpamActionType.NoAction; }
        }

        public struct PropertyNames
        {
            public static String Settings = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules.NoAction.Settings";
        }
    }
}
