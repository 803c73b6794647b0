/*
 * Describes the recipient Active Directory attribute condition in plain text and markup. An empty
 * Filter gives a generic prompt; otherwise the condition's Name is shown.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Attributes;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Attributes
{
    public class Configuration : People.Attributes.Configuration 
    {
        #region Properties

		public override string ToMiniMarkup()
		{
			if (Filter.Length == 0)
			{
			    return (string.Format("The recipient has a combination of <a Name=\"{0}\">Active Directory Attribute Values</a>", PropertyNames.Filter));
			}

			// Name passes through ReplaceMarkup inside a link named PropertyNames.Filter, while
			// ToString puts it in single quotes as is.
			return (string.Format("The recipient meets the Active Directory Attribute Condition <a Name=\"{0}\">{1}</a>", PropertyNames.Filter, ReplaceMarkup(Name)));
		}

        /// <summary>
        /// Returns string representation for the current configuration.
        /// </summary>
        public override string ToString()
        {
            if (Filter.Length == 0)
            {
                return ("The recipient has a combination of Active Directory Attribute Values");
            }

            return string.Format("The recipient meets the Active Directory Attribute Condition '{0}'", Name);
        }
		#endregion
    }
}
