/*
 * Action that sends a message to the junk folder by replacing its spam confidence level header
 * with 9. This is the same header that ContentFilteringRulesProvider reads, so a later check of it
 * sees a rating that meets any threshold from 0 to 9. Like the deliver action, it keeps a
 * NoActionSettings object in its property bag. The static Create gives it an owner and clears its
 * modified state; SelectScenario uses Create for the junk folder scenario.
 */
using Microsoft.Exchange.Data.Transport.Routing;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Smtp;
using Microsoft.Exchange.Data.Mime;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Exchange;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Rules
{
    /// <summary>
    /// This action is used to deliver the message to the User's Junk E-mail Folder.
    /// </summary>
    public class DeliverToJunkFolderAction : AntiSpamAction
    {
        public struct PropertyNames
        {
            /// <summary>
            /// The key is the class's full name plus ".Settings".
            /// </summary>
            public static string Settings = (typeof(DeliverToJunkFolderAction)).FullName + ".Settings";
        }




        public DeliverToJunkFolderAction() { }

        /// <summary>
        /// Set scl property to 9, which will force exchange to move it to the user's Junk Folder.
        /// </summary>
        public override void ApplyAction(ReceiveMessageEventSource source, EndOfDataEventArgs e)
        {
            //by setting the scl to 9, Exchange will place this safely in the user's Junk email folder in Outlook.
            //Therefore, there is no exchange quarantine mailboxes needed to be used for antispam
            MailHelper.AddReplaceHeader(e.MailItem.Message, AntiSpamHeaders.SpamConfidenceLevel, "9");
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
                return (NoActionSettings)Properties[PropertyNames.Settings].Value;
            }
            set
            {
                Properties[PropertyNames.Settings].Value = value;
            }
        }

        public override AntiSpamActionType ActionType
        {
            get { return AntiSpamActionType.DeliverToJunkFolder; }
        }

        /// <summary>
        /// Factory that SelectScenario calls for the junk folder scenario.
        /// </summary>
        internal static DeliverToJunkFolderAction Create(RulesProvider owner)
        {
            DeliverToJunkFolderAction deliverToJunk = new DeliverToJunkFolderAction();
            deliverToJunk.Owner = owner;
            // Reset after Owner is assigned so the new action starts out unmodified.
            deliverToJunk.Modified = false;
            return deliverToJunk;
        }
    }
}
