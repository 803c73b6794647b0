/*
 * Opens Novell LDAP connections for the library: Connect makes a fresh connection from
 * DirectoryServerSettings for each call, and the caller must hand it to Close. The default naming
 * context and the attribute syntax table are read from the server once, under one lock, and cached
 * until Reset clears them. ToValues and IsBinary use the syntax table to type values.
 * DistinguishedNameFromPath turns ADSI-style paths into DNs, looking up GUID and SID forms by
 * search. NormalizeFilter reparses a filter recursively through AppendItem and ReadItems and
 * rewrites the forms Novell's parser refuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Novell.Directory.Ldap;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// The LDAP plumbing under LocalDirectoryEntry and LdapSearcher, over Novell.Directory.Ldap
    /// (Mono's System.DirectoryServices hands binary and integer values back as text). Values are
    /// typed by the server's schema the way ADSI types them: integers as int (long when large),
    /// booleans as bool, octet strings as byte[], everything else as string.
    /// </summary>
    internal static class LdapDirectory
    {
        private const string IntegerSyntax = "1.3.6.1.4.1.1466.115.121.1.27";
        private const string BooleanSyntax = "1.3.6.1.4.1.1466.115.121.1.7";
        /// <summary>
        /// An attribute whose syntax is in this list comes back from ToValues as byte[] instead of
        /// text.
        /// </summary>
        private static readonly string[] BinarySyntaxes =
        {
            "1.3.6.1.4.1.1466.115.121.1.40", // octet string
            "1.3.6.1.4.1.1466.115.121.1.5",  // binary
            "1.3.6.1.4.1.1466.115.121.1.28", // jpeg
            "1.3.6.1.4.1.1466.115.121.1.8",  // certificate
        };

        /// <summary>
        /// Guards both caches, so concurrent callers read the server once and Reset cannot clear a
        /// table while it is being built.
        /// </summary>
        private static readonly object s_Padlock = new object();
        private static Dictionary<string, string> s_Syntaxes;
        private static string s_DefaultNamingContext;

        /// <summary>Forgets what was read from the server (the server setting changed).</summary>
        internal static void Reset()
        {
            // The next access to DefaultNamingContext or Syntaxes reconnects, so both are read
            // from the newly configured server.
            lock (s_Padlock)
            {
                s_Syntaxes = null;
                s_DefaultNamingContext = null;
            }
        }

        internal static LdapConnection Connect()
        {
            LdapConnection connection = new LdapConnection();
            // Host and Port are parsed from the Server setting on each call, so a changed setting
            // takes effect on the next connection.
            connection.Connect(DirectoryServerSettings.Host, DirectoryServerSettings.Port);
            if (!String.IsNullOrEmpty(DirectoryServerSettings.UserName))
            {
                // With an empty UserName no bind is made, and the connection stays anonymous.
                connection.Bind(LdapConnection.Ldap_V3, DirectoryServerSettings.UserName, DirectoryServerSettings.Password);
            }
            return connection;
        }

        internal static void Close(LdapConnection connection)
        {
            try
            {
                // Disconnect errors are swallowed, so a Close in a finally block does not hide the
                // exception that ended the try block.
                connection.Disconnect();
            }
            catch (LdapException)
            {
            }
        }

        /// <summary>
        /// The naming context of the domain (rootDSE defaultNamingContext, else the first namingContexts).
        /// </summary>
        internal static string DefaultNamingContext
        {
            get
            {
                lock (s_Padlock)
                {
                    if (s_DefaultNamingContext == null)
                    {
                        LdapConnection connection = Connect();
                        try
                        {
                            // Reading the empty DN returns the rootDSE, asking only for the two
                            // naming attributes.
                            LdapEntry rootDSE = connection.Read(String.Empty, new[] { "defaultNamingContext", "namingContexts" });
                            LdapAttribute attribute = rootDSE.getAttribute("defaultNamingContext") ?? rootDSE.getAttribute("namingContexts");
                            // defaultNamingContext wins when present, else the first
                            // namingContexts value. With neither, the empty string is cached and
                            // not retried until Reset.
                            s_DefaultNamingContext = attribute != null ? attribute.StringValueArray[0] : String.Empty;
                        }
                        finally
                        {
                            Close(connection);
                        }
                    }
                    return s_DefaultNamingContext;
                }
            }
        }

        /// <summary>Syntax OID of each attribute of the server's schema, by lower-case name.</summary>
        private static Dictionary<string, string> Syntaxes
        {
            get
            {
                lock (s_Padlock)
                {
                    if (s_Syntaxes == null)
                    {
                        // Keys ignore case, so a lookup by any capitalisation matches.
                        Dictionary<string, string> syntaxes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        LdapConnection connection = Connect();
                        try
                        {
                            LdapSchema schema = connection.FetchSchema(connection.GetSchemaDN());
                            IEnumerator attributes = schema.AttributeSchemas;
                            while (attributes.MoveNext())
                            {
                                LdapAttributeSchema attribute = (LdapAttributeSchema)attributes.Current;
                                foreach (string name in attribute.Names)
                                {
                                    // Each alias of an attribute maps to its syntax; if two
                                    // definitions share a name, the later one wins.
                                    syntaxes[name] = attribute.SyntaxString;
                                }
                            }
                        }
                        finally
                        {
                            Close(connection);
                        }
                        // Published only after the whole schema is read, so a failure midway
                        // leaves the cache null and the next access retries instead of keeping a
                        // partial table.
                        s_Syntaxes = syntaxes;
                    }
                    return s_Syntaxes;
                }
            }
        }

        internal static bool IsBinary(string attributeName)
        {
            string syntax;
            // An attribute missing from the schema counts as not binary.
            return Syntaxes.TryGetValue(attributeName, out syntax) && Array.IndexOf(BinarySyntaxes, syntax) >= 0;
        }

        /// <summary>The values of an attribute, typed by its syntax.</summary>
        internal static List<object> ToValues(LdapAttribute attribute)
        {
            List<object> values = new List<object>();
            string syntax;
            // getBaseName drops attribute options such as ";binary", so "cn;lang-en" is looked up
            // as "cn". An unknown attribute leaves syntax null and its values come back as
            // strings.
            Syntaxes.TryGetValue(attribute.getBaseName(), out syntax);
            if (syntax != null && Array.IndexOf(BinarySyntaxes, syntax) >= 0)
            {
                foreach (sbyte[] value in attribute.ByteValueArray)
                {
                    byte[] bytes = new byte[value.Length];
                    // BlockCopy copies the bits, so the signed byte -1 becomes 255.
                    Buffer.BlockCopy(value, 0, bytes, 0, value.Length);
                    values.Add(bytes);
                }
                return values;
            }
            foreach (string value in attribute.StringValueArray)
            {
                if (syntax == IntegerSyntax)
                {
                    long number = Int64.Parse(value);
                    // Small numbers become int as ADSI gives them: "512" gives int 512, while
                    // "2147483648" exceeds Int32.MaxValue and stays long.
                    values.Add(number >= Int32.MinValue && number <= Int32.MaxValue ? (object)(int)number : number);
                }
                else if (syntax == BooleanSyntax)
                {
                    // Only "TRUE", in any case, gives true; every other value gives false.
                    values.Add(String.Equals(value, "TRUE", StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    values.Add(value);
                }
            }
            return values;
        }

        /// <summary>
        /// Reads "LDAP://[server/]dn" (the server part is ignored: the setting names the server).
        /// An "&lt;GUID=...&gt;" or "&lt;SID=...&gt;" name is looked up. An empty name, or rootDSE, is the domain.
        /// </summary>
        internal static string DistinguishedNameFromPath(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return DefaultNamingContext;
            }
            string rest = path;
            int scheme = rest.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                rest = rest.Substring(scheme + 3);
            }
            int slash = rest.IndexOf('/');
            string dn;
            if (slash >= 0)
            {
                // Everything after the first slash is the DN; in the example above that is
                // "CN=x,DC=y", and the server part is dropped.
                dn = rest.Substring(slash + 1);
            }
            else if (rest.IndexOf('=') >= 0)
            {
                dn = rest;
            }
            else
            {
                dn = String.Empty;
            }
            // Percent escapes are decoded, so "%20" becomes a space before the DN is used.
            dn = Uri.UnescapeDataString(dn);
            if (dn.Length == 0 || String.Equals(dn, "rootDSE", StringComparison.OrdinalIgnoreCase))
            {
                return DefaultNamingContext;
            }
            if (dn.StartsWith("<GUID=", StringComparison.OrdinalIgnoreCase))
            {
                // Substring(6) removes "<GUID=" and TrimEnd removes the closing '>', leaving the
                // GUID text to parse.
                Guid guid = new Guid(dn.Substring(6).TrimEnd('>'));
                return FindDistinguishedName(StandardQueries.ObjectWithGuid(guid));
            }
            if (dn.StartsWith("<SID=", StringComparison.OrdinalIgnoreCase))
            {
                // Substring(5) removes "<SID="; the SID string is turned into a binary objectSid
                // filter and searched like the GUID case.
                return FindDistinguishedName(ObjectWithSid(new System.Security.Principal.SecurityIdentifier(dn.Substring(5).TrimEnd('>'))));
            }
            return dn;
        }

        internal static string ObjectWithSid(System.Security.Principal.SecurityIdentifier sid)
        {
            byte[] bytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(bytes, 0);
            StringBuilder builder = new StringBuilder();
            foreach (byte b in bytes)
            {
                builder.Append("\\");
                // Each SID byte becomes a backslash and two hex digits, the LDAP filter escape for
                // binary values; a byte of 10 adds "\0A".
                builder.Append(b.ToString("X2"));
            }
            return String.Format("({0}={1})", DirectoryAttributes.ObjectSid, builder);
        }

        private static string FindDistinguishedName(string filter)
        {
            LdapConnection connection = Connect();
            try
            {
                // Searches the whole subtree under the domain. The attribute list "1.1" asks the
                // server for no attributes, since only the DN is needed.
                LdapSearchResults results = connection.Search(DefaultNamingContext, LdapConnection.SCOPE_SUB, filter, new[] { "1.1" }, false);
                // The first match's DN is returned, or null when nothing matches.
                return results.hasMore() ? results.next().DN : null;
            }
            finally
            {
                Close(connection);
            }
        }

        internal static string LdapPath(string distinguishedName)
        {
            // Uses the configured server, which DistinguishedNameFromPath ignores when it reads
            // such a path back.
            return "LDAP://" + DirectoryServerSettings.Server + "/" + distinguishedName;
        }

        /// <summary>
        /// Rewrites the filter forms Active Directory's client takes and Novell's parser refuses:
        /// parentheses that only wrap another filter, "(!((a=1)))" to "(!(a=1))"; a bracketed list
        /// without an operator, "((a=1)(b=2))", to "(&amp;(a=1)(b=2))"; a negated bare item,
        /// "(!a=1)", to "(!(a=1))"; and "(anr=x)", which the server resolves, to the attributes it
        /// stands for.
        /// </summary>
        internal static string NormalizeFilter(string filter)
        {
            if (String.IsNullOrEmpty(filter))
            {
                return filter;
            }
            filter = filter.Trim();
            if (filter[0] != '(')
            {
                // A filter without outer parentheses is wrapped, so "a=1" is parsed as "(a=1)".
                filter = "(" + filter + ")";
            }
            int pos = 0;
            StringBuilder result = new StringBuilder();
            try
            {
                AppendItem(filter, ref pos, result);
            }
            catch (ArgumentOutOfRangeException)
            {
                // ReadItems and AppendItem throw this when no ')' follows a leaf; the filter is
                // then returned as trimmed and wrapped, without rewriting.
                return filter;
            }
            // Text left after the first complete item means the filter was not one item, so it is
            // returned unchanged. For "(!((a=1)))", parsing ends at 10, the length, and "(!(a=1))"
            // is returned.
            return pos == filter.Length ? result.ToString() : filter;
        }

        private static void SkipSpaces(string filter, ref int pos)
        {
            // Only the space character is skipped; tabs and other whitespace are kept.
            while (filter[pos] == ' ')
            {
                pos++;
            }
        }

        /// <summary>Reads the items up to the closing parenthesis (which is consumed).</summary>
        private static List<string> ReadItems(string filter, ref int pos)
        {
            List<string> items = new List<string>();
            while (true)
            {
                SkipSpaces(filter, ref pos);
                if (filter[pos] == ')')
                {
                    // The closing parenthesis is consumed here, so the caller continues after the
                    // list.
                    pos++;
                    return items;
                }
                StringBuilder item = new StringBuilder();
                if (filter[pos] == '(')
                {
                    AppendItem(filter, ref pos, item);
                }
                else
                {
                    // A bare "attr=value" where a bracketed item belongs.
                    int end = filter.IndexOf(')', pos);
                    if (end < 0)
                    {
                        throw new ArgumentOutOfRangeException("filter");
                    }
                    // Wraps a bare item: in "(!a=1)" the text "a=1" up to the next ')' becomes
                    // "(a=1)".
                    item.Append('(').Append(filter, pos, end - pos).Append(')');
                    // pos is left on the ')' so the next pass through the loop consumes it as the
                    // list's close.
                    pos = end;
                }
                items.Add(item.ToString());
            }
        }

        private static void AppendItem(string filter, ref int pos, StringBuilder result)
        {
            // filter[pos] is '('.
            pos++;
            SkipSpaces(filter, ref pos);
            char c = filter[pos];
            if (c == '(')
            {
                // A '(' straight after '(' means a list with no operator.
                List<string> items = ReadItems(filter, ref pos);
                if (items.Count == 1)
                {
                    // A single wrapped item loses its extra parentheses: "((a=1))" gives "(a=1)".
                    result.Append(items[0]);
                }
                else
                {
                    // Several items with no operator are joined with AND: "((a=1)(b=2))" gives
                    // "(&(a=1)(b=2))".
                    result.Append("(&").Append(String.Concat(items.ToArray())).Append(')');
                }
                return;
            }
            if (c == '&' || c == '|' || c == '!')
            {
                pos++;
                // An operator's operands are read recursively, so nested lists and bare items
                // inside them are rewritten too.
                result.Append('(').Append(c).Append(String.Concat(ReadItems(filter, ref pos).ToArray())).Append(')');
                return;
            }
            int close = filter.IndexOf(')', pos);
            if (close < 0)
            {
                throw new ArgumentOutOfRangeException("filter");
            }
            // The leaf runs up to the next ')': "(cn=x)" gives "cn=x".
            string leaf = filter.Substring(pos, close - pos);
            if (leaf.StartsWith("anr=", StringComparison.OrdinalIgnoreCase))
            {
                result.Append(AmbiguousNameFilter(leaf.Substring(4)));
            }
            else
            {
                result.Append('(').Append(leaf).Append(')');
            }
            // Moves past the leaf's ')', so the caller resumes after this item.
            pos = close + 1;
        }

        /// <summary>
        /// Active Directory's ambiguous name resolution, which the server does for "(anr=value)":
        /// the naming attributes starting with the value, and for "first last" the given name and
        /// surname starting with either part.
        /// </summary>
        private static string AmbiguousNameFilter(string value)
        {
            StringBuilder result = new StringBuilder("(|");
            foreach (string attribute in new[] { "displayName", "givenName", "sn", "cn", "name", "sAMAccountName", "mail" })
            {
                // For each naming attribute, matches values that start with the input: "jo" adds
                // "(displayName=jo*)" and so on.
                result.Append('(').Append(attribute).Append('=').Append(value).Append("*)");
            }
            int space = value.IndexOf(' ');
            // A space after the first character splits the input into two names; a leading space
            // adds no split.
            if (space > 0)
            {
                string first = value.Substring(0, space);
                string last = value.Substring(space + 1).Trim();
                result.Append("(&(givenName=").Append(first).Append("*)(sn=").Append(last).Append("*))");
                // Both name orders are matched: "john smith" adds
                // "(&(givenName=john*)(sn=smith*))" and "(&(givenName=smith*)(sn=john*))".
                result.Append("(&(givenName=").Append(last).Append("*)(sn=").Append(first).Append("*))");
            }
            return result.Append(')').ToString();
        }
    }
}
