/*
 * Maps two-letter country codes to display names. The table is built lazily on the first lookup
 * and then kept in a static dictionary for the rest of the process. GetCountyString is the only
 * public entry point: it rejects empty input, calls InitISO3166, and then reads the cached
 * dictionary. InitISO3166 fills 246 entries from resource strings. If UseLocalized is true at that
 * moment, it replaces each entry with the region's native name from RegionInfo where one is
 * available. The table is built only once, so UseLocalized must be set before the first non-empty
 * lookup; setting it afterwards has no effect on results.
 */
using Melmeto.Data.Templates.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Melmeto.Data.Templates.Renderer
{
    /// <summary>
    /// Provide a full list of ISO 3166 countries
    /// </summary>
    public static class ISO3166
    {
        /// <summary>
        /// Code-to-name table that is created lazily. It stays null until the first InitISO3166
        /// call and then holds either the resource names or the localized copy. It uses the default
        /// string comparer, so keys match exactly and case-sensitively.
        /// </summary>
        private static Dictionary<string, string> _colISO3166;
        /// <summary>
        /// Private lock object that serializes building the table, so two first callers arriving
        /// together do not both construct it.
        /// </summary>
        private static readonly object _lockISO3166 = new object();
        /// <summary>
        /// Should localized country names be used instead of defaults? i.e. (de)utsch rather than (G)ermany (with US/UK-based default)
        /// </summary>
        public static bool UseLocalized { get; set; }

        /// <summary>
        /// Builds the table once under the lock; any later call finds it populated and returns at
        /// once. UseLocalized and the resource strings are read only during this single build, so
        /// later changes to either never reach lookups.
        /// </summary>
        private static void InitISO3166()
        {
            // Every call takes this lock, including calls made long after the table exists. A
            // lookup therefore always costs one lock acquisition before the dictionary read.
            lock (_lockISO3166)
            {
            // Checked inside the lock. A thread that waited while another thread built the table
            // sees the result and returns instead of building it again.
            if(_colISO3166 != null) return;

            // The 246 keys below are uppercase two-letter codes in strictly increasing
            // alphabetical order, so no code repeats. Keeping that order makes a duplicate easy to
            // spot when editing. The indexer setter would overwrite a repeated key silently rather
            // than throw.
            _colISO3166 = new Dictionary<string, string>();
            // The Resources.ISO3166 prefix is required because, inside this namespace, a bare
            // ISO3166 resolves to this class before the using directive is considered. Without the
            // prefix the resource properties would not be found. Each property read here is
            // evaluated once, and its value is cached for the process lifetime.
            _colISO3166["AD"] = Resources.ISO3166.ISO3166_InitISO3166_Andorra;
            _colISO3166["AE"] = Resources.ISO3166.ISO3166_InitISO3166_United_Arab_Emirates;
            _colISO3166["AF"] = Resources.ISO3166.ISO3166_InitISO3166_Afghanistan;
            _colISO3166["AG"] = Resources.ISO3166.ISO3166_InitISO3166_Antigua_and_Barbuda;
            _colISO3166["AI"] = Resources.ISO3166.ISO3166_InitISO3166_Anguilla;
            _colISO3166["AL"] = Resources.ISO3166.ISO3166_InitISO3166_Albania;
            _colISO3166["AM"] = Resources.ISO3166.ISO3166_InitISO3166_Armenia;
            _colISO3166["AN"] = Resources.ISO3166.ISO3166_InitISO3166_Netherlands_Antilles;
            _colISO3166["AO"] = Resources.ISO3166.ISO3166_InitISO3166_Angola;
            _colISO3166["AQ"] = Resources.ISO3166.ISO3166_InitISO3166_Antarctica;
            _colISO3166["AR"] = Resources.ISO3166.ISO3166_InitISO3166_Argentina;
            _colISO3166["AS"] = Resources.ISO3166.ISO3166_InitISO3166_American_Samoa;
            _colISO3166["AT"] = Resources.ISO3166.ISO3166_InitISO3166_Austria;
            _colISO3166["AU"] = Resources.ISO3166.ISO3166_InitISO3166_Australia;
            _colISO3166["AW"] = Resources.ISO3166.ISO3166_InitISO3166_Aruba;
            _colISO3166["AX"] = Resources.ISO3166.ISO3166_InitISO3166_Aland_Islands_Åland_Islands;
            _colISO3166["AZ"] = Resources.ISO3166.ISO3166_InitISO3166_Azerbaijan;
            _colISO3166["BA"] = Resources.ISO3166.ISO3166_InitISO3166_Bosnia_and_Herzegovina;
            _colISO3166["BB"] = Resources.ISO3166.ISO3166_InitISO3166_Barbados;
            _colISO3166["BD"] = Resources.ISO3166.ISO3166_InitISO3166_Bangladesh;
            _colISO3166["BE"] = Resources.ISO3166.ISO3166_InitISO3166_Belgium;
            _colISO3166["BF"] = Resources.ISO3166.ISO3166_InitISO3166_Burkina_Faso;
            _colISO3166["BG"] = Resources.ISO3166.ISO3166_InitISO3166_Bulgaria;
            _colISO3166["BH"] = Resources.ISO3166.ISO3166_InitISO3166_Bahrain;
            _colISO3166["BI"] = Resources.ISO3166.ISO3166_InitISO3166_Burundi;
            _colISO3166["BJ"] = Resources.ISO3166.ISO3166_InitISO3166_Benin;
            _colISO3166["BL"] = Resources.ISO3166.ISO3166_InitISO3166_Saint_Barthélemy;
            _colISO3166["BM"] = Resources.ISO3166.ISO3166_InitISO3166_Bermuda;
            _colISO3166["BN"] = Resources.ISO3166.ISO3166_InitISO3166_Brunei_Darussalam;
            _colISO3166["BO"] = Resources.ISO3166.ISO3166_InitISO3166_Bolivia;
            _colISO3166["BR"] = Resources.ISO3166.ISO3166_InitISO3166_Brazil;
            _colISO3166["BS"] = Resources.ISO3166.ISO3166_InitISO3166_Bahamas;
            _colISO3166["BT"] = Resources.ISO3166.ISO3166_InitISO3166_Bhutan;
            _colISO3166["BV"] = Resources.ISO3166.ISO3166_InitISO3166_Bouvet_Island;
            _colISO3166["BW"] = Resources.ISO3166.ISO3166_InitISO3166_Botswana;
            _colISO3166["BY"] = Resources.ISO3166.ISO3166_InitISO3166_Belarus;
            _colISO3166["BZ"] = Resources.ISO3166.ISO3166_InitISO3166_Belize;
            _colISO3166["CA"] = Resources.ISO3166.ISO3166_InitISO3166_Canada;
            _colISO3166["CC"] = Resources.ISO3166.ISO3166_InitISO3166_Cocos__Keeling__Islands;
            _colISO3166["CD"] = Resources.ISO3166.ISO3166_InitISO3166_Congo__the_Democratic_Republic_of_the;
            _colISO3166["CF"] = Resources.ISO3166.ISO3166_InitISO3166_Central_African_Republic;
            _colISO3166["CG"] = Resources.ISO3166.ISO3166_InitISO3166_Congo;
            _colISO3166["CH"] = Resources.ISO3166.ISO3166_InitISO3166_Switzerland;
            _colISO3166["CI"] = Resources.ISO3166.ISO3166_InitISO3166_Côte_d_Ivoire;
            _colISO3166["CK"] = Resources.ISO3166.ISO3166_InitISO3166_Cook_Islands;
            _colISO3166["CL"] = Resources.ISO3166.ISO3166_InitISO3166_Chile;
            _colISO3166["CM"] = Resources.ISO3166.ISO3166_InitISO3166_Cameroon;
            _colISO3166["CN"] = Resources.ISO3166.ISO3166_InitISO3166_China;
            _colISO3166["CO"] = Resources.ISO3166.ISO3166_InitISO3166_Colombia;
            _colISO3166["CR"] = Resources.ISO3166.ISO3166_InitISO3166_Costa_Rica;
            _colISO3166["CU"] = Resources.ISO3166.ISO3166_InitISO3166_Cuba;
            _colISO3166["CV"] = Resources.ISO3166.ISO3166_InitISO3166_Cape_Verde;
            _colISO3166["CX"] = Resources.ISO3166.ISO3166_InitISO3166_Christmas_Island;
            _colISO3166["CY"] = Resources.ISO3166.ISO3166_InitISO3166_Cyprus;
            _colISO3166["CZ"] = Resources.ISO3166.ISO3166_InitISO3166_Czech_Republic;
            _colISO3166["DE"] = Resources.ISO3166.ISO3166_InitISO3166_Germany;
            _colISO3166["DJ"] = Resources.ISO3166.ISO3166_InitISO3166_Djibouti;
            _colISO3166["DK"] = Resources.ISO3166.ISO3166_InitISO3166_Denmark;
            _colISO3166["DM"] = Resources.ISO3166.ISO3166_InitISO3166_Dominica;
            _colISO3166["DO"] = Resources.ISO3166.ISO3166_InitISO3166_Dominican_Republic;
            _colISO3166["DZ"] = Resources.ISO3166.ISO3166_InitISO3166_Algeria;
            _colISO3166["EC"] = Resources.ISO3166.ISO3166_InitISO3166_Ecuador;
            _colISO3166["EE"] = Resources.ISO3166.ISO3166_InitISO3166_Estonia;
            _colISO3166["EG"] = Resources.ISO3166.ISO3166_InitISO3166_Egypt;
            _colISO3166["EH"] = Resources.ISO3166.ISO3166_InitISO3166_Western_Sahara;
            _colISO3166["ER"] = Resources.ISO3166.ISO3166_InitISO3166_Eritrea;
            _colISO3166["ES"] = Resources.ISO3166.ISO3166_InitISO3166_Spain;
            _colISO3166["ET"] = Resources.ISO3166.ISO3166_InitISO3166_Ethiopia;
            _colISO3166["FI"] = Resources.ISO3166.ISO3166_InitISO3166_Finland;
            _colISO3166["FJ"] = Resources.ISO3166.ISO3166_InitISO3166_Fiji;
            _colISO3166["FK"] = Resources.ISO3166.ISO3166_InitISO3166_Falkland_Islands__Malvinas_;
            _colISO3166["FM"] = Resources.ISO3166.ISO3166_InitISO3166_Micronesia__Federated_States_of;
            _colISO3166["FO"] = Resources.ISO3166.ISO3166_InitISO3166_Faroe_Islands;
            _colISO3166["FR"] = Resources.ISO3166.ISO3166_InitISO3166_France;
            _colISO3166["GA"] = Resources.ISO3166.ISO3166_InitISO3166_Gabon;
            // The key is "GB", so a caller passing "UK" gets an empty string because no such key
            // exists.
            _colISO3166["GB"] = Resources.ISO3166.ISO3166_InitISO3166_United_Kingdom;
            _colISO3166["GD"] = Resources.ISO3166.ISO3166_InitISO3166_Grenada;
            _colISO3166["GE"] = Resources.ISO3166.ISO3166_InitISO3166_Georgia;
            _colISO3166["GF"] = Resources.ISO3166.ISO3166_InitISO3166_French_Guiana;
            _colISO3166["GG"] = Resources.ISO3166.ISO3166_InitISO3166_Guernsey;
            _colISO3166["GH"] = Resources.ISO3166.ISO3166_InitISO3166_Ghana;
            _colISO3166["GI"] = Resources.ISO3166.ISO3166_InitISO3166_Gibraltar;
            _colISO3166["GL"] = Resources.ISO3166.ISO3166_InitISO3166_Greenland;
            _colISO3166["GM"] = Resources.ISO3166.ISO3166_InitISO3166_Gambia;
            _colISO3166["GN"] = Resources.ISO3166.ISO3166_InitISO3166_Guinea;
            _colISO3166["GP"] = Resources.ISO3166.ISO3166_InitISO3166_Guadeloupe;
            _colISO3166["GQ"] = Resources.ISO3166.ISO3166_InitISO3166_Equatorial_Guinea;
            _colISO3166["GR"] = Resources.ISO3166.ISO3166_InitISO3166_Greece;
            _colISO3166["GS"] = Resources.ISO3166.ISO3166_InitISO3166_South_Georgia_and_the_South_Sandwich_Islands;
            _colISO3166["GT"] = Resources.ISO3166.ISO3166_InitISO3166_Guatemala;
            _colISO3166["GU"] = Resources.ISO3166.ISO3166_InitISO3166_Guam;
            _colISO3166["GW"] = Resources.ISO3166.ISO3166_InitISO3166_Guinea_Bissau;
            _colISO3166["GY"] = Resources.ISO3166.ISO3166_InitISO3166_Guyana;
            _colISO3166["HK"] = Resources.ISO3166.ISO3166_InitISO3166_Hong_Kong;
            _colISO3166["HM"] = Resources.ISO3166.ISO3166_InitISO3166_Heard_Island_and_McDonald_Islands;
            _colISO3166["HN"] = Resources.ISO3166.ISO3166_InitISO3166_Honduras;
            _colISO3166["HR"] = Resources.ISO3166.ISO3166_InitISO3166_Croatia;
            _colISO3166["HT"] = Resources.ISO3166.ISO3166_InitISO3166_Haiti;
            _colISO3166["HU"] = Resources.ISO3166.ISO3166_InitISO3166_Hungary;
            _colISO3166["ID"] = Resources.ISO3166.ISO3166_InitISO3166_Indonesia;
            _colISO3166["IE"] = Resources.ISO3166.ISO3166_InitISO3166_Ireland;
            _colISO3166["IL"] = Resources.ISO3166.ISO3166_InitISO3166_Israel;
            _colISO3166["IM"] = Resources.ISO3166.ISO3166_InitISO3166_Isle_of_Man;
            _colISO3166["IN"] = Resources.ISO3166.ISO3166_InitISO3166_India;
            _colISO3166["IO"] = Resources.ISO3166.ISO3166_InitISO3166_British_Indian_Ocean_Territory;
            _colISO3166["IQ"] = Resources.ISO3166.ISO3166_InitISO3166_Iraq;
            _colISO3166["IR"] = Resources.ISO3166.ISO3166_InitISO3166_Iran__Islamic_Republic_of;
            _colISO3166["IS"] = Resources.ISO3166.ISO3166_InitISO3166_Iceland;
            _colISO3166["IT"] = Resources.ISO3166.ISO3166_InitISO3166_Italy;
            _colISO3166["JE"] = Resources.ISO3166.ISO3166_InitISO3166_Jersey;
            _colISO3166["JM"] = Resources.ISO3166.ISO3166_InitISO3166_Jamaica;
            _colISO3166["JO"] = Resources.ISO3166.ISO3166_InitISO3166_Jordan;
            _colISO3166["JP"] = Resources.ISO3166.ISO3166_InitISO3166_Japan;
            _colISO3166["KE"] = Resources.ISO3166.ISO3166_InitISO3166_Kenya;
            _colISO3166["KG"] = Resources.ISO3166.ISO3166_InitISO3166_Kyrgyzstan;
            _colISO3166["KH"] = Resources.ISO3166.ISO3166_InitISO3166_Cambodia;
            _colISO3166["KI"] = Resources.ISO3166.ISO3166_InitISO3166_Kiribati;
            _colISO3166["KM"] = Resources.ISO3166.ISO3166_InitISO3166_Comoros;
            _colISO3166["KN"] = Resources.ISO3166.ISO3166_InitISO3166_Saint_Kitts_and_Nevis;
            _colISO3166["KP"] = Resources.ISO3166.ISO3166_InitISO3166_Korea__Democratic_People_s_Republic_of;
            _colISO3166["KR"] = Resources.ISO3166.ISO3166_InitISO3166_Korea__Republic_of;
            _colISO3166["KW"] = Resources.ISO3166.ISO3166_InitISO3166_Kuwait;
            _colISO3166["KY"] = Resources.ISO3166.ISO3166_InitISO3166_Cayman_Islands;
            _colISO3166["KZ"] = Resources.ISO3166.ISO3166_InitISO3166_Kazakhstan;
            _colISO3166["LA"] = Resources.ISO3166.ISO3166_InitISO3166_Lao_People_s_Democratic_Republic;
            _colISO3166["LB"] = Resources.ISO3166.ISO3166_InitISO3166_Lebanon;
            _colISO3166["LC"] = Resources.ISO3166.ISO3166_InitISO3166_Saint_Lucia;
            _colISO3166["LI"] = Resources.ISO3166.ISO3166_InitISO3166_Liechtenstein;
            _colISO3166["LK"] = Resources.ISO3166.ISO3166_InitISO3166_Sri_Lanka;
            _colISO3166["LR"] = Resources.ISO3166.ISO3166_InitISO3166_Liberia;
            _colISO3166["LS"] = Resources.ISO3166.ISO3166_InitISO3166_Lesotho;
            _colISO3166["LT"] = Resources.ISO3166.ISO3166_InitISO3166_Lithuania;
            _colISO3166["LU"] = Resources.ISO3166.ISO3166_InitISO3166_Luxembourg;
            _colISO3166["LV"] = Resources.ISO3166.ISO3166_InitISO3166_Latvia;
            _colISO3166["LY"] = Resources.ISO3166.ISO3166_InitISO3166_Libyan_Arab_Jamahiriya;
            _colISO3166["MA"] = Resources.ISO3166.ISO3166_InitISO3166_Morocco;
            _colISO3166["MC"] = Resources.ISO3166.ISO3166_InitISO3166_Monaco;
            _colISO3166["MD"] = Resources.ISO3166.ISO3166_InitISO3166_Moldova;
            _colISO3166["ME"] = Resources.ISO3166.ISO3166_InitISO3166_Montenegro;
            _colISO3166["MF"] = Resources.ISO3166.ISO3166_InitISO3166_Saint_Martin__French_part_;
            _colISO3166["MG"] = Resources.ISO3166.ISO3166_InitISO3166_Madagascar;
            _colISO3166["MH"] = Resources.ISO3166.ISO3166_InitISO3166_Marshall_Islands;
            _colISO3166["MK"] = Resources.ISO3166.ISO3166_InitISO3166_Macedonia__the_former_Yugoslav_Republic_of;
            _colISO3166["ML"] = Resources.ISO3166.ISO3166_InitISO3166_Mali;
            _colISO3166["MM"] = Resources.ISO3166.ISO3166_InitISO3166_Myanmar;
            _colISO3166["MN"] = Resources.ISO3166.ISO3166_InitISO3166_Mongolia;
            _colISO3166["MO"] = Resources.ISO3166.ISO3166_InitISO3166_Macao;
            _colISO3166["MP"] = Resources.ISO3166.ISO3166_InitISO3166_Northern_Mariana_Islands;
            _colISO3166["MQ"] = Resources.ISO3166.ISO3166_InitISO3166_Martinique;
            _colISO3166["MR"] = Resources.ISO3166.ISO3166_InitISO3166_Mauritania;
            _colISO3166["MS"] = Resources.ISO3166.ISO3166_InitISO3166_Montserrat;
            _colISO3166["MT"] = Resources.ISO3166.ISO3166_InitISO3166_Malta;
            _colISO3166["MU"] = Resources.ISO3166.ISO3166_InitISO3166_Mauritius;
            _colISO3166["MV"] = Resources.ISO3166.ISO3166_InitISO3166_Maldives;
            _colISO3166["MW"] = Resources.ISO3166.ISO3166_InitISO3166_Malawi;
            _colISO3166["MX"] = Resources.ISO3166.ISO3166_InitISO3166_Mexico;
            _colISO3166["MY"] = Resources.ISO3166.ISO3166_InitISO3166_Malaysia;
            _colISO3166["MZ"] = Resources.ISO3166.ISO3166_InitISO3166_Mozambique;
            _colISO3166["NA"] = Resources.ISO3166.ISO3166_InitISO3166_Namibia;
            _colISO3166["NC"] = Resources.ISO3166.ISO3166_InitISO3166_New_Caledonia;
            _colISO3166["NE"] = Resources.ISO3166.ISO3166_InitISO3166_Niger;
            _colISO3166["NF"] = Resources.ISO3166.ISO3166_InitISO3166_Norfolk_Island;
            _colISO3166["NG"] = Resources.ISO3166.ISO3166_InitISO3166_Nigeria;
            _colISO3166["NI"] = Resources.ISO3166.ISO3166_InitISO3166_Nicaragua;
            _colISO3166["NL"] = Resources.ISO3166.ISO3166_InitISO3166_Netherlands;
            _colISO3166["NO"] = Resources.ISO3166.ISO3166_InitISO3166_Norway;
            _colISO3166["NP"] = Resources.ISO3166.ISO3166_InitISO3166_Nepal;
            _colISO3166["NR"] = Resources.ISO3166.ISO3166_InitISO3166_Nauru;
            _colISO3166["NU"] = Resources.ISO3166.ISO3166_InitISO3166_Niue;
            _colISO3166["NZ"] = Resources.ISO3166.ISO3166_InitISO3166_New_Zealand;
            _colISO3166["OM"] = Resources.ISO3166.ISO3166_InitISO3166_Oman;
            _colISO3166["PA"] = Resources.ISO3166.ISO3166_InitISO3166_Panama;
            _colISO3166["PE"] = Resources.ISO3166.ISO3166_InitISO3166_Peru;
            _colISO3166["PF"] = Resources.ISO3166.ISO3166_InitISO3166_French_Polynesia;
            _colISO3166["PG"] = Resources.ISO3166.ISO3166_InitISO3166_Papua_New_Guinea;
            _colISO3166["PH"] = Resources.ISO3166.ISO3166_InitISO3166_Philippines;
            _colISO3166["PK"] = Resources.ISO3166.ISO3166_InitISO3166_Pakistan;
            _colISO3166["PL"] = Resources.ISO3166.ISO3166_InitISO3166_Poland;
            _colISO3166["PM"] = Resources.ISO3166.ISO3166_InitISO3166_Saint_Pierre_and_Miquelon;
            _colISO3166["PN"] = Resources.ISO3166.ISO3166_InitISO3166_Pitcairn;
            _colISO3166["PR"] = Resources.ISO3166.ISO3166_InitISO3166_Puerto_Rico;
            _colISO3166["PS"] = Resources.ISO3166.ISO3166_InitISO3166_Palestinian_Territory__Occupied;
            _colISO3166["PT"] = Resources.ISO3166.ISO3166_InitISO3166_Portugal;
            _colISO3166["PW"] = Resources.ISO3166.ISO3166_InitISO3166_Palau;
            _colISO3166["PY"] = Resources.ISO3166.ISO3166_InitISO3166_Paraguay;
            _colISO3166["QA"] = Resources.ISO3166.ISO3166_InitISO3166_Qatar;
            _colISO3166["RE"] = Resources.ISO3166.ISO3166_InitISO3166_Réunion;
            _colISO3166["RO"] = Resources.ISO3166.ISO3166_InitISO3166_Romania;
            _colISO3166["RS"] = Resources.ISO3166.ISO3166_InitISO3166_Serbia;
            _colISO3166["RU"] = Resources.ISO3166.ISO3166_InitISO3166_Russian_Federation;
            _colISO3166["RW"] = Resources.ISO3166.ISO3166_InitISO3166_Rwanda;
            _colISO3166["SA"] = Resources.ISO3166.ISO3166_InitISO3166_Saudi_Arabia;
            _colISO3166["SB"] = Resources.ISO3166.ISO3166_InitISO3166_Solomon_Islands;
            _colISO3166["SC"] = Resources.ISO3166.ISO3166_InitISO3166_Seychelles;
            _colISO3166["SD"] = Resources.ISO3166.ISO3166_InitISO3166_Sudan;
            _colISO3166["SE"] = Resources.ISO3166.ISO3166_InitISO3166_Sweden;
            _colISO3166["SG"] = Resources.ISO3166.ISO3166_InitISO3166_Singapore;
            _colISO3166["SH"] = Resources.ISO3166.ISO3166_InitISO3166_Saint_Helena;
            _colISO3166["SI"] = Resources.ISO3166.ISO3166_InitISO3166_Slovenia;
            _colISO3166["SJ"] = Resources.ISO3166.ISO3166_InitISO3166_Svalbard_and_Jan_Mayen;
            _colISO3166["SK"] = Resources.ISO3166.ISO3166_InitISO3166_Slovakia;
            _colISO3166["SL"] = Resources.ISO3166.ISO3166_InitISO3166_Sierra_Leone;
            _colISO3166["SM"] = Resources.ISO3166.ISO3166_InitISO3166_San_Marino;
            _colISO3166["SN"] = Resources.ISO3166.ISO3166_InitISO3166_Senegal;
            _colISO3166["SO"] = Resources.ISO3166.ISO3166_InitISO3166_Somalia;
            _colISO3166["SR"] = Resources.ISO3166.ISO3166_InitISO3166_Suriname;
            _colISO3166["ST"] = Resources.ISO3166.ISO3166_InitISO3166_Sao_Tome_and_Principe;
            _colISO3166["SV"] = Resources.ISO3166.ISO3166_InitISO3166_El_Salvador;
            _colISO3166["SY"] = Resources.ISO3166.ISO3166_InitISO3166_Syrian_Arab_Republic;
            _colISO3166["SZ"] = Resources.ISO3166.ISO3166_InitISO3166_Swaziland;
            _colISO3166["TC"] = Resources.ISO3166.ISO3166_InitISO3166_Turks_and_Caicos_Islands;
            _colISO3166["TD"] = Resources.ISO3166.ISO3166_InitISO3166_Chad;
            _colISO3166["TF"] = Resources.ISO3166.ISO3166_InitISO3166_French_Southern_Territories;
            _colISO3166["TG"] = Resources.ISO3166.ISO3166_InitISO3166_Togo;
            _colISO3166["TH"] = Resources.ISO3166.ISO3166_InitISO3166_Thailand;
            _colISO3166["TJ"] = Resources.ISO3166.ISO3166_InitISO3166_Tajikistan;
            _colISO3166["TK"] = Resources.ISO3166.ISO3166_InitISO3166_Tokelau;
            _colISO3166["TL"] = Resources.ISO3166.ISO3166_InitISO3166_Timor_Leste;
            _colISO3166["TM"] = Resources.ISO3166.ISO3166_InitISO3166_Turkmenistan;
            _colISO3166["TN"] = Resources.ISO3166.ISO3166_InitISO3166_Tunisia;
            _colISO3166["TO"] = Resources.ISO3166.ISO3166_InitISO3166_Tonga;
            _colISO3166["TR"] = Resources.ISO3166.ISO3166_InitISO3166_Turkey;
            _colISO3166["TT"] = Resources.ISO3166.ISO3166_InitISO3166_Trinidad_and_Tobago;
            _colISO3166["TV"] = Resources.ISO3166.ISO3166_InitISO3166_Tuvalu;
            _colISO3166["TW"] = Resources.ISO3166.ISO3166_InitISO3166_Taiwan;
            _colISO3166["TZ"] = Resources.ISO3166.ISO3166_InitISO3166_Tanzania__United_Republic_of;
            _colISO3166["UA"] = Resources.ISO3166.ISO3166_InitISO3166_Ukraine;
            _colISO3166["UG"] = Resources.ISO3166.ISO3166_InitISO3166_Uganda;
            _colISO3166["UM"] = Resources.ISO3166.ISO3166_InitISO3166_United_States_Minor_Outlying_Islands;
            // As with every entry, callers must pass the uppercase form. A lookup of "us" misses
            // this key and falls through to the empty-string result.
            _colISO3166["US"] = Resources.ISO3166.ISO3166_InitISO3166_United_States;
            _colISO3166["UY"] = Resources.ISO3166.ISO3166_InitISO3166_Uruguay;
            _colISO3166["UZ"] = Resources.ISO3166.ISO3166_InitISO3166_Uzbekistan;
            _colISO3166["VA"] = Resources.ISO3166.ISO3166_InitISO3166_Holy_See__Vatican_City_State_;
            _colISO3166["VC"] = Resources.ISO3166.ISO3166_InitISO3166_Saint_Vincent_and_the_Grenadines;
            _colISO3166["VE"] = Resources.ISO3166.ISO3166_InitISO3166_Venezuela;
            _colISO3166["VG"] = Resources.ISO3166.ISO3166_InitISO3166_Virgin_Islands__British;
            _colISO3166["VI"] = Resources.ISO3166.ISO3166_InitISO3166_Virgin_Islands__U_S_;
            _colISO3166["VN"] = Resources.ISO3166.ISO3166_InitISO3166_Viet_Nam;
            _colISO3166["VU"] = Resources.ISO3166.ISO3166_InitISO3166_Vanuatu;
            _colISO3166["WF"] = Resources.ISO3166.ISO3166_InitISO3166_Wallis_and_Futuna;
            _colISO3166["WS"] = Resources.ISO3166.ISO3166_InitISO3166_Samoa;
            _colISO3166["YE"] = Resources.ISO3166.ISO3166_InitISO3166_Yemen;
            _colISO3166["YT"] = Resources.ISO3166.ISO3166_InitISO3166_Mayotte;
            _colISO3166["ZA"] = Resources.ISO3166.ISO3166_InitISO3166_South_Africa;
            _colISO3166["ZM"] = Resources.ISO3166.ISO3166_InitISO3166_Zambia;
            _colISO3166["ZW"] = Resources.ISO3166.ISO3166_InitISO3166_Zimbabwe;

            // This branch runs at most once per process, and only if UseLocalized was already true
            // when the first non-empty lookup arrived.
            if (UseLocalized)
            {
                 // Writes go into a copy seeded with the resource names while the loop enumerates
                 // the original. The dictionary being iterated is never modified during the loop,
                 // and every key keeps a value even when no native name is found.
                 var localised = new Dictionary<string, string>(_colISO3166);
                 foreach (var pair in _colISO3166)
                 {
                     // For key "DE" this asks RegionInfo for the region's name in its own
                     // language, "Deutschland". A code RegionInfo cannot resolve returns null here
                     // instead of throwing.
                     var nativeName = TryGetRegionNativeName(pair.Key);
                     // A null or empty native name leaves the resource string in place. A code
                     // that RegionInfo rejects therefore still shows its default name instead of a
                     // blank one.
                     if (!string.IsNullOrEmpty(nativeName))
                     {
                         // Only the value changes; the key set stays exactly the same as the
                         // resource table's. A code missing from the resource table can never
                         // appear through localization.
                         localised[pair.Key] = nativeName;
                     }
                 }
                 // The finished copy replaces the field in a single assignment. Up to this point
                 // the field still refers to the resource-name table.
                 _colISO3166 = localised;
            }
            }
        }

        /// <summary>
        /// Wraps the RegionInfo constructor, which throws for names it does not recognise, and
        /// turns any exception into null. One unsupported code therefore cannot abort the whole
        /// build. The result depends on the culture data available to the runtime, so the same code
        /// may resolve on one machine and not on another.
        /// </summary>
        private static string TryGetRegionNativeName(string countryCode)
        {
            try
            {
                // RegionInfo accepts a two-letter region code such as "FR" as well as a culture
                // name. NativeName gives the region's name in its own language, not in the calling
                // thread's culture.
                return new RegionInfo(countryCode).NativeName;
            }
            catch (Exception)
            {
                // Null is the value the caller tests for when deciding to keep the default
                // resource name.
                return null;
            }
        }

        /// <summary>
        /// Get the Country name from the ISO code
        /// </summary>
        /// <param name="countryCode"></param>
        /// <returns></returns>
        public static string GetCountyString(string countryCode)
        {
            // Null or empty input returns an empty string before InitISO3166 runs. Such calls
            // neither build the table nor lock in the UseLocalized choice.
            if (string.IsNullOrEmpty(countryCode)) return string.Empty;

            // The first non-empty call pays for building all 246 entries and, if localizing, for
            // one RegionInfo construction per entry. Later calls only take and release the lock.
            InitISO3166();

            // The match is exact and case-sensitive. "de" and " DE" do not match the "DE" key and
            // return an empty string, as does an unlisted code such as "XX". The lookup runs
            // twice, once in ContainsKey and once in the indexer.
            if (_colISO3166 != null && _colISO3166.ContainsKey(countryCode))
            {
                // Returns whichever name the table was built with: the resource string, or the
                // native name if localization replaced it for this code.
                return _colISO3166[countryCode];
            }

            // An unknown code returns an empty string, not null, which is the same result as empty
            // input. Callers cannot tell a rejected code from a missing one by the return value
            // alone.
            return string.Empty;
        }
    }
}
