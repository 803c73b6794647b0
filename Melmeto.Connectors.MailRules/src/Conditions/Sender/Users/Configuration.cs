/*
 * Sender-side form of the specific-users condition. Configuration writes the selected users as
 * plain text or as markup linked to the Users property, with SetToString flattening the user set
 * into one string. Implementation delegates both routed and submitted evaluation to SenderTester,
 * which compares the message's chosen sender against the inherited user test.
 */
using System.Text;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Conditions.People;
using System.Security.Permissions;
using Melmeto.Connectors.MailRules.Conditions.People.Users;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.Users
{
    public class Configuration : Melmeto.Connectors.MailRules.Conditions.People.Users.Configuration
    {

        #region Display and Summary Text
        public override string ToMiniMarkup()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            // An empty Users set gives the generic "specific user" wording.
            if (this.Users.IsEmptySet)
            {
                summary.Append(string.Format(@"The sender is a <a Name=""{0}"">specific user</a>", PropertyNames.Users));
            }
            else
            {
                summary.Append(string.Format(@"The sender is one of the following users: <a Name=""{0}"">", PropertyNames.Users));
                // The user list goes through ReplaceMarkup before being placed inside the anchor,
                // which the next line closes.
                summary.Append(ConditionConfiguration.ReplaceMarkup(LocalDirectoryEntryPresentation.SetToString(this.Users)));
                summary.Append("</a>");
            }
            return summary.ToString();
        }
        public override string ToString()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            if (this.Users.IsEmptySet)
            {
                summary.Append("The sender is a specific user");
            }
            else
            {
                summary.Append("The sender is one of the following users: '");
                // The plain form puts the list, unchanged, between single quotes.
                summary.Append(LocalDirectoryEntryPresentation.SetToString(this.Users));
                summary.Append("'");
            }
            return summary.ToString();
        }

        #endregion
    }


    public class Implementation : Melmeto.Connectors.MailRules.Conditions.People.Users.Implementation
    {
        public override bool DoRoutedEvaluation(Melmeto.Connectors.MailRules.Transport.PipelineRoutedMessage message, Melmeto.Connectors.MailRules.Transport.RoutedMessageEventArgs args, ref string summary)
        {
            // summary is passed by ref so SenderTester can report which sender met or failed the
            // condition.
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
