/*
 * Supplies recipient wording for the shared address text condition. It gives plain-text and markup
 * preambles for an empty and a populated list of character sequences, saying ALL or ANY according
 * to Logic. It answers false to the case, trigger-removal and word-and-phrase options.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Address.Text;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Recipient.Address.Text
{
    /// <summary>
    /// A policy condition to test whether any account between the certain characters on the recipient's SMTP mail address.
    /// </summary>
    public class Configuration : People.Address.Text.Configuration
    {
        #region Properties

        protected override string EmptyToStringPreamble
        {
            get { return ("The recipient address contains specific character sequences"); }
        }

        /// <summary>
        /// Each of these three option flags answers false for recipient address text.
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
            // The link's Name carries ListPropertyName, so a click on "character sequences"
            // reports that property name.
            get { return (string.Format("The recipient address contains specific <a Name=\"{0}\">character sequences</a>", ListPropertyName)); }
        }

        protected override string NotEmptyToStringPreamble
        {
            get
            {
                // Logic.And gives ALL; any other Logic value, including Or, gives ANY.
                return Logic == Logic.And
                           ? "The recipient address contains ALL of the following character sequences: "
                           : "The recipient address contains ANY of the following character sequences: ";
            }
        }

        protected override string NotEmptyToMiniMarkupPreamble
        {
            // This is the same text as the plain preamble, with no link markup added.
            get { return Logic == Logic.And
                             ? "The recipient address contains ALL of the following character sequences: "
                             : "The recipient address contains ANY of the following character sequences: "; }
        }
        #endregion
    }
}
