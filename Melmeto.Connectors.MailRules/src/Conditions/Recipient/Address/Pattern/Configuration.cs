/*
 * Supplies recipient wording for the shared address pattern condition. It gives plain-text and
 * markup preambles for an empty and a populated pattern list, saying ALL or ANY according to
 * Logic. It answers false to the case, trigger-removal and word-and-phrase options.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Address.Pattern;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Address.Pattern
{
    /// <summary>
    /// A policy condition to test whether any account between the certain characters on the recipient's SMTP mail address.
    /// </summary>
    public class Configuration : People.Address.Pattern.Configuration 
    {
        #region Properties

        protected override string EmptyToStringPreamble
        {
            get { return ("The recipient address matches one or more patterns"); }
        }

        /// <summary>
        /// Each of these three option flags answers false for recipient address patterns.
        /// </summary>
        protected override bool CanIgnoreCase
        {
            get { return false; }
        }

        protected override bool CanRemoveTrigger
        {
            get { return false; }
        }

        protected override bool CanMatchWordsAndPhrases
        {
            get { return false; }
        }

        protected override string EmptyToMiniMarkupPreamble
        {
            // The link's Name carries ListPropertyName, so a click on "patterns" reports that
            // property name.
            get { return (string.Format("The recipient address matches one or more <a Name=\"{0}\">patterns</a>", ListPropertyName)); }
        }

        protected override string NotEmptyToStringPreamble
        {
            get
            {
                // Logic.And gives ALL; any other Logic value, including Or, gives ANY.
                return Logic == Logic.And
                           ? "The recipient address matches ALL of the following patterns: "
                           : "The recipient address matches ANY of the following patterns: ";
            }
        }

        protected override string NotEmptyToMiniMarkupPreamble
        {
            // This is the same text as the plain preamble, with no link markup added.
            get { return Logic == Logic.And
                             ? "The recipient address matches ALL of the following patterns: "
                             : "The recipient address matches ANY of the following patterns: "; }
        }
        #endregion
    }   
}
