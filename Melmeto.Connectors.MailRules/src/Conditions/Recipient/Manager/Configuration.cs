/*
 * Renders the recipient manager condition as text. With an empty Managers set it reads "someone";
 * otherwise it lists the set through LocalDirectoryEntryPresentation.SetToString.
 */
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People.Manager;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Manager
{
    public class Configuration : Conditions.People.Manager.Configuration
    {
        #region Overrides
        public override string ToMiniMarkup()
        {
            StringBuilder result = new StringBuilder();
            if (Managers.IsEmptySet)
            {
                result.Append(string.Format("The recipient is managed by <a Name=\"{0}\">someone</a>", PropertyNames.Managers));
            }
            else
            {
                result.Append(string.Format("The recipient is managed by one of the following: <a Name=\"{0}\">", PropertyNames.Managers));
                // In the markup form, the list passes through ReplaceMarkup before being placed
                // inside the anchor named by PropertyNames.Managers.
                result.Append(ConditionConfiguration.ReplaceMarkup(LocalDirectoryEntryPresentation.SetToString(Managers)));
                result.Append("</a>");
            }

            return result.ToString();
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            if (Managers.IsEmptySet)
            {
                result.Append("The recipient is managed by someone");
            }
            else
            {
                // The plain form wraps the list in single quotes instead.
                result.Append("The recipient is managed by one of the following: '");
                result.Append(LocalDirectoryEntryPresentation.SetToString(Managers));
                result.Append("'");
            }
            return result.ToString();
        }

        #endregion
    }
}
