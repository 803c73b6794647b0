#region using

using System;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Drawing;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates.Renderer;
using Melmeto.Data.Templates.RenderProperties;
using Melmeto.Data.Templates.Resources;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;

#endregion

namespace Melmeto.Data.Templates.PropertyStores
{
	/// <summary>
	/// Represents a collection of Active Directory properties of the message recipient.
	/// </summary>
	[PropertyStoreSource("RecipientAD"), RequiresActiveDirectory(true)]
	internal class RecipientADPropertyStore : IPropertyStore
	{
		#region Private Members

		/// <summary>
		/// Caches the manager's directory entry so the ManagerEmail and ManagerDisplayName lookups
		/// for one recipient share one resolution. A null result is not cached, so the lookup runs
		/// again on each access when the recipient has no resolvable manager.
		/// </summary>
		private LocalDirectoryEntry _ldeManager;

		#endregion

		#region IPropertyStore Members

		/// <summary>
		/// Gets or sets the email envelope relevant to this collection
		/// </summary>
		public IEnvelope Envelope { get; set; }

		/// <summary>
		/// Gets or sets the AD categorizer used to determine the object that this property store represents
		/// </summary>
		public CategorizerBase<string, MailUser> Categorizer { get; set; }

		/// <summary>
		/// Gets or sets the recipient
		/// </summary>
		public MailUser Recipient { get; set; }

		/// <summary>
		/// Get object value.
		/// </summary>
		/// <param name="sourceKeyPair">Property info and property key.</param>
		public object GetValue(RenderSourceKeyPair sourceKeyPair) { return GetObjectFromRecipient(sourceKeyPair.Key, sourceKeyPair.ADSyntax); }

		/// <summary>
		/// Gets a collection of property info.
		/// </summary>
		public System.Reflection.PropertyInfo[] GetPropertyInfo() { return GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic); }

		#endregion

		#region Helper Members

		/// <summary>
		/// Get value from AD.
		/// </summary>
		/// <param name="key">Property key.</param>
		private object GetValue(string key)
		{
			// Internal lookups always use the case-ignore string syntax, whatever syntax the
			// template field declares. The manager DN and the "c" code are read as plain strings
			// here.
			return GetObjectFromRecipient(key, ActiveDirectorySyntax.CaseIgnoreString);
		}

		/// <summary>
		/// Gets object value from Recipient
		/// </summary>
		/// <param name="propertyKey">Property key.</param>
		/// <param name="syntax">Property syntax</param>
		private object GetObjectFromRecipient(string propertyKey, ActiveDirectorySyntax? syntax)
		{
			// The categorizer path takes priority whenever both a categorizer and a recipient are
			// set. If it returns null, the recipient's own DirectoryEntry is not tried; control
			// falls through to the derived keys below.
			if (Categorizer != null && Recipient != null)
			{
				// The key is first tried as a literal attribute name, including keys like
				// "ManagerEmail" or "CountryCode". A directory attribute with the same name as a
				// derived key therefore wins over the computed value.
				object objectFromMailUser = ADPropertyStoreHelpers.GetObjectFromMailUser(Categorizer, Recipient, propertyKey, syntax);

				// Null means the attribute was absent or unreadable, so the derived-key switch
				// still gets a chance to supply a value.
				if (objectFromMailUser != null)
				{
					// A non-null value is returned as is, without the case-ignore conversion used
					// for the internal lookups.
					return objectFromMailUser;
				}
			}
			else if (Recipient != null && Recipient.DirectoryEntry != null)
			{
				// This is the fallback when no categorizer is set: the value is read straight from
				// the recipient's local directory entry using the requested syntax.
				object objectFromMailUser = ADPropertyStoreHelpers.GetObjectFromLde(Recipient.DirectoryEntry, propertyKey, syntax);

				// Null is treated the same way as on the categorizer path and falls through to the
				// derived keys.
				if (objectFromMailUser != null)
				{
					// Returned as read, without converting it to the property's declared type.
					return objectFromMailUser;
				}
			}

