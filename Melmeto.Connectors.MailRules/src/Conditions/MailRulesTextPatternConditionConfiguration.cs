/*
 * Text-list configuration base for pattern conditions, differing only in its edit form caption.
 */
namespace Melmeto.Connectors.MailRules.Conditions
{
	public abstract class MailRulesTextPatternConditionConfiguration : MailRulesTextListConditionConfiguration
	{
		protected MailRulesTextPatternConditionConfiguration()
		{
		}

		protected override string EditFormCaption
		{
			get { return "Text patterns"; }
		}
	}
}
