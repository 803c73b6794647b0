/*
 * Supplies the wording and option flags for the sender address text condition. The case,
 * trigger-removal and word-and-phrase options are all turned off. The preambles differ for an
 * empty and a non-empty list of character sequences.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Address.Text;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Sender.Address.Text
{
    public class Configuration : Conditions.People.Address.Text.Configuration
    {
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

        protected override string EmptyToStringPreamble
        {
            get
            {
                return "The sender address contains specific character sequences";
            }
        }

        protected override string EmptyToMiniMarkupPreamble
        {
            get
            {
                // Only the empty-list markup puts an anchor, named by ListPropertyName, around its
                // key words.
                return string.Format("The sender address contains specific <a Name=\"{0}\">character sequences</a>", ListPropertyName);
            }
        }

        protected override string NotEmptyToStringPreamble
        {
            get
            {
                // Logic.And gives the ALL wording; any other Logic value gives ANY.
                if (Logic == Logic.And)
                {
                    return "The sender address contains ALL of the following character sequences: ";
                }
                return "The sender address contains ANY of the following character sequences: ";
            }
        }

        protected override string NotEmptyToMiniMarkupPreamble
        {
            get
            {
                // Same text as the plain preamble, with no anchor.
                if (Logic == Logic.And)
                {
                    return "The sender address contains ALL of the following character sequences: ";
                }
                return "The sender address contains ANY of the following character sequences: ";
            }
        }

    }
}
