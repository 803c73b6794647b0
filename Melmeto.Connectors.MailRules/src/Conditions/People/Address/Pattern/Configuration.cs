/*
 * Gives the people address pattern conditions their property keys for the pattern list and its
 * logic, plus the all/any choice texts, on top of the text-pattern configuration base, which
 * supplies the "Text patterns" edit caption.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.Diagnostics;

namespace Melmeto.Connectors.MailRules.Conditions.People.Address.Pattern
{
	public abstract class Configuration : MailRulesTextPatternConditionConfiguration
	{
		public struct PropertyNames
		{
			public static readonly string List = "Connectors.MailRules.Conditions.People.Address.Pattern.List";
			public static readonly string Logic = "Connectors.MailRules.Conditions.People.Address.Pattern.Logic";
		}

		protected override string ListPropertyName
		{
			get { return PropertyNames.List; }
		}

		protected override string LogicPropertyName
		{
			get { return PropertyNames.Logic; }
		}

		protected override string LogicalAllText
		{
			get
			{
				return "The address matches all patterns";
			}
		}

		protected override string LogicalAnyText
		{
			get { return "The address matches any pattern"; }
		}
	}
}
