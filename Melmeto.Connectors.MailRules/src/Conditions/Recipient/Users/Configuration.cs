/*
 * Renders the recipient user-or-group condition as text. An empty Users set gives a generic
 * sentence; otherwise the set is listed through LocalDirectoryEntryPresentation.SetToString.
 */
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People.Users;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Users
{
    public class Configuration : Conditions.People.Users.Configuration
    {        
        #region Overrides
        public override string ToMiniMarkup()
        {
            StringBuilder result = new StringBuilder();
            if (Users.IsEmptySet)
            {
                result.Append(string.Format("The recipient is a <a Name=\"{0}\">specific user or distribution group</a>", PropertyNames.Users));
            }
            else
            {
                result.Append(string.Format("The recipient is one of the following users or distribution groups: <a Name=\"{0}\">", PropertyNames.Users));
                // The markup form passes the list through ReplaceMarkup and places it inside the
                // anchor named by PropertyNames.Users.
                result.Append(ConditionConfiguration.ReplaceMarkup(LocalDirectoryEntryPresentation.SetToString(Users)));
                result.Append("</a>");
            }

            return result.ToString();
        }

        /// <summary>
        /// Returning true lets distribution groups, and not only individual users, be chosen for
        /// this condition.
        /// </summary>
        protected override bool AllowGroups
        {
            get
            {
                return true;
            }
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            if (Users.IsEmptySet)
            {
                result.Append("The recipient is a specific user or distribution group");
            }
            else
            {
                // The plain form wraps the list in single quotes instead of an anchor.
                result.Append("The recipient is one of the following users or distribution groups: '");
                result.Append(LocalDirectoryEntryPresentation.SetToString(Users));
                result.Append("'");
            }

            return result.ToString();
        }
        #endregion 
    }
}
