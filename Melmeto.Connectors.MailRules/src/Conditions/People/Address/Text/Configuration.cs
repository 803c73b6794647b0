/*
 * Supplies the property keys for the people address text list and its logic, plus the all/any
 * choice texts, on top of the shared text-list configuration; unlike the pattern variant it does
 * not use the text-pattern base or its caption.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.Diagnostics;

namespace Melmeto.Connectors.MailRules.Conditions.People.Address.Text
{
	public abstract class Configuration : MailRulesTextListConditionConfiguration
	{
		public struct PropertyNames
		{
			public static readonly string List = "Connectors.MailRules.Conditions.People.Address.Text.List";
			public static readonly string Logic = "Connectors.MailRules.Conditions.People.Address.Text.Logic";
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
			get { return "The address contains all sequences"; }
		}

		protected override string LogicalAnyText
		{
			get { return "The address contains any sequence"; }
		}
	}
}
