/*
 * Action that lets a message through unchanged: its ApplyAction does nothing to the message, so
 * handling continues as it would without the action. It keeps a NoActionSettings object in its
 * property bag under a key built from the type's full name, and reports itself as the Deliver
 * action type.
 */
using System;
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Exchange.Data.Mime;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Exchange;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    /// <summary>
    /// Action to accept the message.
    /// </summary>
    public class DeliverMessageAction : AntiSpamAction
    {
        public struct PropertyNames
        {
            /// <summary>
            /// The key is the class's full name plus ".Settings", which keeps it distinct from the
            /// keys of other action types.
            /// </summary>
            public static string Settings = (typeof(DeliverMessageAction)).FullName + ".Settings";
        }


        /// <summary>
        /// Creates an instance of DeliverMessageAction.
        /// </summary>
        public DeliverMessageAction() { }
      
        /// <summary>
        /// This method is not used for DeliverMessageAction.
        /// </summary>
        public override void ApplyAction(ReceiveMessageEventSource source, EndOfDataEventArgs e)
        {

        }

        protected override void DefineProperties()
        {
            // There is nothing to configure, so a fresh NoActionSettings serves as the default.
            DefineProperty(PropertyNames.Settings, typeof(NoActionSettings), new NoActionSettings());
        }

        public override AntiSpamActionSettings Settings
        {
            get
            {
                // Cast back to NoActionSettings, the type DefineProperties registers under this
                // key.
                return (NoActionSettings)Properties[PropertyNames.Settings].Value;
            }
            set
            {
                Properties[PropertyNames.Settings].Value = value;
            }
        }

        public override AntiSpamActionType ActionType
        {
            get { return AntiSpamActionType.Deliver; }
        }
    }
}
