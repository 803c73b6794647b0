/*
 * Commits a photo attribute of a DirectoryEntry through LDAP to the directory server the entry's path
 * names. Mono's System.DirectoryServices cannot write binary values (CommitChanges throws
 * InvalidCastException for byte[]), so the attribute's pending values are sent with
 * Novell.Directory.Ldap (in Mono's GAC) instead, bound as the entry's user with the given password (or
 * the configured directory user). A refused logon or missing right becomes UnauthorizedAccessException, any other
 * directory error a COMException, as the callers expect of CommitChanges.
 */
using System;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using Melmeto.DirectoryServices;
using Novell.Directory.Ldap;

namespace Melmeto.Products.OutlookPictures
{
    internal static class DirectoryEntryCommit
    {
        /// <summary>
        /// Replaces the attribute's values on the server by the entry's pending ones (none: removes it).
        /// </summary>
        public static void CommitChanges(DirectoryEntry entry, string attribute, string password)
        {
            string host;
            int port;
            string dn = SplitPath(entry.Path, out host, out port);
            PropertyValueCollection values = entry.Properties[attribute];

            LdapAttribute ldapAttribute = new LdapAttribute(attribute);
            foreach (object value in values)
            {
                byte[] bytes = value as byte[];
                if (bytes != null)
                {
                    sbyte[] signedBytes = new sbyte[bytes.Length];
                    Buffer.BlockCopy(bytes, 0, signedBytes, 0, bytes.Length);
                    ldapAttribute.addValue(signedBytes);
                }
                else
                {
                    ldapAttribute.addValue(Convert.ToString(value));
                }
            }

            LdapConnection connection = new LdapConnection();
            try
            {
                connection.Connect(host, port);
                string user = String.IsNullOrEmpty(entry.Username) ? DirectoryServerSettings.UserName : entry.Username;
                if (String.IsNullOrEmpty(entry.Username))
                {
                    password = DirectoryServerSettings.Password;
                }
                if (!String.IsNullOrEmpty(user))
                {
                    connection.Bind(LdapConnection.Ldap_V3, user, password);
                }
                int operation = values.Count == 0 ? LdapModification.DELETE : LdapModification.REPLACE;
                connection.Modify(dn, new LdapModification(operation, values.Count == 0 ? new LdapAttribute(attribute) : ldapAttribute));
            }
            catch (LdapException exception)
            {
                if (exception.ResultCode == LdapException.NO_SUCH_ATTRIBUTE && values.Count == 0)
                {
                    return;
                }
                if (exception.ResultCode == LdapException.INVALID_CREDENTIALS || exception.ResultCode == LdapException.INSUFFICIENT_ACCESS_RIGHTS)
                {
                    throw new UnauthorizedAccessException(exception.LdapErrorMessage ?? exception.Message, exception);
                }
                throw new COMException(exception.LdapErrorMessage ?? exception.Message);
            }
            finally
            {
                try
                {
                    connection.Disconnect();
                }
                catch (LdapException)
                {
                }
            }
        }

        /// <summary>
        /// "LDAP://host[:port]/dn" into its parts (no host: the configured directory server).
        /// </summary>
        private static string SplitPath(string path, out string host, out int port)
        {
            string rest = path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase) ? path.Substring(7) : path;
            string server = DirectoryServerSettings.Server;
            int slash = rest.IndexOf('/');
            if (slash >= 0)
            {
                server = rest.Substring(0, slash);
                rest = rest.Substring(slash + 1);
            }
            int colon = server.LastIndexOf(':');
            host = colon > 0 ? server.Substring(0, colon) : server;
            port = colon > 0 ? Int32.Parse(server.Substring(colon + 1)) : 389;
            return rest;
        }
    }
}
