using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People.Contact;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Contact
{
    /// <summary>
    /// A policy condition to test whether a recipient recipients is contact.
    /// </summary>
    public class Configuration : People.Contact.Configuration
    {
        #region Properties

        public override string ToMiniMarkup()
        {
            var builder = new StringBuilder();

            // Any value other than IsIsNot.Is is described as "is NOT".
            if (IsIsNot == IsIsNot.Is)
            {
                // Both wordings link the Is/Is NOT text to the IsIsNot property.
                builder.Append(string.Format("The recipient <a Name=\"{0}\">is</a> an Active Directory contact", PropertyNames.IsIsNot));
            }
            else
            {
                builder.Append(string.Format("The recipient <a Name=\"{0}\">is NOT</a> an Active Directory Contact", PropertyNames.IsIsNot));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns string representation for the current contact configuration.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (IsIsNot == IsIsNot.Is)
            {
                return ("The recipient is an Active Directory contact");
            }
            
            return ("The recipient is NOT an Active Directory contact");
        }

        #endregion
    }
}
