/*
 * Supplies the sender's directory attributes as template data. Each GetValue call looks a key up
 * on the sender's directory record, either through the Categorizer's MailUser lookup or directly
 * from the sender's LocalDirectoryEntry. When that yields null, it falls back to a few computed
 * keys: the manager fields, the country code and name, and literal true/false. The many decorated
 * properties are not read by that lookup; they carry the field keys, display names, categories,
 * sort order and product flags that GetPropertyInfo exposes through reflection. Manager lookups
 * share one per-instance cached entry, and Envelope must be set before any lookup.
 */
using System;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Imaging;
using Melmeto.Data.Templates.PropertyStores;
using Melmeto.Data.Templates.RenderProperties;
using Melmeto.Data.Templates.Resources;
using Melmeto.DirectoryServices;
using Melmeto.Messaging;
using System.Reflection;

namespace Melmeto.Data.Templates.Renderer
{

	/// <summary>
	/// Mail Rules Imprint template Property Store. Displayed in 'Select Template Data' page of settings
	/// </summary>
	[PropertyStoreSource("AD")]
	[RequiresActiveDirectoryAttribute(true)]
	internal class ADPropertyStore : IPropertyStore
	{
		#region Sender Active Directory Details

		#region Sender Manager Lde

		/// <summary>
		/// The sender's manager
		/// </summary>
		private LocalDirectoryEntry _ldeManager = null;

		#endregion

		#endregion

		#region Public


		#region IPropertyStore Members

        /// <summary>
        /// Source of the sender and message for every lookup. GetObjectFromSender reads
        /// Envelope.Sender, and Envelope.Message when a Categorizer is set, without a null check,
        /// so this must be assigned before GetValue is called.
        /// </summary>
        public IEnvelope Envelope { get; set; }

        /// <summary>
        /// When non-null, lookups go through ADPropertyStoreHelpers.GetObjectFromMailUser with this
        /// categorizer and may target the message's From user. When null, lookups fall back to the
        /// envelope sender's own DirectoryEntry and From is ignored.
        /// </summary>
        public CategorizerBase<string, MailUser> Categorizer { get; set; }

        /// <summary>
        /// Only consulted when Categorizer is set and Envelope.Message is non-null. True forces the
        /// envelope sender; false prefers Message.From and uses Envelope.Sender only when From is
        /// null.
        /// </summary>
        public bool UseSenderAsFrom {get;set;}

		/// <summary>
		/// Interface entry point that forwards the pair's Key and nullable ADSyntax unchanged. The
		/// caller's syntax therefore decides how the helpers read the raw attribute, while keys the
		/// directory does not answer still reach the custom-key switch.
		/// </summary>
		public object GetValue(RenderSourceKeyPair sourceKeyPair)
		{
			// A null ADSyntax is passed through as is; the private overload below supplies a fixed
			// CaseIgnoreString syntax instead.
			return GetObjectFromSender(sourceKeyPair.Key, sourceKeyPair.ADSyntax);
		}

		#endregion

		/// <summary>
		/// Enumerates the runtime type's instance properties, both public and non-public. The
		/// result includes the decorated field properties and also Envelope, Categorizer,
		/// UseSenderAsFrom and the protected ManagerLde. Anything building a field list from this
		/// array sees those members too.
		/// </summary>
		public PropertyInfo[] GetPropertyInfo()
		{
			// GetType() rather than typeof means a subclass's own properties are returned as well.
			// Instance without Static leaves static properties out.
			return GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		}

		/// <summary>
		/// Internal lookup used by the custom keys; it fixes the syntax to CaseIgnoreString so 'c'
		/// and 'manager' are read as strings. It re-enters GetObjectFromSender, but neither 'c' nor
		/// 'manager' matches a case in the custom-key switch, so a missing value ends as null
		/// instead of looping.
		/// </summary>
		private object GetValue(string key)
		{
			return GetObjectFromSender(key, ActiveDirectorySyntax.CaseIgnoreString);
		}

		/// <summary>
		/// Resolves one key in two stages: a directory lookup for the chosen user, then the
		/// computed keys only if that lookup returns null. If neither a Categorizer nor a sender
		/// DirectoryEntry is available, result stays null and only the custom keys can answer. The
		/// manager and country keys then receive whatever their own nested lookups produce, which
		/// may be null.
		/// </summary>
		private object GetObjectFromSender(string propertyKey, ActiveDirectorySyntax? syntax)
		{
            // Starts null so that, when neither lookup branch runs, control still reaches the
            // custom-key switch.
            object result = null;

