/*
 * Represents one header row of the header condition: a header name, an operator and a comparison
 * value, each kept in the property bag with a default and, for the name and value, a validator.
 * Test looks the header up on a message and applies the operator to its values, handling presence
 * checks before any value comparison. ToString and ToMiniMarkup describe the row and leave out the
 * value for presence operators; the markup form passes each part through ReplaceMarkup.
 */
using System;

using Melmeto.PolicyProcessingEngine;

using Melmeto.Connectors.MailRules.Conditions.Header.UI;
using Melmeto.Messaging;

namespace Melmeto.Connectors.MailRules.Conditions.Header.Text
{
	public class HeaderConditionItem : PPEObject
	{
		public struct PropertyNames
		{
			public static readonly string Header = "Connectors.MailRules.Conditions.Header.Row.Header";
			public static readonly string Operator = "Connectors.MailRules.Conditions.Header.Row.Operator";
			public static readonly string Value = "Connectors.MailRules.Conditions.Header.Row.Value";
		}

		/// <summary>
		/// Defaults are an empty header, IsEqualTo and an empty value; the empty header fails
		/// ValidateHeader until a name is set.
		/// </summary>
		protected override void DefineProperties()
		{
			DefineProperty(PropertyNames.Header, typeof(string), string.Empty, ValidateHeader);
			DefineProperty(PropertyNames.Operator, typeof(Operator), Operator.IsEqualTo);
			DefineProperty(PropertyNames.Value, typeof(string), string.Empty, ValidateValue);
		}

		public ValidationResult ValidateHeader(PPEProperty property)
		{
			if (Header.Length > 0)
			{
				return property.CreateValidationResult(Validity.Valid);
			}
			else
			{
				return property.CreateValidationResult(Validity.Invalid);
			}
		}

		public ValidationResult ValidateValue(PPEProperty property)
		{
			// An empty value is accepted for IsEqualTo, IsPresent and IsNotPresent; any other
			// operator needs a non-empty value.
			if (Value.Length > 0 || Operator == Operator.IsEqualTo || Operator == Operator.IsPresent || Operator == Operator.IsNotPresent)
			{
				return property.CreateValidationResult(Validity.Valid);
			}
			else
			{
				return property.CreateValidationResult(Validity.Invalid);
			}
		}

		public string Header
		{
			get
			{
				return (string)Properties[PropertyNames.Header].Value;
			}

			set
			{
				Properties[PropertyNames.Header].Value = value;
			}
		}

		public Operator Operator
		{
			get
			{
				return (Operator)Properties[PropertyNames.Operator].Value;
			}

			set
			{
				Properties[PropertyNames.Operator].Value = value;
			}
		}

		public bool Test(IMessage message, bool ignoreCase)
		{	
			bool meetsCondition = false;

			// A missing header meets only IsNotPresent; every value-based operator fails.
			if (message.Headers.GetValues(Header) == null)
			{
				meetsCondition = (Operator == Operator.IsNotPresent);
			}
            else if (Operator == Operator.IsPresent)
            {
                meetsCondition = true;
            }
            else if (Operator == Operator.IsNotPresent)
            {
                meetsCondition = false;
            }
			else
			{
				string[] values = message.Headers.GetValues(Header);

				// The default state is to test if the header doesn't meet the condition...
				meetsCondition = (Operator == Operator.DoesNotContain);

				// Loop through the list of values (usually only one).
				// Perform the test for every value and controll the loop with the meetsCondition bool.
				for (int i = 0; i < values.Length && (meetsCondition == (Operator == Operator.DoesNotContain)); i++)
				{
					// An operator with no case here leaves meetsCondition at its starting false.
					switch (Operator)
					{
						case Operator.IsEqualTo:
							// IsEqualTo compares the whole value with string.Compare, which is
							// culture-sensitive, while the other operators use ordinal comparison.
							if (string.Compare(Value, values[i], ignoreCase) == 0)
							{
								meetsCondition = true;
							}
							break;

						case Operator.Contains:
							if (values[i].IndexOf(Value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) != -1)
							{
								meetsCondition = true;
							}
							break;

						case Operator.DoesNotContain:
							if (values[i].IndexOf(Value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) != -1)
							{
								meetsCondition = false;
							}
							break;

						case Operator.StartsWith:
							if (values[i].StartsWith(Value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
							{
								meetsCondition = true;
							}
							break;

						case Operator.EndsWith:
							if (values[i].EndsWith(Value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
							{
								meetsCondition = true;
							}
							break;
					}
				}
			}
			
			return meetsCondition;
		}

		public string Value
		{
			get
			{
				return (string)Properties[PropertyNames.Value].Value;
			}

			set
			{
				Properties[PropertyNames.Value].Value = value;
			}
		}

		/// <summary>
		/// Header, operator text and value are each escaped with ReplaceMarkup before being placed
		/// inside the anchor.
		/// </summary>
		public string ToMiniMarkup()
		{
            if (Operator == Operator.IsPresent || Operator == Operator.IsNotPresent)
            {
                return string.Format("The message header <a Name=\"Header\">'{0}' {1}</a>", ConditionConfiguration.ReplaceMarkup(Header), ConditionConfiguration.ReplaceMarkup(new OperatorComboItem(Operator).ToString()));
            }
            else
            {
                return string.Format("The message header <a Name=\"Header\">'{0}' {1} '{2}'</a>", ConditionConfiguration.ReplaceMarkup(Header),
                    ConditionConfiguration.ReplaceMarkup(new OperatorComboItem(Operator).ToString()), ConditionConfiguration.ReplaceMarkup(Value));
            }
		}

		public override string ToString()
		{
            if (Operator == Operator.IsPresent || Operator == Operator.IsNotPresent)
            {
                return string.Format("The message header '{0}' {1}", Header, new OperatorComboItem(Operator).ToString());
            }
            else
            {
                return string.Format("The message header '{0}' {1} '{2}'", Header, new OperatorComboItem(Operator).ToString(), Value);
            }
		}
	}
}
