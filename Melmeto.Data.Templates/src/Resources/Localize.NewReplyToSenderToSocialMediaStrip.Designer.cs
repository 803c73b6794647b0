namespace Melmeto.Data.Templates.Resources {
    internal partial class Localize {
        
        internal static string NewReplyToSender_Description_The_E_mail_from_the_AD_including_a_mailto__hyperlink {
            get {
                return ResourceManager.GetString("NewReplyToSender_Description_The_E_mail_from_the_AD_including_a_mailto__hyperlink", resourceCulture);
            }
        }
        
        internal static string NewReplyToSender_TheDefaultDisplayName_E_mail__as_hyperlink_ {
            get {
                return ResourceManager.GetString("NewReplyToSender_TheDefaultDisplayName_E_mail__as_hyperlink_", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_Contains_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_Contains_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_DoesNotContain_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_DoesNotContain_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_DoesntEndWith_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_DoesntEndWith_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_DoesntStartWith_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_DoesntStartWith_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_EndsWith_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_EndsWith_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_IsEqual_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_IsEqual_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_IsGreaterThan_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_IsGreaterThan_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_IsLessThan_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_IsLessThan_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_IsNotEqual_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_IsNotEqual_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_IsNotGreaterThan_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_IsNotGreaterThan_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_IsNotLessThan_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_IsNotLessThan_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_IsNotPresent_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_IsNotPresent_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_IsPresent_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_IsPresent_Description", resourceCulture);
            }
        }
        
        internal static string OperatorEnum_StartsWith_Description {
            get {
                return ResourceManager.GetString("OperatorEnum_StartsWith_Description", resourceCulture);
            }
        }
        
        internal static string OriginalMessage_DefaultDisplayName_Original_Message {
            get {
                return ResourceManager.GetString("OriginalMessage_DefaultDisplayName_Original_Message", resourceCulture);
            }
        }
        
        internal static string OriginalMessage_Description_Content_of_the_original_message {
            get {
                return ResourceManager.GetString("OriginalMessage_Description_Content_of_the_original_message", resourceCulture);
            }
        }
        
        internal static string OriginalMessageMode_DoNotReplace_EnumDescription {
            get {
                return ResourceManager.GetString("OriginalMessageMode_DoNotReplace_EnumDescription", resourceCulture);
            }
        }
        
        internal static string OriginalMessageMode_Replace_EnumDescription {
            get {
                return ResourceManager.GetString("OriginalMessageMode_Replace_EnumDescription", resourceCulture);
            }
        }
        
        internal static string OtherUsersField_Category {
            get {
                return ResourceManager.GetString("OtherUsersField_Category", resourceCulture);
            }
        }
        
        internal static string OtherUsersField_Content_Category {
            get {
                return ResourceManager.GetString("OtherUsersField_Content_Category", resourceCulture);
            }
        }
        
        internal static string OtherUsersField_Content_Description {
            get {
                return ResourceManager.GetString("OtherUsersField_Content_Description", resourceCulture);
            }
        }
        
        internal static string OtherUsersField_Content_DisplayName {
            get {
                return ResourceManager.GetString("OtherUsersField_Content_DisplayName", resourceCulture);
            }
        }
        
        internal static string OtherUsersField_DefaultDisplayName {
            get {
                return ResourceManager.GetString("OtherUsersField_DefaultDisplayName", resourceCulture);
            }
        }
        
        internal static string OtherUsersFieldContent_FieldTypes_DN {
            get {
                return ResourceManager.GetString("OtherUsersFieldContent_FieldTypes_DN", resourceCulture);
            }
        }
        
        internal static string OtherUsersFieldContent_FieldTypes_Email {
            get {
                return ResourceManager.GetString("OtherUsersFieldContent_FieldTypes_Email", resourceCulture);
            }
        }
        
        internal static string OtherUsersFieldContent_FieldTypes_GUID {
            get {
                return ResourceManager.GetString("OtherUsersFieldContent_FieldTypes_GUID", resourceCulture);
            }
        }
        
        internal static string OtherUsersFieldContent_FieldTypes_SID {
            get {
                return ResourceManager.GetString("OtherUsersFieldContent_FieldTypes_SID", resourceCulture);
            }
        }
        
        internal static string PersonalBlock_Category_General {
            get {
                return ResourceManager.GetString("PersonalBlock_Category_General", resourceCulture);
            }
        }
        
        internal static string PersonalBlock_Category_Message_Sender {
            get {
                return ResourceManager.GetString("PersonalBlock_Category_Message_Sender", resourceCulture);
            }
        }
        
        internal static string PersonalBlock_Category_Message_Sender_SMOE {
            get {
                return ResourceManager.GetString("PersonalBlock_Category_Message_Sender_SMOE", resourceCulture);
            }
        }
        
        internal static string PersonalBlock_Description_A_compound_field_containing_personal_information {
            get {
                return ResourceManager.GetString("PersonalBlock_Description_A_compound_field_containing_personal_information", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_DefaultDisplayName_Personal_Block {
            get {
                return ResourceManager.GetString("PersonalBlockBase_DefaultDisplayName_Personal_Block", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_LayoutQualificator_Qualifications {
            get {
                return ResourceManager.GetString("PersonalBlockBase_LayoutQualificator_Qualifications", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_Multiline_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_Multiline_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_Multiline_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_Multiline_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_Multiline_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_Multiline_DisplayName", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_NameFormat_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_NameFormat_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_NameFormat_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_NameFormat_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_NameFormat_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_NameFormat_DisplayName", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_QualificationFieldName_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_QualificationFieldName_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_QualificationFieldName_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_QualificationFieldName_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_QualificationFieldName_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_QualificationFieldName_DisplayName", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowCompanyName_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowCompanyName_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowCompanyName_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowCompanyName_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowCompanyName_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowCompanyName_DisplayName", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowEmailAddress_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowEmailAddress_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowEmailAddress_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowEmailAddress_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowEmailAddress_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowEmailAddress_DisplayName", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowJobTitle_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowJobTitle_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowJobTitle_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowJobTitle_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowJobTitle_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowJobTitle_DisplayName", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowMobile_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowMobile_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowMobile_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowMobile_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowMobile_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowMobile_DisplayName", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowName_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowName_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowName_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowName_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowName_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowName_DisplayName", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowQualifications_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowQualifications_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowQualifications_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowQualifications_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_ShowQualifications_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_ShowQualifications_DisplayName", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_SingleLine_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_SingleLine_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_SingleLine_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_SingleLine_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_SingleLine_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_SingleLine_DisplayName", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_SinglelineFieldSeparator_Category {
            get {
                return ResourceManager.GetString("PersonalBlockBase_SinglelineFieldSeparator_Category", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_SinglelineFieldSeparator_Description {
            get {
                return ResourceManager.GetString("PersonalBlockBase_SinglelineFieldSeparator_Description", resourceCulture);
            }
        }
        
        internal static string PersonalBlockBase_SinglelineFieldSeparator_DisplayName {
            get {
                return ResourceManager.GetString("PersonalBlockBase_SinglelineFieldSeparator_DisplayName", resourceCulture);
            }
        }
        
        internal static string QrLoCode_AltTextContent_Category {
            get {
                return ResourceManager.GetString("QrLoCode_AltTextContent_Category", resourceCulture);
            }
        }
        
        internal static string QrLoCode_AltTextContent_Description {
            get {
                return ResourceManager.GetString("QrLoCode_AltTextContent_Description", resourceCulture);
            }
        }
        
        internal static string QrLoCode_AltTextContent_DisplayName {
            get {
                return ResourceManager.GetString("QrLoCode_AltTextContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Category_Dynamic_Content {
            get {
                return ResourceManager.GetString("QrLoCode_Category_Dynamic_Content", resourceCulture);
            }
        }
        
        internal static string QrLoCode_DefaultDisplayName {
            get {
                return ResourceManager.GetString("QrLoCode_DefaultDisplayName", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Description_A_QrCode_image_built_from_text_and_or_fields {
            get {
                return ResourceManager.GetString("QrLoCode_Description_A_QrCode_image_built_from_text_and_or_fields", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Height_Description {
            get {
                return ResourceManager.GetString("QrLoCode_Height_Description", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Height_Name {
            get {
                return ResourceManager.GetString("QrLoCode_Height_Name", resourceCulture);
            }
        }
        
        internal static string QrLoCode_LinkContent_Category {
            get {
                return ResourceManager.GetString("QrLoCode_LinkContent_Category", resourceCulture);
            }
        }
        
        internal static string QrLoCode_LinkContent_DisplayName {
            get {
                return ResourceManager.GetString("QrLoCode_LinkContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string QrLoCode_LinkTextContent_Category {
            get {
                return ResourceManager.GetString("QrLoCode_LinkTextContent_Category", resourceCulture);
            }
        }
        
        internal static string QrLoCode_LogoImageUrlContent_Category {
            get {
                return ResourceManager.GetString("QrLoCode_LogoImageUrlContent_Category", resourceCulture);
            }
        }
        
        internal static string QrLoCode_LogoImageUrlContent_Description {
            get {
                return ResourceManager.GetString("QrLoCode_LogoImageUrlContent_Description", resourceCulture);
            }
        }
        
        internal static string QrLoCode_LogoImageUrlContent_DisplayName {
            get {
                return ResourceManager.GetString("QrLoCode_LogoImageUrlContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Padding_Bottom_Description {
            get {
                return ResourceManager.GetString("QrLoCode_Padding_Bottom_Description", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Padding_Bottom_Name {
            get {
                return ResourceManager.GetString("QrLoCode_Padding_Bottom_Name", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Padding_Left_Description {
            get {
                return ResourceManager.GetString("QrLoCode_Padding_Left_Description", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Padding_Left_Name {
            get {
                return ResourceManager.GetString("QrLoCode_Padding_Left_Name", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Padding_Right_Description {
            get {
                return ResourceManager.GetString("QrLoCode_Padding_Right_Description", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Padding_Right_Name {
            get {
                return ResourceManager.GetString("QrLoCode_Padding_Right_Name", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Padding_Top_Description {
            get {
                return ResourceManager.GetString("QrLoCode_Padding_Top_Description", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Padding_Top_Name {
            get {
                return ResourceManager.GetString("QrLoCode_Padding_Top_Name", resourceCulture);
            }
        }
        
        internal static string QrLoCode_QrLoCodeSpec_Category {
            get {
                return ResourceManager.GetString("QrLoCode_QrLoCodeSpec_Category", resourceCulture);
            }
        }
        
        internal static string QrLoCode_QrLoCodeSpec_Description {
            get {
                return ResourceManager.GetString("QrLoCode_QrLoCodeSpec_Description", resourceCulture);
            }
        }
        
        internal static string QrLoCode_QrLoCodeSpec_DisplayName {
            get {
                return ResourceManager.GetString("QrLoCode_QrLoCodeSpec_DisplayName", resourceCulture);
            }
        }
        
        internal static string QrLoCode_TitleContent_Category {
            get {
                return ResourceManager.GetString("QrLoCode_TitleContent_Category", resourceCulture);
            }
        }
        
        internal static string QrLoCode_TitleContent_Description {
            get {
                return ResourceManager.GetString("QrLoCode_TitleContent_Description", resourceCulture);
            }
        }
        
        internal static string QrLoCode_TitleContent_DisplayName {
            get {
                return ResourceManager.GetString("QrLoCode_TitleContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Width_Description {
            get {
                return ResourceManager.GetString("QrLoCode_Width_Description", resourceCulture);
            }
        }
        
        internal static string QrLoCode_Width_Name {
            get {
                return ResourceManager.GetString("QrLoCode_Width_Name", resourceCulture);
            }
        }
        
        internal static string QrLoCodeFullSpecification_ToString {
            get {
                return ResourceManager.GetString("QrLoCodeFullSpecification_ToString", resourceCulture);
            }
        }
        
        internal static string ReplaceableFragment_CharacterStyle_Category {
            get {
                return ResourceManager.GetString("ReplaceableFragment_CharacterStyle_Category", resourceCulture);
            }
        }
        
        internal static string ReplaceableFragment_CharacterStyle_Description {
            get {
                return ResourceManager.GetString("ReplaceableFragment_CharacterStyle_Description", resourceCulture);
            }
        }
        
        internal static string ReplaceableFragment_CharacterStyle_DisplayName {
            get {
                return ResourceManager.GetString("ReplaceableFragment_CharacterStyle_DisplayName", resourceCulture);
            }
        }
        
        internal static string ReplaceableFragment_CustomLayout_Category {
            get {
                return ResourceManager.GetString("ReplaceableFragment_CustomLayout_Category", resourceCulture);
            }
        }
        
        internal static string ReplaceableFragment_CustomLayout_Description {
            get {
                return ResourceManager.GetString("ReplaceableFragment_CustomLayout_Description", resourceCulture);
            }
        }
        
        internal static string ReplaceableFragment_CustomLayout_DisplayName {
            get {
                return ResourceManager.GetString("ReplaceableFragment_CustomLayout_DisplayName", resourceCulture);
            }
        }
        
        internal static string ReplyToManager_Category_Message_Sender {
            get {
                return ResourceManager.GetString("ReplyToManager_Category_Message_Sender", resourceCulture);
            }
        }
        
        internal static string ReplyToManager_Category_Organization {
            get {
                return ResourceManager.GetString("ReplyToManager_Category_Organization", resourceCulture);
            }
        }
        
        internal static string ReplyToManager_DefaultDisplayName_Manager_s_E_mail__as_hyperlink_ {
            get {
                return ResourceManager.GetString("ReplyToManager_DefaultDisplayName_Manager_s_E_mail__as_hyperlink_", resourceCulture);
            }
        }
        
        internal static string ReplyToManager_Description_The_Manager_s_E_mail_from_the_AD_including_a_mailto__hyperlink {
            get {
                return ResourceManager.GetString("ReplyToManager_Description_The_Manager_s_E_mail_from_the_AD_including_a_mailto__hyperlink", resourceCulture);
            }
        }
        
        internal static string ReplyToManager_ReplyToManager_Click_to_send_email_to_ {
            get {
                return ResourceManager.GetString("ReplyToManager_ReplyToManager_Click_to_send_email_to_", resourceCulture);
            }
        }
        
        internal static string ReplyToSender_Category_General {
            get {
                return ResourceManager.GetString("ReplyToSender_Category_General", resourceCulture);
            }
        }
        
        internal static string ReplyToSender_Category_Message_Sender {
            get {
                return ResourceManager.GetString("ReplyToSender_Category_Message_Sender", resourceCulture);
            }
        }
        
        internal static string ReplyToSender_DefaultDisplayName_E_mail__as_hyperlink_ {
            get {
                return ResourceManager.GetString("ReplyToSender_DefaultDisplayName_E_mail__as_hyperlink_", resourceCulture);
            }
        }
        
        internal static string ReplyToSender_Description_The_E_mail_from_the_AD_including_a_mailto__hyperlink {
            get {
                return ResourceManager.GetString("ReplyToSender_Description_The_E_mail_from_the_AD_including_a_mailto__hyperlink", resourceCulture);
            }
        }
        
        internal static string ReplyToSender_ReplyToSender_Click_to_send_email_to_ {
            get {
                return ResourceManager.GetString("ReplyToSender_ReplyToSender_Click_to_send_email_to_", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_AltTextContent_Category {
            get {
                return ResourceManager.GetString("RotatingBannerAd_AltTextContent_Category", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_AltTextContent_Description {
            get {
                return ResourceManager.GetString("RotatingBannerAd_AltTextContent_Description", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_AltTextContent_DisplayName {
            get {
                return ResourceManager.GetString("RotatingBannerAd_AltTextContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_Category_Dynamic_Content {
            get {
                return ResourceManager.GetString("RotatingBannerAd_Category_Dynamic_Content", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_DefaultDisplayName_Rotating_Banner_Ad {
            get {
                return ResourceManager.GetString("RotatingBannerAd_DefaultDisplayName_Rotating_Banner_Ad", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_Description_Selects_one_image_on_a_rotational_basis_from_a_folder_containing_a_collection_of_images {
            get {
                return ResourceManager.GetString("RotatingBannerAd_Description_Selects_one_image_on_a_rotational_basis_from_a_folder_" +
                        "containing_a_collection_of_images", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_ExportPayload_Cannot_export_the_Rotating_Banner_Ad_folder_contents_from__0__as_this_specifies_a_non_constant_value__Continue_ {
            get {
                return ResourceManager.GetString("RotatingBannerAd_ExportPayload_Cannot_export_the_Rotating_Banner_Ad_folder_contents" +
                        "_from__0__as_this_specifies_a_non_constant_value__Continue_", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_FolderUrlContent_Category {
            get {
                return ResourceManager.GetString("RotatingBannerAd_FolderUrlContent_Category", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_FolderUrlContent_Description {
            get {
                return ResourceManager.GetString("RotatingBannerAd_FolderUrlContent_Description", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_FolderUrlContent_DisplayName {
            get {
                return ResourceManager.GetString("RotatingBannerAd_FolderUrlContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_ImageLinkContent_Category {
            get {
                return ResourceManager.GetString("RotatingBannerAd_ImageLinkContent_Category", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_ImageLinkContent_Description {
            get {
                return ResourceManager.GetString("RotatingBannerAd_ImageLinkContent_Description", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_ImageLinkContent_DisplayName {
            get {
                return ResourceManager.GetString("RotatingBannerAd_ImageLinkContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_ImageTitleContent_Category {
            get {
                return ResourceManager.GetString("RotatingBannerAd_ImageTitleContent_Category", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_ImageTitleContent_Description {
            get {
                return ResourceManager.GetString("RotatingBannerAd_ImageTitleContent_Description", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_ImageTitleContent_DisplayName {
            get {
                return ResourceManager.GetString("RotatingBannerAd_ImageTitleContent_DisplayName", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_Indexer_Category {
            get {
                return ResourceManager.GetString("RotatingBannerAd_Indexer_Category", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_Indexer_Description {
            get {
                return ResourceManager.GetString("RotatingBannerAd_Indexer_Description", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_Indexer_DisplayName {
            get {
                return ResourceManager.GetString("RotatingBannerAd_Indexer_DisplayName", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_Pattern_Category {
            get {
                return ResourceManager.GetString("RotatingBannerAd_Pattern_Category", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_Pattern_Description {
            get {
                return ResourceManager.GetString("RotatingBannerAd_Pattern_Description", resourceCulture);
            }
        }
        
        internal static string RotatingBannerAd_Pattern_DisplayName {
            get {
                return ResourceManager.GetString("RotatingBannerAd_Pattern_DisplayName", resourceCulture);
            }
        }
        
        internal static string RssFeed_BrowserId_Category {
            get {
                return ResourceManager.GetString("RssFeed_BrowserId_Category", resourceCulture);
            }
        }
        
        internal static string RssFeed_BrowserId_Description {
            get {
                return ResourceManager.GetString("RssFeed_BrowserId_Description", resourceCulture);
            }
        }
        
        internal static string RssFeed_BrowserId_DisplayName {
            get {
                return ResourceManager.GetString("RssFeed_BrowserId_DisplayName", resourceCulture);
            }
        }
        
        internal static string RssFeed_Category_Dynamic_Content {
            get {
                return ResourceManager.GetString("RssFeed_Category_Dynamic_Content", resourceCulture);
            }
        }
        
        internal static string RssFeed_Channel_Category {
            get {
                return ResourceManager.GetString("RssFeed_Channel_Category", resourceCulture);
            }
        }
        
        internal static string RssFeed_Channel_Description {
            get {
                return ResourceManager.GetString("RssFeed_Channel_Description", resourceCulture);
            }
        }
        
        internal static string RssFeed_Channel_DisplayName {
            get {
                return ResourceManager.GetString("RssFeed_Channel_DisplayName", resourceCulture);
            }
        }
        
        internal static string RssFeed_Content_Category {
            get {
                return ResourceManager.GetString("RssFeed_Content_Category", resourceCulture);
            }
        }
        
        internal static string RssFeed_Content_Description {
            get {
                return ResourceManager.GetString("RssFeed_Content_Description", resourceCulture);
            }
        }
        
        internal static string RssFeed_Content_DisplayName {
            get {
                return ResourceManager.GetString("RssFeed_Content_DisplayName", resourceCulture);
            }
        }
        
        internal static string RssFeed_DefaultDisplayName_RSS_Feed {
            get {
                return ResourceManager.GetString("RssFeed_DefaultDisplayName_RSS_Feed", resourceCulture);
            }
        }
        
        internal static string RssFeed_Description_Selects_one_RSS_item_on_a_rotational_basis_from_a_specified_RSS_feed_ {
            get {
                return ResourceManager.GetString("RssFeed_Description_Selects_one_RSS_item_on_a_rotational_basis_from_a_specified_RSS" +
                        "_feed_", resourceCulture);
            }
        }
        
        internal static string RssFeed_Item_Category {
            get {
                return ResourceManager.GetString("RssFeed_Item_Category", resourceCulture);
            }
        }
        
        internal static string RssFeed_Item_Description {
            get {
                return ResourceManager.GetString("RssFeed_Item_Description", resourceCulture);
            }
        }
        
        internal static string RssFeed_Item_DisplayName {
            get {
                return ResourceManager.GetString("RssFeed_Item_DisplayName", resourceCulture);
            }
        }
        
        internal static string RssFeed_ItemLayout_Category {
            get {
                return ResourceManager.GetString("RssFeed_ItemLayout_Category", resourceCulture);
            }
        }
        
        internal static string RssFeed_ItemLayout_Description {
            get {
                return ResourceManager.GetString("RssFeed_ItemLayout_Description", resourceCulture);
            }
        }
        
        internal static string RssFeed_ItemLayout_DisplayName {
            get {
                return ResourceManager.GetString("RssFeed_ItemLayout_DisplayName", resourceCulture);
            }
        }
        
        internal static string RssFeed_Url_Category {
            get {
                return ResourceManager.GetString("RssFeed_Url_Category", resourceCulture);
            }
        }
        
        internal static string RssFeed_Url_Description {
            get {
                return ResourceManager.GetString("RssFeed_Url_Description", resourceCulture);
            }
        }
        
        internal static string RssFeed_Url_DisplayName {
            get {
                return ResourceManager.GetString("RssFeed_Url_DisplayName", resourceCulture);
            }
        }
        
        internal static string RssHyperlink_Category_RSS_Item_Fields {
            get {
                return ResourceManager.GetString("RssHyperlink_Category_RSS_Item_Fields", resourceCulture);
            }
        }
        
        internal static string RssHyperlink_DefaultDisplayName_RSS_Title__as_hyperlink_ {
            get {
                return ResourceManager.GetString("RssHyperlink_DefaultDisplayName_RSS_Title__as_hyperlink_", resourceCulture);
            }
        }
        
        internal static string RssHyperlink_Description_The_Title_of_the_RSS_item_as_a_hyperlink {
            get {
                return ResourceManager.GetString("RssHyperlink_Description_The_Title_of_the_RSS_item_as_a_hyperlink", resourceCulture);
            }
        }
        
        internal static string SocialMediaStrip_Category_Dynamic_Content {
            get {
                return ResourceManager.GetString("SocialMediaStrip_Category_Dynamic_Content", resourceCulture);
            }
        }
        
        internal static string SocialMediaStrip_DefaultDisplayName_Social_Media_Strip {
            get {
                return ResourceManager.GetString("SocialMediaStrip_DefaultDisplayName_Social_Media_Strip", resourceCulture);
            }
        }
        
        internal static string SocialMediaStrip_Description_Social_media_links__pre_loaded_with_Facebook__Linked_In__Twitter_and_YouTube_ {
            get {
                return ResourceManager.GetString("SocialMediaStrip_Description_Social_media_links__pre_loaded_with_Facebook__Linked_In" +
                        "__Twitter_and_YouTube_", resourceCulture);
            }
        }
    }
}