            // The two branches are exclusive and the Categorizer path wins. With a Categorizer
            // present, the sender's DirectoryEntry is never consulted here, even if the
            // categorizer lookup returns null.
            if (Categorizer != null)
            {
                // Picks the user. No message gives Envelope.Sender. With a message,
                // UseSenderAsFrom true gives Envelope.Sender; otherwise Message.From is used, or
                // Envelope.Sender when From is null. Example: UseSenderAsFrom false and a message
                // whose From is set resolves the From user, not the envelope sender.
                MailUser senderToLookup = Envelope.Message != null
                    ? (UseSenderAsFrom ? Envelope.Sender : (Envelope.Message.From ?? Envelope.Sender))
                    : Envelope.Sender;

                // The helper receives the categorizer, the selected user, the key and the syntax.
                // A null return from it is what lets the custom-key switch below run.
                result = ADPropertyStoreHelpers.GetObjectFromMailUser(Categorizer, senderToLookup, propertyKey, syntax);
            }
            else if (Envelope.Sender.DirectoryEntry != null)
            {                
                // Without a Categorizer the lookup always uses the envelope sender's entry, so
                // UseSenderAsFrom and Message.From have no effect on this branch.
                result = ADPropertyStoreHelpers.GetObjectFromLde(Envelope.Sender.DirectoryEntry, propertyKey, syntax);
            }

		    // Any non-null directory value is returned as is, even for a key the switch also
		    // handles; for example, a non-null directory value for 'ManagerEmail' would be
		    // returned before the computed one. Null is treated as 'not found' and moves on to the
		    // computed keys.
		    if (result != null)
				return result;

		    //perform any custom keys not in AD
			switch (propertyKey)
            {
                // Both manager keys go through the ManagerLde property, which resolves and caches
                // the manager entry on first use. Rendering ManagerEmail and then
                // ManagerDisplayName resolves the manager only once, provided the first resolution
                // returned an entry.
                case "ManagerEmail":
					return ADPropertyStoreHelpers.GetManagerEmail(ManagerLde);
                // Uses the same cached manager entry as ManagerEmail. Only the helper applied to
                // that entry differs, so the two values always describe the same manager for one
                // instance.
                case "ManagerDisplayName":
					return ADPropertyStoreHelpers.GetManagerDisplayName(ManagerLde);
                // Derived from the sender's 'c' attribute. GetValue re-runs the directory lookup
                // with key 'c' and CaseIgnoreString syntax, and the result goes through
                // ADPropertyStoreHelpers.GetObjectValue before it is returned.
                case "CountryCode":
			        return ADPropertyStoreHelpers.GetObjectValue(GetValue("c"));
                // Same 'c' lookup as CountryCode, then ISO3166.GetCountyString turns the code into
                // a country name, so the two keys stay consistent for one sender. Unlike the
                // manager entry, the 'c' value is not cached, so each call repeats the lookup.
                case "CountryString":
			        return ISO3166.GetCountyString(ADPropertyStoreHelpers.GetObjectValue(GetValue("c")));
				// Literal constants for templates, reached only after the directory lookup for the
				// key 'True' or 'False' returns null. They come back as boxed bool values, not
				// strings.
				case "True":
			        return true;
                // False is a non-null object, so callers can tell it apart from the null that
                // means an unknown key.
                case "False":
					return false;
            }

            // Only unmatched keys reach here, and result is necessarily null at this point, so an
            // unknown key yields null rather than an exception.
            return result;
		}

		#region Sender Manager Lde

        /// <summary>
        /// The sender's manager lde
        /// </summary>
        protected LocalDirectoryEntry ManagerLde
        {
            // Lazily resolves the manager entry. It reads the sender's 'manager' value through the
            // private GetValue, casts it to string and hands it to GetManagerLde. Only a non-null
            // result is kept; a null from GetManagerLde leaves _ldeManager null, so the resolution
            // is repeated on the next access. The cache lives for the instance and is not reset
            // when Envelope changes.
            get 
            { 
				// The assignment combined with ?? stores the resolved entry back into the field
				// and returns it in one step. A null lookup result casts to a null string before
				// GetManagerLde sees it.
				return _ldeManager = _ldeManager ?? ADPropertyStoreHelpers.GetManagerLde((string)GetValue("manager")); 
            }
        }

		#endregion

		#endregion

		#region AD Properties

		/// <summary>
		/// Sender city from AD field 'l', looked up under the same key. Category sort '002' groups
		/// it with street, P.O. box, state, ZIP and country, and Sort '0030' places it after POBox
		/// ('0020') and before State ('0040'). The category attribute pairs two resource keys with
		/// two flag sets: the plain key for the Exchange transport, on-premise and front-end flags
		/// together, and the '_SMOE' key for SMOE. Every categorised property below follows the
		/// same pattern.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_City_Category", "MailRulesImprint_City_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("002")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_City_DisplayName")]
		[Sort("0030")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_City_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("l")]
		[UserPropertyName("AD", "l")]
		[LegacyName("Sender City")]
		[SupportedProducts(SupportedProductFlags.SMOE|SupportedProductFlags.ExchangeOnPremise|SupportedProductFlags.ExchangeTransport|SupportedProductFlags.ExchangeFrontEnd)]
		public string City { get; set; }
		
