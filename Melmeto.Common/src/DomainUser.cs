using System;
using System.DirectoryServices;
using System.Management;

namespace Melmeto.Common
{
    /// <summary>
    /// Represents a domain user account.
    /// </summary>
    public sealed class DomainUser
    {
        private const char preWin2000DomainSeparator = '\\';
        private const char modernDomainSeparator = '@';

        private struct ParsedUser
        {
            public ParsedUser(string userName) : this()
            {
            // An empty string throws ArgumentNullException as well, not ArgumentException.
            if (String.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException("userName");
            }

            string domain = String.Empty;
            string innerUser = userName;
            UserNameFormat format = UserNameFormat.None;

            // For a name with no separator, the domain stays empty, the whole input becomes the
            // user name, and the format is None.
            int separatorIndex = userName.IndexOf(modernDomainSeparator);
            if (separatorIndex >= 0)
            {
                // Everything after the first '@' becomes the domain, so "u@a@b" gives domain
                // "a@b".
                domain = userName.Substring(separatorIndex + 1);
                innerUser = userName.Substring(0, separatorIndex);
                format = UserNameFormat.UserPrincipalName;

            }
            else
            {
                separatorIndex = userName.IndexOf(preWin2000DomainSeparator);
                if (separatorIndex >= 0)
                {
                    // The text before the first backslash is the domain. For example, "CORP\\jo"
                    // gives domain "CORP" and user "jo".
                    domain = userName.Substring(0, separatorIndex);
                    innerUser = userName.Substring(separatorIndex + 1);
                    format = UserNameFormat.PreWindows2000;
                }

            }

            Domain = domain;
            UserName = innerUser;
            Format = format;
        }

            public string Domain
            {
                get;
                private set;
            }

            public string UserName
            {
                get;
                private set;
            }

            public UserNameFormat Format { get; private set; }
        }

        /// <summary>
        /// Lets the public constructor parse the input once and then pass the results to the
        /// three-part constructor.
        /// </summary>
        private DomainUser(ParsedUser user) : this(user.Domain, user.UserName, user.Format)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DomainUser"/> class.
        /// </summary>
        /// <param name="userName">The user name of the user, optionally including the domain.</param>
        /// <exception cref="ArgumentNullException"><paramref name="userName"/> is <value>null</value> or empty</exception>
        public DomainUser(string userName) : this(new ParsedUser(userName))
        {
            
        }
        
        /// <summary>
        /// Initialises a new instance of the <see cref="DomainUser"/> class.
        /// </summary>
        /// <param name="domain">The domain of the user.</param>
        /// <param name="userName">The user name of the user.</param>
        public DomainUser(string domain, string userName)
            : this(domain, userName, UserNameFormat.None)
        {
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="DomainUser"/> class.
        /// </summary>
        /// <param name="domain">The domain of the user.</param>
        /// <param name="userName">The user name of the user.</param>
        /// <param name="format">The format for the user name.</param>
        public DomainUser(string domain, string userName, UserNameFormat format)
        {
            // No checks are made here, so a null domain or user name is kept as given.
            Domain = domain;
            UserName = userName;
            Format = format;
        }

        /// <summary>
        /// Gets the domain of the user account, e.g. <c>DOMAIN\User</c> or <c>User@Domain</c> will return <c>DOMAIN</c>.
        /// </summary>
        public string Domain { get; private set; }

        /// <summary>
        /// Gets the user name of the user, e.g. <c>DOMAIN\User</c> or <c>User@Domain</c> will return <c>User</c>.
        /// </summary>
        public string UserName { get; private set; }
        
        /// <summary>
        /// Gets the format that the user name is in.
        /// </summary>
        public UserNameFormat Format { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // A user with no domain prints as the bare name, whatever its Format.
            if (String.IsNullOrEmpty(Domain))
            {
                return UserName;
            }

            string format;
            switch (Format)
            {
                case UserNameFormat.PreWindows2000:
                    // The placeholders are {0} for the domain and {1} for the user, so this gives
                    // "CORP\\jo".
                    format = "{0}\\{1}";
                    break;
                case UserNameFormat.UserPrincipalName:
                // None falls in with UPN, so a domain given without a format prints as "jo@CORP".
                case UserNameFormat.None:
                    format = "{1}@{0}";
                    break;
                default:
                    // Only reached for a UserNameFormat value that has no case above.
                    throw new InvalidOperationException(String.Format("Unexpected format type '{0}'", Format));
            }

            return String.Format(format, Domain, UserName);
        }

        /// <summary>
        /// Gets the format of the user name.
        /// </summary>
        /// <param name="userName">The user name to check.</param>
        /// <returns>The format type, or <see cref="UserNameFormat.None"/> if the type is unknown.</returns>
        public static UserNameFormat GetUserNameFormatType(string userName)
        {
            // A null name is treated as empty, which gives None instead of throwing.
            userName = userName ?? String.Empty;
            UserNameFormat result = UserNameFormat.None;
            // '@' is checked first, matching the order ParsedUser uses.
            if (userName.IndexOf(modernDomainSeparator) != -1)
            {
                result = UserNameFormat.UserPrincipalName;
            }
            else if (userName.IndexOf(preWin2000DomainSeparator) != -1)
            {
                result = UserNameFormat.PreWindows2000;
            }

            return result;
        }

        /// <summary>
        /// Determines whether a domain is specified in the user name.
        /// </summary>
        /// <param name="userName">The user name to check.</param>
        /// <returns><value>True</value> of the domain is specified; otherwise <value>false</value></returns>
        public static bool IsDomainSpecified(string userName)
        {
            if (String.IsNullOrEmpty(userName))
            {
                return false;
            }

            // Takes whichever separator appears first. The index must not be 0 and must not be the
            // last position, so both sides have text: "\\jo" and "jo@" give false, while "a\\b"
            // gives true.
            int index = userName.IndexOfAny(new[] { modernDomainSeparator, preWin2000DomainSeparator });
            return index > 0 && index < userName.Length - 1;
        }
    }
}
