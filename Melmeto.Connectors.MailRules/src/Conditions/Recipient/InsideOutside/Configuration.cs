/*
 * Renders the recipient inside/outside condition as text: ToMiniMarkup wraps the location word in
 * an anchor named by PropertyNames.Location, and ToString gives the same sentence without markup.
 */
using System.Text;
using Melmeto.Common;
using Melmeto.Connectors.MailRules.Conditions.People.InsideOutside;
using Melmeto.Messaging;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.InsideOutside
{
    public class Configuration : Conditions.People.InsideOutside.Configuration
    {
        #region ConditionConfiguration Overrides
        public override string ToMiniMarkup()
        {
            StringBuilder result = new StringBuilder();
            if (Location == Location.Inside)
            {
                result.Append(string.Format("The recipient is <a Name=\"{0}\">inside</a> your organization", PropertyNames.Location));
            }
            else
            {
                result.Append(string.Format("The recipient is <a Name=\"{0}\">outside</a> your organization", PropertyNames.Location));
            }
            return result.ToString();
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            if (Location == Location.Inside)
            {
                result.Append("The recipient is inside your organization");
            }
            else
            {
                result.Append("The recipient is outside your organization");
            }

            return result.ToString();
        }
        #endregion
    }
}
