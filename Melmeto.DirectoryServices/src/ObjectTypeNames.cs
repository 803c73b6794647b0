/*
 * Holds objectClass values for LDAP filters, passed to StandardQueries.ObjectsOfClass to build
 * class tests such as (ObjectClass=group).
 */
namespace Melmeto.DirectoryServices
{
    public static class ObjectTypeNames
    {
        public static readonly string Group = "group";
        public static readonly string QueryBasedGroup = "msExchDynamicDistributionList";
        public static readonly string Contact = "contact";
        public static readonly string Computer = "computer";
        /// <summary>
        /// Matched against the objectClass attribute, whose values the directory compares
        /// regardless of case, so the mixed spellings here all work in filters.
        /// </summary>
        public static readonly string OrganizationalUnit = "organizationalunit";
        public static readonly string Container = "container";
        public static readonly string Domain = "domain";
        public static readonly string User = "user";
        public static readonly string Person = "person";
        public static readonly string OrganizationalPerson = "organizationalPerson";
        public static readonly string PublicFolder = "publicFolder";
        /// <summary>
        /// Same value as QueryBasedGroup, so either field gives the same filter.
        /// </summary>
        public static readonly string QueryBasedGroups = "msExchDynamicDistributionList";
        public static readonly string Builtin = "builtinDomain";
		public static readonly string ExchangePrivateDatabase = "msExchPrivateMDB";
        public static readonly string ExchangeTransportRule = "msExchTransportRule";
    }
}
