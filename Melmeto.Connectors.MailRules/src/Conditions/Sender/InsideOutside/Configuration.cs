/*
 * Sender-side form of the inside/outside-organization condition. Configuration turns the Location
 * setting into plain text or into markup whose linked word carries the Location property key.
 * Implementation passes both routed and submitted evaluation to SenderTester, which categorizes
 * the envelope for the sender and runs the inherited location test on the chosen sender.
 */
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.Recipient;
using Melmeto.Connectors.MailRules.Conditions.Recipient.Groups;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Conditions.Recipient.Manager;
using Melmeto.Connectors.MailRules.Conditions.Recipient.Users;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using System.Security.Permissions;
using Melmeto.Connectors.MailRules.Conditions.People.Container;
using Melmeto.Connectors.MailRules.Conditions.People.InsideOutside;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.InsideOutside
{
    public class Configuration : Melmeto.Connectors.MailRules.Conditions.People.InsideOutside.Configuration
    {
        public override string ToMiniMarkup()
        {
            StringBuilder summary;
            summary = new StringBuilder();

            // Only Location.Inside reads as inside; every other Location value is described as
            // outside.
            if (Location == Location.Inside)
            {
                // Only the word "inside" or "outside" is linked, with PropertyNames.Location as
                // the anchor Name.
                summary.Append(string.Format(@"The sender is <a Name=""{0}"">inside</a> your organization", PropertyNames.Location));
            }
            else
            {
                summary.Append(string.Format(@"The sender is <a Name=""{0}"">outside</a> your organization", PropertyNames.Location));
            }
            return summary.ToString();
        }
        /// <summary>
        /// Description of the condition
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            // The same two-way choice as the markup form, without the anchor.
            if (Location == Location.Inside)
            {
                summary.Append("The sender is inside your organization");
            }
            else
            {
                summary.Append("The sender is outside your organization");
            }
            return summary.ToString();
        }
    }

    public class Implementation : Melmeto.Connectors.MailRules.Conditions.People.InsideOutside.Implementation
    {
        public override bool DoRoutedEvaluation(Melmeto.Connectors.MailRules.Transport.PipelineRoutedMessage message, Melmeto.Connectors.MailRules.Transport.RoutedMessageEventArgs args, ref string summary)
        {
            // The condition hands itself to SenderTester, which calls back its Test and
            // categorization methods and fills summary.
            return SenderTester.RoutedTest(message, this, ref summary);
        }

        public override bool DoSubmittedEvaluation(Melmeto.Connectors.MailRules.Transport.PipelineSubmittedMessage message, Melmeto.Connectors.MailRules.Transport.SubmittedMessageEventArgs args, ref string summary)
        {
            return SenderTester.SubmittedTest(message, this, ref summary);
        }

        /// <summary>
        /// Empty override: it declares no properties and does not call the base version.
        /// </summary>
        protected override void DefineProperties()
        {

        }

    }
}
