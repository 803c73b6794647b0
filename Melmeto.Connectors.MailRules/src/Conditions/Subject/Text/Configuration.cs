/*
 * Configures the subject word-list condition. It sets which options the base text-list
 * configuration may offer, gives the property keys for the list and its logic, and supplies the
 * preambles that describe the condition in plain text and mini markup. The preambles differ only
 * by whether the list is empty and whether Logic is And.
 */
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Subject.Text
{
	public class Configuration : MailRulesTextListConditionConfiguration
	{
        /// <summary>
        /// Case-insensitive matching and trigger removal are reported as available; word-and-phrase
        /// matching is not.
        /// </summary>
        protected override bool CanIgnoreCase
        {
            get 
            { 
                return true;
            }
        }

		protected override bool CanRemoveTrigger
		{
			get { return true; }
		}

        protected override bool CanMatchWordsAndPhrases
        {
            get 
            { 
                return false;
            }
        }

		/// <summary>
		/// The anchor is named by ListPropertyName, so the linked words or phrases point at the
		/// list property.
		/// </summary>
		protected override string EmptyToMiniMarkupPreamble
		{
			get 
			{
				return string.Format("The Subject contains some <a Name=\"{0}\">words or phrases</a>", ListPropertyName);
			}
		}

        protected override string EmptyToStringPreamble
		{
            get
            {
                return "The Subject contains some words or phrases";
            }
		}

        protected override string ListPropertyName
        {
            get 
            { 
                return PropertyNames.List;
            }
        }

        protected override string LogicPropertyName
        {
            get 
            { 
                return PropertyNames.Logic;
            }
        }

		protected override string NotEmptyToMiniMarkupPreamble
		{
			get 
			{
                // Any Logic other than And, including Or, is described with the ANY wording.
                if (this.Logic == Logic.And)
                    return "The Subject contains ALL of the following words/phrases: ";
                else
				    return "The Subject contains ANY of the following words/phrases: ";
			}
		}

		protected override string NotEmptyToStringPreamble
		{
			get 
			{
                if (this.Logic == Logic.And)
                    return "The Subject contains ALL of the following words/phrases: ";
                else
				    return "The Subject contains ANY of the following words/phrases: ";
			}
		}

        protected override string LogicalAllText
        {
            get { return "The Subject contains all words/phrases"; }
        }

        protected override string LogicalAnyText
        {
            get { return "The Subject contains any word/phrase"; }
        }

		/// <summary>
		/// These are the keys under which the list and its logic are stored; ListPropertyName and
		/// LogicPropertyName return them.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string List = "Connectors.MailRules.Conditions.Subject.Text.List";
			public static readonly string Logic = "Connectors.MailRules.Conditions.Subject.Text.Logic";
		}
	}
}
