/*
 * Describes a correspondent Active Directory contact condition by adding EntityName to the people
 * contact configuration and turning IsIsNot into plain or mini-markup text. For example,
 * EntityName "Sender" with IsIsNot.Is gives "Correspondent Sender is an Active Directory contact".
 */
using System.Text;
using Melmeto.Connectors.MailRules.Conditions.People.Contact;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules.Conditions.Correspondent.Contact
{
	public class CorrespondentContactConditionConfiguration : Configuration, ICorrespondentConditionConfiguration
	{
		public static class PropertyNames
		{
			public const string EntityName = "Connectors.MailRules.Conditions.Correspondent.Contact.EntityName";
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
			StringBuilder conditionText = new StringBuilder();
			// The is/is NOT phrase is the link; its name pairs EntityName with the IsIsNot
			// property name, which the base ShowEditor compares against GetContextId of the id it
			// receives.
			if (IsIsNot == IsIsNot.Is)
			{
				conditionText.AppendFormat("Correspondent {0} <a Name=\"{1}\">is</a> an Active Directory contact",
					EntityName, BuildContextId(EntityName, Configuration.PropertyNames.IsIsNot));
			}
			else
			{
				conditionText.AppendFormat("Correspondent {0} <a Name=\"{1}\">is NOT</a> an Active Directory Contact",
					EntityName, BuildContextId(EntityName, Configuration.PropertyNames.IsIsNot));
			}
			return conditionText.ToString();
		}

		public override string ToString()
		{
			if (IsIsNot == IsIsNot.Is)
			{
				return string.Format("Correspondent {0} is an Active Directory contact",
					EntityName);
			}
			// Any value other than IsIsNot.Is falls to the NOT wording.
			return string.Format("Correspondent {0} is NOT an Active Directory contact",
					EntityName);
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
