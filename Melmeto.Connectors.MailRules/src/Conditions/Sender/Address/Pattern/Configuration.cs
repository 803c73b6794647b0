/*
 * Supplies the wording and option flags for the sender address pattern condition. The case,
 * trigger-removal and word-and-phrase options are all turned off. The preambles differ for an
 * empty and a non-empty pattern list.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Address.Pattern;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.Address.Pattern
{
    public class Configuration : Conditions.People.Address.Pattern.Configuration
    {
        protected override string EmptyToStringPreamble
        {
            get
            {
                return "The sender address matches one or more patterns";
            }
        }

        protected override bool CanIgnoreCase
        {
            get
            {
                return false;
            }
        }

        protected override bool CanRemoveTrigger
        {
            get
            {
                return false;
            }
        }

        protected override bool CanMatchWordsAndPhrases
        {
            get
            {
                return false;
            }
        }

        protected override string EmptyToMiniMarkupPreamble
        {
            get
            {
                // Only the empty-list markup wraps its key word in an anchor, named by
                // ListPropertyName.
                return string.Format("The sender address matches one or more <a Name=\"{0}\">patterns</a>", ListPropertyName);
            }
        }

        protected override string NotEmptyToStringPreamble
        {
            get
            {
                // Logic.And gives the ALL wording; any other Logic value gives ANY. The markup
                // form below returns the same plain text with no anchor.
                if (Logic == Logic.And)
                {
                    return "The sender address matches ALL of the following patterns: ";
                }
                return "The sender address matches ANY of the following patterns: ";
            }
        }

        protected override string NotEmptyToMiniMarkupPreamble
        {
            get
            {
                if (Logic == Logic.And)
                {
                    return "The sender address matches ALL of the following patterns: ";
                }
                return "The sender address matches ANY of the following patterns: ";
            }
        }
    }
}
