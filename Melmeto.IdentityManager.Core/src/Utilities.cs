/*
 * Looks up users and their SMTP addresses in Active Directory, and pulls recipient lists out of
 * raw mail header text. Directory lookups start at the path from GetLDAPRootString. That path
 * comes from the domain's rootDSE unless a registry value in the current-user or local-machine key
 * overrides it. Each value placed in an LDAP filter is first escaped by EscapeLdapFilterValue.
 * AreSMTPAddressesOnSameUser builds on GetSMTPAddressesForUserWithAddress, which keeps a 60-second
 * address cache shared by all threads behind one lock. The two header extractors are separate text
 * routines that need no directory access.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;


namespace Melmeto.IdentityManager.Core
{
    public static class Utilities
    {
        /// <summary>
        /// Prefix of an SMTP proxy address. The uppercase form marks the primary address and the
        /// lowercase form secondary ones, which is why some comparisons below are ordinal and
        /// others ignore case.
        /// </summary>
        private const string SMTPTag = "SMTP:";

        /// <summary>
        /// Cache of address lists per queried address, shared across threads and guarded by the
        /// lock below.
        /// </summary>
        private static readonly Dictionary<string, SMTPAddressList> AddressesByUser =
            new Dictionary<string, SMTPAddressList>();

        private static readonly object LockForAddressesByUser = new object();

        /// <summary>
        /// Returns true when sendAsAddress is one of the SMTP addresses, primary or secondary, of
        /// the directory user who owns originalFromAddress. Only the owner of the first address is
        /// looked up; the second address is matched against that owner's list in lower case. Two
        /// null arguments count as identical and return true.
        /// </summary>
        public static bool AreSMTPAddressesOnSameUser(string originalFromAddress, string sendAsAddress)
        {
            Logger.DebugMessage(Logger.LogAreaCore,
                                "Checking if SMTP addresses are on same user: '{0}' and '{1}'",
                                originalFromAddress, sendAsAddress);

            // Identical addresses match without touching the directory.
            if (string.Equals(originalFromAddress, sendAsAddress, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            // An address not found in the directory yields an empty list, so the result is false.
            bool foundSame = GetSMTPAddressesForUserWithAddress(originalFromAddress).Any(
                address => address.ToLower() == sendAsAddress.ToLower());

            Logger.DebugMessage(Logger.LogAreaCore, "SMTP addresses are on same user? '{0}'", foundSame.ToString());

            return foundSame;
        }

        /// <summary>
        /// Returns the CC header value, lowercased and trimmed, or null when the CC marker does not
        /// occur. The value is taken after the bare tag when the text starts with it, otherwise
        /// after the first start marker further in.
        /// </summary>
        public static string ExtractTransportCcHeaderValue(string allHeaderText)
        {
            Logger.DebugMessage(Logger.LogAreaCore, "Extracting 'CC:' header from internet/transport headers");

            // Lowercasing everything means the returned recipients are lowercase too.
            allHeaderText = allHeaderText.ToLowerInvariant();

            // Handles a header at the very start, where no preceding line break exists; text
            // shorter than the tag throws here.
            if (string.Compare(allHeaderText.Substring(0, CoreConstants.CcHeaderTag.Length),
                               CoreConstants.CcHeaderTag, StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                allHeaderText = allHeaderText.Substring(CoreConstants.CcHeaderTag.Length,
                                                        allHeaderText.Length - CoreConstants.CcHeaderTag.Length);
            }
            else
            {
                var headerStart = allHeaderText.IndexOf(CoreConstants.CcHeaderStartMarker,
                                                        StringComparison.InvariantCultureIgnoreCase);
                if (0 > headerStart)
                {
                    return null;
                }

                allHeaderText = allHeaderText.Substring(headerStart + CoreConstants.CcHeaderStartMarker.Length,
                                                        allHeaderText.Length - headerStart -
                                                        CoreConstants.CcHeaderStartMarker.Length);
            }

            // The value runs to the line break before the next colon, leaving out the name of the
            // following header; with no colon it runs to the end.
            var headerEnd = allHeaderText.IndexOf(":", StringComparison.InvariantCultureIgnoreCase);

            if (-1 == headerEnd)
            {
                headerEnd = allHeaderText.Length;
            }
            else
            {
                // Searching back from the colon finds the start of the line that holds the next
                // header name. Example: after the tag, 'b@y\r\nsubject: hi' has its colon at 12
                // and the last \n before it at 4, so headerEnd is 5 and 'b@y\r\n' trims to 'b@y'.
                // Folded continuation lines before that line stay in the value.
                var lineBreak = allHeaderText.LastIndexOf("\n", headerEnd, StringComparison.Ordinal);
                // With no line break before the colon, headerEnd stays at the colon itself, so
                // 'b@y subject: hi' yields 'b@y subject'.
                if (0 <= lineBreak)
                {
                    headerEnd = lineBreak + 1;
                }
            }

            // A colon right at the start leaves the text as it is rather than cutting it to empty.
            if (0 < headerEnd)
            {
                allHeaderText = allHeaderText.Substring(0, headerEnd);
            }

            var recipients = allHeaderText.Trim();

            // The recipients are logged on one line, separated by commas.
            Logger.DebugMessage(Logger.LogAreaCore, "Extracted 'CC:' header '{0}'", recipients.Replace("\r\n", ","));

            return recipients;
        }

        /// <summary>
        /// Same parsing as ExtractTransportCcHeaderValue, written out separately for the To header.
        /// The two share no code, so a change to the parsing has to be made in both.
        /// </summary>
        public static string ExtractTransportToHeaderValue(string allHeaderText)
        {
            Logger.DebugMessage(Logger.LogAreaCore, "Extracting 'To:' header from internet/transport headers");

            allHeaderText = allHeaderText.ToLowerInvariant();

            // Same steps as the CC extraction, using the To tag and marker.
            if (string.Compare(allHeaderText.Substring(0, CoreConstants.ToHeaderTag.Length), CoreConstants.ToHeaderTag,
                               StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                allHeaderText = allHeaderText.Substring(CoreConstants.ToHeaderTag.Length,
                                                        allHeaderText.Length - CoreConstants.ToHeaderTag.Length);
            }
            else
            {
                var headerStart = allHeaderText.IndexOf(CoreConstants.ToHeaderStartMarker,
                                                        StringComparison.InvariantCultureIgnoreCase);
                // Null, not an empty string, signals a missing header. A header that is present
                // but empty comes back as "" after Trim.
                if (0 > headerStart)
                {
                    return null;
                }

                allHeaderText = allHeaderText.Substring(headerStart + CoreConstants.ToHeaderStartMarker.Length,
                                                        allHeaderText.Length - headerStart -
                                                        CoreConstants.ToHeaderStartMarker.Length);
            }

            var headerEnd = allHeaderText.IndexOf(":", StringComparison.InvariantCultureIgnoreCase);

            if (-1 == headerEnd)
            {
                headerEnd = allHeaderText.Length;
            }
            else
            {
                var lineBreak = allHeaderText.LastIndexOf("\n", headerEnd, StringComparison.Ordinal);
                if (0 <= lineBreak)
                {
                    headerEnd = lineBreak + 1;
                }
            }

            if (0 < headerEnd)
            {
                allHeaderText = allHeaderText.Substring(0, headerEnd);
            }

            var recipients = allHeaderText.Trim();

            Logger.DebugMessage(Logger.LogAreaCore, "Extracted 'To:' header '{0}'", recipients.Replace("\r\n", ","));

            return recipients;
        }

        /// <summary>
        /// Finds one directory user by principal name, or by SMTP proxy address when
        /// matchOnPrincipalName is false, and copies selected attributes into an ADUser. Optional
        /// attributes that are missing become empty strings through GetResultProperty.
        /// </summary>
        public static ADUser GetADUser(string textToMatch, bool matchOnPrincipalName = true)
        {
            Logger.DebugMessage(Logger.LogAreaCore, "Getting user data for '{0}': as principal name = {1}", textToMatch,
                                matchOnPrincipalName.ToString());

            // Empty input gives an ADUser with all fields null and no directory query.
            if (string.IsNullOrEmpty(textToMatch))
            {
                return new ADUser();
            }

            // Resolved afresh on every call, which means a rootDSE bind and several registry reads
            // per lookup.
            var ldapRoot = GetLDAPRootString();

            // The value is escaped before insertion so filter characters in it cannot change the
            // query; both SMTP cases are searched for the proxy form.
            var filter = string.Format(matchOnPrincipalName ? 

                "(&(objectClass=user)(objectCategory=person)((userprincipalname={0})))"
                :
                "(&(objectClass=user)(objectCategory=person)(|(proxyaddresses=SMTP:{0})(proxyaddresses=smtp:{0})))", 
                EscapeLdapFilterValue(textToMatch));

            // Stays empty when the user has only lowercase smtp: entries, that is, when no primary
            // address is recognised.
            var primarySMTPAddress = string.Empty;

            ADUser theUser;

            using (var directoryEntry = new DirectoryEntry(ldapRoot))
            using (var directorySearcher = new DirectorySearcher(directoryEntry))
            {
                directorySearcher.Filter = filter;
                // FindOne returns only the first matching entry; if several users match, the rest
                // are ignored.
                var searchResult = directorySearcher.FindOne();

                // A user missing any of these attributes is treated as not found.
                if (searchResult == null
                    || searchResult.Properties == null
                    || searchResult.Properties["proxyAddresses"] == null
                    || searchResult.Properties["displayName"] == null
                    || searchResult.Properties["userPrincipalName"] == null)
                {
                    return new ADUser();
                }

                if (searchResult.Properties["proxyAddresses"] != null)
                {
                    foreach (var val in searchResult.Properties["proxyAddresses"])
                    {
                        var proxyAddress = val.ToString();

                        // Ordinal check of the uppercase prefix selects the primary address;
                        // entries shorter than five characters throw.
                        if (proxyAddress.Substring(0, 5) != SMTPTag)
                        {
                            continue;
                        }

                        // Strips the five-character 'SMTP:' prefix. The first uppercase entry wins
                        // and the loop stops.
                        primarySMTPAddress = proxyAddress.Substring(5, proxyAddress.Length - 5);
                        break;
                    }
                }

                theUser = new ADUser
                          {
                              GivenName = GetResultProperty(searchResult, "givenName"),
                              Initial = GetResultProperty(searchResult, "initials"),
                              Surname = GetResultProperty(searchResult, "SN"),
                              MailNickName = GetResultProperty(searchResult, "mailNickName"),
                              DisplayName = GetResultProperty(searchResult, "displayName"),
                              PrimarySMTPAddress = primarySMTPAddress,
                              UserPrincipalName = GetResultProperty(searchResult, "userPrincipalName")
                          };
            }

            Logger.DebugMessage(Logger.LogAreaCore,
                                "User data: displayName '{0}' , userPrincipalName '{1}' , primary SMTP '{2}'",
                                theUser.DisplayName, theUser.UserPrincipalName, theUser.PrimarySMTPAddress);

            return theUser;
        }

        /// <summary>
        /// A found user always has a non-null DisplayName, because GetResultProperty never returns
        /// null. A null result here therefore means no user was found, while an empty string means
        /// a user with no display name.
        /// </summary>
        public static string GetDisplayNameFromSMTPAddress(string anSMTPAddress)
        {
            Logger.DebugMessage(Logger.LogAreaCore,
                                "Getting Display Name for user with SMTP addresses '{0}'", anSMTPAddress);

            // Looks up by proxy address rather than principal name.
            var user = GetADUser(anSMTPAddress, false);

            // A user not found comes back with DisplayName null, so null is returned.
            if (user == null || user.DisplayName == null)
            {
                return null;
            }

            return user.DisplayName;
        }

        /// <summary>
        /// Returns every SMTP address, primary and secondary, of the user whose proxy addresses
        /// include originalSMTPAddress, sorted. Cache keys are the exact argument strings, compared
        /// by the dictionary's default comparer, so addresses that differ only in case are cached
        /// as separate entries.
        /// </summary>
        public static List<string> GetSMTPAddressesForUserWithAddress(string originalSMTPAddress)
        {
            Logger.DebugMessage(Logger.LogAreaCore, "Getting all SMTP addresses for user '{0}'", originalSMTPAddress);

            List<string> smtpAddressesFound;
            // The lock covers the cache check, the directory query and the insert. Concurrent
            // callers therefore wait for each other's queries, and two callers can never both add
            // the same key, which Add would reject.
            lock (LockForAddressesByUser)
            {
                // Entries live 60 seconds; an expired one is removed and queried again.
                if (AddressesByUser.ContainsKey(originalSMTPAddress))
                {
                    var previousSearchResult = AddressesByUser[originalSMTPAddress];
                    var timeSinceSearch = DateTime.Now - previousSearchResult.CaptureTime;

                    // Example: an entry captured 59.9 seconds ago is served from the cache; one
                    // aged 60 seconds or more is dropped and rebuilt.
                    if (timeSinceSearch.TotalSeconds < 60)
                    {
                        Logger.DebugMessage(Logger.LogAreaCore,
                                            "Found list of {0} SMTP addresses for user '{1}' in address list cache",
                                            previousSearchResult.SMTPAddresses.Count, originalSMTPAddress);
                        // The cached list itself is returned, so callers share one instance with
                        // the cache.
                        return previousSearchResult.SMTPAddresses;
                    }

                    Logger.DebugMessage(Logger.LogAreaCore,
                                        "Cached address list for user '{0}' has expired; now removing",
                                        originalSMTPAddress);
                    AddressesByUser.Remove(originalSMTPAddress);
                }

                var ldapRoot = GetLDAPRootString();
                var filter = string.Format(
                    "(&(objectClass=user)(objectCategory=person)(|(proxyaddresses=SMTP:{0})(proxyaddresses=smtp:{0})))",
                    EscapeLdapFilterValue(originalSMTPAddress));

                using (var directoryEntry = new DirectoryEntry(ldapRoot))
                using (var directorySearcher = new DirectorySearcher(directoryEntry))
                {
                    directorySearcher.Filter = filter;
                    var searchResult = directorySearcher.FindOne();

                    if (searchResult == null)
                    {
                        // A miss is not cached, so each later call queries the directory again.
                        return new List<string>();
                    }

                    // Leaves the primary-only flag at false, so both primary and secondary
                    // addresses are collected.
                    smtpAddressesFound = GetSMTPAddresses(searchResult);
                }

                Logger.DebugMessage(Logger.LogAreaCore, "LDAP query " + Environment.NewLine +
                                                        "  '{0}' " + Environment.NewLine +
                                                        "on '{1}' returned {2} SMTP addresses", filter, ldapRoot,
                                    smtpAddressesFound.Count);

                // Sorted so the stored and logged lists come out in a stable order.
                smtpAddressesFound.Sort();
                var resultSet = new SMTPAddressList
                                {
                                    CaptureTime = DateTime.Now,
                                    SMTPAddresses = smtpAddressesFound
                                };

                // Above 50 entries one arbitrary entry is evicted before adding, keeping the cache
                // near that size.
                if (AddressesByUser.Count > 50)
                {
                    var anyKey = AddressesByUser.GetEnumerator();
                    anyKey.MoveNext();
                    var key = anyKey.Current.Key;
                    if (key != null)
                    {
                        AddressesByUser.Remove(key);
                    }
                }

                AddressesByUser.Add(originalSMTPAddress, resultSet);
            }
            Logger.DebugMessage(Logger.LogAreaCore, "List of SMTP addresses for user '{0}' follows :",
                                originalSMTPAddress);

            // Runs outside the lock on the local list. A cache hit returns earlier and skips this
            // per-address logging.
            foreach (var address in smtpAddressesFound)
            {
                Logger.DebugMessage(Logger.LogAreaCore, "  - '{0}'", address);
            }

            Logger.DebugMessage(Logger.LogAreaCore, "Finished getting all SMTP addresses for user '{0}'",
                                originalSMTPAddress);
            return smtpAddressesFound;
        }

        /// <summary>
        /// Escapes the characters with special meaning in LDAP filters as backslash plus two hex
        /// digits.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (value == null)
            {
                return null;
            }

            var escaped = new StringBuilder();
            foreach (var character in value)
            {
                switch (character)
                {
                    case '\\':
                        escaped.Append(@"\5c");
                        break;
                    case '*':
                        escaped.Append(@"\2a");
                        break;
                    case '(':
                        escaped.Append(@"\28");
                        break;
                    case ')':
                        escaped.Append(@"\29");
                        break;
                    case '\0':
                        escaped.Append(@"\00");
                        break;
                    default:
                        escaped.Append(character);
                        break;
                }
            }

            return escaped.ToString();
        }

        private static string GetLDAPRootString()
        {
            var keyCandidates = new List<string>
                              {
                                  @"Software",
                                  @"Software\Melmeto Ltd",
                                  @"Software\Melmeto Ltd\Email Alias Manager"
                              };

            Logger.DebugMessage(Logger.LogAreaCore, "Commencing GetLDAPRootString()");

            var ldapRootOverride = string.Empty;

            var ldapRootString = "LDAP://rootDSE";
            // The rootDSE lookup always runs, even when a registry override is used afterwards.
            string defaultNamingContext;
            using (var directoryEntry = new DirectoryEntry(ldapRootString))
            {
                defaultNamingContext = (string) directoryEntry.Properties["defaultNamingContext"].Value;
            }
            var realLDAPRootString = "LDAP://" + defaultNamingContext;
            Logger.DebugMessage(Logger.LogAreaCore, "LDAP root string looked up on rootDSE - '{0}'.", realLDAPRootString);

            // Diagnostic only: logs which of the three nested key paths exist in each hive. The
            // returned value does not depend on this loop.
            foreach (var subKeyPath in keyCandidates)
            {
                LogPresenceOfSubKey(BaseKeyType.HKEY_CURRENT_USER, subKeyPath);
                LogPresenceOfSubKey(BaseKeyType.HKEY_LOCAL_MACHINE, subKeyPath);
            }

            // A current-user key takes precedence; when it exists the machine key is never read,
            // even if its value is empty.
            var CUSubKey = Registry.CurrentUser.OpenSubKey(@"Software\Melmeto Ltd\Email Alias Manager");
            if (CUSubKey != null)
            {
                // have a CU override...

                Logger.DebugMessage(Logger.LogAreaCore,
                                    @"Found key HKCU\Software\Melmeto Ltd\Email Alias Manager");
                // GetValue returns empty when the value is absent, and 'as string' turns a
                // non-string value into null. Either case falls through to the rootDSE path below.
                ldapRootOverride = (CUSubKey.GetValue("LDAPRootString", string.Empty)) as string;
                CUSubKey.Close();
            }
            else
            {
                // don't have a CU override...
                Logger.DebugMessage(Logger.LogAreaCore,
                                    @"Did not find key HKCU\Software\Melmeto Ltd\Email Alias Manager");

                var LMSubKey = Registry.LocalMachine.OpenSubKey(@"Software\Melmeto Ltd\Email Alias Manager");
                if (LMSubKey != null)
                {
                    // have a LM override...

                    Logger.DebugMessage(Logger.LogAreaCore,
                                        @"Found key HKLM\Software\Melmeto Ltd\Email Alias Manager");
                    // Read only when the current-user key is absent; the same empty and null
                    // fallbacks apply.
                    ldapRootOverride = (LMSubKey.GetValue("LDAPRootString", string.Empty)) as string;
                    LMSubKey.Close();
                }
                else
                {
                    // don't have a LM override...
                    Logger.DebugMessage(Logger.LogAreaCore,
                                        @"Did not find key HKLM\Software\Melmeto Ltd\Email Alias Manager");
                }
            }

            // An empty override falls back to the domain default naming context.
            if (!string.IsNullOrEmpty(ldapRootOverride))
            {
                Logger.DebugMessage(Logger.LogAreaCore, "Using reg key override value for LDAPRootString : '{0}'",
                                    ldapRootOverride);
                return ldapRootOverride;
            }

            Logger.DebugMessage(Logger.LogAreaCore, "LDAP root string constructed - '{0}'.", realLDAPRootString);
            Logger.DebugMessage(Logger.LogAreaCore, "Completed GetLDAPRootString()");
            return realLDAPRootString;
        }

        /// <summary>
        /// Returns only the first value of a multi-valued attribute.
        /// </summary>
        private static string GetResultProperty(SearchResult result, string propertyName)
        {
            var propertyValue = string.Empty;
            // Missing or empty attributes become an empty string, never null.
            if (result.Properties[propertyName] != null && result.Properties[propertyName].Count > 0 &&
                result.Properties[propertyName][0] != null)
            {
                propertyValue = result.Properties[propertyName][0].ToString();
            }

            return propertyValue;
        }

        /// <summary>
        /// Collects proxy addresses that carry the SMTP prefix and removes the prefix. For
        /// 'SMTP:a@x' and 'smtp:b@x', the default mode returns 'a@x' and 'b@x', while primary-only
        /// mode returns just 'a@x'. Entries with other address-type prefixes are skipped.
        /// </summary>
        private static List<string> GetSMTPAddresses(SearchResult result, bool getPrimaryAddressOnly = false)
        {
            Logger.DebugMessage(Logger.LogAreaCore, "Getting all SMTP addresses from LDAP query result");

            var smtpAddresses = new List<string>();
            foreach (var val in result.Properties["proxyAddresses"])
            {
                var proxyAddress = val.ToString();
                // Primary-only mode compares case-sensitively to match only the uppercase prefix;
                // the default accepts primary and secondary addresses.
                if (!string.Equals(proxyAddress.Substring(0, SMTPTag.Length), SMTPTag,
                                   getPrimaryAddressOnly
                                       ? StringComparison.Ordinal
                                       : StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var smtpAddress = proxyAddress.Substring(SMTPTag.Length, proxyAddress.Length - SMTPTag.Length);

                smtpAddresses.Add(smtpAddress);
            }

            Logger.DebugMessage(Logger.LogAreaCore, "{0} SMTP addresses found in LDAP query result",
                                smtpAddresses.Count);
            return smtpAddresses;
        }

        /// <summary>
        /// OpenSubKey with only a name opens the key read-only, and the using block closes it at
        /// once, so no registry handle stays open.
        /// </summary>
        private static void LogPresenceOfSubKey(RegistryKey baseKey, string baseKeyPathStem, string subKeyName)
        {
            // Only logs presence; the path is used for the message alone.
            var subKeyPath = baseKeyPathStem + subKeyName;
            using (var subKey = baseKey.OpenSubKey(subKeyName))
            {
                Logger.DebugMessage(Logger.LogAreaCore,
                                    subKeyPath + (subKey != null ? " Found" : " NOT Found"));
            }
        }

        /// <summary>
        /// Maps the hive enum to its registry root and log prefix. Any other enum value logs
        /// nothing.
        /// </summary>
        private static void LogPresenceOfSubKey(BaseKeyType baseKeyType, string subKeyName)
        {
            if (BaseKeyType.HKEY_CURRENT_USER == baseKeyType)
            {
                LogPresenceOfSubKey(Registry.CurrentUser, @"HKCU\", subKeyName);
                return;
            }

            if (BaseKeyType.HKEY_LOCAL_MACHINE == baseKeyType)
            {
                LogPresenceOfSubKey(Registry.LocalMachine, @"HKLM\", subKeyName);
            }
        }

        /// <summary>
        /// One cache entry: a lookup's sorted address list plus the local time it was captured,
        /// which is used for the 60-second expiry check.
        /// </summary>
        private sealed class SMTPAddressList
        {
            public DateTime CaptureTime;
            public List<string> SMTPAddresses;
        }
    }
}
