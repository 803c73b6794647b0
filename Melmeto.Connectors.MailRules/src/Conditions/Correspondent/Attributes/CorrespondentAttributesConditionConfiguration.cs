/*
 * Describes a correspondent Active Directory attribute condition. It adds EntityName to the people
 * attribute configuration and writes plain and mini-markup descriptions. Both texts switch on
 * Filter: an empty filter gives a generic sentence, and otherwise the condition Name is shown.
 */
using Melmeto.Connectors.MailRules.Conditions.People.Attributes;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Diagnostics;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Attributes
{
	public class CorrespondentAttributesConditionConfiguration : Configuration, ICorrespondentConditionConfiguration
	{
		public static class PropertyNames
		{
			public const string EntityName = "Connectors.MailRules.Conditions.Correspondent.Attributes.EntityName";
		}
		protected override void DefineProperties()
		{
			base.DefineProperties();

			base.DefineProperty(PropertyNames.EntityName, typeof(string), string.Empty);
		}

		protected override int Depth
		{
			get { return 1; }
		}

		public override string ToMiniMarkup()
		{
			// Filter defaults to an empty string, so a new condition takes this branch; the link
			// name pairs EntityName with the Filter property name.
			if (Filter.Length == 0)
			{
				return string.Format("Correspondent {0} has a combination of <a Name=\"{1}\">Active Directory Attribute Values</a>",
					EntityName, BuildContextId(EntityName, Configuration.PropertyNames.Filter));
			}
			return string.Format("Correspondent {0} meets the Active Directory Attribute Condition <a Name=\"{1}\">{2}</a>",
				EntityName, BuildContextId(EntityName, Configuration.PropertyNames.Filter), ReplaceMarkup(Name));
		}

		public override string ToString()
		{
			if (Filter.Length == 0)
			{
				return string.Format("Correspondent {0} has a combination of Active Directory Attribute Values",
					EntityName);
			}
			// Name goes in as it stands here, while ToMiniMarkup passes it through ReplaceMarkup
			// first.
			return string.Format("Correspondent {0} meets the Active Directory Attribute Condition '{1}'",
				EntityName, Name);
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
	}
}
