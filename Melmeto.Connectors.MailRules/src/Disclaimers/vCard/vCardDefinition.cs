/*
 * Defines the fixed set of contact lines a disclaimer attaches as a vCard and writes them out as
 * one card. DefineProperties fills the sub-property dictionary under the constant keys below, with
 * sort orders 0 to 9. RenderVCard writes a header, lets each sub-property decide whether it writes
 * a line, then writes a footer. The definition itself and its attachment-name part never write a
 * line. RequestCachedProperties walks the same property tree recursively, so every value reaches
 * the categorizer before rendering.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Melmeto.Connectors.MailRules.Resources;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Connectors.MailRules.Transport;

namespace Melmeto.Connectors.MailRules.Disclaimers.vCard
{
	/// <summary>
	/// The vCard the disclaimer attaches: its properties, with imprint fields as values, and the
	/// attachment's file name.
	/// </summary>
	[Serializable, TypeConverter(typeof(vCardContainerTypeConverter))]
	public sealed class vCardDefinition : vCardPropertyBase, ISupportCachedProperties
	{
		/// <summary>
		/// These are the keys of the sub-property dictionary; vCardAttachmentName reads and writes
		/// through the same key, so renaming a constant changes what the indexer looks up.
		/// </summary>
		private const string nameAttachmentName = "vCardAttachmentName";
		private const string nameName = "Name";
		private const string nameCompany = "Company";
		private const string nameJobTitle = "JobTitle";
		private const string nameWorkAddress = "WorkAddress";
		private const string nameBusinessTelephone = "BusinessTelephone";
		private const string nameMobileTelephone = "MobileTelephone";
		private const string nameBusinessFax = "BusinessFax";
		private const string nameEmail = "Email";
		private const string nameWebPage = "WebPage";

		/// <summary>
		/// The vCard name given to the base is "VCARD"; ShouldRenderValue below keeps the
		/// definition from writing that name as a line of its own.
		/// </summary>
		public vCardDefinition()
			: base(Strings.vCardCategoryvCardName, Strings.captionvCardProperties, string.Empty, 0, "VCARD")
		{
		}

		/// <summary>
		/// Gets or sets the file name of the attachment (placeholders allowed); the ".vcf" is added
		/// when the attachment is made.
		/// </summary>
		public string vCardAttachmentName
		{
			// The attachment name lives in a partial property, so it is edited like any other part
			// but never rendered into the card itself.
			get { return this[nameAttachmentName].Value; }
			set { this[nameAttachmentName].Value = value; }
		}

		protected override void DefineProperties(IDictionary<string, vCardPropertyBase> properties)
		{
			// The last string argument of each constructor is the property's starting value; for
			// the attachment name it is "Display name".
			properties.Add(nameAttachmentName, new vCardPartialProperty(Strings.vCardCategoryvCardName,
				Strings.vCardDisplayNamevCardAttachmentName, Strings.vCardDescriptionvCardAttachmentName, 0, "Display name"));

			properties.Add(nameName, new vCardNameProperty(Strings.vCardCategoryName,
				Strings.vCardDisplayNameName, Strings.vCardDescriptionName, 1));

			properties.Add(nameCompany, new vCardCompanyProperty(Strings.vCardCategoryDetails,
				Strings.vCardDisplayNameCompany, Strings.vCardDescriptionCompany, 2, "Company"));
			properties.Add(nameJobTitle, new vCardProperty(Strings.vCardCategoryDetails,
				Strings.vCardDisplayNameJobTitle, Strings.vCardDescriptionJobTitle, 3, "TITLE", "Title"));

			properties.Add(nameWorkAddress, new vCardWorkAddressProperty(Strings.vCardCategoryAddresses,
				Strings.vCardDisplayNameAddressBusiness, Strings.vCardDescriptionAddressBusiness, 4));

			// The three TEL entries differ only in their flags: business voice at work, mobile as
			// cellular voice with no location set, and fax at work.
			properties.Add(nameBusinessTelephone, new vCardTelephoneProperty(Strings.vCardCategoryPhoneNumbers,
				Strings.vCardDisplayNameTelephoneBusiness, Strings.vCardDescriptionTelephoneBusiness, 5, "TEL", "Telephone number")
				{ TelephoneType = vCardTelephoneType.Voice, Location = vCardTelephoneLocation.Work });
			properties.Add(nameMobileTelephone, new vCardTelephoneProperty(Strings.vCardCategoryPhoneNumbers,
				Strings.vCardDisplayNameTelephoneMobile, Strings.vCardDescriptionTelephoneMobile, 6, "TEL", "Mobile")
				{ TelephoneType = vCardTelephoneType.Cellular | vCardTelephoneType.Voice });
			properties.Add(nameBusinessFax, new vCardTelephoneProperty(Strings.vCardCategoryPhoneNumbers,
				Strings.vCardDisplayNameTelephoneBusinessFax, Strings.vCardDescriptionTelephoneBusinessFax, 7, "TEL", "Fax")
				{ TelephoneType = vCardTelephoneType.Fax, Location = vCardTelephoneLocation.Work });

			// The e-mail property is marked as the preferred address through its initializer.
			properties.Add(nameEmail, new vCardEMailProperty(Strings.vCardCategoryInternet,
				Strings.vCardDisplayNameEmail, Strings.vCardDescriptionEmail, 8, "E-mail") { PreferredAddress = true });
			properties.Add(nameWebPage, new vCardProperty(Strings.vCardCategoryInternet,
				Strings.vCardDisplayNameWebPageAddress, Strings.vCardDescriptionWebPageAddress, 9, "URL", "Web page"));
		}

		protected override bool ShouldRenderValue(IvCardContext context)
		{
			// The definition is the card itself, not a line of it.
			return false;
		}

		/// <summary>
		/// Writes the whole card: header, each property that resolves to a value, footer.
		/// </summary>
		public void RenderVCard(IvCardContext context)
		{
			// A null context throws before anything is written, so the writer never receives a
			// header without a footer from this call.
			if (context == null)
				throw new ArgumentNullException("context");

			// The header and footer are written whatever the properties do, so a card whose
			// properties all resolve to nothing still yields an empty card.
			context.Writer.WriteHeader();

			foreach (vCardPropertyBase property in Properties.Values)
				property.Render(context);

			context.Writer.WriteFooter();
		}

		/// <summary>
		/// Creates a deep copy of this definition.
		/// </summary>
		public new vCardDefinition Clone()
		{
			// The result of DeepClone is cast back so the copy keeps this type; "new" hides the
			// base Clone, so a caller holding a vCardPropertyBase reference gets the base method
			// instead.
			return (vCardDefinition)DeepClone();
		}

		#region ISupportCachedProperties Members

		/// <summary>
		/// This is an explicit interface implementation, so it can be reached only through an
		/// ISupportCachedProperties reference.
		/// </summary>
		void ISupportCachedProperties.RequestCachedProperties(Categorizer categorizer)
		{
			// Every placeholder of every property and part is a directory field to cache.
			foreach (string value in AllValues(this))
				CachedPropertiesHelper.RequestCachedProperties<MailRulesTemplate>(categorizer, value);
		}

		/// <summary>
		/// The walk is depth-first, with a property's own value first and then each sub-property's
		/// values. For a group with parts A and B, the sequence is group, A, B. Null or empty
		/// values are passed on without filtering.
		/// </summary>
		private static IEnumerable<string> AllValues(vCardPropertyBase property)
		{
			yield return property.Value;

			foreach (vCardPropertyBase subProperty in property.SubProperties)
				foreach (string value in AllValues(subProperty))
					yield return value;
		}

		#endregion
	}
}
