/*
 * Sender-side form of the "managed by" condition. Configuration describes the chosen managers as
 * plain text or as markup linked to the Managers property, and SetToString flattens the manager
 * set into a single string. Implementation sends both routed and submitted evaluation to
 * SenderTester, which tests the sender of the message against the inherited manager condition.
 */
using System.Text;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Conditions.People.Container;
using Melmeto.Connectors.MailRules.Conditions.People.Manager;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.Manager
{
    public class Configuration : Melmeto.Connectors.MailRules.Conditions.People.Manager.Configuration
    {
        #region Display and Summary Text
        public override string ToMiniMarkup()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            // An empty Managers set gives the generic "someone" wording without listing anyone.
            if (Managers.IsEmptySet)
            {
                summary.Append(string.Format(@"The sender is managed by <a Name=""{0}"">someone</a>", PropertyNames.Managers));
            }
            else
            {
                summary.Append(string.Format(@"The sender is managed by one of the following: <a Name=""{0}"">", PropertyNames.Managers));
                // The flattened manager list passes through ReplaceMarkup before it goes inside
                // the anchor.
                summary.Append(ConditionConfiguration.ReplaceMarkup(LocalDirectoryEntryPresentation.SetToString(Managers)));
                summary.Append("</a>");
            }
            return summary.ToString();
        }
        public override string ToString()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            if (Managers.IsEmptySet)
            {
                summary.Append("The sender is managed by someone");
            }
            else
            {
                summary.Append("The sender is managed by one of the following: '");
                // The plain form quotes the list unchanged, e.g. a single manager named Lee gives
                // "...following: 'Lee'".
                summary.Append(LocalDirectoryEntryPresentation.SetToString(Managers));
                summary.Append("'");
            }
            return summary.ToString();
        }
        #endregion
    }
    public class Implementation : Melmeto.Connectors.MailRules.Conditions.People.Manager.Implementation
    {
        public override bool DoRoutedEvaluation(Melmeto.Connectors.MailRules.Transport.PipelineRoutedMessage message, Melmeto.Connectors.MailRules.Transport.RoutedMessageEventArgs args, ref string summary)
        {
            // The condition passes itself so SenderTester can call back its Test method and write
            // the result text into summary.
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
