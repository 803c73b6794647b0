/*
 * Exposes the values an email-rule template can insert as read-only properties, each worked out
 * again every time it is read. Message fields come from Envelope.Message. Sender fields come from
 * passing Envelope.Message.From and a directory attribute name to the inherited GetStringValue,
 * GetImageValue and GetManager helpers. Server fields are read from Dns, the current thread's
 * culture and LocalDirectoryEntry.ThisComputer. The attributes on each property set how the field
 * is grouped, ordered, labelled and tied to its directory attribute. The only shared state is a
 * static country-code table that CountryString builds on first use and then keeps for every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Resources;
using Melmeto.Common;
using Melmeto.Common.Attributes;
using Melmeto.Common.Collections;
using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Interfaces;
using Melmeto.Messaging;
using System.Threading;
using System.Net.NetworkInformation;
using Melmeto.DirectoryServices;
using TemplateIcons = Melmeto.Data.Templates.Resources.Icons;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Templates
{
	/// <summary>
	/// Subclass of IACorrespondentImprint whose public properties are the insertable fields.
	/// Envelope, GetStringValue, GetImageValue, GetManager and base.Now all come from the base, so
	/// every property here needs Envelope to be set before it is read. No property stores its
	/// result, so two reads of the same field during one template run each go back to the message,
	/// the directory or the network.
	/// </summary>
	public class IAImprint : IACorrespondentImprint
	{
		/// <summary>
		/// CategorySort and Sort hold zero-padded text keys, so they compare as strings. "000" for
		/// the message group orders before "001" for the sender's general fields, and inside a
		/// group "0010" comes before "0020". Keeping the padding at the same width keeps text order
		/// equal to numeric order.
		/// </summary>
		[IconResource( typeof(TemplateIcons), "CurlyField" )]
		[Category("Message")]
		[CategorySort("000")]
        [DisplayName("Message Subject")]
		[Description("Subject of the original message")]
		public string MessageSubject
		{
			get 
            {
                // Passes the subject through as the message holds it, with no trimming or null
                // check here.
                return Envelope.Message.Subject; 
            }
		}

        [DisplayName("Message Date")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
		[Category("Message")]
		[CategorySort("000")]
		[Description("Date stamp of the original message")]
		public DateTime MessageDate
		{
			get 
            { 
                // Takes the sent date stored on the message, not the time the rule runs; the Now
                // property at the end of the class gives that.
                return Envelope.Message.SentDate; 
            } 
		}

        /// <summary>
        /// The Description attribute promises ";" as the separator, but the getter joins names with
        /// Environment.NewLine. The "; " in LineBreakReplacementDefault is a separate setting
        /// carried by the attribute.
        /// </summary>
        [Description("The names of all attachments on the original message, separated by ;")]
		[Category("Message")]
		[CategorySort("000")]
        [DisplayName("Message Attachment Name(s)")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
		[LineBreakReplacementDefault("; ")]
		public string MessageAttachmentNames
		{
			get
			{
                // Builds the joined list in one buffer. Names are added in the order the message
                // enumerates its attachments.
                StringBuilder sbFileNamesTo = new StringBuilder();
                try
                {
                    // The outer try covers a failure while walking the attachment collection
                    // itself. If that happens, the names gathered so far are returned rather than
                    // an exception.
                    foreach (IAttachment attInfo in Envelope.Message.Attachments)
                    {
                        // The inner try covers a single attachment. If reading its name throws,
                        // only that attachment is left out and the loop moves on.
                        try
                        {
                            string fileName = Path.GetFileName(attInfo.Filename);
                            if (sbFileNamesTo.Length > 0)
                            {
                                // A separator is written only when the buffer already holds text,
                                // so none leads or trails. For attachments "a.pdf" and "b.txt" the
                                // result is "a.pdf", a newline, then "b.txt".
                                sbFileNamesTo.Append(Environment.NewLine);
                            }
                            // Path.GetFileName keeps only the part after the last directory
                            // separator, so "C:\tmp\a.pdf" gives "a.pdf". In .NET Framework it
                            // throws ArgumentException for a path with invalid characters, and the
                            // inner catch absorbs that.
                            sbFileNamesTo.Append(fileName);
                        }
                        catch
                        {

                        }
                    }
                }
                catch
                {

                }
				// A message with no attachments gives an empty string, never null.
				return sbFileNamesTo.ToString();
			}
		}

        /// <summary>
        /// Each directory-backed property names its attribute twice: once in ADFieldName and once
        /// as the literal passed to GetStringValue. The two must be changed together, or the name
        /// the attribute advertises and the value actually read will differ.
        /// </summary>
        [Category("Message Sender.General")]
        [ADFieldName("GivenName")]
        [CategorySort("001")]
        [DisplayName("First name")]
        [Sort("0010")]
        [Description("The First name from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string FirstName
        {
            get 
            { 
                // The sender address goes to the inherited lookup together with the attribute
                // name. How the value is found, and what comes back when it is absent, is up to
                // GetStringValue.
                return GetStringValue(Envelope.Message.From, "GivenName"); 
            }
        }

        [Sort("0020")]
        [ADFieldName("initials")]
        [Category("Message Sender.General")]
        [CategorySort("001")]
        [DisplayName("Initials")]
        [Description("The Initials from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string Initials
        {
            get 
            { 
                // The attribute name is passed with its casing exactly as written in ADFieldName
                // above.
                return GetStringValue(Envelope.Message.From, "initials"); 
            }
        }

        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [ADFieldName("sn")]
        [Category("Message Sender.General")]
        [CategorySort("001")]
        [DisplayName("Last name")]
        [Sort("0030")]
        [Description("The Last name from the AD")]
        public string LastName
        {
            get 
            { 
                return GetStringValue(Envelope.Message.From, "sn"); 
            }
        }

        [CategorySort("001")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [ADFieldName("displayName")]
        [Category("Message Sender.General")]
        [DisplayName("Display name")]
        [Sort("0040")]
        [Description("The Display name from the AD")]
        public string DisplayName
        {
            get
            {
                // Reads the sender's own display name. ManagerDisplayName further down reads the
                // same kind of value from the manager's entry instead.
                return GetStringValue(Envelope.Message.From, "displayName");
            }
        }

        [Sort("0050")]
        [Category("Message Sender.General")]
        [CategorySort("001")]
        [DisplayName("Description")]
        [Description("The Description from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [ADFieldName("description")]
        public string Description
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "description");
            }
        }

        [Category("Message Sender.General")]
        [ADFieldName("physicalDeliveryOfficeName")]
        [CategorySort("001")]
        [DisplayName("Office")]
        [Sort("0060")]
        [Description("The Office from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string Office
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "physicalDeliveryOfficeName");
            }
        }

        [DisplayName("Telephone number")]
        [ADFieldName("telephoneNumber")]
        [Category("Message Sender.General")]
        [CategorySort("001")]
        [Sort("0070")]
        [Description("The Telephone number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string Telephone
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "telephoneNumber");
            }
        }

        /// <summary>
        /// Sort "0075" places this field between Telephone at "0070" and WebPage at "0090". The
        /// gaps between keys leave room to slot a field in without renumbering the others.
        /// </summary>
        [Sort("0075")]
        [Description("The Other Telephone number(s) from the AD")]
        [ADFieldName("otherTelephone")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [Category("Message Sender.General")]
		[CategorySort("001")]
        [DisplayName("Other Telephone number")]
        public string OtherTelephone
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "otherTelephone");
            }
        }

        [CategorySort("001")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [ADFieldName("wWWHomePage")]
        [Category("Message Sender.General")]
        [DisplayName("Web page")]
        [Sort("0090")]
        [Description("The Web page from the AD")]
        public string WebPage
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "wWWHomePage");
            }
        }

        /// <summary>
        /// ADFieldName shares one bracket with IconResource here. That has the same effect as
        /// listing them on separate lines.
        /// </summary>
        [Sort("0096")]
        [Category("Message Sender.General")]
        [CategorySort("001")]
        [DisplayName("Other Web page")]
        [Description("The Other Web page(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField"), ADFieldName("url")]
        public string OtherWebPage
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "url");
            }
        }


        [Category("Message Sender.Address")]
        [ADFieldName("streetAddress")]
        [CategorySort("002")]
        [DisplayName("Street")]
        [Sort("0010")]
        [Description("The Street from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string StreetAddress
        {
            get
            {
                // The start of the address group. Its CategorySort "002" places it after the
                // general fields at "001".
                return GetStringValue(Envelope.Message.From, "streetAddress");
            }
        }

        
        [DisplayName("P.O. Box")]
        [Category("Message Sender.Address")]
        [CategorySort("002")]
        [ADFieldName("postOfficeBox")]
        [Sort("0020")]
        [Description("The P.O. Box from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string POBox
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "postOfficeBox");
            }
        }


        [Category("Message Sender.Address")]
        [CategorySort("002")]
        [ADFieldName("l")]
        [DisplayName("City")]
        [Sort("0030")]
        [Description("The City from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string City
        {
            get
            {
                // The attribute literal "l" is passed as it stands and must stay equal to
                // ADFieldName.
                return GetStringValue(Envelope.Message.From, "l");
            }
        }

        [CategorySort("002")]
        [Category("Message Sender.Address")]
        [ADFieldName("st")]
        [DisplayName("State/province")]
        [Sort("0040")]
        [Description("The State/province from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string State
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "st");
            }
        }

        [DisplayName("ZIP/Postal Code")]
        [Category("Message Sender.Address")]
        [CategorySort("002")]
        [ADFieldName("postalCode")]
        [Sort("0050")]
        [Description("The ZIP/Postal Code from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string Zip
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "postalCode");
            }
        }

        /// <summary>
        /// Static, so one country table serves every instance for the life of the process. It stays
        /// null until InitISO3166 first runs.
        /// </summary>
        private static Dictionary<string, string> _colISO3166;
        private static readonly object _lockISO3166 = new object();
        /// <summary>
        /// Fills _colISO3166 with uppercase two-letter codes mapped to country names. CountryString
        /// is the only caller shown.
        /// </summary>
        void InitISO3166()
        {
            lock (_lockISO3166)
            {
            // Once the table exists, later calls return at once, so the entries are written only
            // on the first call.
            if (_colISO3166 != null) return;
            // The dictionary uses the default ordinal string comparer, so a lookup matches only
            // the exact uppercase key as written below.
            _colISO3166 = new Dictionary<string,string>();
            _colISO3166["AD"] =	"Andorra";
            _colISO3166["AE"] =	"United Arab Emirates";
            _colISO3166["AF"] =	"Afghanistan";
            _colISO3166["AG"] =	"Antigua and Barbuda";
            _colISO3166["AI"] =	"Anguilla";
            _colISO3166["AL"] =	"Albania";
            _colISO3166["AM"] =	"Armenia";
            _colISO3166["AN"] =	"Netherlands Antilles";
            _colISO3166["AO"] =	"Angola";
            _colISO3166["AQ"] =	"Antarctica";
            _colISO3166["AR"] =	"Argentina";
            _colISO3166["AS"] =	"American Samoa";
            _colISO3166["AT"] =	"Austria";
            _colISO3166["AU"] =	"Australia";
            _colISO3166["AW"] =	"Aruba";
            _colISO3166["AX"] =	"Aland Islands Еland Islands";
            _colISO3166["AZ"] =	"Azerbaijan";
            _colISO3166["BA"] =	"Bosnia and Herzegovina";
            _colISO3166["BB"] =	"Barbados";
            _colISO3166["BD"] =	"Bangladesh";
            _colISO3166["BE"] =	"Belgium";
            _colISO3166["BF"] =	"Burkina Faso";
            _colISO3166["BG"] =	"Bulgaria";
            _colISO3166["BH"] =	"Bahrain";
            _colISO3166["BI"] =	"Burundi";
            _colISO3166["BJ"] =	"Benin";
            _colISO3166["BL"] =	"Saint Barthйlemy ";
            _colISO3166["BM"] =	"Bermuda";
            _colISO3166["BN"] =	"Brunei Darussalam";
            _colISO3166["BO"] =	"Bolivia";
            _colISO3166["BR"] =	"Brazil";
            _colISO3166["BS"] =	"Bahamas";
            _colISO3166["BT"] =	"Bhutan";
            _colISO3166["BV"] =	"Bouvet Island";
            _colISO3166["BW"] =	"Botswana";
            _colISO3166["BY"] =	"Belarus";
            _colISO3166["BZ"] =	"Belize";
            _colISO3166["CA"] =	"Canada";
            _colISO3166["CC"] =	"Cocos (Keeling) Islands";
            _colISO3166["CD"] =	"Congo, the Democratic Republic of the";
            _colISO3166["CF"] =	"Central African Republic";
            _colISO3166["CG"] =	"Congo";
            _colISO3166["CH"] =	"Switzerland";
            _colISO3166["CI"] =	"Cфte d'Ivoire";
            _colISO3166["CK"] =	"Cook Islands";
            _colISO3166["CL"] =	"Chile";
            _colISO3166["CM"] =	"Cameroon";
            _colISO3166["CN"] =	"China";
            _colISO3166["CO"] =	"Colombia";
            _colISO3166["CR"] =	"Costa Rica";
            _colISO3166["CU"] =	"Cuba";
            _colISO3166["CV"] =	"Cape Verde";
            _colISO3166["CX"] =	"Christmas Island";
            _colISO3166["CY"] =	"Cyprus";
            _colISO3166["CZ"] =	"Czech Republic";
            _colISO3166["DE"] =	"Germany";
            _colISO3166["DJ"] =	"Djibouti";
            _colISO3166["DK"] =	"Denmark";
            _colISO3166["DM"] =	"Dominica";
            _colISO3166["DO"] =	"Dominican Republic";
            _colISO3166["DZ"] =	"Algeria";
            _colISO3166["EC"] =	"Ecuador";
            _colISO3166["EE"] =	"Estonia";
            _colISO3166["EG"] =	"Egypt";
            _colISO3166["EH"] =	"Western Sahara";
            _colISO3166["ER"] =	"Eritrea";
            _colISO3166["ES"] =	"Spain";
            _colISO3166["ET"] =	"Ethiopia";
            _colISO3166["FI"] =	"Finland";
            _colISO3166["FJ"] =	"Fiji";
            _colISO3166["FK"] =	"Falkland Islands (Malvinas)";
            _colISO3166["FM"] =	"Micronesia, Federated States of";
            _colISO3166["FO"] =	"Faroe Islands";
            _colISO3166["FR"] =	"France";
            _colISO3166["GA"] =	"Gabon";
            _colISO3166["GB"] =	"United Kingdom";
            _colISO3166["GD"] =	"Grenada";
            _colISO3166["GE"] =	"Georgia";
            _colISO3166["GF"] =	"French Guiana";
            _colISO3166["GG"] =	"Guernsey";
            _colISO3166["GH"] =	"Ghana";
            _colISO3166["GI"] =	"Gibraltar";
            _colISO3166["GL"] =	"Greenland";
            _colISO3166["GM"] =	"Gambia";
            _colISO3166["GN"] =	"Guinea";
            _colISO3166["GP"] =	"Guadeloupe";
            _colISO3166["GQ"] =	"Equatorial Guinea";
            _colISO3166["GR"] =	"Greece";
            _colISO3166["GS"] =	"South Georgia and the South Sandwich Islands";
            _colISO3166["GT"] =	"Guatemala";
            _colISO3166["GU"] =	"Guam";
            _colISO3166["GW"] =	"Guinea-Bissau";
            _colISO3166["GY"] =	"Guyana";
            _colISO3166["HK"] =	"Hong Kong";
            _colISO3166["HM"] =	"Heard Island and McDonald Islands";
            _colISO3166["HN"] =	"Honduras";
            _colISO3166["HR"] =	"Croatia";
            _colISO3166["HT"] =	"Haiti";
            _colISO3166["HU"] =	"Hungary";
            _colISO3166["ID"] =	"Indonesia";
            _colISO3166["IE"] =	"Ireland";
            _colISO3166["IL"] =	"Israel";
            _colISO3166["IM"] =	"Isle of Man";
            _colISO3166["IN"] =	"India";
            _colISO3166["IO"] =	"British Indian Ocean Territory";
            _colISO3166["IQ"] =	"Iraq";
            _colISO3166["IR"] =	"Iran, Islamic Republic of";
            _colISO3166["IS"] =	"Iceland";
            _colISO3166["IT"] =	"Italy";
            _colISO3166["JE"] =	"Jersey";
            _colISO3166["JM"] =	"Jamaica";
            _colISO3166["JO"] =	"Jordan";
            _colISO3166["JP"] =	"Japan";
            _colISO3166["KE"] =	"Kenya";
            _colISO3166["KG"] =	"Kyrgyzstan";
            _colISO3166["KH"] =	"Cambodia";
            _colISO3166["KI"] =	"Kiribati";
            _colISO3166["KM"] =	"Comoros";
            _colISO3166["KN"] =	"Saint Kitts and Nevis";
            _colISO3166["KP"] =	"Korea, Democratic People's Republic of";
            _colISO3166["KR"] =	"Korea, Republic of";
            _colISO3166["KW"] =	"Kuwait";
            _colISO3166["KY"] =	"Cayman Islands";
            _colISO3166["KZ"] =	"Kazakhstan";
            _colISO3166["LA"] =	"Lao People's Democratic Republic";
            _colISO3166["LB"] =	"Lebanon";
            _colISO3166["LC"] =	"Saint Lucia";
            _colISO3166["LI"] =	"Liechtenstein";
            _colISO3166["LK"] =	"Sri Lanka";
            _colISO3166["LR"] =	"Liberia";
            _colISO3166["LS"] =	"Lesotho";
            _colISO3166["LT"] =	"Lithuania";
            _colISO3166["LU"] =	"Luxembourg";
            _colISO3166["LV"] =	"Latvia";
            _colISO3166["LY"] =	"Libyan Arab Jamahiriya";
            _colISO3166["MA"] =	"Morocco";
            _colISO3166["MC"] =	"Monaco";
            _colISO3166["MD"] =	"Moldova";
            _colISO3166["ME"] =	"Montenegro";
            _colISO3166["MF"] =	"Saint Martin (French part)";
            _colISO3166["MG"] =	"Madagascar";
            _colISO3166["MH"] =	"Marshall Islands";
            _colISO3166["MK"] =	"Macedonia, the former Yugoslav Republic of";
            _colISO3166["ML"] =	"Mali";
            _colISO3166["MM"] =	"Myanmar";
            _colISO3166["MN"] =	"Mongolia";
            _colISO3166["MO"] =	"Macao";
            _colISO3166["MP"] =	"Northern Mariana Islands";
            _colISO3166["MQ"] =	"Martinique";
            _colISO3166["MR"] =	"Mauritania";
            _colISO3166["MS"] =	"Montserrat";
            _colISO3166["MT"] =	"Malta";
            _colISO3166["MU"] =	"Mauritius";
            _colISO3166["MV"] =	"Maldives";
            _colISO3166["MW"] =	"Malawi";
            _colISO3166["MX"] =	"Mexico";
            _colISO3166["MY"] =	"Malaysia";
            _colISO3166["MZ"] =	"Mozambique";
            _colISO3166["NA"] =	"Namibia";
            _colISO3166["NC"] =	"New Caledonia";
            _colISO3166["NE"] =	"Niger";
            _colISO3166["NF"] =	"Norfolk Island";
            _colISO3166["NG"] =	"Nigeria";
            _colISO3166["NI"] =	"Nicaragua";
            _colISO3166["NL"] =	"Netherlands";
            _colISO3166["NO"] =	"Norway";
            _colISO3166["NP"] =	"Nepal";
            _colISO3166["NR"] =	"Nauru";
            _colISO3166["NU"] =	"Niue";
            _colISO3166["NZ"] =	"New Zealand";
            _colISO3166["OM"] =	"Oman";
            _colISO3166["PA"] =	"Panama";
            _colISO3166["PE"] =	"Peru";
            _colISO3166["PF"] =	"French Polynesia";
            _colISO3166["PG"] =	"Papua New Guinea";
            _colISO3166["PH"] =	"Philippines";
            _colISO3166["PK"] =	"Pakistan";
            _colISO3166["PL"] =	"Poland";
            _colISO3166["PM"] =	"Saint Pierre and Miquelon";
            _colISO3166["PN"] =	"Pitcairn";
            _colISO3166["PR"] =	"Puerto Rico";
            _colISO3166["PS"] =	"Palestinian Territory, Occupied";
            _colISO3166["PT"] =	"Portugal";
            _colISO3166["PW"] =	"Palau";
            _colISO3166["PY"] =	"Paraguay";
            _colISO3166["QA"] =	"Qatar";
            _colISO3166["RE"] =	"Rйunion";
            _colISO3166["RO"] =	"Romania";
            _colISO3166["RS"] =	"Serbia";
            _colISO3166["RU"] =	"Russian Federation";
            _colISO3166["RW"] =	"Rwanda";
            _colISO3166["SA"] =	"Saudi Arabia";
            _colISO3166["SB"] =	"Solomon Islands";
            _colISO3166["SC"] =	"Seychelles";
            _colISO3166["SD"] =	"Sudan";
            _colISO3166["SE"] =	"Sweden";
            _colISO3166["SG"] =	"Singapore";
            _colISO3166["SH"] =	"Saint Helena";
            _colISO3166["SI"] =	"Slovenia";
            _colISO3166["SJ"] =	"Svalbard and Jan Mayen";
            _colISO3166["SK"] =	"Slovakia";
            _colISO3166["SL"] =	"Sierra Leone";
            _colISO3166["SM"] =	"San Marino";
            _colISO3166["SN"] =	"Senegal";
            _colISO3166["SO"] =	"Somalia";
            _colISO3166["SR"] =	"Suriname";
            _colISO3166["ST"] =	"Sao Tome and Principe";
            _colISO3166["SV"] =	"El Salvador";
            _colISO3166["SY"] =	"Syrian Arab Republic";
            _colISO3166["SZ"] =	"Swaziland";
            _colISO3166["TC"] =	"Turks and Caicos Islands";
            _colISO3166["TD"] =	"Chad";
            _colISO3166["TF"] =	"French Southern Territories";
            _colISO3166["TG"] =	"Togo";
            _colISO3166["TH"] =	"Thailand";
            _colISO3166["TJ"] =	"Tajikistan";
            _colISO3166["TK"] =	"Tokelau";
            _colISO3166["TL"] =	"Timor-Leste";
            _colISO3166["TM"] =	"Turkmenistan";
            _colISO3166["TN"] =	"Tunisia";
            _colISO3166["TO"] =	"Tonga";
            _colISO3166["TR"] =	"Turkey";
            _colISO3166["TT"] =	"Trinidad and Tobago";
            _colISO3166["TV"] =	"Tuvalu";
            _colISO3166["TW"] =	"Taiwan, Province of China";
            _colISO3166["TZ"] =	"Tanzania, United Republic of";
            _colISO3166["UA"] =	"Ukraine";
            _colISO3166["UG"] =	"Uganda";
            _colISO3166["UM"] =	"United States Minor Outlying Islands";
            _colISO3166["US"] =	"United States";
            _colISO3166["UY"] =	"Uruguay";
            _colISO3166["UZ"] =	"Uzbekistan";
            _colISO3166["VA"] =	"Holy See (Vatican City State)";
            _colISO3166["VC"] =	"Saint Vincent and the Grenadines";
            _colISO3166["VE"] =	"Venezuela";
            _colISO3166["VG"] =	"Virgin Islands, British";
            _colISO3166["VI"] =	"Virgin Islands, U.S.";
            _colISO3166["VN"] =	"Viet Nam";
            _colISO3166["VU"] =	"Vanuatu";
            _colISO3166["WF"] =	"Wallis and Futuna";
            _colISO3166["WS"] =	"Samoa";
            _colISO3166["YE"] =	"Yemen";
            _colISO3166["YT"] =	"Mayotte";
            _colISO3166["ZA"] =	"South Africa";
            _colISO3166["ZM"] =	"Zambia";
            _colISO3166["ZW"] =	"Zimbabwe";
            }
        }

        /// <summary>
        /// Turns the sender's two-letter code into a country name using the static table. It shares
        /// ADFieldName "c" with CountryCode because both read the same directory attribute.
        /// </summary>
        [Category("Message Sender.Address")]
        [CategorySort("002")]
        [ADFieldName("c")]
        [DisplayName("Country/region")]
        [Sort("0060")]
        [Description("The Country/region from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string CountryString
        {
            get
            {
                // Reads the code through the CountryCode property, so the directory is queried
                // exactly once for this field.
                string countryCode = CountryCode;
                // An absent code returns early, before the table is ever built.
                if (String.IsNullOrEmpty(countryCode))
                    return string.Empty;
                // The table must exist before the lookup below; reading _colISO3166 while it is
                // still null would throw.
                InitISO3166();
                // A code found in the table gives its name, for example "DE" gives "Germany". An
                // unknown code such as "XX", or a lowercase "de", gives an empty string rather
                // than an exception.
                return _colISO3166.ContainsKey(countryCode) ? _colISO3166[countryCode] : string.Empty;
            }
        }

        /// <summary>
        /// Returns the stored code unchanged. This is the value CountryString looks up.
        /// </summary>
        [ADFieldName("c")]
        [Category("Message Sender.Address")]
        [CategorySort("002")]
        [DisplayName("Country/region (2 letters)")]
        [Sort("0070")]
        [Description("The Country/region code (2 letters) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string CountryCode
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "c");
            }
        }

        /// <summary>
        /// The telephones group uses CategorySort "003". Each main number is followed by its
        /// "Other" counterpart at the next odd Sort key.
        /// </summary>
        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("homePhone")]
        [DisplayName("Home")]
        [Sort("0010")]
        [Description("The Home telephone number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string HomePhone
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "homePhone");
            }
        }

        /// <summary>
        /// Sort "0015" places Other Home between Home at "0010" and Pager at "0020". The same
        /// pattern is used for the pager, mobile, fax and IP phone pairs.
        /// </summary>
        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("otherHomePhone")]
        [DisplayName("Other Home")]
        [Sort("0015")]
        [Description("The Other Home telephone number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string OtherHomePhone
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "otherHomePhone");
            }
        }

        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("pager")]
        [DisplayName("Pager")]
        [Sort("0020")]
        [Description("The Pager telephone number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string Pager
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "pager");
            }
        }

        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("otherPager")]
        [DisplayName("Other Pager")]
        [Sort("0025")]
        [Description("The Other Pager telephone number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string OtherPager
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "otherPager");
            }
        }


        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("mobile")]
        [DisplayName("Mobile")]
        [Sort("0030")]
        [Description("The Mobile telephone number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string Mobile
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "mobile");
            }
        }

        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("otherMobile")]
        [DisplayName("Other Mobile")]
        [Sort("0035")]
        [Description("The Other Mobile telephone number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string OtherMobile
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "otherMobile");
            }
        }

        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("facsimileTelephoneNumber")]
        [DisplayName("Fax")]
        [Sort("0040")]
        [Description("The Fax number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string Fax
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "facsimileTelephoneNumber");
            }
        }

        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("otherFacsimileTelephoneNumber")]
        [DisplayName("Other Fax")]
        [Sort("0045")]
        [Description("The Other Fax number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string OtherFax
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "otherFacsimileTelephoneNumber");
            }
        }

        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("ipPhone")]
        [DisplayName("IP phone")]
        [Sort("0050")]
        [Description("The IP phone number from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string IpPhone
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "ipPhone");
            }
        }

        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("otherIpPhone")]
        [DisplayName("Other IP phone")]
        [Sort("0055")]
        [Description("The Other IP phone number(s) from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string OtherIpPhone
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "otherIpPhone");
            }
        }

        /// <summary>
        /// Although it is named Notes, this field is grouped with the telephones and reads the
        /// "info" attribute; its place follows from the category and Sort shown.
        /// </summary>
        [Category("Message Sender.Telephones")]
        [CategorySort("003")]
        [ADFieldName("info")]
        [DisplayName("Notes")]
        [Sort("0060")]
        [Description("The Notes field from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string Notes
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "info");
            }
        }


        /// <summary>
        /// The property is named JobTitle, while its label and attribute both use "title".
        /// Templates see the DisplayName.
        /// </summary>
        [Category("Message Sender.Organization")]
        [CategorySort("004")]
        [ADFieldName("title")]
        [DisplayName("Title")]
        [Sort("0010")]
        [Description("The Title from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string JobTitle
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "title");
            }
        }

        
        [DisplayName("Department")]
        [Category("Message Sender.Organization")]
        [CategorySort("004")]
        [ADFieldName("department")]
        [Sort("0020")]
        [Description("The Department from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string Department
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "department");
            }
        }


        [Category("Message Sender.Organization")]
        [CategorySort("004")]
        [ADFieldName("company")]
        [DisplayName("Company")]
        [Sort("0030")]
        [Description("The Company from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string CompanyName
        {
            get
            {
                // The property is named CompanyName, while its attribute is "company".
                return GetStringValue(Envelope.Message.From, "company");
            }
        }


        /// <summary>
        /// ADFieldName says "manager", but this getter does not pass that name to GetStringValue.
        /// It asks GetManager for the manager's directory entry and reads that entry's display
        /// name.
        /// </summary>
        [Category("Message Sender.Organization")]
        [CategorySort("004")]
        [ADFieldName("manager")]
        [DisplayName("Manager Display name")]
        [Sort("0040")]
        [Description("The Manager's Display name from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string ManagerDisplayName
        {
            get
            {
                // GetManager resolves the manager from the sender. A null result is handled on the
                // next line.
                var managerCorrespondentImprint = GetManager(Envelope.Message.From);
                // Both checks are needed: a null entry skips the lookup, and an empty DisplayName
                // list would make the [0] index throw.
                if (managerCorrespondentImprint != null && managerCorrespondentImprint.PropertyValues[DirectoryAttributes.DisplayName].Count > 0)
                    return managerCorrespondentImprint.PropertyValues[DirectoryAttributes.DisplayName][0].ToString();
                // Any missing link in the chain (no manager, or a manager without a display name)
                // ends here with an empty string.
                return String.Empty;
            }
        }


        /// <summary>
        /// The "Other AD Fields" properties have no Sort attribute, unlike the groups above. Their
        /// CategorySort "008" orders this group after the pictures at "007", even though it appears
        /// earlier in the file.
        /// </summary>
        [Category("Message Sender.Other AD Fields")]
        [CategorySort("008")]
        [ADFieldName("postalAddress")]
        [DisplayName("Postal Address")]
        [Description("The Postal Address from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string PostalAddress
        {
            get
            {
                // Reads the postalAddress attribute as one string, kept apart from the street,
                // city and postal-code fields in the address group.
                return GetStringValue(Envelope.Message.From, "postalAddress");
            }
        }



        [Category("Message Sender.Other AD Fields")]
        [CategorySort("008")]
        [ADFieldName("personalTitle")]
        [DisplayName("Personal Title")]
        [Description("The Personal Title from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string PersonalTitle
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "personalTitle");
            }
        }

        [Category("Message Sender.Other AD Fields")]
        [CategorySort("008")]
        [ADFieldName("homePostalAddress")]
        [DisplayName("Home Address")]
        [Description("The Personal Home Address from the AD")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string PersonalAddress
        {
            get
            {
                return GetStringValue(Envelope.Message.From, "homePostalAddress");
            }
        }


        /// <summary>
        /// The picture properties return Image rather than string and take their icon from Icons,
        /// the resource class of this assembly. The text fields use the TemplateIcons alias
        /// instead.
        /// </summary>
        [Category("Message Sender.AD Pictures")]
        [CategorySort("007")]
        [ADFieldName("thumbnailPhoto")]
        [DisplayName("Thumbnail Photo")]
        [Description("The Thumbnail Photo from the AD (can be populated by Melmeto AD Pictures)")]
        [IconResource(typeof(Icons), "Photo")]
        public Image ThumbnailPhoto
        {
            get
            {
                // GetImageValue is given the attribute name exactly as GetStringValue is for text
                // fields. Turning the stored data into an Image happens there.
                return GetImageValue(Envelope.Message.From, "thumbnailPhoto");
            }
        }

        [Category("Message Sender.AD Pictures")]
        [CategorySort("007")]
        [ADFieldName("photo")]
        [DisplayName("Photo")]
        [Description("The Photo from the AD (can be populated by Melmeto AD Pictures)")]
        [IconResource(typeof(Icons), "Photo")]
        public Image Photo
        {
            get
            {
                return GetImageValue(Envelope.Message.From, "photo");
            }
        }

        [DisplayName("JPEG Photo")]
        [Category("Message Sender.AD Pictures")]
        [CategorySort("007")]
        [ADFieldName("jpegPhoto")]
        [Description("The JPEG Photo from the AD (can be populated by Melmeto AD Pictures)")]
        [IconResource(typeof(Icons), "Photo")]
        public Image JPEGPhoto
        {
            get
            {
                return GetImageValue(Envelope.Message.From, "jpegPhoto");
            }
        }

        [Category("Message Sender.AD Pictures")]
        [CategorySort("007")]
        [ADFieldName("thumbnailLogo")]
        [DisplayName("Thumbnail Logo")]
        [Description("The Thumbnail Logo from the AD (can be populated by Melmeto AD Pictures)")]
        [IconResource(typeof(Icons), "Photo")]
        public Image ThumbnailLogo
        {
            get
            {
                return GetImageValue(Envelope.Message.From, "thumbnailLogo");
            }
        }



        /// <summary>
        /// Lists this machine's own addresses, one per line. It resolves the host name again on
        /// every read.
        /// </summary>
        [Category("Server")]
        [CategorySort("010")]
        [DisplayName("Server IP Address")]
        [Description("Server IP address. In case of multiple address - all will be returned")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string IPAddress
        {
            get
            {
                StringBuilder sbFileNamesTo = new StringBuilder();
                // Dns.GetHostAddresses on the local host name can return both IPv4 and IPv6
                // addresses, so each one is filtered below.
                foreach (System.Net.IPAddress IPA in Dns.GetHostAddresses(Dns.GetHostName()))
                {
                    // Drops the IPv6 any, loopback and none values. IPv6Any and IPv6None are the
                    // same all-zero address, so two of these three tests match the same value.
                    if ((!IPA.Equals(System.Net.IPAddress.IPv6Any)) && (!IPA.Equals(System.Net.IPAddress.IPv6Loopback)) && (!IPA.Equals(System.Net.IPAddress.IPv6None)))
                    {
                        // Drops the IPv4 any, loopback and none values; IPAddress.None is the
                        // all-ones broadcast value.
                        if (!IPA.Equals(System.Net.IPAddress.Any) && !IPA.Equals(System.Net.IPAddress.Loopback) && !IPA.Equals(System.Net.IPAddress.None))
                        {
                            // IsLoopback also matches every IPv4 loopback address, not only the
                            // single one compared on the line above. Without it, any other
                            // loopback address the host reports would be listed.
                            if (!System.Net.IPAddress.IsLoopback(IPA))
                            {
                                if (sbFileNamesTo.Length > 0)
                                {
                                    // The separator is added only between entries, as in
                                    // MessageAttachmentNames. A host with one IPv4 address and one
                                    // IPv6 link-local address therefore gives two lines;
                                    // link-local addresses are not filtered out.
                                    sbFileNamesTo.Append(Environment.NewLine);
                                }
                                sbFileNamesTo.Append(IPA.ToString());
                            }
                        }
                    }

                }

                // If every address is filtered out, the result is an empty string.
                return sbFileNamesTo.ToString();
            }
        }


        [Category("Server")]
        [CategorySort("010")]
        [DisplayName("Server NETBIOS Name")]
        [Description("NETBIOS name of the server computer")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string ServerName
        {
            get
            {
                // Returns the local host name as Windows reports it; it is not looked up in the
                // directory.
                return Dns.GetHostName();
            }
        }


        [Category("Server")]
        [CategorySort("010")]
        [DisplayName("Server Distinguished Name")]
        [Description("AD Distinguished Name of the server computer")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string ServerDistinguishedName
        {

            get
            {
                // Reads the directory entry for the computer running this code. The DN can hold
                // several values or none.
                var distinguishedName = LocalDirectoryEntry.ThisComputer.PropertyValues[DirectoryAttributes.DistinguishedName];
                // Only the first value is used; an empty value list gives an empty string instead
                // of an index exception.
                return distinguishedName.Count > 0 ? distinguishedName[0].ToString() : string.Empty;
            }
        }

        [Category("Server")]
        [CategorySort("010")]
        [DisplayName("Server Qualified Domain Name")]
        [Description("Qualified Domain Name of the server computer")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string ServerQualifiedDomainName
        {
            get
            {
                // Resolves the host name through DNS and returns the name held in the resulting
                // entry. No catch wraps this, so a failed lookup surfaces as an exception to
                // whatever reads the field.
                IPHostEntry hostEntry = Dns.GetHostEntry(Dns.GetHostName());
                return hostEntry.HostName;
            }
        }


        [Category("Server")]
        [CategorySort("010")]
        [DisplayName("Server Locale")]
        [Description("Locale information of the server computer")]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        public string ServerLocale
        {
            get
            {
                // Takes the culture of the thread that evaluates the template, for example
                // "en-US". If a caller changes that thread's culture, this value changes with it.
                return Thread.CurrentThread.CurrentCulture.Name;
            }
        }

        /// <summary>
        /// Hides the inherited Now with new so it can carry its own attributes, while the getter
        /// and setter still read and write base.Now. FragmentType marks it as a formatable date
        /// field, and Browsable(true) lists it in the "General" category.
        /// </summary>
        [Category("General")]
        [DisplayName("Current Date")]
        [FragmentType(typeof(FormatableDateFragment))]
        [IconResource(typeof(TemplateIcons), "CurlyField")]
        [Description("The current date and time.")]
        [Browsable(true)]
        public new DateTime Now { get { return base.Now; } set { base.Now = value; } }

    }
}
