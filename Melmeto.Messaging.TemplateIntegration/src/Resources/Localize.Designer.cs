namespace Melmeto.Messaging.TemplateIntegration.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Localize {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Localize() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Melmeto.Messaging.TemplateIntegration.Resources.Localize", typeof(Localize).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AddressBlockBase_DefaultDisplayName_Address_Block {
            get {
                return ResourceManager.GetString("AddressBlockBase_DefaultDisplayName_Address_Block", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_Format_Category {
            get {
                return ResourceManager.GetString("AddressBlockBase_Format_Category", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_Format_Description {
            get {
                return ResourceManager.GetString("AddressBlockBase_Format_Description", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_Format_DisplayName {
            get {
                return ResourceManager.GetString("AddressBlockBase_Format_DisplayName", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_IncludeCountry_Category {
            get {
                return ResourceManager.GetString("AddressBlockBase_IncludeCountry_Category", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_IncludeCountry_Description {
            get {
                return ResourceManager.GetString("AddressBlockBase_IncludeCountry_Description", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_IncludeCountry_DisplayName {
            get {
                return ResourceManager.GetString("AddressBlockBase_IncludeCountry_DisplayName", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_Multiline_Category {
            get {
                return ResourceManager.GetString("AddressBlockBase_Multiline_Category", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_Multiline_Description {
            get {
                return ResourceManager.GetString("AddressBlockBase_Multiline_Description", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_Multiline_DisplayName {
            get {
                return ResourceManager.GetString("AddressBlockBase_Multiline_DisplayName", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_SinglelineFieldSeparator_Category {
            get {
                return ResourceManager.GetString("AddressBlockBase_SinglelineFieldSeparator_Category", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_SinglelineFieldSeparator_Description {
            get {
                return ResourceManager.GetString("AddressBlockBase_SinglelineFieldSeparator_Description", resourceCulture);
            }
        }
        
        internal static string AddressBlockBase_SinglelineFieldSeparator_DisplayName {
            get {
                return ResourceManager.GetString("AddressBlockBase_SinglelineFieldSeparator_DisplayName", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Case_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_Case_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Case_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_Case_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_DefaultValue_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_DefaultValue_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_DefaultValue_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_DefaultValue_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_DefaultValue_DisplayName {
            get {
                return ResourceManager.GetString("ADFieldBase_DefaultValue_DisplayName", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Field_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_Field_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Field_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_Field_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Field_DisplayName {
            get {
                return ResourceManager.GetString("ADFieldBase_Field_DisplayName", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Format_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_Format_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Format_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_Format_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_HideIfBlank_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_HideIfBlank_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_HideIfBlank_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_HideIfBlank_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_HideIfBlank_DisplayName {
            get {
                return ResourceManager.GetString("ADFieldBase_HideIfBlank_DisplayName", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_LineBreakReplacement_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_LineBreakReplacement_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_LineBreakReplacement_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_LineBreakReplacement_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_LineBreakReplacement_DisplayName {
            get {
                return ResourceManager.GetString("ADFieldBase_LineBreakReplacement_DisplayName", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_OutputIfEmpty_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_OutputIfEmpty_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_OutputIfEmpty_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_OutputIfEmpty_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_OutputIfEmpty_DisplayName {
            get {
                return ResourceManager.GetString("ADFieldBase_OutputIfEmpty_DisplayName", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Prefix_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_Prefix_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Prefix_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_Prefix_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_PrefixStyle_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_PrefixStyle_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_PrefixStyle_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_PrefixStyle_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_PrefixStyle_DisplayName {
            get {
                return ResourceManager.GetString("ADFieldBase_PrefixStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Suffix_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_Suffix_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Suffix_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_Suffix_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_SuffixStyle_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_SuffixStyle_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_SuffixStyle_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_SuffixStyle_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_SuffixStyle_DisplayName {
            get {
                return ResourceManager.GetString("ADFieldBase_SuffixStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_TreatAsMarkup_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_TreatAsMarkup_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_TreatAsMarkup_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_TreatAsMarkup_Description", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_TreatAsMarkup_DisplayName {
            get {
                return ResourceManager.GetString("ADFieldBase_TreatAsMarkup_DisplayName", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Trim_Category {
            get {
                return ResourceManager.GetString("ADFieldBase_Trim_Category", resourceCulture);
            }
        }
        
        internal static string ADFieldBase_Trim_Description {
            get {
                return ResourceManager.GetString("ADFieldBase_Trim_Description", resourceCulture);
            }
        }
        
        internal static string ContactBlockBase_DefaultDisplayName_Contact_Block {
            get {
                return ResourceManager.GetString("ContactBlockBase_DefaultDisplayName_Contact_Block", resourceCulture);
            }
        }
        
        internal static string ContactBlockBase_Layout_Category {
            get {
                return ResourceManager.GetString("ContactBlockBase_Layout_Category", resourceCulture);
            }
        }
        
        internal static string ContactBlockBase_Layout_Description {
            get {
                return ResourceManager.GetString("ContactBlockBase_Layout_Description", resourceCulture);
            }
        }
        
        internal static string HomePageBase_DefaultDisplayName_Web_page__as_hyperlink_ {
            get {
                return ResourceManager.GetString("HomePageBase_DefaultDisplayName_Web_page__as_hyperlink_", resourceCulture);
            }
        }
        
        internal static string ReplyToSenderBase_DefaultDisplayName_E_mail__as_hyperlink_ {
            get {
                return ResourceManager.GetString("ReplyToSenderBase_DefaultDisplayName_E_mail__as_hyperlink_", resourceCulture);
            }
        }
        
        internal static string ReplyToSenderBase_ReplyToSenderBase_Click_to_send_email_to_ {
            get {
                return ResourceManager.GetString("ReplyToSenderBase_ReplyToSenderBase_Click_to_send_email_to_", resourceCulture);
            }
        }
    }
}
