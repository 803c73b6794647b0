/*
 * Exposes read-only properties that fill the fields of an auto-response template, and each
 * property computes its value afresh on every read. Message fields read the inherited Envelope's
 * message. Sender fields pass Envelope.Message.From, and recipient fields pass the inherited
 * Recipient, to the inherited GetStringValue, GetImageValue or GetManager, together with a
 * directory attribute name that each property's ADFieldName attribute repeats. The sender's full
 * country name is derived by looking the two-letter code up in a static table built lazily on
 * first use. Server fields query DNS, the computer's directory entry and the thread culture, so
 * they describe the host running the code, not the message.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

using Melmeto.Messaging;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Data.Templates;
using Melmeto.DirectoryServices;

using ConnectorsIcons = Melmeto.Connectors.MailRules.Resources.Icons;
using GalleryIcons = Melmeto.Data.Templates.Resources.Icons;

namespace Melmeto.Capabilities.MailRules.AutoResponders.Templates
{
	/// <summary>
	/// Represents template object for Auto-Response Imprints
	/// </summary>
	public class AutoResponseImprint : AutoResponseCorrespondentImprint
	{
		/// <summary>
		/// Maps a two-letter country code to a full country name. It is static, so every instance
		/// shares one table; it stays null until InitISO3166 first runs and is never changed
		/// afterwards. Keys are upper case and the dictionary uses the default ordinal,
		/// case-sensitive comparer, so a lower-case code finds no entry.
		/// </summary>
		private static Dictionary<string, string> _colISO3166;

		#region Ctors

		/// <summary>
		/// Ctor
		/// </summary>
		public AutoResponseImprint()
		{
		}

		#endregion

		#region Properties

		#region Message

		/// <summary>
		/// Gets the message subject
		/// </summary>
		[Category("Message")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Message Subject")]
		[CategorySort("000")]
		[Description("Subject of the original message")]
		public string MessageSubject
		{
			// Returns the message's Subject exactly as the message reports it, with no caching,
			// trimming or fallback value applied here.
			get
			{
				return Envelope.Message.Subject;
			}
		}

		/// <summary>
		/// Gets the message date
		/// </summary>
		[Category("Message")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Message Date")]
		[CategorySort("000")]
		[Description("Date stamp of the original message")]
		public DateTime MessageDate
		{
			// Returns SentDate as stored on the message; no time-zone conversion or formatting
			// happens in this getter.
			get
			{
				return Envelope.Message.SentDate;
			}
		}

		/// <summary>
		/// Gets the message attachment names
		/// </summary>
		[Category("Message")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Message Attachment Name(s)")]
		[CategorySort("000")]
		[LineBreakReplacementDefault("; ")]
		[Description("The names of all attachments on the original message, separated by ;")]
		public string MessageAttachmentNames
		{
			// Builds one line per attachment, holding only the file name with any directory part
			// removed. Names are separated by Environment.NewLine, while the field's
			// LineBreakReplacementDefault attribute declares "; ", the separator its description
			// names. A message with no attachments gives an empty string.
			get
			{
				// sb.Length doubles as the flag that tells whether a name has already been
				// written, which decides whether a separator is needed below.
				StringBuilder sb = new StringBuilder();

				// The outer try covers reading Envelope.Message.Attachments and enumerating it.
				// Any exception there is swallowed and the names collected so far are returned,
				// which may be an empty string.
				try
				{
					foreach (IAttachment att in Envelope.Message.Attachments)
					{
						// The inner try confines a failure to a single attachment. If reading
						// Filename or calling Path.GetFileName throws, for example
						// ArgumentException on a name with characters invalid in a path under .NET
						// Framework, that attachment is skipped and the loop moves on to the next
						// one.
						try
						{
							// The separator goes before every name except the first, so the result
							// never starts or ends with a line break.
							string sFileName = Path.GetFileName(att.Filename);
							if (sb.Length > 0)
							{	
								sb.Append(Environment.NewLine);
							}

							// Only the final path component is kept. For attachments named
							// C:\Temp\report.pdf and notes.txt, the field becomes "report.pdf", a
							// line break, then "notes.txt".
							sb.Append(sFileName);
						}
						catch
						{
						}
					}
				}
				catch
				{
				}

				// StringBuilder.ToString never returns null, so this field always yields a string,
				// even after an exception was swallowed above.
				return sb.ToString();
			}
		}

		#endregion

		#region Message Sender

		#region Message Sender.General

		#region Active Directory Standard Fields

		/// <summary>
		/// Sender's First name
		/// </summary>
		[Category("Message Sender.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender First name")]
		[Sort("0010")]
		[CategorySort("001")]
		[Description("The First name from the AD")]
		[ADFieldName("GivenName")]
		public string FirstName
		{
			get
			{
				// Sender directory fields all follow this pattern: the sender address from
				// Envelope.Message.From and a fixed attribute name go to the inherited
				// GetStringValue, and its result is returned unchanged. The attribute name passed
				// here is kept identical to the one in ADFieldName because both name the same
				// directory attribute; this one is spelled GivenName with a capital G, unlike the
				// lower-camel names used elsewhere.
				return GetStringValue(Envelope.Message.From, "GivenName");
			}
		}

		/// <summary>
		/// Sender's Initials
		/// </summary>
		[Category("Message Sender.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Initials")]
		[Sort("0020")]
		[CategorySort("001")]
		[Description("The Initials from the AD")]
		[ADFieldName("initials")]
		public string Initials
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "initials");
			}
		}

		/// <summary>
		/// Sender's Last name
		/// </summary>
		[Category("Message Sender.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Last name")]
		[Sort("0030")]
		[CategorySort("001")]
		[Description("The Last name from the AD")]
		[ADFieldName("sn")]
		public string LastName
		{
			get
			{
				// The last name comes from the attribute named "sn". The lookup is keyed only on
				// this string, so renaming the property would not change what is read.
				return GetStringValue(Envelope.Message.From, "sn");
			}
		}

		/// <summary>
		/// Sender's Display name
		/// </summary>
		[Category("Message Sender.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Display name")]
		[Sort("0040")]
		[CategorySort("001")]
		[Description("The Display name from the AD")]
		[ADFieldName("displayName")]
		public string DisplayName
		{
			get
			{
				// The property named DisplayName and the DisplayName attribute can coexist in this
				// class because attribute syntax resolves only to attribute types. The
				// [DisplayName(...)] lines keep meaning the label attribute, and the same holds
				// for the Description property and the [Description] attribute.
				return GetStringValue(Envelope.Message.From, "displayName");
			}
		}

		/// <summary>
		/// Sender's Description
		/// </summary>
		[Category("Message Sender.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Description")]
		[Sort("0050")]
		[CategorySort("001")]
		[Description("The Description from the AD")]
		[ADFieldName("description")]
		public string Description
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "description");
			}
		}

		/// <summary>
		/// Sender's Office
		/// </summary>
		[Category("Message Sender.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Office")]
		[Sort("0060")]
		[CategorySort("001")]
		[Description("The Office from the AD")]
		[ADFieldName("physicalDeliveryOfficeName")]
		public string Office
		{
			get
			{
				// Reads physicalDeliveryOfficeName. Sort 0060 places it between Description's 0050
				// and Telephone's 0070 within the General group, which has CategorySort 001.
				return GetStringValue(Envelope.Message.From, "physicalDeliveryOfficeName");
			}
		}

		/// <summary>
		/// Sender's Telephone number
		/// </summary>
		[Category("Message Sender.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Telephone number")]
		[Sort("0070")]
		[CategorySort("001")]
		[Description("The Telephone number from the AD")]
		[ADFieldName("telephoneNumber")]
		public string Telephone
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "telephoneNumber");
			}
		}

		/// <summary>
		/// Sender's Other Telephone number(s)
		/// </summary>
		[Category("Message Sender.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Other Telephone number")]
		[Sort("0075")]
		[CategorySort("001")]
		[Description("The Other Telephone number(s) from the AD")]
		[ADFieldName("otherTelephone")]
		public string OtherTelephone
		{
			get
			{
				// Sort 0075 slots this field between Telephone (0070) and Web page (0090). Sort
				// keys are four-digit zero-padded strings, so comparing them as text and comparing
				// them as numbers give the same order.
				return GetStringValue(Envelope.Message.From, "otherTelephone");
			}
		}

		/// <summary>
		/// Sender's Web page
		/// </summary>
		[Category("Message Sender.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Web page")]
		[Sort("0090")]
		[CategorySort("001")]
		[Description("The Web page from the AD")]
		[ADFieldName("wWWHomePage")]
		public string WebPage
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "wWWHomePage");
			}
		}

		/// <summary>
		/// OTHER Web Pages
		/// </summary>
		[Category("Message Sender.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Other Web page")]
		[Sort("0096")]
		[CategorySort("001")]
		[Description("The Other Web page(s) from the AD")]
		[ADFieldName("url")]
		public string OtherWebPage
		{
			get
			{
				// Reads the attribute named "url". Its Sort 0096 is the highest in the General
				// group and follows Web page's 0090.
				return GetStringValue(Envelope.Message.From, "url");
			}
		}

		#endregion

		#endregion 

		#region Message Sender.Address

		#region Active Directory Standard Fields

		/// <summary>
		/// Sender's Street
		/// </summary>
		[Category("Message Sender.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Street")]
		[Sort("0010")]
		[CategorySort("002")]
		[Description("The Street from the AD")]
		[ADFieldName("streetAddress")]
		public string StreetAddress
		{
			get
			{
				// The address group uses CategorySort 002 for both sender and recipient. A new
				// address field needs a property whose ADFieldName matches the attribute name
				// passed to GetStringValue, as these do.
				return GetStringValue(Envelope.Message.From, "streetAddress");
			}
		}

		/// <summary>
		/// Sender's P.O. Box
		/// </summary>
		[Category("Message Sender.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender P.O. Box")]
		[Sort("0020")]
		[CategorySort("002")]
		[Description("The P.O. Box from the AD")]
		[ADFieldName("postOfficeBox")]
		public string POBox
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "postOfficeBox");
			}
		}

		/// <summary>
		/// Sender's City
		/// </summary>
		[Category("Message Sender.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender City")]
		[Sort("0030")]
		[CategorySort("002")]
		[Description("The City from the AD")]
		[ADFieldName("l")]
		public string City
		{
			get
			{
				// The city is read from the attribute named "l", and the state at the next
				// property from "st". The code keys on these exact attribute names; the property
				// names play no part in the lookup.
				return GetStringValue(Envelope.Message.From, "l");
			}
		}

		/// <summary>
		/// Sender's State/province
		/// </summary>
		[Category("Message Sender.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender State/province")]
		[Sort("0040")]
		[CategorySort("002")]
		[Description("The State/province from the AD")]
		[ADFieldName("st")]
		public string State
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "st");
			}
		}

		/// <summary>
		/// Sender's ZIP/Postal Code
		/// </summary>
		[Category("Message Sender.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender ZIP/Postal Code")]
		[Sort("0050")]
		[CategorySort("002")]
		[Description("The ZIP/Postal Code from the AD")]
		[ADFieldName("postalCode")]
		public string Zip
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "postalCode");
			}
		}

		#endregion

		#region Country/region

		#region Private Methods

		/// <summary>
		/// Initializes the dictionary for Countries and Short Country names
		/// </summary>
		private void InitISO3166()
		{
			// Lazy initialisation: the table is built only on the first call, and every later call
			// returns here at once, so the construction cost is paid once per process.
			if (_colISO3166 != null)
			{
				return;
			}

			// Keys must stay unique and upper case. The collection initializer calls Add for each
			// pair and assigns the field only after the last one, so a repeated key would throw
			// ArgumentException on the first CountryString read and leave _colISO3166 null; every
			// later read would then try again and fail the same way.
			_colISO3166 = new Dictionary<string, string>
			{
				{ "AD", "Andorra" },
				{ "AE", "United Arab Emirates" },
				{ "AF", "Afghanistan" },
				{ "AG", "Antigua and Barbuda" },
				{ "AI", "Anguilla" },
				{ "AL", "Albania" },
				{ "AM", "Armenia" },
				{ "AN", "Netherlands Antilles" },
				{ "AO", "Angola" },
				{ "AQ", "Antarctica" },
				{ "AR", "Argentina" },
				{ "AS", "American Samoa" },
				{ "AT", "Austria" },
				{ "AU", "Australia" },
				{ "AW", "Aruba" },
				{ "AX", "Aland Islands Еland Islands" },
				{ "AZ", "Azerbaijan" },
				{ "BA", "Bosnia and Herzegovina" },
				{ "BB", "Barbados" },
				{ "BD", "Bangladesh" },
				{ "BE", "Belgium" },
				{ "BF", "Burkina Faso" },
				{ "BG", "Bulgaria" },
				{ "BH", "Bahrain" },
				{ "BI", "Burundi" },
				{ "BJ", "Benin" },
				{ "BL", "Saint Barthйlemy " },
				{ "BM", "Bermuda" },
				{ "BN", "Brunei Darussalam" },
				{ "BO", "Bolivia" },
				{ "BR", "Brazil" },
				{ "BS", "Bahamas" },
				{ "BT", "Bhutan" },
				{ "BV", "Bouvet Island" },
				{ "BW", "Botswana" },
				{ "BY", "Belarus" },
				{ "BZ", "Belize" },
				{ "CA", "Canada" },
				{ "CC", "Cocos (Keeling) Islands" },
				{ "CD", "Congo, the Democratic Republic of the" },
				{ "CF", "Central African Republic" },
				{ "CG", "Congo" },
				{ "CH", "Switzerland" },
				{ "CI", "Cфte d'Ivoire" },
				{ "CK", "Cook Islands" },
				{ "CL", "Chile" },
				{ "CM", "Cameroon" },
				{ "CN", "China" },
				{ "CO", "Colombia" },
				{ "CR", "Costa Rica" },
				{ "CU", "Cuba" },
				{ "CV", "Cape Verde" },
				{ "CX", "Christmas Island" },
				{ "CY", "Cyprus" },
				{ "CZ", "Czech Republic" },
				{ "DE", "Germany" },
				{ "DJ", "Djibouti" },
				{ "DK", "Denmark" },
				{ "DM", "Dominica" },
				{ "DO", "Dominican Republic" },
				{ "DZ", "Algeria" },
				{ "EC", "Ecuador" },
				{ "EE", "Estonia" },
				{ "EG", "Egypt" },
				{ "EH", "Western Sahara" },
				{ "ER", "Eritrea" },
				{ "ES", "Spain" },
				{ "ET", "Ethiopia" },
				{ "FI", "Finland" },
				{ "FJ", "Fiji" },
				{ "FK", "Falkland Islands (Malvinas)" },
				{ "FM", "Micronesia, Federated States of" },
				{ "FO", "Faroe Islands" },
				{ "FR", "France" },
				{ "GA", "Gabon" },
				{ "GB", "United Kingdom" },
				{ "GD", "Grenada" },
				{ "GE", "Georgia" },
				{ "GF", "French Guiana" },
				{ "GG", "Guernsey" },
				{ "GH", "Ghana" },
				{ "GI", "Gibraltar" },
				{ "GL", "Greenland" },
				{ "GM", "Gambia" },
				{ "GN", "Guinea" },
				{ "GP", "Guadeloupe" },
				{ "GQ", "Equatorial Guinea" },
				{ "GR", "Greece" },
				{ "GS", "South Georgia and the South Sandwich Islands" },
				{ "GT", "Guatemala" },
				{ "GU", "Guam" },
				{ "GW", "Guinea-Bissau" },
				{ "GY", "Guyana" },
				{ "HK", "Hong Kong" },
				{ "HM", "Heard Island and McDonald Islands" },
				{ "HN", "Honduras" },
				{ "HR", "Croatia" },
				{ "HT", "Haiti" },
				{ "HU", "Hungary" },
				{ "ID", "Indonesia" },
				{ "IE", "Ireland" },
				{ "IL", "Israel" },
				{ "IM", "Isle of Man" },
				{ "IN", "India" },
				{ "IO", "British Indian Ocean Territory" },
				{ "IQ", "Iraq" },
				{ "IR", "Iran, Islamic Republic of" },
				{ "IS", "Iceland" },
				{ "IT", "Italy" },
				{ "JE", "Jersey" },
				{ "JM", "Jamaica" },
				{ "JO", "Jordan" },
				{ "JP", "Japan" },
				{ "KE", "Kenya" },
				{ "KG", "Kyrgyzstan" },
				{ "KH", "Cambodia" },
				{ "KI", "Kiribati" },
				{ "KM", "Comoros" },
				{ "KN", "Saint Kitts and Nevis" },
				{ "KP", "Korea, Democratic People's Republic of" },
				{ "KR", "Korea, Republic of" },
				{ "KW", "Kuwait" },
				{ "KY", "Cayman Islands" },
				{ "KZ", "Kazakhstan" },
				{ "LA", "Lao People's Democratic Republic" },
				{ "LB", "Lebanon" },
				{ "LC", "Saint Lucia" },
				{ "LI", "Liechtenstein" },
				{ "LK", "Sri Lanka" },
				{ "LR", "Liberia" },
				{ "LS", "Lesotho" },
				{ "LT", "Lithuania" },
				{ "LU", "Luxembourg" },
				{ "LV", "Latvia" },
				{ "LY", "Libyan Arab Jamahiriya" },
				{ "MA", "Morocco" },
				{ "MC", "Monaco" },
				{ "MD", "Moldova" },
				{ "ME", "Montenegro" },
				{ "MF", "Saint Martin (French part)" },
				{ "MG", "Madagascar" },
				{ "MH", "Marshall Islands" },
				{ "MK", "Macedonia, the former Yugoslav Republic of" },
				{ "ML", "Mali" },
				{ "MM", "Myanmar" },
				{ "MN", "Mongolia" },
				{ "MO", "Macao" },
				{ "MP", "Northern Mariana Islands" },
				{ "MQ", "Martinique" },
				{ "MR", "Mauritania" },
				{ "MS", "Montserrat" },
				{ "MT", "Malta" },
				{ "MU", "Mauritius" },
				{ "MV", "Maldives" },
				{ "MW", "Malawi" },
				{ "MX", "Mexico" },
				{ "MY", "Malaysia" },
				{ "MZ", "Mozambique" },
				{ "NA", "Namibia" },
				{ "NC", "New Caledonia" },
				{ "NE", "Niger" },
				{ "NF", "Norfolk Island" },
				{ "NG", "Nigeria" },
				{ "NI", "Nicaragua" },
				{ "NL", "Netherlands" },
				{ "NO", "Norway" },
				{ "NP", "Nepal" },
				{ "NR", "Nauru" },
				{ "NU", "Niue" },
				{ "NZ", "New Zealand" },
				{ "OM", "Oman" },
				{ "PA", "Panama" },
				{ "PE", "Peru" },
				{ "PF", "French Polynesia" },
				{ "PG", "Papua New Guinea" },
				{ "PH", "Philippines" },
				{ "PK", "Pakistan" },
				{ "PL", "Poland" },
				{ "PM", "Saint Pierre and Miquelon" },
				{ "PN", "Pitcairn" },
				{ "PR", "Puerto Rico" },
				{ "PS", "Palestinian Territory, Occupied" },
				{ "PT", "Portugal" },
				{ "PW", "Palau" },
				{ "PY", "Paraguay" },
				{ "QA", "Qatar" },
				{ "RE", "Rйunion" },
				{ "RO", "Romania" },
				{ "RS", "Serbia" },
				{ "RU", "Russian Federation" },
				{ "RW", "Rwanda" },
				{ "SA", "Saudi Arabia" },
				{ "SB", "Solomon Islands" },
				{ "SC", "Seychelles" },
				{ "SD", "Sudan" },
				{ "SE", "Sweden" },
				{ "SG", "Singapore" },
				{ "SH", "Saint Helena" },
				{ "SI", "Slovenia" },
				{ "SJ", "Svalbard and Jan Mayen" },
				{ "SK", "Slovakia" },
				{ "SL", "Sierra Leone" },
				{ "SM", "San Marino" },
				{ "SN", "Senegal" },
				{ "SO", "Somalia" },
				{ "SR", "Suriname" },
				{ "ST", "Sao Tome and Principe" },
				{ "SV", "El Salvador" },
				{ "SY", "Syrian Arab Republic" },
				{ "SZ", "Swaziland" },
				{ "TC", "Turks and Caicos Islands" },
				{ "TD", "Chad" },
				{ "TF", "French Southern Territories" },
				{ "TG", "Togo" },
				{ "TH", "Thailand" },
				{ "TJ", "Tajikistan" },
				{ "TK", "Tokelau" },
				{ "TL", "Timor-Leste" },
				{ "TM", "Turkmenistan" },
				{ "TN", "Tunisia" },
				{ "TO", "Tonga" },
				{ "TR", "Turkey" },
				{ "TT", "Trinidad and Tobago" },
				{ "TV", "Tuvalu" },
				{ "TW", "Taiwan, Province of China" },
				{ "TZ", "Tanzania, United Republic of" },
				{ "UA", "Ukraine" },
				{ "UG", "Uganda" },
				{ "UM", "United States Minor Outlying Islands" },
				{ "US", "United States" },
				{ "UY", "Uruguay" },
				{ "UZ", "Uzbekistan" },
				{ "VA", "Holy See (Vatican City State)" },
				{ "VC", "Saint Vincent and the Grenadines" },
				{ "VE", "Venezuela" },
				{ "VG", "Virgin Islands, British" },
				{ "VI", "Virgin Islands, U.S." },
				{ "VN", "Viet Nam" },
				{ "VU", "Vanuatu" },
				{ "WF", "Wallis and Futuna" },
				{ "WS", "Samoa" },
				{ "YE", "Yemen" },
				{ "YT", "Mayotte" },
				{ "ZA", "South Africa" },
				{ "ZM", "Zambia" },
				{ "ZW", "Zimbabwe" }
			};
		}

		#endregion

		/// <summary>
		/// Sender's Country/region
		/// </summary>
		[Category("Message Sender.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Country/region")]
		[Sort("0060")]
		[CategorySort("002")]
		[Description("The Country/region from the AD")]
		[ADFieldName("c")]
		public string CountryString
		{
			get
			{
				// Derives the full name in three steps: read CountryCode, make sure the shared
				// table exists, then look the code up. For "DE" this returns "Germany". A null or
				// empty code, a lower-case "de", or a code with no entry such as "XK" returns an
				// empty string, never null.
				string sCountryString = CountryCode;

				// This check comes before InitISO3166, so senders without a country never trigger
				// building the table, and a null key never reaches ContainsKey, which would throw
				// ArgumentNullException.
				if (string.IsNullOrEmpty(sCountryString))
					return string.Empty;

				InitISO3166();

				// The ContainsKey guard keeps the indexer below from throwing KeyNotFoundException
				// for codes the table lacks.
				if (_colISO3166.ContainsKey(sCountryString))
				{
					return _colISO3166[sCountryString];
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Sender's Country/region (2 letters)
		/// </summary>
		[Category("Message Sender.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Country/region (2 letters)")]
		[Sort("0070")]
		[CategorySort("002")]
		[Description("The Country/region code (2 letters) from the AD")]
		[ADFieldName("c")]
		public string CountryCode
		{
			// Returns the raw value of the attribute named "c" for the sender. CountryString reads
			// this getter, so changing what it returns changes the full-name lookup too; both
			// properties declare ADFieldName "c" because both come from that one attribute.
			get
			{
				return GetStringValue(Envelope.Message.From, "c");
			}
		}

		#endregion

		#endregion 

		#region Message Sender.Telephones

		#region Active Directory Standard Fields

		/// <summary>
		/// Sender's Home
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Home")]
		[Sort("0010")]
		[CategorySort("003")]
		[Description("The Home telephone number from the AD")]
		[ADFieldName("homePhone")]
		public string HomePhone
		{
			get
			{
				// Telephone fields use CategorySort 003, and each "Other" variant takes the Sort
				// key five above its main field: Home 0010 and Other Home 0015, Pager 0020 and
				// Other Pager 0025, and so on. This keeps each pair adjacent.
				return GetStringValue(Envelope.Message.From, "homePhone");
			}
		}

		/// <summary>
		/// Sender's Other Home
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Other Home")]
		[Sort("0015")]
		[CategorySort("003")]
		[Description("The Other Home telephone number(s) from the AD")]
		[ADFieldName("otherHomePhone")]
		public string OtherHomePhone
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "otherHomePhone");
			}
		}

		/// <summary>
		/// Sender's Pager
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Pager")]
		[Sort("0020")]
		[CategorySort("003")]
		[Description("The Pager telephone number from the AD")]
		[ADFieldName("pager")]
		public string Pager
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "pager");
			}
		}

		/// <summary>
		/// Sender's Other Pager
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Other Pager")]
		[Sort("0025")]
		[CategorySort("003")]
		[Description("The Other Pager telephone number(s) from the AD")]
		[ADFieldName("otherPager")]
		public string OtherPager
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "otherPager");
			}
		}

		/// <summary>
		/// Sender's Mobile
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Mobile")]
		[Sort("0030")]
		[CategorySort("003")]
		[Description("The Mobile telephone number from the AD")]
		[ADFieldName("mobile")]
		public string Mobile
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "mobile");
			}
		}

		/// <summary>
		/// Sender's Other Mobile
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Other Mobile")]
		[Sort("0035")]
		[CategorySort("003")]
		[Description("The Other Mobile telephone number(s) from the AD")]
		[ADFieldName("otherMobile")]
		public string OtherMobile
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "otherMobile");
			}
		}

		/// <summary>
		/// Sender's Fax
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Fax")]
		[Sort("0040")]
		[CategorySort("003")]
		[Description("The Fax number from the AD")]
		[ADFieldName("facsimileTelephoneNumber")]
		public string Fax
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "facsimileTelephoneNumber");
			}
		}

		/// <summary>
		/// Sender's Other Fax
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Other Fax")]
		[Sort("0045")]
		[CategorySort("003")]
		[Description("The Other Fax number(s) from the AD")]
		[ADFieldName("otherFacsimileTelephoneNumber")]
		public string OtherFax
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "otherFacsimileTelephoneNumber");
			}
		}

		/// <summary>
		/// Sender's IP phone
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender IP phone")]
		[Sort("0050")]
		[CategorySort("003")]
		[Description("The IP phone number from the AD")]
		[ADFieldName("ipPhone")]
		public string IpPhone
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "ipPhone");
			}
		}

		/// <summary>
		/// Sender's Other IP phone
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Other IP phone")]
		[Sort("0055")]
		[CategorySort("003")]
		[Description("The Other IP phone number(s) from the AD")]
		[ADFieldName("otherIpPhone")]
		public string OtherIpPhone
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "otherIpPhone");
			}
		}

		/// <summary>
		/// Sender's Notes
		/// </summary>
		[Category("Message Sender.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Notes")]
		[Sort("0060")]
		[CategorySort("003")]
		[Description("The Notes field from the AD")]
		[ADFieldName("info")]
		public string Notes
		{
			get
			{
				// Notes are read from the attribute "info" but are placed in the Telephones
				// category at Sort 0060, after the IP phone pair.
				return GetStringValue(Envelope.Message.From, "info");
			}
		}

		#endregion

		#endregion 

		#region Message Sender.Organization

		#region Active Directory Standard Fields

		/// <summary>
		/// Sender's Title
		/// </summary>
		[Category("Message Sender.Organization")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Title")]
		[Sort("0010")]
		[CategorySort("004")]
		[Description("The Title from the AD")]
		[ADFieldName("title")]
		public string JobTitle
		{
			get
			{
				// Reads "title", which is a different attribute from the "personalTitle" read by
				// PersonalTitle further down. The Organization group uses CategorySort 004.
				return GetStringValue(Envelope.Message.From, "title");
			}
		}

		/// <summary>
		/// Sender's Department
		/// </summary>
		[Category("Message Sender.Organization")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Department")]
		[Sort("0020")]
		[CategorySort("004")]
		[Description("The Department from the AD")]
		[ADFieldName("department")]
		public string Department
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "department");
			}
		}

		/// <summary>
		/// Sender's Company
		/// </summary>
		[Category("Message Sender.Organization")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Company")]
		[Sort("0030")]
		[CategorySort("004")]
		[Description("The Company from the AD")]
		[ADFieldName("company")]
		public string CompanyName
		{
			get
			{
				// Reads the attribute named "company" straight from the sender's entry.
				// ManagerDisplayName, next, is the only organization field that needs a second
				// directory entry.
				return GetStringValue(Envelope.Message.From, "company");
			}
		}

		/// <summary>
		/// Sender's Manager
		/// </summary>
		[Category("Message Sender.Organization")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Manager Display name")]
		[Sort("0040")]
		[CategorySort("004")]
		[Description("The Manager's Display name from the AD")]
		[ADFieldName("manager")]
		public string ManagerDisplayName
		{
			get
			{
				// The inherited GetManager resolves the sender's manager to its own
				// LocalDirectoryEntry, and the display name is then taken from that entry, not
				// from the sender's.
				LocalDirectoryEntry ldeManager = GetManager(Envelope.Message.From);

				// Both guards are needed. A sender with no resolvable manager yields null, and &&
				// stops before PropertyValues is touched. A manager entry without a display name
				// has an empty value list, where indexing [0] would throw
				// ArgumentOutOfRangeException.
				if ((ldeManager != null) && (ldeManager.PropertyValues[DirectoryAttributes.DisplayName].Count > 0))
				{
					// Only the first value of the display-name list is used, and ToString turns
					// the stored object into text.
					return ldeManager.PropertyValues[DirectoryAttributes.DisplayName][0].ToString();
				}

				return string.Empty;
			}
		}

		#endregion

		#endregion

		#region Message Sender.Other AD Fields

		#region Active Directory Standard Fields

		/// <summary>
		/// Sender's Postal Address
		/// </summary>
		[Category("Message Sender.Other AD Fields")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Postal Address")]
		[CategorySort("008")]
		[Description("The Postal Address from the AD")]
		[ADFieldName("postalAddress")]
		public string PostalAddress
		{
			get
			{
				// Reads postalAddress for the sender. Together with personalTitle and
				// homePostalAddress, it forms the group with CategorySort 008, whose properties
				// carry no Sort key.
				return GetStringValue(Envelope.Message.From, "postalAddress");
			}
		}

		/// <summary>
		/// Sender's Personal Title
		/// </summary>
		[Category("Message Sender.Other AD Fields")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Personal Title")]
		[CategorySort("008")]
		[Description("The Personal Title from the AD")]
		[ADFieldName("personalTitle")]
		public string PersonalTitle
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "personalTitle");
			}
		}

		/// <summary>
		/// Sender's Home Address
		/// </summary>
		[Category("Message Sender.Other AD Fields")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Sender Home Address")]
		[CategorySort("008")]
		[Description("The Personal Home Address from the AD")]
		[ADFieldName("homePostalAddress")]
		public string PersonalAddress
		{
			get
			{
				return GetStringValue(Envelope.Message.From, "homePostalAddress");
			}
		}

		#endregion

		#endregion 

		#region Message Sender.AD Pictures

		#region Active Directory Standard Fields

		/// <summary>
		/// Sender's Thumbnail
		/// </summary>
		[Category("Message Sender.AD Pictures")]
		[IconResource(typeof(ConnectorsIcons), "Photo")]
		[DisplayName("Sender Thumbnail Photo")]
		[CategorySort("007")]
		[Description("The Thumbnail Photo from the AD (can be populated by Melmeto AD Pictures)")]
		[ADFieldName("thumbnailPhoto")]
		public Image ThumbnailPhoto
		{
			get
			{
				// Picture fields return Image rather than string and go through the inherited
				// GetImageValue with the sender address and an attribute name. They carry the
				// Photo icon from the connectors resources instead of the CurlyField icon the text
				// fields use.
				return GetImageValue(Envelope.Message.From, "thumbnailPhoto");
			}
		}

		/// <summary>
		/// Sender's Photo
		/// </summary>
		[Category("Message Sender.AD Pictures")]
		[IconResource(typeof(ConnectorsIcons), "Photo")]
		[DisplayName("Sender Photo")]
		[CategorySort("007")]
		[Description("The Photo from the AD (can be populated by Melmeto AD Pictures)")]
		[ADFieldName("photo")]
		public Image Photo
		{
			get
			{
				return GetImageValue(Envelope.Message.From, "photo");
			}
		}

		/// <summary>
		/// Sender's JPEG Photo
		/// </summary>
		[Category("Message Sender.AD Pictures")]
		[IconResource(typeof(ConnectorsIcons), "Photo")]
		[DisplayName("Sender JPEG Photo")]
		[CategorySort("007")]
		[Description("The JPEG Photo from the AD (can be populated by Melmeto AD Pictures)")]
		[ADFieldName("jpegPhoto")]
		public Image JPEGPhoto
		{
			get
			{
				return GetImageValue(Envelope.Message.From, "jpegPhoto");
			}
		}

		/// <summary>
		/// Sender's Thumbnail Logo
		/// </summary>
		[Category("Message Sender.AD Pictures")]
		[IconResource(typeof(ConnectorsIcons), "Photo")]
		[DisplayName("Sender Thumbnail Logo")]
		[CategorySort("007")]
		[Description("The Thumbnail Logo from the AD (can be populated by Melmeto AD Pictures)")]
		[ADFieldName("thumbnailLogo")]
		public Image ThumbnailLogo
		{
			get
			{
				// thumbnailLogo is the last of four picture properties that share CategorySort
				// 007. None of them has a Sort key to order it within the group.
				return GetImageValue(Envelope.Message.From, "thumbnailLogo");
			}
		}

		#endregion

		#endregion 

		#endregion

		#region Message Recipient

		#region Message Recipient.General

		#region Active Directory Standard Fields

		/// <summary>
		/// Recipient's First name
		/// </summary>
		[Category("Message Recipient.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient First name")]
		[Sort("0010")]
		[CategorySort("001")]
		[Description("The First name from the AD")]
		[ADFieldName("GivenName")]
		public string RecipientFirstName
		{
			get
			{
				// Recipient fields mirror the sender fields one for one, with the same attribute
				// names, categories and sort keys, but they pass the inherited Recipient instead
				// of Envelope.Message.From. This lets a template show details of both parties.
				return GetStringValue(Recipient, "GivenName");
			}
		}

		/// <summary>
		/// Recipient's Initials
		/// </summary>
		[Category("Message Recipient.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Initials")]
		[Sort("0020")]
		[CategorySort("001")]
		[Description("The Initials from the AD")]
		[ADFieldName("initials")]
		public string RecipientInitials
		{
			get
			{
				return GetStringValue(Recipient, "initials");
			}
		}

		/// <summary>
		/// Recipient's Last name
		/// </summary>
		[Category("Message Recipient.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Last name")]
		[Sort("0030")]
		[CategorySort("001")]
		[Description("The Last name from the AD")]
		[ADFieldName("sn")]
		public string RecipientLastName
		{
			get
			{
				return GetStringValue(Recipient, "sn");
			}
		}

		/// <summary>
		/// Recipient's Display name
		/// </summary>
		[Category("Message Recipient.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Display name")]
		[Sort("0040")]
		[CategorySort("001")]
		[Description("The Display name from the AD")]
		[ADFieldName("displayName")]
		public string RecipientDisplayName
		{
			get
			{
				return GetStringValue(Recipient, "displayName");
			}
		}

		/// <summary>
		/// Recipient's Description
		/// </summary>
		[Category("Message Recipient.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Description")]
		[Sort("0050")]
		[CategorySort("001")]
		[Description("The Description from the AD")]
		[ADFieldName("description")]
		public string RecipientDescription
		{
			get
			{
				return GetStringValue(Recipient, "description");
			}
		}

		/// <summary>
		/// Recipient's Office
		/// </summary>
		[Category("Message Recipient.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Office")]
		[Sort("0060")]
		[CategorySort("001")]
		[Description("The Office from the AD")]
		[ADFieldName("physicalDeliveryOfficeName")]
		public string RecipientOffice
		{
			get
			{
				return GetStringValue(Recipient, "physicalDeliveryOfficeName");
			}
		}

		/// <summary>
		/// Recipient's Telephone number
		/// </summary>
		[Category("Message Recipient.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Telephone number")]
		[Sort("0070")]
		[CategorySort("001")]
		[Description("The Telephone number from the AD")]
		[ADFieldName("telephoneNumber")]
		public string RecipientTelephone
		{
			get
			{
				return GetStringValue(Recipient, "telephoneNumber");
			}
		}

		/// <summary>
		/// Recipient's Other Telephone number(s)
		/// </summary>
		[Category("Message Recipient.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Other Telephone number")]
		[Sort("0075")]
		[CategorySort("001")]
		[Description("The Other Telephone number(s) from the AD")]
		[ADFieldName("otherTelephone")]
		public string RecipientOtherTelephone
		{
			get
			{
				return GetStringValue(Recipient, "otherTelephone");
			}
		}

		/// <summary>
		/// Recipient's Web page
		/// </summary>
		[Category("Message Recipient.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Web page")]
		[Sort("0090")]
		[CategorySort("001")]
		[Description("The Web page from the AD")]
		[ADFieldName("wWWHomePage")]
		public string RecipientWebPage
		{
			get
			{
				return GetStringValue(Recipient, "wWWHomePage");
			}
		}

		/// <summary>
		/// OTHER Web Pages
		/// </summary>
		[Category("Message Recipient.General")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Other Web page")]
		[Sort("0096")]
		[CategorySort("001")]
		[Description("The Other Web page(s) from the AD")]
		[ADFieldName("url")]
		public string RecipientOtherWebPage
		{
			get
			{
				return GetStringValue(Recipient, "url");
			}
		}

		#endregion

		#endregion 

		#region Message Recipient.Address

		#region Active Directory Standard Fields

		/// <summary>
		/// Recipient's Street
		/// </summary>
		[Category("Message Recipient.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Street")]
		[Sort("0010")]
		[CategorySort("002")]
		[Description("The Street from the AD")]
		[ADFieldName("streetAddress")]
		public string RecipientStreetAddress
		{
			get
			{
				// Same attribute as the sender's StreetAddress, read for Recipient; the recipient
				// address group also uses CategorySort 002.
				return GetStringValue(Recipient, "streetAddress");
			}
		}

		/// <summary>
		/// Recipient's P.O. Box
		/// </summary>
		[Category("Message Recipient.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient P.O. Box")]
		[Sort("0020")]
		[CategorySort("002")]
		[Description("The P.O. Box from the AD")]
		[ADFieldName("postOfficeBox")]
		public string RecipientPOBox
		{
			get
			{
				return GetStringValue(Recipient, "postOfficeBox");
			}
		}

		/// <summary>
		/// Recipient's City
		/// </summary>
		[Category("Message Recipient.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient City")]
		[Sort("0030")]
		[CategorySort("002")]
		[Description("The City from the AD")]
		[ADFieldName("l")]
		public string RecipientCity
		{
			get
			{
				// Reads the attribute "l" for the recipient, matching City on the sender side.
				return GetStringValue(Recipient, "l");
			}
		}

		/// <summary>
		/// Recipient's State/province
		/// </summary>
		[Category("Message Recipient.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient State/province")]
		[Sort("0040")]
		[CategorySort("002")]
		[Description("The State/province from the AD")]
		[ADFieldName("st")]
		public string RecipientState
		{
			get
			{
				return GetStringValue(Recipient, "st");
			}
		}

		/// <summary>
		/// Recipient's ZIP/Postal Code
		/// </summary>
		[Category("Message Recipient.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient ZIP/Postal Code")]
		[Sort("0050")]
		[CategorySort("002")]
		[Description("The ZIP/Postal Code from the AD")]
		[ADFieldName("postalCode")]
		public string RecipientZip
		{
			get
			{
				return GetStringValue(Recipient, "postalCode");
			}
		}

		/// <summary>
		/// Recipient's Country/region
		/// </summary>
		[Category("Message Recipient.Address")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Country/region (2 letters)")]
		[Sort("0070")]
		[CategorySort("002")]
		[Description("The Country/region code (2 letters) from the AD")]
		[ADFieldName("c")]
		public string RecipientCountryCode
		{
			get
			{
				// Returns only the raw code for the recipient. In this class the table lookup that
				// CountryString performs is applied to the sender's code alone.
				return GetStringValue(Recipient, "c");
			}
		}

		#endregion

		#endregion 

		#region Message Recipient.Telephones

		#region Active Directory Standard Fields

		/// <summary>
		/// Recipient's Home
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Home")]
		[Sort("0010")]
		[CategorySort("003")]
		[Description("The Home telephone number from the AD")]
		[ADFieldName("homePhone")]
		public string RecipientHomePhone
		{
			get
			{
				// The recipient telephones keep the same paired Sort keys as the sender's: each
				// main number, then its "Other" variant five above it.
				return GetStringValue(Recipient, "homePhone");
			}
		}

		/// <summary>
		/// Recipient's Other Home
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Other Home")]
		[Sort("0015")]
		[CategorySort("003")]
		[Description("The Other Home telephone number(s) from the AD")]
		[ADFieldName("otherHomePhone")]
		public string RecipientOtherHomePhone
		{
			get
			{
				return GetStringValue(Recipient, "otherHomePhone");
			}
		}

		/// <summary>
		/// Recipient's Pager
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Pager")]
		[Sort("0020")]
		[CategorySort("003")]
		[Description("The Pager telephone number from the AD")]
		[ADFieldName("pager")]
		public string RecipientPager
		{
			get
			{
				return GetStringValue(Recipient, "pager");
			}
		}

		/// <summary>
		/// Recipient's Other Pager
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Other Pager")]
		[Sort("0025")]
		[CategorySort("003")]
		[Description("The Other Pager telephone number(s) from the AD")]
		[ADFieldName("otherPager")]
		public string RecipientOtherPager
		{
			get
			{
				return GetStringValue(Recipient, "otherPager");
			}
		}

		/// <summary>
		/// Recipient's Mobile
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Mobile")]
		[Sort("0030")]
		[CategorySort("003")]
		[Description("The Mobile telephone number from the AD")]
		[ADFieldName("mobile")]
		public string RecipientMobile
		{
			get
			{
				return GetStringValue(Recipient, "mobile");
			}
		}

		/// <summary>
		/// Recipient's Other Mobile
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Other Mobile")]
		[Sort("0035")]
		[CategorySort("003")]
		[Description("The Other Mobile telephone number(s) from the AD")]
		[ADFieldName("otherMobile")]
		public string RecipientOtherMobile
		{
			get
			{
				return GetStringValue(Recipient, "otherMobile");
			}
		}

		/// <summary>
		/// Recipient's Fax
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Fax")]
		[Sort("0040")]
		[CategorySort("003")]
		[Description("The Fax number from the AD")]
		[ADFieldName("facsimileTelephoneNumber")]
		public string RecipientFax
		{
			get
			{
				return GetStringValue(Recipient, "facsimileTelephoneNumber");
			}
		}

		/// <summary>
		/// Recipient's Other Fax
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Other Fax")]
		[Sort("0045")]
		[CategorySort("003")]
		[Description("The Other Fax number(s) from the AD")]
		[ADFieldName("otherFacsimileTelephoneNumber")]
		public string RecipientOtherFax
		{
			get
			{
				return GetStringValue(Recipient, "otherFacsimileTelephoneNumber");
			}
		}

		/// <summary>
		/// Recipient's IP phone
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient IP phone")]
		[Sort("0050")]
		[CategorySort("003")]
		[Description("The IP phone number from the AD")]
		[ADFieldName("ipPhone")]
		public string RecipientIpPhone
		{
			get
			{
				return GetStringValue(Recipient, "ipPhone");
			}
		}

		/// <summary>
		/// Recipient's Other IP phone
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Other IP phone")]
		[Sort("0055")]
		[CategorySort("003")]
		[Description("The Other IP phone number(s) from the AD")]
		[ADFieldName("otherIpPhone")]
		public string RecipientOtherIpPhone
		{
			get
			{
				return GetStringValue(Recipient, "otherIpPhone");
			}
		}

		/// <summary>
		/// Recipient's Notes
		/// </summary>
		[Category("Message Recipient.Telephones")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Notes")]
		[Sort("0060")]
		[CategorySort("003")]
		[Description("The Notes field from the AD")]
		[ADFieldName("info")]
		public string RecipientNotes
		{
			get
			{
				return GetStringValue(Recipient, "info");
			}
		}

		#endregion

		#endregion 

		#region Message Recipient.Organization

		#region Active Directory Standard Fields

		/// <summary>
		/// Recipient's Title
		/// </summary>
		[Category("Message Recipient.Organization")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Title")]
		[Sort("0010")]
		[CategorySort("004")]
		[Description("The Title from the AD")]
		[ADFieldName("title")]
		public string RecipientJobTitle
		{
			get
			{
				// Reads "title" for the recipient, distinct from the "personalTitle" read by
				// RecipientPersonalTitle.
				return GetStringValue(Recipient, "title");
			}
		}

		/// <summary>
		/// Recipient's Department
		/// </summary>
		[Category("Message Recipient.Organization")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Department")]
		[Sort("0020")]
		[CategorySort("004")]
		[Description("The Department from the AD")]
		[ADFieldName("department")]
		public string RecipientDepartment
		{
			get
			{
				return GetStringValue(Recipient, "department");
			}
		}

		/// <summary>
		/// Recipient's Company
		/// </summary>
		[Category("Message Recipient.Organization")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Company")]
		[Sort("0030")]
		[CategorySort("004")]
		[Description("The Company from the AD")]
		[ADFieldName("company")]
		public string RecipientCompanyName
		{
			get
			{
				return GetStringValue(Recipient, "company");
			}
		}

		/// <summary>
		/// Recipient's Manager
		/// </summary>
		[Category("Message Recipient.Organization")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Manager Display name")]
		[Sort("0040")]
		[CategorySort("004")]
		[Description("The Manager's Display name from the AD")]
		[ADFieldName("manager")]
		public string RecipientManagerDisplayName
		{
			get
			{
				// Same two-step lookup as ManagerDisplayName, but starting from Recipient:
				// GetManager yields the recipient's manager entry or null, and the first
				// display-name value is returned.
				LocalDirectoryEntry ldeManager = GetManager(Recipient);

				// The null check and the Count check each turn a missing manager or a missing name
				// into an empty string instead of an exception.
				if ((ldeManager != null) && (ldeManager.PropertyValues[DirectoryAttributes.DisplayName].Count > 0))
				{
					return ldeManager.PropertyValues[DirectoryAttributes.DisplayName][0].ToString();
				}

				return string.Empty;
			}
		}

		#endregion

		#endregion 

		#region Message Recipient.Off. Addresses

		#region Active Directory Standard Fields

		/// <summary>
		/// Recipient's Postal Address
		/// </summary>
		[Category("Message Recipient.Other AD Fields")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Postal Address")]
		[CategorySort("008")]
		[Description("The Postal Address from the AD")]
		[ADFieldName("postalAddress")]
		public string RecipientPostalAddress
		{
			get
			{
				// The recipient's other directory fields sit under the category "Message
				// Recipient.Other AD Fields" with CategorySort 008, the same layout the sender
				// uses.
				return GetStringValue(Recipient, "postalAddress");
			}
		}

		/// <summary>
		/// Recipient's Personal Title
		/// </summary>
		[Category("Message Recipient.Other AD Fields")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Personal Title")]
		[CategorySort("008")]
		[Description("The Personal Title from the AD")]
		[ADFieldName("personalTitle")]
		public string RecipientPersonalTitle
		{
			get
			{
				return GetStringValue(Recipient, "personalTitle");
			}
		}

		/// <summary>
		/// Recipient's Home Address
		/// </summary>
		[Category("Message Recipient.Other AD Fields")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Recipient Home Address")]
		[CategorySort("008")]
		[Description("The Personal Home Address from the AD")]
		[ADFieldName("homePostalAddress")]
		public string RecipientPersonalAddress
		{
			get
			{
				return GetStringValue(Recipient, "homePostalAddress");
			}
		}

		#endregion

		#endregion 

		#region Message Recipient.AD Pictures

		#region Active Directory Standard Fields

		/// <summary>
		/// Recipient's Thumbnail
		/// </summary>
		[Category("Message Recipient.AD Pictures")]
		[IconResource(typeof(ConnectorsIcons), "Photo")]
		[DisplayName("Recipient Thumbnail Photo")]
		[CategorySort("007")]
		[Description("The Thumbnail Photo from the AD (can be populated by Melmeto AD Pictures)")]
		[ADFieldName("thumbnailPhoto")]
		public Image RecipientThumbnailPhoto
		{
			get
			{
				// Recipient pictures go through GetImageValue with Recipient and return Image
				// objects, not text. All four share CategorySort 007.
				return GetImageValue(Recipient, "thumbnailPhoto");
			}
		}

		/// <summary>
		/// Recipient's Photo
		/// </summary>
		[Category("Message Recipient.AD Pictures")]
		[IconResource(typeof(ConnectorsIcons), "Photo")]
		[DisplayName("Recipient Photo")]
		[CategorySort("007")]
		[Description("The Photo from the AD (can be populated by Melmeto AD Pictures)")]
		[ADFieldName("photo")]
		public Image RecipientPhoto
		{
			get
			{
				return GetImageValue(Recipient, "photo");
			}
		}

		/// <summary>
		/// Recipient's JPEG Photo
		/// </summary>
		[Category("Message Recipient.AD Pictures")]
		[IconResource(typeof(ConnectorsIcons), "Photo")]
		[DisplayName("Recipient JPEG Photo")]
		[CategorySort("007")]
		[Description("The JPEG Photo from the AD (can be populated by Melmeto AD Pictures)")]
		[ADFieldName("jpegPhoto")]
		public Image RecipientJPEGPhoto
		{
			get
			{
				return GetImageValue(Recipient, "jpegPhoto");
			}
		}

		/// <summary>
		/// Recipient's Thumbnail Logo
		/// </summary>
		[Category("Message Recipient.AD Pictures")]
		[IconResource(typeof(ConnectorsIcons), "Photo")]
		[DisplayName("Recipient Thumbnail Logo")]
		[CategorySort("007")]
		[Description("The Thumbnail Logo from the AD (can be populated by Melmeto AD Pictures)")]
		[ADFieldName("thumbnailLogo")]
		public Image RecipientThumbnailLogo
		{
			get
			{
				return GetImageValue(Recipient, "thumbnailLogo");
			}
		}

		#endregion

		#endregion 

		#endregion

		#region Server

		/// <summary>
		/// Gets an IP address
		/// </summary>
		[Category("Server")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Server IP Address")]
		[CategorySort("010")]
		[Description("Server IP address. In case of multiple address - all will be returned")]
		public string IPAddress
		{
			get
			{
				StringBuilder sbAddrString = new StringBuilder();

				// Dns.GetHostAddresses is not wrapped in try/catch here, unlike the attachment
				// names, so a host name that cannot be resolved surfaces as a SocketException to
				// the caller.
				System.Net.IPAddress[] ipaAddresses = Dns.GetHostAddresses(Dns.GetHostName());

				foreach (System.Net.IPAddress ipAddr in ipaAddresses)
				{
					if (!(
						ipAddr.Equals(System.Net.IPAddress.IPv6Any) ||
						ipAddr.Equals(System.Net.IPAddress.IPv6Loopback) ||
						ipAddr.Equals(System.Net.IPAddress.IPv6None) ||
						ipAddr.Equals(System.Net.IPAddress.Any) ||
						ipAddr.Equals(System.Net.IPAddress.Loopback) ||
						ipAddr.Equals(System.Net.IPAddress.None) ||
						System.Net.IPAddress.IsLoopback(ipAddr)
						))
					{
						// A separator is written only between entries, so a single address comes
						// back with no line break, and a fully filtered list comes back as an
						// empty string.
						if (sbAddrString.Length > 0)
						{
							sbAddrString.Append(Environment.NewLine);
						}

						sbAddrString.Append(ipAddr.ToString());
					}
				}

				return sbAddrString.ToString();
			}
		}

		/// <summary>
		/// Gets computer's name
		/// </summary>
		[Category("Server")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Server NETBIOS Name")]
		[CategorySort("010")]
		[Description("NETBIOS name of the server computer")]
		public string ServerName
		{
			get
			{
				// Returns Dns.GetHostName on each read. Unlike ServerQualifiedDomainName, it
				// performs no DNS resolution, so it reflects the local machine's configured host
				// name.
				return Dns.GetHostName();
			}
		}

		/// <summary>
		/// Gets the computer distinguished name
		/// </summary>
		[Category("Server")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Server Distinguished Name")]
		[CategorySort("010")]
		[Description("AD Distinguished Name of the server computer")]
		public string ServerDistinguishedName
		{
			get
			{
				// ThisComputer is the directory entry for the machine running this code. Its
				// distinguished-name attribute is read as a list of values.
				List<object> lst = LocalDirectoryEntry.ThisComputer.PropertyValues[DirectoryAttributes.DistinguishedName];

				// Only the first value is used, and an empty list gives an empty string rather
				// than the ArgumentOutOfRangeException that lst[0] would throw.
				if (lst.Count > 0)
				{
					return lst[0].ToString();
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the computer fully qualified domain name
		/// </summary>
		[Category("Server")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Server Qualified Domain Name")]
		[CategorySort("010")]
		[Description("Qualified Domain Name of the server computer")]
		public string ServerQualifiedDomainName
		{
			get
			{
				// Resolves the local host name through DNS and returns the name the resolver
				// reports, which is where any domain suffix comes from: a short name such as srv01
				// comes back with its DNS domain appended when one is configured. A failed
				// resolution throws SocketException out of this getter.
				IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());

				return hostEntry.HostName;
			}
		}

		/// <summary>
		/// Gets the computer locale
		/// </summary>
		[Category("Server")]
		[IconResource(typeof(GalleryIcons), "CurlyField")]
		[DisplayName("Server Locale")]
		[CategorySort("010")]
		[Description("Locale information of the server computer")]
		public string ServerLocale
		{
			get
			{
				// Reads the culture of the thread that evaluates the template, not a fixed system
				// setting. It yields a name such as "en-US", or an empty string when that thread
				// runs under the invariant culture.
				return System.Threading.Thread.CurrentThread.CurrentCulture.Name;
			}
		}

		#endregion

		#endregion
	}
}
