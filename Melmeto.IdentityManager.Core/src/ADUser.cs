/*
 * Holds a user's given name, initial, surname, mail nickname, display name, primary SMTP address
 * and user principal name as public mutable string fields, with no behaviour or validation.
 */
using System.DirectoryServices;
using System.Security.Cryptography;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;


namespace Melmeto.IdentityManager.Core
{
    public sealed class ADUser
    {
        public string GivenName;
        public string Initial;
        public string Surname;
        public string MailNickName;
        public string DisplayName;
        public string PrimarySMTPAddress;
        public string UserPrincipalName;
    }
}
