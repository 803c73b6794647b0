/*
 * Sender-side form of the Active Directory contact condition. Configuration renders the Is/IsNot
 * choice either as plain text or as markup whose anchor carries the IsIsNot property key.
 * Implementation hands both routed and submitted evaluation to SenderTester, passing itself so the
 * tester can categorize the envelope and run this condition's inherited Test on the chosen sender.
 */
using System.IO;
using System.Text;
using System.DirectoryServices;
using Melmeto.Messaging;
using System.Security.Permissions;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Console;
using Melmeto.Connectors.MailRules.Conditions.People.Container;
using Melmeto.Connectors.MailRules.Conditions.People.Contact;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.Contact
{
    public class Configuration: Melmeto.Connectors.MailRules.Conditions.People.Contact.Configuration
    {
        public override string ToMiniMarkup()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            // Any value other than IsIsNot.Is produces the negated sentence.
            if (IsIsNot == IsIsNot.Is)
            {
                // Only the word "is" or "is NOT" is linked, and the anchor Name is the IsIsNot
                // property key.
                summary.Append(string.Format(@"The sender <a Name=""{0}"">is</a> an Active Directory contact", PropertyNames.IsIsNot));
            }
            else
            {
                summary.Append(string.Format(@"The sender <a Name=""{0}"">is NOT</a> an Active Directory Contact", PropertyNames.IsIsNot));
            }
            return summary.ToString();
        }
        public override string ToString()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            if (IsIsNot == IsIsNot.Is)
            {
                summary.Append("The sender is an Active Directory contact");
            }
            else
            {
                summary.Append("The sender is NOT an Active Directory contact");
            }
            return summary.ToString();
        }
    }


    public class Implementation : Melmeto.Connectors.MailRules.Conditions.People.Contact.Implementation
    {
        public override bool DoRoutedEvaluation(Melmeto.Connectors.MailRules.Transport.PipelineRoutedMessage message, Melmeto.Connectors.MailRules.Transport.RoutedMessageEventArgs args, ref string summary)
        {
            // summary is passed by ref so the tester can write the explanation of the outcome back
            // to the caller.
            return SenderTester.RoutedTest(message, this, ref summary);
        }

        public override bool DoSubmittedEvaluation(Melmeto.Connectors.MailRules.Transport.PipelineSubmittedMessage message, Melmeto.Connectors.MailRules.Transport.SubmittedMessageEventArgs args, ref string summary)
        {
            return SenderTester.SubmittedTest(message, this, ref summary);
        }

        #region Properties and Fields


        /// <summary>
        /// Empty override: it declares no properties and does not call the base version.
        /// </summary>
        protected override void DefineProperties()
        {            
        }
        #endregion
    }
}
