/*
 * Sender-side form of the Domain/Organizational Unit membership condition. Configuration describes
 * the chosen containers as plain text or as markup linked to the Containers property.
 * Implementation routes both routed and submitted evaluation through SenderTester, which runs the
 * inherited container test against the message's sender.
 */
using System;
using System.Text;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Conditions.People;
using Melmeto.Connectors.MailRules.Conditions.People.Groups;
using Melmeto.Connectors.MailRules.Conditions.People.Container;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.Container
{
    [Serializable]
    public class Configuration :Melmeto.Connectors.MailRules.Conditions.People.Container.Configuration
    {

        #region Display and Summary Text
        public override string ToMiniMarkup()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            // An empty Containers set gives generic wording without naming any container.
            if (this.Containers.IsEmptySet)
            {
                summary.Append(string.Format(@"The sender is a member of a <a Name=""{0}"">Domain or Organizational Unit</a>", PropertyNames.Containers));
            }
            else
            {
                summary.Append(string.Format(@"The sender is a member of ONE of the following Domains or Organizational Units: <a Name = ""{0}"">", PropertyNames.Containers));
                // ContainerName goes through ReplaceMarkup before being placed inside the anchor;
                // the plain ToString below uses it unchanged.
                summary.Append(ConditionConfiguration.ReplaceMarkup(this.ContainerName));
                summary.Append(@"</a>");
                
            }
            return summary.ToString();
        }
        public override string ToString()
        {
            StringBuilder summary;
            summary = new StringBuilder();
            if (this.Containers.IsEmptySet)
            {
                summary.Append("The sender is a member of a Domain or Organizational Unit (OU)");
            }
            else
            {
                summary.Append("The sender is a member of ONE of the following Domains or Organizational Units: '");
                // The plain text wraps the name in single quotes, e.g. a container named Sales
                // gives "...Units: 'Sales'".
                summary.Append(this.ContainerName);
                summary.Append("'");
                
            }
            return summary.ToString();
        }

        #endregion
    }

    public class Implementation : Melmeto.Connectors.MailRules.Conditions.People.Container.Implementation
    {
        public override bool DoRoutedEvaluation(Melmeto.Connectors.MailRules.Transport.PipelineRoutedMessage message, Melmeto.Connectors.MailRules.Transport.RoutedMessageEventArgs args, ref string summary)
        {
            // The condition passes itself so SenderTester can call back its categorization and
            // Test methods.
            return SenderTester.RoutedTest(message, this, ref summary);
        }

        public override bool DoSubmittedEvaluation(Melmeto.Connectors.MailRules.Transport.PipelineSubmittedMessage message, Melmeto.Connectors.MailRules.Transport.SubmittedMessageEventArgs args, ref string summary)
        {
            return SenderTester.SubmittedTest(message, this,ref summary);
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
