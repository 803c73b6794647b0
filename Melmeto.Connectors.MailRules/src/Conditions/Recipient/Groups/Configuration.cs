/*
 * Describes the recipient group-membership condition in plain text and markup. An empty Groups set
 * gives a generic prompt. Otherwise the text says ALL or ANY according to Logic and lists the
 * groups using LocalDirectoryEntryPresentation.SetToString.
 */
using System;
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People.Groups;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Groups
{
    /// <summary>
    /// A policy condition to test that a recipient recipients is a member of one or more groups.
    /// </summary>
    [Serializable]
    public class Configuration : People.Groups.Configuration 
    {
        #region Properties

        public override string ToMiniMarkup()
        {
            var result = new StringBuilder();

            if (Groups.IsEmptySet)
            {
                // The link opens here without a closing tag; the shared append after the if/else
                // closes it in both branches.
                result.Append(string.Format("The recipient is a member of an <a Name=\"{0}\">Active Directory Group", PropertyNames.Groups));
            }
            else
            {
                // Logic.And gives ALL; every other Logic value gives ANY.
                if (Logic == Logic.And)
                {
                    result.Append(string.Format("The recipient is a member of ALL of the following groups: <a Name=\"{0}\">", PropertyNames.Groups));
                }
                else
                {
                    result.Append(string.Format("The recipient is a member of ANY of the following groups: <a Name=\"{0}\">", PropertyNames.Groups));
                }

                // The group list goes through ReplaceMarkup before it enters the markup, unlike
                // the same list in ToString.
                result.Append(ReplaceMarkup(LocalDirectoryEntryPresentation.SetToString(Groups)));                
            }

            // This closes the link opened by whichever branch ran.
            result.Append("</a>");

            return result.ToString();
        }

        /// <summary>
        /// Returns string representation for the current Group configuration.
        /// </summary>
        public override string ToString()
        {
            var result = new StringBuilder();

            if (Groups.IsEmptySet)
            {
                result.Append("The recipient is a member of an Active Directory Group");
            }
            else
            {
                if (Logic == Logic.And)
                {
                    result.Append("The recipient is a member of ALL of the following groups: '");
                }
                else
                {
                    result.Append("The recipient is a member of ANY of the following groups: '");                    
                }

                // The plain form puts the list in single quotes; an empty set gets no quotes.
                result.Append(LocalDirectoryEntryPresentation.SetToString(Groups));
                result.Append("'");
            }

            return result.ToString();
        }

        #endregion
    }
}