			// These are derived keys that have no single directory attribute behind them. They are
			// reached only when the direct lookup above gave null or there was no recipient to
			// read from.
			switch (propertyKey)
			{
				// This is resolved through ManagerLde, which reads the recipient's "manager" DN
				// once and then reuses the cached entry.
				case "ManagerEmail":
					// With no manager set or resolvable, ManagerLde is null and the helper
					// receives null.
					return ADPropertyStoreHelpers.GetManagerEmail(ManagerLde);
				// This shares the same cached manager entry as ManagerEmail, so both fields come
				// from one manager lookup.
				case "ManagerDisplayName":
					return ADPropertyStoreHelpers.GetManagerDisplayName(ManagerLde);
				// The code is read from the "c" attribute through GetValue. "c" is not one of
				// these switch keys, so the nested call cannot loop back here; at worst it returns
				// null.
				case "CountryCode":
					// GetObjectValue turns the raw directory result into the plain value placed in
					// the template.
					return ADPropertyStoreHelpers.GetObjectValue(GetValue("c"));
				// This uses the same "c" value as CountryCode but maps it through the ISO3166
				// table, so both fields always agree on the source attribute.
				case "CountryString":
				// A missing "c" attribute passes null into the ISO3166 lookup. The result for an
				// empty or unknown code depends on that table.
				return Renderer.ISO3166.GetCountyString(ADPropertyStoreHelpers.GetObjectValue(GetValue("c")));
			}
			// Unknown keys, and derived keys with no recipient, give null. Callers must treat null
			// as "no value" rather than as an error.
			return null;
		}

		/// <summary>
		/// Gets the manager's local directory entry from a manager distiguisged name
		/// </summary>
		/// <value>The manager from dn.</value>
		protected LocalDirectoryEntry ManagerLde { get { return _ldeManager ?? (_ldeManager = ADPropertyStoreHelpers.GetManagerLde((string)GetValue("manager"))); } }

		#endregion

		#region RecipientADPropertyStore Properties

		#region Category: Address

		#region ADRecipientCity

