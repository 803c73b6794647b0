/*
 * Matches a sample against a configured list of regular expressions, ignoring case, and combines
 * the matches with And or Or logic.
 */
using System.Text.RegularExpressions;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions
{
	class PatternListTester
	{
		private static bool Test(string sample, string expression)
		{
			// A new Regex is built on every call, so an invalid expression throws here at match
			// time.
			Regex regularExpression = new Regex(expression, RegexOptions.IgnoreCase);
			return regularExpression.IsMatch(sample);
		}

		public static bool Test(string sample, MailRulesTextPatternConditionConfiguration configuration)
		{
			// The starting value is what a fully scanned list returns: true for And, false for Or,
			// including when the list is empty.
			var result = (configuration.Logic == Logic.And);

			foreach (var pattern in configuration.List)
			{
				if (Test(sample, pattern))
				{
					if (configuration.Logic == Logic.Or)
					{
						// With Or, the first matching pattern decides; with And, the first miss
						// decides.
						return true;
					}
				}
				else
				{
					if (configuration.Logic == Logic.And)
					{
						return false;
					}
				}
			}

			return result;
		}
	}
}
