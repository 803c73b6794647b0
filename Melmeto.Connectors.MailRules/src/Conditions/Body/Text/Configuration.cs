/*
 * Configures the body-text condition on top of the shared text-list configuration. It names the
 * stored list and logic properties, enables case-insensitive matching, word-or-phrase matching and
 * field selection, and disables trigger removal. It also supplies the sentences that describe the
 * condition as plain text and as markup, picking ALL or ANY wording from the logic setting.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.PolicyProcessingEngine.Pipeline;
using Melmeto.PolicyProcessingEngine.ConfigurationClient;

namespace Melmeto.Connectors.MailRules.Conditions.Body.Text
{
	public class Configuration : MailRulesTextListConditionConfiguration
	{
		public struct PropertyNames
		{
			public static readonly string List = "Connectors.MailRules.Conditions.Body.Text.List";
			public static readonly string Logic = "Connectors.MailRules.Conditions.Body.Text.Logic";
		}

		public Configuration()
		{
			// Whole-word-or-phrase matching starts switched off for every new instance.
			this.OnlyMatchWholeWordsOrPhrases = false;
		}

		protected override string ListPropertyName
		{
			get { return PropertyNames.List; }
		}

		protected override bool CanIgnoreCase
		{
			get { return true; }
		}

        protected override bool CanRemoveTrigger
        {
            get { return false; }
        }

		protected override bool CanMatchWordsAndPhrases
		{
			get { return true; }
		}

		public override bool CanSelectField
		{
			get { return true; }
		}

		protected override string LogicPropertyName
		{
			get { return PropertyNames.Logic; }
		}

		protected override string EmptyToStringPreamble
		{
			get { return "Message Body contains words or phrases";}
		}

		protected override string EmptyToMiniMarkupPreamble
		{
			// The anchor name is the list property name, so the empty markup links "words or
			// phrases" to "Connectors.MailRules.Conditions.Body.Text.List".
			get { return string.Format("Message Body contains <a Name=\"{0}\">words or phrases</a>", ListPropertyName); }
		}

		protected override string NotEmptyToStringPreamble
		{
			get 
			{
				// Only Logic.And gives the ALL wording; any other logic value falls through to
				// ANY.
				if (Logic == Logic.And)
				{
					return "Message Body contains ALL of the following words or phrases: ";
				}

				return "Message Body contains ANY of the following words or phrases: ";
			}
		}

		protected override string NotEmptyToMiniMarkupPreamble
		{
			get 
			{
				// Same choice as the plain-text preamble and the same text, with no anchor added.
				if (Logic == Logic.And)
				{
					return "Message Body contains ALL of the following words or phrases: ";
				}

				return "Message Body contains ANY of the following words or phrases: ";
			}
		}

		protected override string LogicalAllText
		{
			get { return "Body contains all words/phrases"; }
		}

		protected override string LogicalAnyText
		{
			get { return "Body contains ANY words/phrases"; }
		}
	}
}
