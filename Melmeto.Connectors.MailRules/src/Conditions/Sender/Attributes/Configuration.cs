/*
 * Renders the sender directory-attribute condition as text, with a generic sentence while the
 * Filter is empty and the condition's Name once one is set.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Attributes;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.Attributes
{
    public class Configuration : Conditions.People.Attributes.Configuration
    {
        #region Overrides
        public override string ToMiniMarkup()
        {
            if (Filter.Length == 0)
            {
                return string.Format("The sender has a combination of <a Name=\"{0}\">Active Directory Attribute Values</a>", Conditions.People.Attributes.Configuration.PropertyNames.Filter);
            }
            else
            {
                // The anchor is named after the Filter property key, while its visible text is
                // Name after ReplaceMarkup.
                return string.Format("The sender meets the Active Directory Attribute Condition <a Name=\"{0}\">{1}</a>", 
                                        Conditions.People.Attributes.Configuration.PropertyNames.Filter, 
                                        ConditionConfiguration.ReplaceMarkup(Name));
            }
        }

        public override string ToString()
        {
            if (Filter.Length == 0)
            {
                return "The sender has a combination of Active Directory Attribute Values";
            }
            else
            {
                // The plain form puts Name in single quotes.
                return string.Format("The sender meets the Active Directory Attribute Condition '{0}'", Name);
            }
        }
        #endregion
    }
}
