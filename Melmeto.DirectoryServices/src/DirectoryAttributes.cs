/*
 * Holds the attribute names used to read entry properties and to build LDAP filters. They are
 * static readonly fields rather than constants, so other assemblies read the values at run time
 * instead of copying them at compile time. Spelling and case vary between entries. The directory
 * matches attribute names in filters regardless of case, but any ordinal string comparison of
 * these names sees the exact spelling.
 */
namespace Melmeto.DirectoryServices
{
    public static class DirectoryAttributes
    {
        /// <summary>
        /// Account and Exchange attributes; HomeExchangeServer holds the msExchHomeServerName name,
        /// which ExchangeUser in StandardQueries also tests with its literal spelling.
        /// </summary>
        public static readonly string samAccountName = "samAccountName";
        public static readonly string HomeExchangeServer = "msExchHomeServerName";
        public static readonly string msExchDynamicDLFilter = "msExchDynamicDLFilter";
        public static readonly string msExchDynamicDLBaseDN = "msExchDynamicDLBaseDN";
        public static readonly string msExchVersion = "msExchVersion";

        public static readonly string msExchMailboxGuid = "msExchMailboxGuid";
        public static readonly string msExchMessageJournalRecipient = "msExchMessageJournalRecipient";
        public static readonly string msExchTransportRuleXml = "msExchTransportRuleXml";

        /// <summary>
        /// Names in this group are all lower case; the ones below keep mixed case.
        /// </summary>
        public static readonly string DistinguishedName = "distinguishedname";
        public static readonly string DisplayName = "displayname";
        public static readonly string Description = "description";
        public static readonly string CN = "cn";
        public static readonly string DC = "dc";
        public static readonly string ObjectGuid = "objectguid";
        public static readonly string ObjectSid = "objectsid";
        public static readonly string MemberOf = "memberof";
        public static readonly string Member = "member";
        /// <summary>
        /// StandardQueries builds its class and proxy address filters from ObjectClass and
        /// ProxyAddresses.
        /// </summary>
        public static readonly string Name = "Name";
        public static readonly string PrimaryGroupToken = "PrimaryGroupToken";
        public static readonly string ObjectClass = "ObjectClass";
        public static readonly string PrimaryGroupID = "PrimaryGroupID";
        public static readonly string ProxyAddresses = "ProxyAddresses";
        public static readonly string Mail = "Mail";
        public static readonly string MailNickname = "MailNickname";
        public static readonly string GroupType = "GroupType";
        public static readonly string OU = "ou";
        public static readonly string ThumbnailPhoto = "ThumbnailPhoto";
        public static readonly string Photo = "Photo";
        public static readonly string JpegPhoto = "JpegPhoto";
        public static readonly string ThumbnailLogo = "ThumbnailLogo";
        public static readonly string Company = "Company";
        public static readonly string TelephoneNumber = "TelephoneNumber";
        public static readonly string UserPrincipalName = "userPrincipalName";
        public static readonly string Manager = "Manager";
        public static readonly string ProfilePath = "profilePath";
        public static readonly string OOfReplyToOriginator = "oOFReplyToOriginator";
    }
}
