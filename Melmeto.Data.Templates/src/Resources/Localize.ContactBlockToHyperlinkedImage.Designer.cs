namespace Melmeto.Data.Templates.Resources {
    internal partial class Localize {

        internal static string ContactBlock_LayoutSingle_Email__ {
            get {
                return ResourceManager.GetString("ContactBlock_LayoutSingle_Email__", resourceCulture);
            }
        }
        
        internal static string ContactBlock_LayoutSingle_Fax__ {
            get {
                return ResourceManager.GetString("ContactBlock_LayoutSingle_Fax__", resourceCulture);
            }
        }
        
        internal static string ContactBlock_LayoutSingle_Mob__ {
            get {
                return ResourceManager.GetString("ContactBlock_LayoutSingle_Mob__", resourceCulture);
            }
        }
        
        internal static string ContactBlock_LayoutSingle_Tel__ {
            get {
                return ResourceManager.GetString("ContactBlock_LayoutSingle_Tel__", resourceCulture);
            }
        }
        
        internal static string ContactBlock_MobileLabel_Category {
            get {
                return ResourceManager.GetString("ContactBlock_MobileLabel_Category", resourceCulture);
            }
        }
        
        internal static string ContactBlock_MobileLabel_Description {
            get {
                return ResourceManager.GetString("ContactBlock_MobileLabel_Description", resourceCulture);
            }
        }
        
        internal static string ContactBlock_MobileLabel_DisplayName {
            get {
                return ResourceManager.GetString("ContactBlock_MobileLabel_DisplayName", resourceCulture);
            }
        }
        
        internal static string ContactBlock_TelephoneLabel_Category {
            get {
                return ResourceManager.GetString("ContactBlock_TelephoneLabel_Category", resourceCulture);
            }
        }
        
        internal static string ContactBlock_TelephoneLabel_Description {
            get {
                return ResourceManager.GetString("ContactBlock_TelephoneLabel_Description", resourceCulture);
            }
        }
        
        internal static string ContactBlock_TelephoneLabel_DisplayName {
            get {
                return ResourceManager.GetString("ContactBlock_TelephoneLabel_DisplayName", resourceCulture);
            }
        }
        
        internal static string ContactBlockBase_ContactBlockBase_Email__ {
            get {
                return ResourceManager.GetString("ContactBlockBase_ContactBlockBase_Email__", resourceCulture);
            }
        }
        
        internal static string ContactBlockBase_ContactBlockBase_Fax__ {
            get {
                return ResourceManager.GetString("ContactBlockBase_ContactBlockBase_Fax__", resourceCulture);
            }
        }
        
        internal static string ContactBlockBase_ContactBlockBase_Mobile__ {
            get {
                return ResourceManager.GetString("ContactBlockBase_ContactBlockBase_Mobile__", resourceCulture);
            }
        }
        
        internal static string ContactBlockBase_ContactBlockBase_Tel__ {
            get {
                return ResourceManager.GetString("ContactBlockBase_ContactBlockBase_Tel__", resourceCulture);
            }
        }
        
        internal static string ContactBlockBase_ContactBlockBase_Web__ {
            get {
                return ResourceManager.GetString("ContactBlockBase_ContactBlockBase_Web__", resourceCulture);
            }
        }
        
        internal static string ContactBlockBase_DefaultDisplayName_Contact_Block {
            get {
                return ResourceManager.GetString("ContactBlockBase_DefaultDisplayName_Contact_Block", resourceCulture);
            }
        }
        
        internal static string ContactBlockLayout_MultiLine_Description {
            get {
                return ResourceManager.GetString("ContactBlockLayout_MultiLine_Description", resourceCulture);
            }
        }

        internal static string contactBlockLayout_MultiLine_Description1 {
            get {
                return ResourceManager.GetString("contactBlockLayout_MultiLine_Description1", resourceCulture);
            }
        }
        
        internal static string ContactBlockLayout_SingleLine_Description {
            get {
                return ResourceManager.GetString("ContactBlockLayout_SingleLine_Description", resourceCulture);
            }
        }

        internal static string contactBlockLayout_SingleLine_Description1 {
            get {
                return ResourceManager.GetString("contactBlockLayout_SingleLine_Description1", resourceCulture);
            }
        }
        
        internal static string ContactBlockLayout_TwoLine_Description {
            get {
                return ResourceManager.GetString("ContactBlockLayout_TwoLine_Description", resourceCulture);
            }
        }

        internal static string contactBlockLayout_TwoLine_Description1 {
            get {
                return ResourceManager.GetString("contactBlockLayout_TwoLine_Description1", resourceCulture);
            }
        }
        
        internal static string DateTimeFormat_Custom_Description {
            get {
                return ResourceManager.GetString("DateTimeFormat_Custom_Description", resourceCulture);
            }
        }
        
        internal static string DateTimeFormat_Default_Description {
            get {
                return ResourceManager.GetString("DateTimeFormat_Default_Description", resourceCulture);
            }
        }
        
        internal static string DateTimeFormat_LongDate_Description {
            get {
                return ResourceManager.GetString("DateTimeFormat_LongDate_Description", resourceCulture);
            }
        }
        
        internal static string DateTimeFormat_LongTime_Description {
            get {
                return ResourceManager.GetString("DateTimeFormat_LongTime_Description", resourceCulture);
            }
        }
        
        internal static string DateTimeFormat_ShortDate_Description {
            get {
                return ResourceManager.GetString("DateTimeFormat_ShortDate_Description", resourceCulture);
            }
        }
        
        internal static string DateTimeFormat_ShortTime_Description {
            get {
                return ResourceManager.GetString("DateTimeFormat_ShortTime_Description", resourceCulture);
            }
        }
        
        internal static string EnumChangeCase_ForceProper_Description {
            get {
                return ResourceManager.GetString("EnumChangeCase_ForceProper_Description", resourceCulture);
            }
        }
        
        internal static string EnumChangeCase_Leave_Description {
            get {
                return ResourceManager.GetString("EnumChangeCase_Leave_Description", resourceCulture);
            }
        }
        
        internal static string EnumChangeCase_MakeLower_Description {
            get {
                return ResourceManager.GetString("EnumChangeCase_MakeLower_Description", resourceCulture);
            }
        }
        
        internal static string EnumChangeCase_MakeProper_Description {
            get {
                return ResourceManager.GetString("EnumChangeCase_MakeProper_Description", resourceCulture);
            }
        }
        
        internal static string EnumChangeCase_MakeUpper_Description {
            get {
                return ResourceManager.GetString("EnumChangeCase_MakeUpper_Description", resourceCulture);
            }
        }
        
        internal static string EnumNameFormat_DisplayName_Description {
            get {
                return ResourceManager.GetString("EnumNameFormat_DisplayName_Description", resourceCulture);
            }
        }
        
        internal static string EnumNameFormat_FirstInitalLast_Description {
            get {
                return ResourceManager.GetString("EnumNameFormat_FirstInitalLast_Description", resourceCulture);
            }
        }
        
        internal static string EnumNameFormat_FirstLast_Description {
            get {
                return ResourceManager.GetString("EnumNameFormat_FirstLast_Description", resourceCulture);
            }
        }
        
        internal static string EnumNameFormat_LastFirst_Description {
            get {
                return ResourceManager.GetString("EnumNameFormat_LastFirst_Description", resourceCulture);
            }
        }
        
        internal static string EnumNameFormat_LastFirstInitial_Description {
            get {
                return ResourceManager.GetString("EnumNameFormat_LastFirstInitial_Description", resourceCulture);
            }
        }
        
        internal static string EnumTrim_Both_Description {
            get {
                return ResourceManager.GetString("EnumTrim_Both_Description", resourceCulture);
            }
        }
        
        internal static string EnumTrim_End_Description {
            get {
                return ResourceManager.GetString("EnumTrim_End_Description", resourceCulture);
            }
        }
        
        internal static string EnumTrim_None_Description {
            get {
                return ResourceManager.GetString("EnumTrim_None_Description", resourceCulture);
            }
        }
        
        internal static string EnumTrim_Start_Description {
            get {
                return ResourceManager.GetString("EnumTrim_Start_Description", resourceCulture);
            }
        }
        
        internal static string ExpandableField_Category_Dynamic_Content {
            get {
                return ResourceManager.GetString("ExpandableField_Category_Dynamic_Content", resourceCulture);
            }
        }
        
        internal static string ExpandableField_ConstantStyle_Category {
            get {
                return ResourceManager.GetString("ExpandableField_ConstantStyle_Category", resourceCulture);
            }
        }
        
        internal static string ExpandableField_ConstantStyle_Description {
            get {
                return ResourceManager.GetString("ExpandableField_ConstantStyle_Description", resourceCulture);
            }
        }
        
        internal static string ExpandableField_ConstantStyle_DisplayName {
            get {
                return ResourceManager.GetString("ExpandableField_ConstantStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string ExpandableField_ContainedProperties_Fields {
            get {
                return ResourceManager.GetString("ExpandableField_ContainedProperties_Fields", resourceCulture);
            }
        }
        
        internal static string ExpandableField_Content_Category {
            get {
                return ResourceManager.GetString("ExpandableField_Content_Category", resourceCulture);
            }
        }
        
        internal static string ExpandableField_Content_Description {
            get {
                return ResourceManager.GetString("ExpandableField_Content_Description", resourceCulture);
            }
        }
        
        internal static string ExpandableField_Content_DisplayName {
            get {
                return ResourceManager.GetString("ExpandableField_Content_DisplayName", resourceCulture);
            }
        }
        
        internal static string ExpandableField_DefaultDisplayName_Composite_Field {
            get {
                return ResourceManager.GetString("ExpandableField_DefaultDisplayName_Composite_Field", resourceCulture);
            }
        }
        
        internal static string ExpandableField_Description_A_field_that_contains_a_collection_of_text_and_or_fields {
            get {
                return ResourceManager.GetString("ExpandableField_Description_A_field_that_contains_a_collection_of_text_and_or_fields", resourceCulture);
            }
        }
        
        internal static string ExpandableField_DisplayName_Category {
            get {
                return ResourceManager.GetString("ExpandableField_DisplayName_Category", resourceCulture);
            }
        }
        
        internal static string ExpandableField_FieldStyle_Category {
            get {
                return ResourceManager.GetString("ExpandableField_FieldStyle_Category", resourceCulture);
            }
        }
        
        internal static string ExpandableField_FieldStyle_Description {
            get {
                return ResourceManager.GetString("ExpandableField_FieldStyle_Description", resourceCulture);
            }
        }
        
        internal static string ExpandableField_FieldStyle_DisplayName {
            get {
                return ResourceManager.GetString("ExpandableField_FieldStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string ExpandableField_RenderAsBlock_Category {
            get {
                return ResourceManager.GetString("ExpandableField_RenderAsBlock_Category", resourceCulture);
            }
        }
        
        internal static string ExpandableField_RenderAsBlock_Description {
            get {
                return ResourceManager.GetString("ExpandableField_RenderAsBlock_Description", resourceCulture);
            }
        }
        
        internal static string ExpandableField_RenderAsBlock_DisplayName {
            get {
                return ResourceManager.GetString("ExpandableField_RenderAsBlock_DisplayName", resourceCulture);
            }
        }
        
        internal static string ExpandableField_TreatConstantsAsMarkup_Category {
            get {
                return ResourceManager.GetString("ExpandableField_TreatConstantsAsMarkup_Category", resourceCulture);
            }
        }
        
        internal static string ExpandableField_TreatConstantsAsMarkup_Description {
            get {
                return ResourceManager.GetString("ExpandableField_TreatConstantsAsMarkup_Description", resourceCulture);
            }
        }
        
        internal static string ExpandableField_TreatConstantsAsMarkup_DisplayName {
            get {
                return ResourceManager.GetString("ExpandableField_TreatConstantsAsMarkup_DisplayName", resourceCulture);
            }
        }
        
        internal static string FieldLayout_FieldControlsLayout_Description {
            get {
                return ResourceManager.GetString("FieldLayout_FieldControlsLayout_Description", resourceCulture);
            }
        }
        
        internal static string FieldLayout_Flowed_Description {
            get {
                return ResourceManager.GetString("FieldLayout_Flowed_Description", resourceCulture);
            }
        }
        
        internal static string FieldLayout_Grid_Description {
            get {
                return ResourceManager.GetString("FieldLayout_Grid_Description", resourceCulture);
            }
        }
        
        internal static string FieldLayout_GridLabel_Description {
            get {
                return ResourceManager.GetString("FieldLayout_GridLabel_Description", resourceCulture);
            }
        }
        
        internal static string FieldLayout_OnePerLine_Description {
            get {
                return ResourceManager.GetString("FieldLayout_OnePerLine_Description", resourceCulture);
            }
        }
        
        internal static string FileContent_Category_Dynamic_Content {
            get {
                return ResourceManager.GetString("FileContent_Category_Dynamic_Content", resourceCulture);
            }
        }
        
        internal static string FileContent_DefaultDisplayName_Content_from_file {
            get {
                return ResourceManager.GetString("FileContent_DefaultDisplayName_Content_from_file", resourceCulture);
            }
        }
        
        internal static string FileContent_Description_The_contents_of_a_file_whose_location_is_built_from_text_and_or_fields {
            get {
                return ResourceManager.GetString("FileContent_Description_The_contents_of_a_file_whose_location_is_built_from_text_and_or_fields", resourceCulture);
            }
        }
        
        internal static string FileContent_FileUrlContent_Category {
            get {
                return ResourceManager.GetString("FileContent_FileUrlContent_Category", resourceCulture);
            }
        }
        
        internal static string FileContent_FileUrlContent_Description {
            get {
                return ResourceManager.GetString("FileContent_FileUrlContent_Description", resourceCulture);
            }
        }
        
        internal static string FileContent_FileUrlContent_DisplayName {
            get {
                return ResourceManager.GetString("FileContent_FileUrlContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string FileContent_FromUri_File__0__could_not_be_located {
            get {
                return ResourceManager.GetString("FileContent_FromUri_File__0__could_not_be_located", resourceCulture);
            }
        }
        
        internal static string FileContent_Render___File_location_not_specified_ {
            get {
                return ResourceManager.GetString("FileContent_Render___File_location_not_specified_", resourceCulture);
            }
        }
        
        internal static string FormatableDateFragment_CustomFormat_Category {
            get {
                return ResourceManager.GetString("FormatableDateFragment_CustomFormat_Category", resourceCulture);
            }
        }
        
        internal static string FormatableDateFragment_CustomFormat_Description {
            get {
                return ResourceManager.GetString("FormatableDateFragment_CustomFormat_Description", resourceCulture);
            }
        }
        
        internal static string FormatableDateFragment_CustomFormat_DisplayName {
            get {
                return ResourceManager.GetString("FormatableDateFragment_CustomFormat_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableDateFragment_Format_Category {
            get {
                return ResourceManager.GetString("FormatableDateFragment_Format_Category", resourceCulture);
            }
        }
        
        internal static string FormatableDateFragment_Format_Description {
            get {
                return ResourceManager.GetString("FormatableDateFragment_Format_Description", resourceCulture);
            }
        }
        
        internal static string FormatableDateFragment_Format_DisplayName {
            get {
                return ResourceManager.GetString("FormatableDateFragment_Format_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Case_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Case_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Case_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Case_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Case_DisplayName {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Case_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_DefaultValue_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_DefaultValue_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_DefaultValue_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_DefaultValue_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_DefaultValue_DisplayName {
            get {
                return ResourceManager.GetString("FormatableStringFragment_DefaultValue_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_DynamicProperties_A_string_of_text_that_appears_after_the_field__expand_for_more_properties {
            get {
                return ResourceManager.GetString("FormatableStringFragment_DynamicProperties_A_string_of_text_that_appears_after_the_field__expand_for_more_properties", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_DynamicProperties_A_string_of_text_that_appears_before_the_field__expand_for_more_properties {
            get {
                return ResourceManager.GetString("FormatableStringFragment_DynamicProperties_A_string_of_text_that_appears_before_the_field__expand_for_more_properties", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_DynamicProperties_Content {
            get {
                return ResourceManager.GetString("FormatableStringFragment_DynamicProperties_Content", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_DynamicProperties_Prefix {
            get {
                return ResourceManager.GetString("FormatableStringFragment_DynamicProperties_Prefix", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_DynamicProperties_Suffix {
            get {
                return ResourceManager.GetString("FormatableStringFragment_DynamicProperties_Suffix", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Format_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Format_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Format_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Format_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Format_DisplayName {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Format_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_HideIfBlank_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_HideIfBlank_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_HideIfBlank_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_HideIfBlank_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_HideIfBlank_DisplayName {
            get {
                return ResourceManager.GetString("FormatableStringFragment_HideIfBlank_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_LineBreakReplacement_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_LineBreakReplacement_Category", resourceCulture);
            }
        }

        internal static string FormatableStringFragment_LineBreakReplacement_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_LineBreakReplacement_Description", resourceCulture);
            }
        }

        internal static string FormatableStringFragment_LineBreakReplacement_DisplayName {
            get {
                return ResourceManager.GetString("FormatableStringFragment_LineBreakReplacement_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_OutputIfEmpty_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_OutputIfEmpty_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_OutputIfEmpty_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_OutputIfEmpty_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_OutputIfEmpty_DisplayName {
            get {
                return ResourceManager.GetString("FormatableStringFragment_OutputIfEmpty_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Prefix_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Prefix_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Prefix_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Prefix_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_PrefixStyle_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_PrefixStyle_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_PrefixStyle_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_PrefixStyle_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_PrefixStyle_DisplayName {
            get {
                return ResourceManager.GetString("FormatableStringFragment_PrefixStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Suffix_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Suffix_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Suffix_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Suffix_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_SuffixStyle_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_SuffixStyle_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_SuffixStyle_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_SuffixStyle_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_SuffixStyle_DisplayName {
            get {
                return ResourceManager.GetString("FormatableStringFragment_SuffixStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_TreatAsMarkup_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_TreatAsMarkup_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_TreatAsMarkup_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_TreatAsMarkup_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_TreatAsMarkup_DisplayName {
            get {
                return ResourceManager.GetString("FormatableStringFragment_TreatAsMarkup_DisplayName", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Trim_Category {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Trim_Category", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Trim_Description {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Trim_Description", resourceCulture);
            }
        }
        
        internal static string FormatableStringFragment_Trim_DisplayName {
            get {
                return ResourceManager.GetString("FormatableStringFragment_Trim_DisplayName", resourceCulture);
            }
        }
        
        internal static string HomePage_Category_General {
            get {
                return ResourceManager.GetString("HomePage_Category_General", resourceCulture);
            }
        }
        
        internal static string HomePage_Category_General1 {
            get {
                return ResourceManager.GetString("HomePage_Category_General1", resourceCulture);
            }
        }
        
        internal static string HomePage_Category_Message_Sender {
            get {
                return ResourceManager.GetString("HomePage_Category_Message_Sender", resourceCulture);
            }
        }
        
        internal static string HomePage_DefaultDisplayName_Web_page__as_hyperlink_ {
            get {
                return ResourceManager.GetString("HomePage_DefaultDisplayName_Web_page__as_hyperlink_", resourceCulture);
            }
        }
        
        internal static string HomePage_Description_The_Web_page_from_the_AD_including_a_hyperlink {
            get {
                return ResourceManager.GetString("HomePage_Description_The_Web_page_from_the_AD_including_a_hyperlink", resourceCulture);
            }
        }
        
        internal static string HomePageBase_DefaultDisplayName_Web_page__as_hyperlink_ {
            get {
                return ResourceManager.GetString("HomePageBase_DefaultDisplayName_Web_page__as_hyperlink_", resourceCulture);
            }
        }
        
        internal static string Hyperlink_Category_Dynamic_Content {
            get {
                return ResourceManager.GetString("Hyperlink_Category_Dynamic_Content", resourceCulture);
            }
        }
        
        internal static string Hyperlink_DefaultDisplayName_Custom_Hyperlink {
            get {
                return ResourceManager.GetString("Hyperlink_DefaultDisplayName_Custom_Hyperlink", resourceCulture);
            }
        }
        
        internal static string Hyperlink_Description_A_hyperlink_built_from_text_and_or_fields {
            get {
                return ResourceManager.GetString("Hyperlink_Description_A_hyperlink_built_from_text_and_or_fields", resourceCulture);
            }
        }
        
        internal static string Hyperlink_DynamicProperties_A_string_of_text_that_appears_after_the_field__expand_for_more_properties {
            get {
                return ResourceManager.GetString("Hyperlink_DynamicProperties_A_string_of_text_that_appears_after_the_field__expand_for_more_properties", resourceCulture);
            }
        }
        
        internal static string Hyperlink_DynamicProperties_A_string_of_text_that_appears_before_the_field__expand_for_more_properties {
            get {
                return ResourceManager.GetString("Hyperlink_DynamicProperties_A_string_of_text_that_appears_before_the_field__expand_for_more_properties", resourceCulture);
            }
        }
        
        internal static string Hyperlink_DynamicProperties_Content {
            get {
                return ResourceManager.GetString("Hyperlink_DynamicProperties_Content", resourceCulture);
            }
        }
        
        internal static string Hyperlink_DynamicProperties_Prefix {
            get {
                return ResourceManager.GetString("Hyperlink_DynamicProperties_Prefix", resourceCulture);
            }
        }
        
        internal static string Hyperlink_DynamicProperties_Suffix {
            get {
                return ResourceManager.GetString("Hyperlink_DynamicProperties_Suffix", resourceCulture);
            }
        }
        
        internal static string Hyperlink_HideIfBlank_Category {
            get {
                return ResourceManager.GetString("Hyperlink_HideIfBlank_Category", resourceCulture);
            }
        }
        
        internal static string Hyperlink_HideIfBlank_Description {
            get {
                return ResourceManager.GetString("Hyperlink_HideIfBlank_Description", resourceCulture);
            }
        }
        
        internal static string Hyperlink_HideIfBlank_DisplayName {
            get {
                return ResourceManager.GetString("Hyperlink_HideIfBlank_DisplayName", resourceCulture);
            }
        }
        
        internal static string Hyperlink_LinkContent_Category {
            get {
                return ResourceManager.GetString("Hyperlink_LinkContent_Category", resourceCulture);
            }
        }
        
        internal static string Hyperlink_LinkContent_Description {
            get {
                return ResourceManager.GetString("Hyperlink_LinkContent_Description", resourceCulture);
            }
        }
        
        internal static string Hyperlink_LinkContent_DisplayName {
            get {
                return ResourceManager.GetString("Hyperlink_LinkContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string Hyperlink_LinkTextContent_Category {
            get {
                return ResourceManager.GetString("Hyperlink_LinkTextContent_Category", resourceCulture);
            }
        }
        
        internal static string Hyperlink_LinkTextContent_Description {
            get {
                return ResourceManager.GetString("Hyperlink_LinkTextContent_Description", resourceCulture);
            }
        }
        
        internal static string Hyperlink_LinkTextContent_DisplayName {
            get {
                return ResourceManager.GetString("Hyperlink_LinkTextContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string Hyperlink_Prefix_Category {
            get {
                return ResourceManager.GetString("Hyperlink_Prefix_Category", resourceCulture);
            }
        }
        
        internal static string Hyperlink_Prefix_Description {
            get {
                return ResourceManager.GetString("Hyperlink_Prefix_Description", resourceCulture);
            }
        }
        
        internal static string Hyperlink_PrefixStyle_Category {
            get {
                return ResourceManager.GetString("Hyperlink_PrefixStyle_Category", resourceCulture);
            }
        }
        
        internal static string Hyperlink_PrefixStyle_Description {
            get {
                return ResourceManager.GetString("Hyperlink_PrefixStyle_Description", resourceCulture);
            }
        }
        
        internal static string Hyperlink_PrefixStyle_DisplayName {
            get {
                return ResourceManager.GetString("Hyperlink_PrefixStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string Hyperlink_Suffix_Category {
            get {
                return ResourceManager.GetString("Hyperlink_Suffix_Category", resourceCulture);
            }
        }
        
        internal static string Hyperlink_Suffix_Description {
            get {
                return ResourceManager.GetString("Hyperlink_Suffix_Description", resourceCulture);
            }
        }
        
        internal static string Hyperlink_SuffixStyle_Category {
            get {
                return ResourceManager.GetString("Hyperlink_SuffixStyle_Category", resourceCulture);
            }
        }
        
        internal static string Hyperlink_SuffixStyle_Description {
            get {
                return ResourceManager.GetString("Hyperlink_SuffixStyle_Description", resourceCulture);
            }
        }
        
        internal static string Hyperlink_SuffixStyle_DisplayName {
            get {
                return ResourceManager.GetString("Hyperlink_SuffixStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string Hyperlink_TitleContent_Category {
            get {
                return ResourceManager.GetString("Hyperlink_TitleContent_Category", resourceCulture);
            }
        }
        
        internal static string Hyperlink_TitleContent_Description {
            get {
                return ResourceManager.GetString("Hyperlink_TitleContent_Description", resourceCulture);
            }
        }
        
        internal static string Hyperlink_TitleContent_DisplayName {
            get {
                return ResourceManager.GetString("Hyperlink_TitleContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Align_Category {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Align_Category", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Align_Description {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Align_Description", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Align_DisplayName {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Align_DisplayName", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_AltTextContent_Category {
            get {
                return ResourceManager.GetString("HyperlinkedImage_AltTextContent_Category", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_AltTextContent_Description {
            get {
                return ResourceManager.GetString("HyperlinkedImage_AltTextContent_Description", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_AltTextContent_DisplayName {
            get {
                return ResourceManager.GetString("HyperlinkedImage_AltTextContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Border_Category {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Border_Category", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Border_Description {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Border_Description", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Border_DisplayName {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Border_DisplayName", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Category_Dynamic_Content {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Category_Dynamic_Content", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_DefaultDisplayName_Custom_Image {
            get {
                return ResourceManager.GetString("HyperlinkedImage_DefaultDisplayName_Custom_Image", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_Description_A_hyperlinked_image_built_from_text_and_or_fields {
            get {
                return ResourceManager.GetString("HyperlinkedImage_Description_A_hyperlinked_image_built_from_text_and_or_fields", resourceCulture);
            }
        }
        
        internal static string HyperlinkedImage_DoNotModifyImage_Category {
            get {
                return ResourceManager.GetString("HyperlinkedImage_DoNotModifyImage_Category", resourceCulture);
            }
        }
    }
}