		/// <summary>
		/// Company from AD 'company', in group '004' with JobTitle ('0010'), Department ('0020')
		/// and the manager fields. Sort '0030' places it after Department. It shares the value
		/// '0030' with City, but the two sit in different category groups.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_CompanyName_Category", "MailRulesImprint_CompanyName_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("004")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_CompanyName_DisplayName")]
		[Sort("0030")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_CompanyName_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("company")]
		[UserPropertyName("AD", "company")]
		[LegacyName("Sender Company")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string CompanyName { get; set; }

		/// <summary>
		/// Uses the same AD field 'c' as CountryString, but its key 'CountryCode' is not the
		/// attribute itself. The key matches a custom case in GetObjectFromSender, which reads 'c'
		/// only after the direct lookup for 'CountryCode' returns null. Sort '0070' puts it last in
		/// group '002', after CountryString ('0060').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_CountryCode_Category", "MailRulesImprint_CountryCode_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("002")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_CountryCode_DisplayName")]
		[Sort("0070")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_CountryCode_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("c")]
		[UserPropertyName("AD", "CountryCode")]
		[LegacyName("Sender Country/region (2 letters)")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string CountryCode { get; set; }

		/// <summary>
		/// Its key 'CountryString' also matches a custom case, which converts the 'c' value through
		/// ISO3166.GetCountyString. ADFieldName records the underlying attribute, while the key
		/// selects the conversion. Sort '0060' follows Zip ('0050').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_CountryString_Category", "MailRulesImprint_CountryString_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("002")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_CountryString_DisplayName")]
		[Sort("0060")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_CountryString_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("c")]
		[UserPropertyName("AD", "CountryString")]
		[LegacyName("Sender Country/region")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string CountryString { get; set; }
		
		/// <summary>
		/// Department from AD 'department'. Sort '0020' in group '004' places it between JobTitle
		/// ('0010') and CompanyName ('0030').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Department_Category", "MailRulesImprint_Department_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("004")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Department_DisplayName")]
		[Sort("0020")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Department_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("department")]
		[UserPropertyName("AD", "department")]
		[LegacyName("Sender Department")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string Department { get; set; }

		/// <summary>
		/// The directory's own 'description' attribute, not the LocalizedDescription text attached
		/// to the field. Group '001' holds the name, phone, mail and web fields; here Sort '0050'
		/// follows DisplayName ('0040') and precedes Office ('0060').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Description_Category", "MailRulesImprint_Description_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Description_DisplayName")]
		[Sort("0050")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Description_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("description")]
		[UserPropertyName("AD", "description")]
		[LegacyName("Sender Description")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string Description { get; set; }

		/// <summary>
		/// AD 'displayName'. Sort '0040' in group '001' places it after LastName ('0030') and
		/// before Description ('0050').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_DisplayName_Category", "MailRulesImprint_DisplayName_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_DisplayName_DisplayName")]
		[Sort("0040")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_DisplayName_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("displayName")]
		[UserPropertyName("AD", "displayName")]
		[LegacyName("Sender Display name")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string DisplayName { get; set; }

		/// <summary>
		/// Apart from the hidden True and False entries, the only field without an ADFieldName
		/// attribute; its value comes from the key 'mail'. Like ManagerEmail and the extension
		/// attributes, it leaves ExchangeFrontEnd out of SupportedProducts, even though its
		/// category attribute still names that flag. Sort '0080' follows OtherTelephone ('0075').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_EmailAddress_Category", "MailRulesImprint_EmailAddress_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_EmailAddress_DisplayName")]
		[Sort("0080")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_EmailAddress_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("AD", "mail")]
		[LegacyName("Sender E-mail")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string EmailAddress { get; set; }

		/// <summary>
		/// First of fifteen extension attributes keyed 'extensionAttribute1' to
		/// 'extensionAttribute15'. All fifteen share group '005' and lack the ExchangeFrontEnd
		/// product flag. Their Sort values are two-digit and zero-padded ('01' to '15'), so text
		/// and numeric ordering agree: attribute 10 comes after 9 rather than after 1.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute1_Category", "MailRulesImprint_ExtensionAttribute1_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute1_DisplayName")]
		[Sort("01")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute1_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute1")]
		[UserPropertyName("AD", "extensionAttribute1")]
		[LegacyName("Sender Extension Attribute 1")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute1 { get; set; }

		/// <summary>
		/// Key 'extensionAttribute10' with Sort '10'. It is declared right after attribute 1
		/// because the members follow text order; its Sort value, not its position in the file,
		/// places it after '09'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute10_Category", "MailRulesImprint_ExtensionAttribute10_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute10_DisplayName")]
		[Sort("10")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute10_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute10")]
		[UserPropertyName("AD", "extensionAttribute10")]
		[LegacyName("Sender Extension Attribute 10")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute10 { get; set; }

		/// <summary>
		/// Key 'extensionAttribute11' with Sort '11'. Same group, product flags and category
		/// pattern as the other extension attributes.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute11_Category", "MailRulesImprint_ExtensionAttribute11_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute11_DisplayName")]
		[Sort("11")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute11_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute11")]
		[UserPropertyName("AD", "extensionAttribute11")]
		[LegacyName("Sender Extension Attribute 11")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute11 { get; set; }

		/// <summary>
		/// Key 'extensionAttribute12' with Sort '12', directly after attribute 11 in group '005'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute12_Category", "MailRulesImprint_ExtensionAttribute12_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute12_DisplayName")]
		[Sort("12")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute12_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute12")]
		[UserPropertyName("AD", "extensionAttribute12")]
		[LegacyName("Sender Extension Attribute 12")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute12 { get; set; }

		/// <summary>
		/// Key 'extensionAttribute13' with Sort '13' in group '005'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute13_Category", "MailRulesImprint_ExtensionAttribute13_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute13_DisplayName")]
		[Sort("13")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute13_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute13")]
		[UserPropertyName("AD", "extensionAttribute13")]
		[LegacyName("Sender Extension Attribute 13")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute13 { get; set; }

		/// <summary>
		/// Key 'extensionAttribute14' with Sort '14' in group '005'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute14_Category", "MailRulesImprint_ExtensionAttribute14_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute14_DisplayName")]
		[Sort("14")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute14_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute14")]
		[UserPropertyName("AD", "extensionAttribute14")]
		[LegacyName("Sender Extension Attribute 14")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute14 { get; set; }

		/// <summary>
		/// Key 'extensionAttribute15' with Sort '15', the highest value and so the end of group
		/// '005'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute15_Category", "MailRulesImprint_ExtensionAttribute15_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute15_DisplayName")]
		[Sort("15")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute15_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute15")]
		[UserPropertyName("AD", "extensionAttribute15")]
		[LegacyName("Sender Extension Attribute 15")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute15 { get; set; }

		
		/// <summary>
		/// Key 'extensionAttribute2' with Sort '02'. It is declared after attribute 15 in text
		/// order, but the zero-padded value places it second in the group.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute2_Category", "MailRulesImprint_ExtensionAttribute2_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute2_DisplayName")]
		[Sort("02")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute2_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute2")]
		[UserPropertyName("AD", "extensionAttribute2")]
		[LegacyName("Sender Extension Attribute 2")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute2 { get; set; }

		
		/// <summary>
		/// Key 'extensionAttribute3' with Sort '03'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute3_Category", "MailRulesImprint_ExtensionAttribute3_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute3_DisplayName")]
		[Sort("03")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute3_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute3")]
		[UserPropertyName("AD", "extensionAttribute3")]
		[LegacyName("Sender Extension Attribute 3")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute3 { get; set; }

		
		/// <summary>
		/// Key 'extensionAttribute4' with Sort '04'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute4_Category", "MailRulesImprint_ExtensionAttribute4_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute4_DisplayName")]
		[Sort("04")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute4_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute4")]
		[UserPropertyName("AD", "extensionAttribute4")]
		[LegacyName("Sender Extension Attribute 4")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute4 { get; set; }

		
		/// <summary>
		/// Key 'extensionAttribute5' with Sort '05'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute5_Category", "MailRulesImprint_ExtensionAttribute5_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute5_DisplayName")]
		[Sort("05")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute5_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute5")]
		[UserPropertyName("AD", "extensionAttribute5")]
		[LegacyName("Sender Extension Attribute 5")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute5 { get; set; }

		
		/// <summary>
		/// Key 'extensionAttribute6' with Sort '06'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute6_Category", "MailRulesImprint_ExtensionAttribute6_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute6_DisplayName")]
		[Sort("06")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute6_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute6")]
		[UserPropertyName("AD", "extensionAttribute6")]
		[LegacyName("Sender Extension Attribute 6")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute6 { get; set; }

		
		/// <summary>
		/// Key 'extensionAttribute7' with Sort '07'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute7_Category", "MailRulesImprint_ExtensionAttribute7_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute7_DisplayName")]
		[Sort("07")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute7_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute7")]
		[UserPropertyName("AD", "extensionAttribute7")]
		[LegacyName("Sender Extension Attribute 7")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute7 { get; set; }

		
		/// <summary>
		/// Key 'extensionAttribute8' with Sort '08'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute8_Category", "MailRulesImprint_ExtensionAttribute8_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute8_DisplayName")]
		[Sort("08")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute8_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute8")]
		[UserPropertyName("AD", "extensionAttribute8")]
		[LegacyName("Sender Extension Attribute 8")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute8 { get; set; }

		
		/// <summary>
		/// Key 'extensionAttribute9' with Sort '09', which still sorts before '10' because of the
		/// leading zero.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ExtensionAttribute9_Category", "MailRulesImprint_ExtensionAttribute9_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("005")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute9_DisplayName")]
		[Sort("09")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ExtensionAttribute9_Description")]
		[TypeConverter(typeof(Int32Converter))]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("extensionAttribute9")]
		[UserPropertyName("AD", "extensionAttribute9")]
		[LegacyName("Sender Extension Attribute 9")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ExtensionAttribute9 { get; set; }

		/// <summary>
		/// AD 'facsimileTelephoneNumber', in group '003' with the secondary phone numbers. Sort
		/// '0040' puts it after OtherMobile ('0035') and before OtherFax ('0045').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Fax_Category", "MailRulesImprint_Fax_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Fax_DisplayName")]
		[Sort("0040")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Fax_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("facsimileTelephoneNumber")]
		[UserPropertyName("AD", "facsimileTelephoneNumber")]
		[LegacyName("Sender Fax")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string Fax { get; set; }

		/// <summary>
		/// AD 'givenName'. Sort '0010' makes it first in group '001'. Its LegacyName attribute
		/// comes after SupportedProducts here, unlike its neighbours, but the order in which
		/// attributes are written does not change which of them apply.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_FirstName_Category", "MailRulesImprint_FirstName_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_FirstName_DisplayName")]
		[Sort("0010")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_FirstName_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("givenName")]
		[UserPropertyName("AD", "givenName")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		[LegacyName("Sender First Name")]
		public string FirstName { get; set; }
		
		/// <summary>
		/// AD 'homePhone'. Sort '0010' leads group '003', and OtherHomePhone ('0015') follows
		/// directly. Each 'Other' field in this group takes the half-step value after its primary.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_HomePhone_Category", "MailRulesImprint_HomePhone_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_HomePhone_DisplayName")]
		[Sort("0010")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_HomePhone_Description")] 
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("homePhone")]
		[UserPropertyName("AD", "homePhone")]
		[LegacyName("Sender Home")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string HomePhone { get; set; }

		/// <summary>
		/// AD 'initials'. Sort '0020' places it between FirstName ('0010') and LastName ('0030') in
		/// group '001'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Initials_Category", "MailRulesImprint_Initials_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Initials_DisplayName")]
		[Sort("0020")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Initials_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("initials")]
		[UserPropertyName("AD", "initials")]
		[LegacyName("Sender Initials")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string Initials { get; set; }

		/// <summary>
		/// AD 'ipPhone'. Sort '0050' places it after OtherFax ('0045'), with OtherIpPhone ('0055')
		/// right after it.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_IpPhone_Category", "MailRulesImprint_IpPhone_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_IpPhone_DisplayName")]
		[Sort("0050")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_IpPhone_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("ipPhone")]
		[UserPropertyName("AD", "ipPhone")]
		[LegacyName("Sender IP phone")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string IpPhone { get; set; }

		/// <summary>
		/// Image field of type MarkupImage from AD 'jpegPhoto', using the 'Photo' icon instead of
		/// 'CurlyField'. Like the other images in group '007' it has no Sort attribute, so nothing
		/// here fixes its position among Photo, ThumbnailLogo and ThumbnailPhoto.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_JPEGPhoto_Category", "MailRulesImprint_JPEGPhoto_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("007")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_JPEGPhoto_DisplayName")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_JPEGPhoto_Description")]
		[IconResource(typeof(Icons), "Photo")]
		[ADFieldName("jpegPhoto")]
		[UserPropertyName("AD", "jpegPhoto")]
		[LegacyName("Sender JPEG Photo")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public MarkupImage JPEGPhoto { get; set; }

		/// <summary>
		/// AD 'title', exposed under a differently named property. Sort '0010' puts it first in
		/// group '004'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_JobTitle_Category", "MailRulesImprint_JobTitle_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("004")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_JobTitle_DisplayName")]
		[Sort("0010")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_JobTitle_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("title")]
		[UserPropertyName("AD", "title")]
		[LegacyName("Sender Title")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string JobTitle { get; set; }
		
		/// <summary>
		/// AD 'sn'. Sort '0030' places it after Initials and before DisplayName in group '001'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_LastName_Category", "MailRulesImprint_LastName_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_LastName_DisplayName")]
		[Sort("0030")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_LastName_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("sn")]
		[UserPropertyName("AD", "sn")]
		[LegacyName("Sender Last name")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string LastName { get; set; }
		
		/// <summary>
		/// ADFieldName 'manager' names the sender attribute the value starts from, but the key
		/// 'ManagerDisplayName' is not that attribute. The key matches the custom case that
		/// resolves the manager entry through the cached ManagerLde. Sort '0040' follows
		/// CompanyName in group '004'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ManagerDisplayName_Category", "MailRulesImprint_ManagerDisplayName_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("004")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ManagerDisplayName_DisplayName")]
		[Sort("0040")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ManagerDisplayName_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("manager")]
		[UserPropertyName("AD", "ManagerDisplayName")]
		[LegacyName("Sender Manager Display name")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string ManagerDisplayName { get; set; }

		/// <summary>
		/// Same 'manager' source and cached ManagerLde as ManagerDisplayName, reached by the key
		/// 'ManagerEmail'. Sort '0045' places it right after the display name. Unlike
		/// ManagerDisplayName it omits ExchangeFrontEnd from SupportedProducts, matching
		/// EmailAddress.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ManagerEmail_Category", "MailRulesImprint_ManagerEmail_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("004")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ManagerEmail_DisplayName")]
		[Sort("0045")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ManagerEmail_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("manager")]
		[UserPropertyName("AD", "ManagerEmail")]
		[LegacyName("Sender Manager E-mail")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport)]
		public string ManagerEmail { get; set; }

		/// <summary>
		/// AD 'mobile'. Sort '0030' in group '003' places it after OtherPager ('0025'), with
		/// OtherMobile at '0035'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Mobile_Category", "MailRulesImprint_Mobile_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Mobile_DisplayName")]
		[Sort("0030")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Mobile_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("mobile")]
		[UserPropertyName("AD", "mobile")]
		[LegacyName("Sender Mobile")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string Mobile { get; set; }
		
		/// <summary>
		/// AD 'info', exposed as Notes. Sort '0060' is the highest in group '003', so it comes
		/// after all the phone and fax numbers.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Notes_Category", "MailRulesImprint_Notes_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Notes_DisplayName")]
		[Sort("0060")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Notes_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("info")]
		[UserPropertyName("AD", "info")]
		[LegacyName("Sender Notes")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string Notes { get; set; }

		/// <summary>
		/// AD 'physicalDeliveryOfficeName'. Sort '0060' places it in group '001' after Description
		/// ('0050') and before Telephone ('0070').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Office_Category", "MailRulesImprint_Office_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Office_DisplayName")]
		[Sort("0060")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Office_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("physicalDeliveryOfficeName")]
		[UserPropertyName("AD", "physicalDeliveryOfficeName")]
		[LegacyName("Sender Office")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string Office { get; set; }

		/// <summary>
		/// AD 'otherFacsimileTelephoneNumber'. Sort '0045' places it directly after Fax ('0040')
		/// and before IpPhone ('0050').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_OtherFax_Category", "MailRulesImprint_OtherFax_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_OtherFax_DisplayName")]
		[Sort("0045")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_OtherFax_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("otherFacsimileTelephoneNumber")]
		[UserPropertyName("AD", "otherFacsimileTelephoneNumber")]
		[LegacyName("Sender Other Fax")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string OtherFax { get; set; }
		
		/// <summary>
		/// AD 'otherHomePhone'. Sort '0015' places it between HomePhone ('0010') and Pager
		/// ('0020').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_OtherHomePhone_Category", "MailRulesImprint_OtherHomePhone_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_OtherHomePhone_DisplayName")]
		[Sort("0015")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_OtherHomePhone_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("otherHomePhone")]
		[UserPropertyName("AD", "otherHomePhone")]
		[LegacyName("Sender Other Home")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string OtherHomePhone { get; set; }

		/// <summary>
		/// AD 'otherIpPhone'. Sort '0055' places it between IpPhone ('0050') and Notes ('0060').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_OtherIpPhone_Category", "MailRulesImprint_OtherIpPhone_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_OtherIpPhone_DisplayName")]
		[Sort("0055")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_OtherIpPhone_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("otherIpPhone")]
		[UserPropertyName("AD", "otherIpPhone")]
		[LegacyName("Sender Other IP phone")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string OtherIpPhone { get; set; }

		/// <summary>
		/// AD 'otherMobile'. Sort '0035' places it between Mobile ('0030') and Fax ('0040').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_OtherMobile_Category", "MailRulesImprint_OtherMobile_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_OtherMobile_DisplayName")]
		[Sort("0035")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_OtherMobile_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("otherMobile")]
		[UserPropertyName("AD", "otherMobile")]
		[LegacyName("Sender Other Mobile")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string OtherMobile { get; set; }

		/// <summary>
		/// AD 'otherPager'. Sort '0025' places it between Pager ('0020') and Mobile ('0030').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_OtherPager_Category", "MailRulesImprint_OtherPager_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_OtherPager_DisplayName")]
		[Sort("0025")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_OtherPager_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("otherPager")]
		[UserPropertyName("AD", "otherPager")]
		[LegacyName("Sender Other Pager")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string OtherPager { get; set; }

		/// <summary>
		/// Sits in group '001' rather than in '003' with the other secondary numbers, which keeps
		/// it beside Telephone. Sort '0075' places it between Telephone ('0070') and EmailAddress
		/// ('0080').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_OtherTelephone_Category", "MailRulesImprint_OtherTelephone_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_OtherTelephone_DisplayName")]
		[Sort("0075")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_OtherTelephone_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("otherTelephone")]
		[UserPropertyName("AD", "otherTelephone")]
		[LegacyName("Sender Other Telephone number")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string OtherTelephone { get; set; }

		/// <summary>
		/// Maps AD 'url', an attribute name with no 'other' in it. Sort '0096' puts it last in
		/// group '001', after WebPage ('0090').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_OtherWebPage_Category", "MailRulesImprint_OtherWebPage_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_OtherWebPage_DisplayName")]
		[Sort("0096")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_OtherWebPage_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("url")]
		[UserPropertyName("AD", "url")]
		[LegacyName("Sender Other Web page")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string OtherWebPage { get; set; }

		/// <summary>
		/// AD 'postOfficeBox'. Sort '0020' places it after StreetAddress ('0010') and before City
		/// ('0030') in group '002'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_POBox_Category", "MailRulesImprint_POBox_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("002")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_POBox_DisplayName")]
		[Sort("0020")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_POBox_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("postOfficeBox")]
		[UserPropertyName("AD", "postOfficeBox")]
		[LegacyName("Sender P.O. Box")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string POBox { get; set; }
		
		/// <summary>
		/// AD 'pager'. Sort '0020' places it after OtherHomePhone ('0015') and before OtherPager
		/// ('0025').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Pager_Category", "MailRulesImprint_Pager_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("003")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Pager_DisplayName")]
		[Sort("0020")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Pager_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("pager")]
		[UserPropertyName("AD", "pager")]
		[LegacyName("Sender Pager")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string Pager { get; set; }

		/// <summary>
		/// AD 'homePostalAddress'. Group '008' holds three address and title fields, none of which
		/// has a Sort attribute.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_PersonalAddress_Category", "MailRulesImprint_PersonalAddress_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("008")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_PersonalAddress_DisplayName")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_PersonalAddress_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("homePostalAddress")]
		[UserPropertyName("AD", "homePostalAddress")]
		[LegacyName("Sender Home Address")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string PersonalAddress { get; set; }

		/// <summary>
		/// AD 'personalTitle'. It is grouped under '008' rather than with the name fields in '001',
		/// and has no Sort attribute.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_PersonalTitle_Category", "MailRulesImprint_PersonalTitle_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("008")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_PersonalTitle_DisplayName")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_PersonalTitle_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("personalTitle")]
		[UserPropertyName("AD", "personalTitle")]
		[LegacyName("Sender Personal Title")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string PersonalTitle { get; set; }

		/// <summary>
		/// AD 'postalAddress', kept apart from the street, city and ZIP fields of group '002'. It
		/// sits in group '008' with no Sort attribute.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_PostalAddress_Category", "MailRulesImprint_PostalAddress_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("008")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_PostalAddress_DisplayName")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_PostalAddress_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("postalAddress")]
		[UserPropertyName("AD", "postalAddress")]
		[LegacyName("Sender Postal Address")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string PostalAddress { get; set; }

		/// <summary>
		/// MarkupImage from AD 'photo', using the 'Photo' icon. It shares group '007' with the
		/// other image fields and has no Sort attribute.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Photo_Category", "MailRulesImprint_Photo_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("007")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Photo_DisplayName")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Photo_Description")]
		[IconResource(typeof(Icons), "Photo")]
		[ADFieldName("photo")]
		[UserPropertyName("AD", "photo")]
		[LegacyName("Sender Photo")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public MarkupImage Photo { get; set; }

		/// <summary>
		/// AD 'st'. Sort '0040' places it between City ('0030') and Zip ('0050').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_State_Category", "MailRulesImprint_State_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("002")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_State_DisplayName")]
		[Sort("0040")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_State_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("st")]
		[UserPropertyName("AD", "st")]
		[LegacyName("Sender State/province")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string State { get; set; }

		/// <summary>
		/// AD 'streetAddress'. Sort '0010' puts it first in group '002'.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_StreetAddress_Category", "MailRulesImprint_StreetAddress_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("002")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_StreetAddress_DisplayName")]
		[Sort("0010")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_StreetAddress_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("streetAddress")]
		[UserPropertyName("AD", "streetAddress")]
		[LegacyName("Sender Street")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string StreetAddress { get; set; }
		
		/// <summary>
		/// AD 'telephoneNumber'. Sort '0070' in group '001' places it after Office ('0060'), with
		/// OtherTelephone ('0075') right after it.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Telephone_Category", "MailRulesImprint_Telephone_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Telephone_DisplayName")]
		[Sort("0070")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Telephone_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("telephoneNumber")]
		[UserPropertyName("AD", "telephoneNumber")]
		[LegacyName("Sender Telephone number")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string Telephone { get; set; }

        /// <summary>
        /// MarkupImage from AD 'thumbnailLogo', using the 'Photo' icon. It sits in group '007' with
        /// no Sort attribute.
        /// </summary>
        [ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ThumbnailLogo_Category", "MailRulesImprint_ThumbnailLogo_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
        [CategorySort("007")]
        [LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ThumbnailLogo_DisplayName")]
        [LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ThumbnailLogo_Description")]
        [IconResource(typeof(Icons), "Photo")]
        [ADFieldName("thumbnailLogo")]
        [UserPropertyName("AD", "thumbnailLogo")]
        [LegacyName("Sender Thumbnail Logo")]
        [SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
        public MarkupImage ThumbnailLogo { get; set; }

		/// <summary>
		/// MarkupImage from AD 'thumbnailPhoto'. It sits in group '007' with the other images and
		/// no Sort attribute.
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_ThumbnailPhoto_Category", "MailRulesImprint_ThumbnailPhoto_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("007")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_ThumbnailPhoto_DisplayName")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_ThumbnailPhoto_Description")]
		[IconResource(typeof(Icons), "Photo")]
		[ADFieldName("thumbnailPhoto")]
		[UserPropertyName("AD", "thumbnailPhoto")]
		[LegacyName("Sender Thumbnail Photo")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public MarkupImage ThumbnailPhoto { get; set; }
		
		/// <summary>
		/// AD 'wWWHomePage'. The same mixed-case string serves as both ADFieldName and key. Sort
		/// '0090' places it before OtherWebPage ('0096').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_WebPage_Category", "MailRulesImprint_WebPage_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("001")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_WebPage_DisplayName")]
		[Sort("0090")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_WebPage_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("wWWHomePage")]
		[UserPropertyName("AD", "wWWHomePage")]
		[LegacyName("Sender Web page")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string WebPage { get; set; }
		
		/// <summary>
		/// AD 'postalCode'. Sort '0050' places it after State ('0040') and before CountryString
		/// ('0060').
		/// </summary>
		[ProductSpecificLocalizedCategory(typeof(ADPropertyStore), new string[] { "MailRulesImprint_Zip_Category", "MailRulesImprint_Zip_Category_SMOE" }, new SupportedProductFlags[] { SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeFrontEnd, SupportedProductFlags.SMOE })]
		[CategorySort("002")]
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_Zip_DisplayName")]
		[Sort("0050")]
		[LocalizedDescription(typeof(ADPropertyStore), "MailRulesImprint_Zip_Description")]
		[IconResource(typeof(Icons), "CurlyField")]
		[ADFieldName("postalCode")]
		[UserPropertyName("AD", "postalCode")]
		[LegacyName("Sender ZIP/Postal Code")]
		[SupportedProducts(SupportedProductFlags.SMOE | SupportedProductFlags.ExchangeOnPremise | SupportedProductFlags.ExchangeTransport | SupportedProductFlags.ExchangeFrontEnd)]
		public string Zip { get; set; }

		/// <summary>
		/// Hidden by Browsable(false) and given no category, sort, AD field or product flags. Its
		/// key 'True' matches the custom case that returns boolean true when the directory lookup
		/// for 'True' yields null.
		/// </summary>
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_True_DisplayName")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("AD", "True")]
		[Browsable(false)]
		public bool True { get; set; }

		/// <summary>
		/// Counterpart of True, also hidden. Its key 'False' reaches the custom case that returns
		/// boolean false, which is a non-null value rather than the null used for unknown keys.
		/// </summary>
		[LocalizedDisplayName(typeof(ADPropertyStore), "MailRulesImprint_False_DisplayName")]
		[IconResource(typeof(Icons), "CurlyField")]
		[UserPropertyName("AD", "False")]
		[Browsable(false)]
		public bool False { get; set; }

		#endregion
        
	}
}
