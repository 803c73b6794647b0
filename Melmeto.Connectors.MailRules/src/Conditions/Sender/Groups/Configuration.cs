/*
 * Sender-side form of the Active Directory group membership condition. Configuration writes the
 * selected groups, and whether ALL or ANY must match, as plain text or as markup linked to the
 * Groups property. LocalDirectoryEntryPresentation.SetToString flattens the group set into one
 * string. Implementation delegates both routed and submitted evaluation to SenderTester, which
 * applies the inherited group test to the message's sender.
 */
using System;
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;
using Melmeto.DirectoryServices.UI;
using System.Security.Permissions;
using Melmeto.Connectors.MailRules.Conditions.People.Groups;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.Groups
{
    [Serializable]
    public class Configuration :Melmeto.Connectors.MailRules.Conditions.People.Groups.Configuration
    {


        #region Display and Summary Text
        public override string ToMiniMarkup()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            if (this.Groups.IsEmptySet)
            {
                // The anchor opened here is left open on purpose; the single closing tag appended
                // after the if/else closes it for both branches.
                summary.Append(string.Format(@"The sender is a member of an <a Name=""{0}"">Active Directory Group", PropertyNames.Groups));
            }
            else
            {
                // Logic.All gives the ALL wording; every other Logic value reads as ANY.
                if (this.Logic == Logic.All)
                {
                    summary.Append(string.Format(@"The sender is a member of ALL of the following groups: <a Name=""{0}"">", PropertyNames.Groups));
                }
                else
                {
                    summary.Append(string.Format(@"The sender is a member of ANY of the following groups: <a Name=""{0}"">", PropertyNames.Groups));
                }
                // The flattened group list goes through ReplaceMarkup before it is placed inside
                // the anchor.
                summary.Append(ConditionConfiguration.ReplaceMarkup(LocalDirectoryEntryPresentation.SetToString(this.Groups)));
            }
            // Closes whichever anchor either branch opened, so both markup forms end balanced.
            summary.Append("</a>");
            return summary.ToString();
        }
        public override string ToString()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            if (this.Groups.IsEmptySet)
            {
                summary.Append("The sender is a member of an Active Directory Group");
            }
            else
            {
                if (this.Logic == Logic.All)
                {
                    summary.Append("The sender is a member of ALL of the following groups: '");
                }
                else
                {
                    summary.Append("The sender is a member of ANY of the following groups: '");
                }
                // The plain form quotes the flattened list as is, with no markup replacement.
                summary.Append(LocalDirectoryEntryPresentation.SetToString(this.Groups));
                summary.Append("'");
            }
            return summary.ToString();
        }

        #endregion
   
    }


    public class Implementation : Melmeto.Connectors.MailRules.Conditions.People.Groups.Implementation
    {
        public override bool DoRoutedEvaluation(Melmeto.Connectors.MailRules.Transport.PipelineRoutedMessage message, Melmeto.Connectors.MailRules.Transport.RoutedMessageEventArgs args, ref string summary)
        {
            // summary is passed by ref and receives SenderTester's explanation of the result.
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
