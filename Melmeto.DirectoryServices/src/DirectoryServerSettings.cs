using System;
using System.Configuration;

namespace Melmeto.DirectoryServices
{
    /// <summary>
    /// Where the directory is reached and who the current user and computer are in it. On a
    /// domain member these come from the machine's domain and logon; here they are settings:
    /// the appSettings key "Melmeto.&lt;Name&gt;" of the program's config file, else the environment
    /// variable MELMETO_&lt;NAME&gt;, else the default below. Tests may set them directly.
    /// </summary>
    public static class DirectoryServerSettings
    {
        /// <summary>
        /// host[:port] of the directory server (DirectoryServer / MELMETO_DIRECTORYSERVER).
        /// The default is the local test directory that stubs/slapd/setup.sh starts.
        /// </summary>
        public static string Server
        {
            get { return _server ?? (_server = Read("DirectoryServer", "127.0.0.1:3890")); }
            set { _server = value; LdapDirectory.Reset(); }
        }

        /// <summary>
        /// DN to bind as (DirectoryUser); empty binds anonymously, as the signed-in user does on Windows.
        /// </summary>
        public static string UserName
        {
            get { return _userName ?? (_userName = Read("DirectoryUser", String.Empty)); }
            set { _userName = value; }
        }

        public static string Password
        {
            get { return _password ?? (_password = Read("DirectoryPassword", String.Empty)); }
            set { _password = value; }
        }

        /// <summary>
        /// sAMAccountName of the current user (DirectoryCurrentUser), the user's logon name by default.
        /// </summary>
        public static string CurrentUser
        {
            get { return _currentUser ?? (_currentUser = Read("DirectoryCurrentUser", Environment.UserName)); }
            set { _currentUser = value; }
        }

        /// <summary>
        /// Name of this computer's account (DirectoryComputer), the machine name by default.
        /// </summary>
        public static string ComputerName
        {
            get { return _computerName ?? (_computerName = Read("DirectoryComputer", Environment.MachineName)); }
            set { _computerName = value; }
        }

        internal static string Host
        {
            get
            {
                string server = Server;
                int colon = server.LastIndexOf(':');
                return colon > 0 ? server.Substring(0, colon) : server;
            }
        }

        internal static int Port
        {
            get
            {
                string server = Server;
                int colon = server.LastIndexOf(':');
                return colon > 0 ? Int32.Parse(server.Substring(colon + 1)) : 389;
            }
        }

        private static string Read(string name, string defaultValue)
        {
            string value = null;
            try
            {
                value = ConfigurationManager.AppSettings["Melmeto." + name];
            }
            catch (ConfigurationErrorsException)
            {
            }
            if (String.IsNullOrEmpty(value))
            {
                value = Environment.GetEnvironmentVariable("MELMETO_" + name.ToUpperInvariant());
            }
            return String.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private static string _server;
        private static string _userName;
        private static string _password;
        private static string _currentUser;
        private static string _computerName;
    }
}
