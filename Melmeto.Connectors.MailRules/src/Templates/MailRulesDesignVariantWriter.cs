/*
 * Supplies sample data for the template preview. The constructor fills the writer's Property table
 * once: sender values are fixed samples, while company values come from the given CorporateAssets
 * when present and fall back to samples otherwise. WriteFieldValue writes fixed reply text for two
 * tokens and the stored table value for the two hyperlink tokens, and passes every other token to
 * the base writer.
 */
#region Using







using Melmeto.Data.Templates;
using Melmeto.Data.Templates.Specialized;


#endregion


namespace Melmeto.Connectors.MailRules.Templates
{
    /// <summary>
    /// A support design variant writer that initializes all required components for template preview.
    /// </summary>
    public class MailRulesDesignVariantWriter : DesignVariantWriter
    {
        #region Constructor

        /// <summary>
        /// See base.
        /// </summary>
        public MailRulesDesignVariantWriter(CorporateAssets assets)
            : base(assets)
        {
            //----------------------------------------------------------------------
            // fill in the table of default property values 
            //----------------------------------------------------------------------
            this.Property["Display name"] = "Karen" + "\u00A0" + "Green";
            // The display name above joins first and last name with U+00A0, a no-break space, so
            // the sample name does not wrap between its two parts.
            this.Property["First name"] = "Karen";
            this.Property["Last name"] = "Green";
            this.Property["Initials"] = "R";
            // This key is the same text as a hyperlink case in WriteFieldValue, which writes this
            // value directly.
            this.Property["E-mail (as hyperlink)"] = "kareng" + "@" + "greenorg.example";
            this.Property["Title"] = "Sales Manager";
            this.Property["Mobile"] = "+44 (0) 7700 900123";
            this.Property["Qualifications"] = "BSc.";
            
            // Each company field follows one rule: use the CorporateAssets value when the assets
            // object exists and the string is neither null nor empty, otherwise use a fixed
            // sample. A null or "" CompanyName therefore gives "Green Organisation", while a lone
            // space counts as non-empty and is used as given.
            if (this.CorporateAssets != null &&
                !string.IsNullOrEmpty(this.CorporateAssets.CompanyName)
                )
                this.Property["Company"] = this.CorporateAssets.CompanyName;
            else
                this.Property["Company"] = "Green Organisation";
            
            // The fallback street holds CRLF breaks, including a trailing one, so it spans several
            // lines as stored.
            if (this.CorporateAssets != null &&
                !string.IsNullOrEmpty(this.CorporateAssets.StreetAddress)
                )
                this.Property["Street"] = this.CorporateAssets.StreetAddress;
            else
                this.Property["Street"] = "Suite 15" + "\r\n" + "10 High Street" + "\r\n";
            
            if (this.CorporateAssets != null &&
                !string.IsNullOrEmpty(this.CorporateAssets.City)
                )
                this.Property["City"] = this.CorporateAssets.City;
            else
                this.Property["City"] = "Fleet";
            
            if (this.CorporateAssets != null &&
                !string.IsNullOrEmpty(this.CorporateAssets.State)
                )
                this.Property["State/province"] = this.CorporateAssets.State;
            else
                this.Property["State/province"] = "Hampshire";
            
            if (this.CorporateAssets != null &&
                !string.IsNullOrEmpty(this.CorporateAssets.Zip)
                )
                this.Property["ZIP/Postal Code"] = this.CorporateAssets.Zip;
            else
                this.Property["ZIP/Postal Code"] = "GU54 9UK";
            
            if (this.CorporateAssets != null &&
                !string.IsNullOrEmpty(this.CorporateAssets.Telephone)
                )
                this.Property["Telephone number"] = this.CorporateAssets.Telephone;
            else
                this.Property["Telephone number"] = "+44 (0) 1632 960 456";
            
            if (this.CorporateAssets != null &&
                !string.IsNullOrEmpty(this.CorporateAssets.Fax)
                )
                this.Property["Fax"] = this.CorporateAssets.Fax;
            else
                this.Property["Fax"] = "+44 (0) 1632 960 457";
            
            // Whichever value is chosen is written directly by the hyperlink case in
            // WriteFieldValue.
            if (this.CorporateAssets != null &&
                !string.IsNullOrEmpty(this.CorporateAssets.WebAddress)
                )
                this.Property["Web page (as hyperlink)"] = this.CorporateAssets.WebAddress;
            else
                this.Property["Web page (as hyperlink)"] = "www.greenorg.example";
            
            if (this.CorporateAssets != null &&
                !string.IsNullOrEmpty(this.CorporateAssets.Country)
                )
                this.Property["Country/region"] = this.CorporateAssets.Country;
            else
                this.Property["Country/region"] = "England";
            
            }
        #endregion

        #region Overrided methods
        

        /// <summary>
        /// Writes sample reply text and hyperlink values for preview tokens.
        /// </summary>
        protected override void WriteFieldValue(string token)
        {

            // Tokens are matched by exact, case-sensitive string comparison; any token not listed
            // falls through to the base writer.
            switch (token)
            {
                case "Original Message Above Reply Separator":
                    // Writes a fixed HTML div straight to BaseWriter. Nothing from the Property
                    // table or the CorporateAssets is used here.
                    BaseWriter.Write(
                        @"<div style='font-family:Calibri; font-size:11pt; background-color:white; color:navy; font-weight:normal; text-decoration:none; font-style:normal;'>" +
                        @"Abierit,<br/>" + "\r\n"
                        + "<br/>" + "\r\n"
                        + @"Lorem ipsum dolor sit amet, consectetur adipiscing elit. Aenean a odio orci, quis vestibulum tortor.<br/>" + "\r\n"
                        + "<br/>" + "\r\n"
                        + @"Integer id viverra nunc." +
                        @"</div>"
                        );
                    break;


                case "Original Message Below Reply":
                    // Also fixed HTML written to BaseWriter, independent of the sample table.
                    BaseWriter.Write(
                        @"<div style='font-family:Calibri; font-size:11pt; background-color:white; color:black; font-weight:normal; text-decoration:none; font-style:normal;'>" +
                        @"---- Original Message----<br/>" + "\r\n"
                        + @"<b>Ad: </b>" + @"Melmeto<br/>" + "\r\n"
                        + @"<b>E: </b>" + @"John Smith<br/>" + "\r\n"
                        + @"<b>Subiectus: </b>" + @"Adsta!<br/>" + "\r\n"
                        + "<br/>" + "\r\n"
                        + @"Cras vitae leo nibh, et tempus augue. Sed consectetur malesuada arcu, eu aliquam justo eleifend nec." + "<br/>" + "\r\n"
                        + "<br/>" + "\r\n"
                        + @"Gratias" +
                        @"</div>"
                        );
                    break;




                case "E-mail (as hyperlink)":
                case "Web page (as hyperlink)":
                    // Writes the table value stored under the same key as the token. The
                    // constructor sets both keys on every path, so each has a value here.
                    Write(Property[token]);
                    break;

                default:
                    // All other tokens are left to the base implementation, including table keys
                    // such as "Company" or "City".
                    base.WriteFieldValue(token);
                    break;
            }



        }          
        
        #endregion
    }

}
