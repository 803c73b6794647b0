/*
 * Configures a correspondent address condition that tests an address against a list of patterns,
 * on top of the people pattern configuration. Its one added setting, EntityName, is kept in the
 * property bag and fills every preamble. For example, EntityName "Sender" gives "Correspondent
 * Sender's address matches one or more patterns". Case folding, trigger removal and word matching
 * are turned off, and Logic chooses the ALL or ANY wording once the list has entries.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Address.Pattern;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Address.Pattern
{
	public class CorrespondentAddressPatternConditionConfiguration : Configuration, ICorrespondentConditionConfiguration
	{
		protected override int Depth
		{
			get { return 1; }
		}

		protected override string EmptyToStringPreamble
		{
			get { return string.Format("Correspondent {0}'s address matches one or more patterns", EntityName); }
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
			// The link name is built from EntityName and the list property name of the base
			// pattern configuration.
			get { return string.Format("Correspondent {0}'s address matches one or more <a Name=\"{1}\">patterns</a>", EntityName, BuildContextId(EntityName, ListPropertyName)); }
		}

		protected override string NotEmptyToStringPreamble
		{
			get
			{
				// Only Logic.And gives ALL; every other Logic value falls to the ANY wording.
				if (Logic == Logic.And)
				{
					return string.Format("Correspondent {0}'s address matches ALL of the following patterns: ", EntityName);
				}
				else
				{
					return string.Format("Correspondent {0}'s address matches ANY of the following patterns: ", EntityName);
				}
			}
		}

		protected override string NotEmptyToMiniMarkupPreamble
		{
			get
			{
				if (Logic == Logic.And)
				{
					return string.Format("Correspondent {0}'s address matches ALL of the following patterns: ", EntityName);
				}
				else
				{
					return string.Format("Correspondent {0}'s address matches ANY of the following patterns: ", EntityName);
				}
			}
		}

		public string EntityName
		{
			get
			{
				// A stored value that is not a string reads back as null.
				return this.Properties[PropertyNames.EntityName].Value as string;
			}
			set
			{
				this.Properties[PropertyNames.EntityName].Value = value;
			}
		}

		public static class PropertyNames
		{
			public const string EntityName = "Connectors.MailRules.Conditions.Correspondent.Address.Pattern.EntityName";
		}

		protected override void DefineProperties()
		{
			base.DefineProperties();

			base.DefineProperty(PropertyNames.EntityName, typeof(string), string.Empty);
		}
	}
}