		/// <summary>
		/// Gets or sets the recipient's ADRecipientCity.
		/// </summary>
		/// <value>The recipient's ADRecipientCity.</value>
		[ADFieldName("l"), Category("Message Recipient.Address"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient City"), Description("The City from the AD"), Sort("0030")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("002")]
		[UserPropertyName("RecipientAD", "l")]
		public string RecipientCity { get; set; }
		#endregion

		#region ADRecipientCountryCode

		/// <summary>
		/// Gets or sets the recipient's ADRecipientCountryCode.
		/// </summary>
		/// <value>The recipient's ADRecipientCountryCode.</value>
		[ADFieldName("c"), Category("Message Recipient.Address"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Country/region (2 letters)"), Description("The Country/region code (2 letters) from the AD"), Sort("0070")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("002")]
		[UserPropertyName("RecipientAD", "CountryCode")]
		public string RecipientCountryCode { get; set; }
		#endregion

		#region ADRecipientCountryString

		/// <summary>
		/// This shares ADFieldName "c" with RecipientCountryCode. The UserPropertyName key
		/// "CountryString" is what routes it to the ISO3166 name lookup instead of the raw
		/// two-letter code. Sort "0060" lists it just before the code field ("0070") in the Address
		/// category.
		/// </summary>
		[ADFieldName("c"), Category("Message Recipient.Address"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Country/region"), Description("The Country/region code from the AD"), Sort("0060")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("002")]
		[UserPropertyName("RecipientAD", "CountryString")]
		public string RecipientCountryString { get; set; }
		#endregion

		#region ADRecipientPOBox

		/// <summary>
		/// Gets or sets the recipient's ADRecipientPOBox.
		/// </summary>
		/// <value>The recipient's ADRecipientPOBox.</value>
		[ADFieldName("postOfficeBox"), Category("Message Recipient.Address"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient P.O. Box"), Description("The P.O. Box from the AD"), Sort("0020")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("002")]
		[UserPropertyName("RecipientAD", "postOfficeBox")]
		public string RecipientPOBox { get; set; }
		#endregion

		#region ADRecipientState

		/// <summary>
		/// Gets or sets the recipient's ADRecipientState.
		/// </summary>
		/// <value>The recipient's ADRecipientState.</value>
		[ADFieldName("st"), Category("Message Recipient.Address"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient State/province"), Description("The State/province from the AD"), Sort("0040")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("002")]
		[UserPropertyName("RecipientAD", "st")]
		public string RecipientState { get; set; }
		#endregion

		#region ADRecipientStreetAddress

		/// <summary>
		/// Gets or sets the recipient's ADRecipientStreetAddress.
		/// </summary>
		/// <value>The recipient's ADRecipientStreetAddress.</value>
		[ADFieldName("streetAddress"), Category("Message Recipient.Address"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Street"), Description("The Street from the AD"), Sort("0010")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("002")]
		[UserPropertyName("RecipientAD", "streetAddress")]
		public string RecipientStreetAddress { get; set; }
		#endregion

		#region ADRecipientZip

		/// <summary>
		/// Gets or sets the recipient's ADRecipientZip.
		/// </summary>
		/// <value>The recipient's ADRecipientZip.</value>
		[ADFieldName("postalCode"), Category("Message Recipient.Address"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient ZIP/Postal Code"), Description("The ZIP/Postal Code from the AD"), Sort("0050")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("002")]
		[UserPropertyName("RecipientAD", "postalCode")]
		public string RecipientZip { get; set; }
		#endregion

		#region RecipientCompanyName

		/// <summary>
		/// Gets or sets the recipient's RecipientCompanyName.
		/// </summary>
		/// <value>The recipient's RecipientCompanyName.</value>
		[ADFieldName("company"), Category("Message Recipient.Organization"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Company"), Description("The Company from the AD"), Sort("0030")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("004")]
		[UserPropertyName("RecipientAD", "company")]
		public string RecipientCompanyName { get; set; }
		#endregion

		#region RecipientDepartment

		/// <summary>
		/// Gets or sets the recipient's RecipientDepartment.
		/// </summary>
		/// <value>The recipient's RecipientDepartment.</value>
		[ADFieldName("department"), Category("Message Recipient.Organization"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Department"), Description("The Department from the AD"), Sort("0020")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("004")]
		[UserPropertyName("RecipientAD", "department")]
		public string RecipientDepartment { get; set; }
		#endregion

		#region RecipientJobTitle

		/// <summary>
		/// Gets or sets the recipient's RecipientJobTitle.
		/// </summary>
		/// <value>The recipient's RecipientJobTitle.</value>
		[ADFieldName("title"), Category("Message Recipient.Organization"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Title"), Description("The Title from the AD"), Sort("0010")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("004")]
		[UserPropertyName("RecipientAD", "title")]
		public string RecipientJobTitle { get; set; }
		#endregion

		#region RecipientManagerDisplayName

		/// <summary>
		/// Gets or sets the recipient's RecipientManagerDisplayName.
		/// </summary>
		/// <value>The recipient's RecipientManagerDisplayName.</value>
		[ADFieldName("manager"), Category("Message Recipient.Organization"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Manager Display name"), Description("The Manager's Display name from the AD"), Sort("0040")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("004")]
		[UserPropertyName("RecipientAD", "ManagerDisplayName")]
		public string RecipientManagerDisplayName { get; set; }
		#endregion

		#region RecipientManagerEmail

		/// <summary>
		/// Gets or sets the recipient's RecipientManagerEmail.
		/// </summary>
		/// <value>The recipient's RecipientManagerEmail.</value>
		[ADFieldName("manager"), Category("Message Recipient.Organization"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Manager E-mail"), Description("The Manager's E-mail from the AD"), Sort("0045")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("004")]
		[UserPropertyName("RecipientAD", "ManagerEmail")]
		public string RecipientManagerEmail { get; set; }
		#endregion

		#endregion

		#region Category: General

		#region RecipientDescription

		/// <summary>
		/// Gets or sets the recipient's RecipientDescription.
		/// </summary>
		/// <value>The recipient's RecipientDescription.</value>
		[ADFieldName("description"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Description"), Description("The Description from the AD"), Sort("0050")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "description")]
		public string RecipientDescription { get; set; }
		#endregion

		#region RecipientDisplayName

		/// <summary>
		/// Gets or sets the recipient's RecipientDisplayName.
		/// </summary>
		/// <value>The recipient's RecipientDisplayName.</value>
		[ADFieldName("displayName"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Display name"), Description("The Display name from the AD"), Sort("0040")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "displayName")]
		public string RecipientDisplayName { get; set; }
		#endregion

		#region RecipientFirstName

		/// <summary>
		/// Gets or sets the recipient's RecipientFirstName.
		/// </summary>
		/// <value>The recipient's RecipientFirstName.</value>
		[ADFieldName("GivenName"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient First name"), Description("The First name from the AD"), Sort("0010")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "givenName")]
		public string RecipientFirstName { get; set; }
		#endregion

		#region RecipientInitials

		/// <summary>
		/// Gets or sets the recipient's RecipientInitials.
		/// </summary>
		/// <value>The recipient's RecipientInitials.</value>
		[ADFieldName("initials"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Initials"), Description("The Initials from the AD"), Sort("0020")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "initials")]
		public string RecipientInitials { get; set; }
		#endregion

		#region RecipientLastName

		/// <summary>
		/// Gets or sets the recipient's RecipientLastName.
		/// </summary>
		/// <value>The recipient's RecipientLastName.</value>
		[ADFieldName("sn"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Last name"), Description("The Last name from the AD"), Sort("0030")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "sn")]
		public string RecipientLastName { get; set; }
		#endregion

		#region RecipientOffice

		/// <summary>
		/// Gets or sets the recipient's RecipientOffice.
		/// </summary>
		/// <value>The recipient's RecipientOffice.</value>
		[ADFieldName("physicalDeliveryOfficeName"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Office"), Description("The Office from the AD"), Sort("0060")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "physicalDeliveryOfficeName")]
		public string RecipientOffice { get; set; }
		#endregion

		#region RecipientEmailAddress

		/// <summary>
		/// Gets or sets the recipient's RecipientEmailAddress.
		/// </summary>
		/// <value>The recipient's RecipientEmailAddress.</value>
		[ADFieldName("mail"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient E-mail"), Description("The E-mail from the AD"), Sort("0080")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "mail")]
		public string RecipientEmailAddress { get; set; }
		#endregion

		#region RecipientOtherTelephone

		/// <summary>
		/// Gets or sets the recipient's RecipientOtherTelephone.
		/// </summary>
		/// <value>The recipient's RecipientOtherTelephone.</value>
		[ADFieldName("otherTelephone"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Other Telephone number"), Description("The Other Telephone number(s) from the AD"), Sort("0075")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "otherTelephone")]
		public string RecipientOtherTelephone { get; set; }
		#endregion

		#region RecipientOtherWebPage

		/// <summary>
		/// Gets or sets the recipient's RecipientOtherWebPage.
		/// </summary>
		/// <value>The recipient's RecipientOtherWebPage.</value>
		[ADFieldName("url"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Other Web page"), Description("The Other Web page(s) from the AD"), Sort("0096")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "url")]
		public string RecipientOtherWebPage { get; set; }
		#endregion

		#region RecipientTelephone

		/// <summary>
		/// Gets or sets the recipient's RecipientTelephone.
		/// </summary>
		/// <value>The recipient's RecipientTelephone.</value>
		[ADFieldName("telephoneNumber"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Telephone number"), Description("The Telephone number from the AD"), Sort("0070")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "telephoneNumber")]
		public string RecipientTelephone { get; set; }
		#endregion

		#region RecipientWebPage

		/// <summary>
		/// Gets or sets the recipient's RecipientWebPage.
		/// </summary>
		/// <value>The recipient's RecipientWebPage.</value>
		[ADFieldName("wWWHomePage"), Category("Message Recipient.General"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Web page"), Description("The Web page from the AD"), Sort("0090")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("001")]
		[UserPropertyName("RecipientAD", "wWWHomePage")]
		public string RecipientWebPage { get; set; }
		#endregion

		#endregion

		#region Category: Telephones

		#region RecipientFax

		/// <summary>
		/// Gets or sets the recipient's RecipientFax.
		/// </summary>
		/// <value>The recipient's RecipientFax.</value>
		[ADFieldName("facsimileTelephoneNumber"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Fax"), Description("The Fax number from the AD"), Sort("0040")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "facsimileTelephoneNumber")]
		public string RecipientFax { get; set; }
		#endregion

		#region RecipientHomePhone

		/// <summary>
		/// Gets or sets the recipient's RecipientHomePhone.
		/// </summary>
		/// <value>The recipient's RecipientHomePhone.</value>
		[ADFieldName("homePhone"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Home"), Description("The Home telephone number from the AD"), Sort("0010")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "homePhone")]
		public string RecipientHomePhone { get; set; }
		#endregion

		#region RecipientIpPhone

		/// <summary>
		/// Gets or sets the recipient's RecipientIpPhone.
		/// </summary>
		/// <value>The recipient's RecipientIpPhone.</value>
		[ADFieldName("ipPhone"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient IP phone"), Description("The IP phone number from the AD"), Sort("0050")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "ipPhone")]
		public string RecipientIpPhone { get; set; }
		#endregion

		#region RecipientMobile

		/// <summary>
		/// Gets or sets the recipient's RecipientMobile.
		/// </summary>
		/// <value>The recipient's RecipientMobile.</value>
		[ADFieldName("mobile"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Mobile"), Description("The Mobile telephone number from the AD"), Sort("0030")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "mobile")]
		public string RecipientMobile { get; set; }
		#endregion

		#region RecipientNotes

		/// <summary>
		/// Gets or sets the recipient's RecipientNotes.
		/// </summary>
		/// <value>The recipient's RecipientNotes.</value>
		[ADFieldName("info"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Notes"), Description("The Notes field from the AD"), Sort("0060")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "info")]
		public string RecipientNotes { get; set; }
		#endregion

		#region RecipientOtherFax

		/// <summary>
		/// Gets or sets the recipient's RecipientOtherFax.
		/// </summary>
		/// <value>The recipient's RecipientOtherFax.</value>
		[ADFieldName("otherFacsimileTelephoneNumber"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Other Fax"), Description("The Other Fax number(s) from the AD"), Sort("0045")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "otherFacsimileTelephoneNumber")]
		public string RecipientOtherFax { get; set; }
		#endregion

		#region RecipientOtherHomePhone

		/// <summary>
		/// Gets or sets the recipient's RecipientOtherHomePhone.
		/// </summary>
		/// <value>The recipient's RecipientOtherHomePhone.</value>
		[ADFieldName("otherHomePhone"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Other Home"), Description("The Other Home telephone number(s) from the AD"), Sort("0015")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "otherHomePhone")]
		public string RecipientOtherHomePhone { get; set; }
		#endregion

		#region RecipientOtherIpPhone

		/// <summary>
		/// Gets or sets the recipient's RecipientOtherIpPhone.
		/// </summary>
		/// <value>The recipient's RecipientOtherIpPhone.</value>
		[ADFieldName("otherIpPhone"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Other IP phone"), Description("The Other IP phone number(s) from the AD"), Sort("0055")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "otherIpPhone")]
		public string RecipientOtherIpPhone { get; set; }
		#endregion

		#region RecipientOtherMobile

		/// <summary>
		/// Gets or sets the recipient's RecipientOtherMobile.
		/// </summary>
		/// <value>The recipient's RecipientOtherMobile.</value>
		[ADFieldName("otherMobile"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Other Mobile"), Description("The Other Mobile telephone number(s) from the AD"), Sort("0035")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "otherMobile")]
		public string RecipientOtherMobile { get; set; }
		#endregion

		#region RecipientOtherPager

		/// <summary>
		/// Gets or sets the recipient's RecipientOtherPager.
		/// </summary>
		/// <value>The recipient's RecipientOtherPager.</value>
		[ADFieldName("otherPager"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Other Pager"), Description("The Other Pager telephone number(s) from the AD"), Sort("0025")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "otherPager")]
		public string RecipientOtherPager { get; set; }
		#endregion

		#region RecipientPager

		/// <summary>
		/// Gets or sets the recipient's RecipientPager.
		/// </summary>
		/// <value>The recipient's RecipientPager.</value>
		[ADFieldName("pager"), Category("Message Recipient.Telephones"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Pager"), Description("The Pager telephone number from the AD"), Sort("0020")]
		[IconResource(typeof(Icons), "CurlyField"), CategorySort("003")]
		[UserPropertyName("RecipientAD", "pager")]
		public string RecipientPager { get; set; }
		#endregion

		#endregion

		#region Category: Photos

		#region RecipientJPEGPhoto

		/// <summary>
		/// Gets or sets the recipient's RecipientJPEGPhoto.
		/// </summary>
		/// <value>The recipient's RecipientJPEGPhoto.</value>
		[ADFieldName("jpegPhoto"), Category("Message Recipient.AD Photos"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient JPEG Photo"), Description("The JPEG Photo from the AD (can be populated by Melmeto AD Pictures)"), CategorySort("007")]
		[IconResource(typeof(Icons), "Photo")]
		[UserPropertyName("RecipientAD", "jpegPhoto")]
		public Image RecipientJPEGPhoto { get; set; }
		#endregion

		#region RecipientPhoto

		/// <summary>
		/// Gets or sets the recipient's RecipientPhoto.
		/// </summary>
		/// <value>The recipient's RecipientPhoto.</value>
		[ADFieldName("photo"), Category("Message Recipient.AD Photos"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Photo"), Description("The Photo from the AD (can be populated by Melmeto AD Pictures)"), CategorySort("007")]
		[IconResource(typeof(Icons), "Photo")]
		[UserPropertyName("RecipientAD", "photo")]
		public Image RecipientPhoto { get; set; }
		#endregion

		#region RecipientThumbnailLogo

		/// <summary>
		/// Gets or sets the recipient's RecipientThumbnailLogo.
		/// </summary>
		/// <value>The recipient's RecipientThumbnailLogo.</value>
		[ADFieldName("thumbnailLogo"), Category("Message Recipient.AD Photos"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Thumbnail Logo"), Description("The Thumbnail Logo from the AD (can be populated by Melmeto AD Pictures)"), CategorySort("007")]
		[IconResource(typeof(Icons), "Photo")]
		[UserPropertyName("RecipientAD", "thumbnailLogo")]
		public Image RecipientThumbnailLogo { get; set; }
		#endregion

		#region RecipientThumbnailPhoto

		/// <summary>
		/// Gets or sets the recipient's RecipientThumbnailPhoto.
		/// </summary>
		/// <value>The recipient's RecipientThumbnailPhoto.</value>
		[ADFieldName("thumbnailPhoto"), Category("Message Recipient.AD Photos"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Thumbnail Photo"), Description("The Thumbnail Photo from the AD (can be populated by Melmeto AD Pictures)"), CategorySort("007")]
		[IconResource(typeof(Icons), "Photo")]
		[UserPropertyName("RecipientAD", "thumbnailPhoto")]
		public Image RecipientThumbnailPhoto { get; set; }
		#endregion

		#endregion

		#region Category: Advanced

		#region RecipientExtensionAttribute1

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute1.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute1.</value>
		[ADFieldName("extensionAttribute1"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 1"), Description("Exchange extension attribute #1 from the AD"), Sort("01")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute1")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute1 { get; set; }
		#endregion

		#region RecipientExtensionAttribute10

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute10.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute10.</value>
		[ADFieldName("extensionAttribute10"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 10"), Description("Exchange extension attribute #10 from the AD"), Sort("10")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute10")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute10 { get; set; }
		#endregion

		#region RecipientExtensionAttribute11

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute11.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute11.</value>
		[ADFieldName("extensionAttribute11"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 11"), Description("Exchange extension attribute #11 from the AD"), Sort("11")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute11")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute11 { get; set; }
		#endregion

		#region RecipientExtensionAttribute12

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute12.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute12.</value>
		[ADFieldName("extensionAttribute12"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 12"), Description("Exchange extension attribute #12 from the AD"), Sort("12")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute12")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute12 { get; set; }
		#endregion

		#region RecipientExtensionAttribute13

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute13.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute13.</value>
		[ADFieldName("extensionAttribute13"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 13"), Description("Exchange extension attribute #13 from the AD"), Sort("13")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute13")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute13 { get; set; }
		#endregion

		#region RecipientExtensionAttribute14

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute14.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute14.</value>
		[ADFieldName("extensionAttribute14"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 14"), Description("Exchange extension attribute #14 from the AD"), Sort("14")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute14")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute14 { get; set; }
		#endregion

		#region RecipientExtensionAttribute15

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute15.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute15.</value>
		[ADFieldName("extensionAttribute15"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 15"), Description("Exchange extension attribute #15 from the AD"), Sort("15")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute15")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute15 { get; set; }
		#endregion

		#region RecipientExtensionAttribute2

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute2.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute2.</value>
		[ADFieldName("extensionAttribute2"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 2"), Description("Exchange extension attribute #2 from the AD"), Sort("02")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute2")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute2 { get; set; }
		#endregion

		#region RecipientExtensionAttribute3

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute3.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute3.</value>
		[ADFieldName("extensionAttribute3"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 3"), Description("Exchange extension attribute #3 from the AD"), Sort("03")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute3")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute3 { get; set; }
		#endregion

		#region RecipientExtensionAttribute4

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute4.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute4.</value>
		[ADFieldName("extensionAttribute4"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 4"), Description("Exchange extension attribute #4 from the AD"), Sort("04")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute4")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute4 { get; set; }
		#endregion

		#region RecipientExtensionAttribute5

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute5.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute5.</value>
		[ADFieldName("extensionAttribute5"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 5"), Description("Exchange extension attribute #5 from the AD"), Sort("05")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute5")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute5 { get; set; }
		#endregion

		#region RecipientExtensionAttribute6

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute6.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute6.</value>
		[ADFieldName("extensionAttribute6"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 6"), Description("Exchange extension attribute #6 from the AD"), Sort("06")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute6")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute6 { get; set; }
		#endregion

		#region RecipientExtensionAttribute7

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute7.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute7.</value>
		[ADFieldName("extensionAttribute7"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 7"), Description("Exchange extension attribute #7 from the AD"), Sort("07")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute7")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute7 { get; set; }
		#endregion

		#region RecipientExtensionAttribute8

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute8.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute8.</value>
		[ADFieldName("extensionAttribute8"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 8"), Description("Exchange extension attribute #8 from the AD"), Sort("08")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute8")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute8 { get; set; }
		#endregion

		#region RecipientExtensionAttribute9

		/// <summary>
		/// Gets or sets the recipient's RecipientExtensionAttribute9.
		/// </summary>
		/// <value>The recipient's RecipientExtensionAttribute9.</value>
		[ADFieldName("extensionAttribute9"), Category("Message Recipient.Exchange Advanced"), TypeConverter(typeof(Int32Converter)), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Extension Attribute 9"), Description("Exchange extension attribute #9 from the AD"), Sort("09")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "extensionAttribute9")]
		[CategorySort("005")]
		public string RecipientExtensionAttribute9 { get; set; }
		#endregion

		#region RecipientPersonalAddress

		/// <summary>
		/// Gets or sets the recipient's RecipientPersonalAddress.
		/// </summary>
		/// <value>The recipient's RecipientPersonalAddress.</value>
		[ADFieldName("homePostalAddress"), Category("Message Recipient.Other AD Fields"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Home Address"), Description("The Personal Home Address from the AD")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "homePostalAddress")]
		[CategorySort("008")]
		public string RecipientPersonalAddress { get; set; }
		#endregion

		#region RecipientPersonalTitle

		/// <summary>
		/// Gets or sets the recipient's RecipientPersonalTitle.
		/// </summary>
		/// <value>The recipient's RecipientPersonalTitle.</value>
		[ADFieldName("personalTitle"), Category("Message Recipient.Other AD Fields"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Personal Title"), Description("The Personal Title from the AD")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "personalTitle")]
		[CategorySort("008")]
		public string RecipientPersonalTitle { get; set; }
		#endregion

		#region RecipientPostalAddress

		/// <summary>
		/// Gets or sets the recipient's RecipientPostalAddress.
		/// </summary>
		/// <value>The recipient's RecipientPostalAddress.</value>
		[ADFieldName("postalAddress"), Category("Message Recipient.Other AD Fields"), SupportedProducts(SupportedProductFlags.Melmeto)]
		[DisplayName("Recipient Postal Address"), Description("The Personal Postal Address from the AD")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("RecipientAD", "postalAddress")]
		[CategorySort("008")]
		public string RecipientPostalAddress { get; set; }
		#endregion

		#endregion

		#endregion
	}
}
