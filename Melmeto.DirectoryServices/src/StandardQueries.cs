/*
 * Builds LDAP filter strings in the bracketed prefix notation of RFC 4515, from single tests up to
 * composed account filters. The simple builders wrap one attribute test in brackets, and NOT, OR
 * and AND wrap filters that are already bracketed. The properties compose these pieces. Caller
 * values pass through LocalDirectoryEntrySet.EscapeForLDAPQuery, except in ObjectsOfClass and
 * HasAttribute, which insert their argument unchanged, and ObjectWithGuid, which writes its own
 * escapes.
 */
using System;
using System.DirectoryServices;
using System.Text;

namespace Melmeto.DirectoryServices
{
    public static class StandardQueries
    {
        public static string ObjectsOfClass(string objectClass)
        {
            return string.Format("({0}={1})", DirectoryAttributes.ObjectClass, objectClass);
        }
        public static string ObjectWithGuid(Guid objectGuid)
        {
            // Each of the 16 bytes, in ToByteArray order where the first three fields are
            // little-endian, becomes a backslash and two hex digits, so the filter matches a
            // binary objectGUID byte for byte; byte 0x0A becomes \0A.
            byte[] Guid = objectGuid.ToByteArray();
            StringBuilder builder = new StringBuilder();
            foreach (byte b in Guid)
            {
                builder.Append("\\");
                builder.Append(b.ToString("X2"));
            }
            return String.Format("({0}={1})", DirectoryAttributes.ObjectGuid, builder.ToString());
        }
        public static string ProxyAddressOwner(string mailAddress)
        {
            return string.Format("({0}=smtp:{1})", DirectoryAttributes.ProxyAddresses, LocalDirectoryEntrySet.EscapeForLDAPQuery(mailAddress, true));
        }
        public static string HasAttribute(string attributeName)
        {
            return string.Format("({0}=*)", attributeName);
        }
        public static string HasAttributeValue(string attributeName, string attributeValue)
        {
            return string.Format("({0}={1})", attributeName, LocalDirectoryEntrySet.EscapeForLDAPQuery(attributeValue, true));
        }
        public static string Containers
        {
            // Gives (|(ObjectClass=container)(ObjectClass=organizationalunit)).
            get { return OR(ObjectsOfClass(ObjectTypeNames.Container), ObjectsOfClass(ObjectTypeNames.OrganizationalUnit)); }
        }
        public static string ContainersOrBuiltin 
        { 
            // OR takes two filters, so the third class is added by nesting, giving
            // (|(|(...)(...))(...)).
            get { return OR(OR(ObjectsOfClass(ObjectTypeNames.Container), ObjectsOfClass(ObjectTypeNames.OrganizationalUnit)), ObjectsOfClass(ObjectTypeNames.Builtin)); }
        }
        public static string ContainersOrDomains
        {
            get { return OR(OR(ObjectsOfClass(ObjectTypeNames.Container), ObjectsOfClass(ObjectTypeNames.OrganizationalUnit)), ObjectsOfClass(ObjectTypeNames.Domain)); }
        }
        public static string Computers
        {
            get { return ObjectsOfClass(ObjectTypeNames.Computer); }
        }
        public static string ObjectWithDistinguishedName(string distinguishedName)
        {
            return String.Format("({0}={1})", DirectoryAttributes.DistinguishedName, LocalDirectoryEntrySet.EscapeForLDAPQuery(distinguishedName, true));
        }
        public static string ObjectWithCN(string cn)
        {
            return "(" + DirectoryAttributes.CN + "=" + LocalDirectoryEntrySet.EscapeForLDAPQuery(cn, true) + ")";
        }
        public static string ObjectsGreaterThanCN(string cn)
        {
            // LDAP filters have only <= and >=, so a strict greater-than is the negation of <=;
            // "m" gives (!(cn<=m)).
            return "(!(" + DirectoryAttributes.CN + "<=" + LocalDirectoryEntrySet.EscapeForLDAPQuery(cn, true) + "))";
        }
        public static string ObjectsLessThanCN(string cn)
        {
            // Likewise, strictly less than is the negation of >=.
            return "(!(" + DirectoryAttributes.CN + ">=" + LocalDirectoryEntrySet.EscapeForLDAPQuery(cn, true) + "))";
        }
        public static string ObjectWithMailAddress(string mailAddress)
        {
            // Equivalent to ProxyAddressOwner except for the case of the attribute name.
            return String.Format("(proxyAddresses=smtp:{0})", LocalDirectoryEntrySet.EscapeForLDAPQuery(mailAddress, true));
        }
        /// <summary>
        /// The argument is a bracketed filter, as the other queries here give.
        /// </summary>
        public static string NOT(string Query)
        {
            return "(!" + Query + ")";
        }
        public static string OR(string Query1, string Query2)
        {
            // Joins exactly two filters, and callers nest calls for more operands; operands are
            // concatenated unchecked, so each must already be bracketed.
            return "(|" + Query1 + Query2 + ")";
        }
        public static string AND(string Query1, string Query2)
        {
            return "(&" + Query1 + Query2 + ")";
        }
        public static string ShowInAddressBook
        {
            get { return "(showInAddressBook=*)"; }
        }
        public static string MailRulesUser
        {
            // Matches mail-enabled users, contacts or groups; StoreRulesUser builds the identical
            // filter.
            get { return AND(MailEnabled, OR(OR(Users, Contacts), Groups)); }
        }
        public static string StoreRulesUser
        {
            get { return AND(MailEnabled, OR(OR(Users, Contacts), Groups)); }
        }
        public static string SignatureManagerUser
        {
            // The nested ANDs require a samaccountname, a user that is not a computer, not
            // disabled, not named IUSR_ or IWAM_, not a SystemMailbox and not a critical system
            // object.
            get { return AND(HasLogon, AND(Users, AND(NOT(Disabled), AND(NOT(IISUser), AND(NOT(SystemMailbox), NOT(IsCriticalSystemObject)))))); }
        }
        public static string IISUser
        {
            get { return "(|(cn=IUSR_*)(cn=IWAM_*))"; }
        }
        public static string IsCriticalSystemObject
        {
            get { return "(isCriticalSystemObject=TRUE)"; }
        }
        public static string ExchangeUser
        {
            get { return AND(SignatureManagerUser, "(msExchHomeServerName=*)"); }
        }
        public static string Disabled
        {
            // Uses the bitwise-AND matching rule, so it matches when the bit with value 2 is set
            // in UserAccountControl, whatever the other bits are.
            get { return "(UserAccountControl:1.2.840.113556.1.4.803:=2)"; }
        }
        public static string MailEnabled
        {
            // Testing mail alone would include system mailboxes, so they are excluded here and in
            // every filter built on MailEnabled.
            get { return AND("(mail=*)", NOT(SystemMailbox)); }
        }
        public static string HasLogon
        {
            get { return "(samaccountname=*)"; }
        }
        public static string SystemMailbox
        {
            get { return "(cn=SystemMailbox*)"; }
        }
        public static string Users
        {
            // Computer objects also carry objectclass=user, so they are excluded explicitly.
            get { return "(&(objectclass=user)(!(objectclass=computer)))"; }
        }
        public static string Contacts
        {
            get { return "(objectclass=contact)"; }
        }
        public static string Groups
        {
            // Includes query-based distribution lists as well as ordinary groups.
            get { return "(|(objectclass=group)(objectClass=msExchDynamicDistributionList))"; }
        }
        public static string MailEnabledGroups
        {
            get { return AND(Groups, MailEnabled); }
        }
    }
}
