namespace Melmeto.Data.Templates.Resources {
    internal partial class Localize {

        internal static string MailRulesImprint_MessageDate_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageDate_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageDate_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageDate_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageDate_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageDate_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageFrom_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageFrom_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageFrom_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageFrom_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageFrom_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageFrom_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageHasAttachment_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageHasAttachment_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageHasAttachment_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageHasAttachment_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageHasAttachment_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageHasAttachment_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageHeaders_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageHeaders_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageHeaders_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageHeaders_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageHeaders_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageHeaders_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageRecipients_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageRecipients_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageRecipients_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageRecipients_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageRecipients_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageRecipients_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageSender_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageSender_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageSender_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageSender_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageSender_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageSender_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageSentOnBehalfOf_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageSentOnBehalfOf_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageSentOnBehalfOf_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageSentOnBehalfOf_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageSentOnBehalfOf_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageSentOnBehalfOf_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageSubject_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageSubject_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageSubject_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageSubject_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageSubject_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageSubject_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageToRecipients_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageToRecipients_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageToRecipients_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageToRecipients_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_MessageToRecipients_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_MessageToRecipients_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Mobile_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_Mobile_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Mobile_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_Mobile_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Mobile_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_Mobile_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Mobile_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_Mobile_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Notes_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_Notes_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Notes_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_Notes_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Notes_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_Notes_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Notes_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_Notes_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Office_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_Office_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Office_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_Office_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Office_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_Office_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Office_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_Office_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherFax_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherFax_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherFax_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherFax_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherFax_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherFax_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherFax_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherFax_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherHomePhone_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherHomePhone_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherHomePhone_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherHomePhone_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherHomePhone_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherHomePhone_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherHomePhone_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherHomePhone_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherIpPhone_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherIpPhone_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherIpPhone_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherIpPhone_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherIpPhone_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherIpPhone_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherIpPhone_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherIpPhone_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherMobile_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherMobile_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherMobile_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherMobile_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherMobile_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherMobile_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherMobile_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherMobile_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherPager_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherPager_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherPager_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherPager_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherPager_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherPager_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherPager_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherPager_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherTelephone_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherTelephone_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherTelephone_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherTelephone_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherTelephone_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherTelephone_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherTelephone_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherTelephone_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherWebPage_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherWebPage_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherWebPage_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherWebPage_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_OtherWebPage_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherWebPage_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_OtherWebPage_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_OtherWebPage_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Pager_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_Pager_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Pager_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_Pager_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Pager_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_Pager_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Pager_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_Pager_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_PersonalAddress_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_PersonalAddress_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_PersonalAddress_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_PersonalAddress_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_PersonalAddress_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_PersonalAddress_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_PersonalAddress_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_PersonalAddress_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_PersonalTitle_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_PersonalTitle_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_PersonalTitle_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_PersonalTitle_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_PersonalTitle_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_PersonalTitle_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_PersonalTitle_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_PersonalTitle_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Photo_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_Photo_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Photo_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_Photo_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Photo_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_Photo_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Photo_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_Photo_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_POBox_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_POBox_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_POBox_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_POBox_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_POBox_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_POBox_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_POBox_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_POBox_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_PostalAddress_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_PostalAddress_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_PostalAddress_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_PostalAddress_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_PostalAddress_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_PostalAddress_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_PostalAddress_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_PostalAddress_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerDistinguishedName_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerDistinguishedName_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerDistinguishedName_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerDistinguishedName_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerDistinguishedName_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerDistinguishedName_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerLocale_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerLocale_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerLocale_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerLocale_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerLocale_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerLocale_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerName_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerName_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerName_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerName_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerName_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerName_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerQualifiedDomainName_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerQualifiedDomainName_Category", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerQualifiedDomainName_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerQualifiedDomainName_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ServerQualifiedDomainName_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_ServerQualifiedDomainName_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_State_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_State_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_State_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_State_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_State_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_State_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_State_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_State_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_StreetAddress_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_StreetAddress_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_StreetAddress_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_StreetAddress_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_StreetAddress_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_StreetAddress_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_StreetAddress_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_StreetAddress_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Telephone_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_Telephone_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Telephone_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_Telephone_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Telephone_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_Telephone_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Telephone_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_Telephone_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ThumbnailLogo_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_ThumbnailLogo_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ThumbnailLogo_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_ThumbnailLogo_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ThumbnailLogo_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_ThumbnailLogo_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ThumbnailLogo_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_ThumbnailLogo_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ThumbnailPhoto_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_ThumbnailPhoto_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ThumbnailPhoto_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_ThumbnailPhoto_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_ThumbnailPhoto_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_ThumbnailPhoto_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_ThumbnailPhoto_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_ThumbnailPhoto_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_True_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_True_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_UseSenderAsFrom_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_UseSenderAsFrom_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_WebPage_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_WebPage_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_WebPage_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_WebPage_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_WebPage_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_WebPage_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_WebPage_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_WebPage_DisplayName", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Zip_Category {
            get {
                return ResourceManager.GetString("MailRulesImprint_Zip_Category", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Zip_Category_SMOE {
            get {
                return ResourceManager.GetString("MailRulesImprint_Zip_Category_SMOE", resourceCulture);
            }
        }

        internal static string MailRulesImprint_Zip_Description {
            get {
                return ResourceManager.GetString("MailRulesImprint_Zip_Description", resourceCulture);
            }
        }
        
        internal static string MailRulesImprint_Zip_DisplayName {
            get {
                return ResourceManager.GetString("MailRulesImprint_Zip_DisplayName", resourceCulture);
            }
        }
        
        internal static string MessageAboveSeparator_DefaultDisplayName_Original_Message_Above_Reply_Separator {
            get {
                return ResourceManager.GetString("MessageAboveSeparator_DefaultDisplayName_Original_Message_Above_Reply_Separator", resourceCulture);
            }
        }
        
        internal static string MessageAboveSeparator_Description_Content_of_the_original_message_above_reply_separator {
            get {
                return ResourceManager.GetString("MessageAboveSeparator_Description_Content_of_the_original_message_above_reply_separ" +
                        "ator", resourceCulture);
            }
        }
        
        internal static string MessageBelowSeparator_DefaultDisplayName_Original_Message_Below_Reply {
            get {
                return ResourceManager.GetString("MessageBelowSeparator_DefaultDisplayName_Original_Message_Below_Reply", resourceCulture);
            }
        }
        
        internal static string MessageBelowSeparator_Description_Content_of_the_original_message_below_reply {
            get {
                return ResourceManager.GetString("MessageBelowSeparator_Description_Content_of_the_original_message_below_reply", resourceCulture);
            }
        }
        
        internal static string MessageBelowSeparator_IncludeReplySeparator_Category {
            get {
                return ResourceManager.GetString("MessageBelowSeparator_IncludeReplySeparator_Category", resourceCulture);
            }
        }
        
        internal static string MessageBelowSeparator_IncludeReplySeparator_Description {
            get {
                return ResourceManager.GetString("MessageBelowSeparator_IncludeReplySeparator_Description", resourceCulture);
            }
        }
        
        internal static string MessageBelowSeparator_IncludeReplySeparator_DisplayName {
            get {
                return ResourceManager.GetString("MessageBelowSeparator_IncludeReplySeparator_DisplayName", resourceCulture);
            }
        }
        
        internal static string MessagePart_Category_Message {
            get {
                return ResourceManager.GetString("MessagePart_Category_Message", resourceCulture);
            }
        }
        
        internal static string NewAddressBlock_Category_Address {
            get {
                return ResourceManager.GetString("NewAddressBlock_Category_Address", resourceCulture);
            }
        }
        
        internal static string NewAddressBlock_Category_Message_Sender {
            get {
                return ResourceManager.GetString("NewAddressBlock_Category_Message_Sender", resourceCulture);
            }
        }

        internal static string NewAddressBlock_Category_Message_Sender_SMOE {
            get {
                return ResourceManager.GetString("NewAddressBlock_Category_Message_Sender_SMOE", resourceCulture);
            }
        }

        internal static string NewADField_Category_Message_Sender {
            get {
                return ResourceManager.GetString("NewADField_Category_Message_Sender", resourceCulture);
            }
        }

        internal static string NewADField_Category_Message_Sender_SMOE {
            get {
                return ResourceManager.GetString("NewADField_Category_Message_Sender_SMOE", resourceCulture);
            }
        }

        internal static string NewADField_Category_Other_AD_Fields {
            get {
                return ResourceManager.GetString("NewADField_Category_Other_AD_Fields", resourceCulture);
            }
        }
        
        internal static string NewADField_Description_Represents_custom_field_from_the_AD {
            get {
                return ResourceManager.GetString("NewADField_Description_Represents_custom_field_from_the_AD", resourceCulture);
            }
        }
        
        internal static string NewADField_TheDefaultDisplayName_Sender_AD_Field {
            get {
                return ResourceManager.GetString("NewADField_TheDefaultDisplayName_Sender_AD_Field", resourceCulture);
            }
        }
        
        internal static string NewContactBlock_Category_General {
            get {
                return ResourceManager.GetString("NewContactBlock_Category_General", resourceCulture);
            }
        }
        
        internal static string NewContactBlock_Category_Message_Sender {
            get {
                return ResourceManager.GetString("NewContactBlock_Category_Message_Sender", resourceCulture);
            }
        }

        internal static string NewContactBlock_Category_Message_Sender_SMOE {
            get {
                return ResourceManager.GetString("NewContactBlock_Category_Message_Sender_SMOE", resourceCulture);
            }
        }

        internal static string NewContactBlock_Description_Smart_Table_containing_contact_numbers_and_email_address_with_labels_and_several_layout_options_ {
            get {
                return ResourceManager.GetString("NewContactBlock_Description_Smart_Table_containing_contact_numbers_and_email_addre" +
                        "ss_with_labels_and_several_layout_options_", resourceCulture);
            }
        }
        
        internal static string NewHomePage_Category_General {
            get {
                return ResourceManager.GetString("NewHomePage_Category_General", resourceCulture);
            }
        }
        
        internal static string NewHomePage_Category_Message_Sender {
            get {
                return ResourceManager.GetString("NewHomePage_Category_Message_Sender", resourceCulture);
            }
        }

        internal static string NewHomePage_Category_Message_Sender_SMOE {
            get {
                return ResourceManager.GetString("NewHomePage_Category_Message_Sender_SMOE", resourceCulture);
            }
        }

        internal static string NewPolicyTitle {
            get {
                return ResourceManager.GetString("NewPolicyTitle", resourceCulture);
            }
        }
        
        internal static string NewReplyToManager_Category_Message_Sender {
            get {
                return ResourceManager.GetString("NewReplyToManager_Category_Message_Sender", resourceCulture);
            }
        }

        internal static string NewReplyToManager_Category_Message_Sender_SMOE {
            get {
                return ResourceManager.GetString("NewReplyToManager_Category_Message_Sender_SMOE", resourceCulture);
            }
        }

        internal static string NewReplyToManager_Category_Organization {
            get {
                return ResourceManager.GetString("NewReplyToManager_Category_Organization", resourceCulture);
            }
        }
        
        internal static string NewReplyToManager_Description_The_Manager_s_E_mail_from_the_AD_including_a_mailto__hyperlink {
            get {
                return ResourceManager.GetString("NewReplyToManager_Description_The_Manager_s_E_mail_from_the_AD_including_a_mailto_" +
                        "_hyperlink", resourceCulture);
            }
        }
        
        internal static string NewReplyToManager_TheDefaultDisplayName_Manager_s_E_mail__as_hyperlink_ {
            get {
                return ResourceManager.GetString("NewReplyToManager_TheDefaultDisplayName_Manager_s_E_mail__as_hyperlink_", resourceCulture);
            }
        }
        
        internal static string NewReplyToSender_Category_General {
            get {
                return ResourceManager.GetString("NewReplyToSender_Category_General", resourceCulture);
            }
        }
        
        internal static string NewReplyToSender_Category_Message_Sender {
            get {
                return ResourceManager.GetString("NewReplyToSender_Category_Message_Sender", resourceCulture);
            }
        }

        internal static string NewReplyToSender_Category_Message_Sender_SMOE {
            get {
                return ResourceManager.GetString("NewReplyToSender_Category_Message_Sender_SMOE", resourceCulture);
            }
        }
    }
}
