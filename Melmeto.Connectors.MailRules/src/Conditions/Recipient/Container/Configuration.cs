/*
 * Describes the recipient container condition in plain text and markup. With no containers
 * selected it gives a generic prompt; otherwise it names ContainerName as ONE of the chosen
 * domains or organizational units. The class is marked serializable.
 */
using System;
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People.Container;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Container
{
    [Serializable]
    public class Configuration : People.Container.Configuration
    {
        #region Properties

        public override string ToMiniMarkup()
        {
            var result = new StringBuilder();

            // IsEmptySet picks the prompt; otherwise the name is passed through ReplaceMarkup and
            // placed inside a link named PropertyNames.Containers.
            if(Containers.IsEmptySet)
            {
                result.Append(string.Format("The recipient is a member of a <a Name=\"{0}\">Domain or Organizational Unit</a>", PropertyNames.Containers));
            }
            else
            {
                result.Append(string.Format("The recipient is a member of ONE of the following Domains or Organizational Units: <a Name = \"{0}\">", PropertyNames.Containers));
                result.Append(ReplaceMarkup(ContainerName));
                result.Append("</a>");
            }

            return result.ToString();
        }

        /// <summary>
        /// Returns string representation for the current configuration.
        /// </summary>
        public override string ToString()
        {
            var result = new StringBuilder();

            if (Containers.IsEmptySet)
            {
                result.Append("The recipient is a member of a Domain or Organizational Unit (OU)");
            }
            else
            {
                // The plain form wraps ContainerName in single quotes without ReplaceMarkup.
                result.Append("The recipient is a member of ONE of the following Domains or Organizational Units: '");
                result.Append(ContainerName);
                result.Append("'");
            }

            return result.ToString();
        }

        #endregion
    }
}
