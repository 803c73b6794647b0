/*
 * Configures a correspondent address condition that checks an address for listed character
 * sequences, on top of the people text-list configuration. EntityName is kept in the property bag
 * with an empty default and is written into every preamble and link. For example, EntityName
 * "Recipient" gives "Correspondent Recipient's address contains specific character sequences".
 * Case folding, trigger removal and word matching are off, and Logic chooses the ALL or ANY
 * wording once sequences exist.
 */
using Melmeto.PolicyProcessingEngine;
using Melmeto.Connectors.MailRules.Conditions.People.Address.Text;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Address.Text
{
	public class CorrespondentAddressTextConditionConfiguration : Configuration, ICorrespondentConditionConfiguration
	{
		protected override int Depth
		{
			get { return 1; }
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


		protected override string EmptyToStringPreamble
		{
			get { return string.Format("Correspondent {0}'s address contains specific character sequences", EntityName); }
		}

		protected override string EmptyToMiniMarkupPreamble
		{
			get { return string.Format("Correspondent {0}'s address contains specific <a Name=\"{1}\">character sequences</a>", EntityName, BuildContextId(EntityName, ListPropertyName)); }
		}

		protected override string NotEmptyToStringPreamble
		{
			get
			{
				// Logic.And alone yields ALL; every other value reads as ANY.
				if (Logic == Logic.And)
				{
					return string.Format("Correspondent {0}'s address contains ALL of the following character sequences: ", EntityName);
				}
				else
				{
					return string.Format("Correspondent {0}'s address contains ANY of the following character sequences: ", EntityName);
				}
			}
		}

		/// <summary>
		/// Returns the same plain text as NotEmptyToStringPreamble, with no link markup.
		/// </summary>
		protected override string NotEmptyToMiniMarkupPreamble
		{
			get
			{
				if (Logic == Logic.And)
				{
					return string.Format("Correspondent {0}'s address contains ALL of the following character sequences: ", EntityName);
				}
				else
				{
					return string.Format("Correspondent {0}'s address contains ANY of the following character sequences: ", EntityName);
				}
			}
		}


		/// <summary>
		/// Opens a link whose name matches the one in EmptyToMiniMarkupPreamble, built from
		/// EntityName and the base list property name.
		/// </summary>
		protected override string OpenListLink
		{
			get { return string.Format("<a Name=\"{0}\">", BuildContextId(EntityName, ListPropertyName)); }
		}

		public string EntityName
		{
			get
			{
				return this.Properties[PropertyNames.EntityName].Value as string;
			}
			set
			{
				this.Properties[PropertyNames.EntityName].Value = value;
			}
		}

		public static class PropertyNames
		{
			public const string EntityName = "Connectors.MailRules.Conditions.Correspondent.Address.Text.EntityName";
		}

		protected override void DefineProperties()
		{
			base.DefineProperties();
			base.DefineProperty(PropertyNames.EntityName, typeof(string), string.Empty);
		}
	}
}
