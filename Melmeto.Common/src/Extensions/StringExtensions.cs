using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Melmeto.Common.Extensions
{
    /// <exclude/>
    public static class StringExtensions
    {
        /// <summary>
        /// Encrypts the specified password.
        /// </summary>
        /// <param name="password">The password to encrypt.</param>
        /// <param name="salt">The salt used for encryption, only the first 16 bytes are used.</param>
        /// <returns>An encrypted and safely encoded version of the password.</returns>
        public static string Encrypt(this string password, byte[] salt)
        {
            if(string.IsNullOrEmpty(password))
            {
                return string.Empty;
            }

            byte[] data = Encoding.Unicode.GetBytes(password); 
            using (var stm = new MemoryStream(data))
            {
                return InternalEncrypt(stm, salt);
            }
        }

        /// <summary>
        /// Encrypts the specified password.
        /// </summary>
        /// <param name="password">The password to encrypt.</param>
        /// <param name="salt">The salt used for encryption, only the first 16 bytes are used.</param>
        /// <returns>An encrypted and safely encoded version of the password.</returns>
        public static string Encrypt(this SecureString password, byte[] salt)
        {
            if(password == null || password.Length == 0)
            {
                return string.Empty;
            }

            using(var stm = CreateSecureStringStream(password))
            {
                return InternalEncrypt(stm, salt);
            }
        }

        /// <summary>
        /// Decrypts the specified encrypted password.
        /// </summary>
        /// <param name="encryptedPassword">The encrypted password.</param>
        /// <param name="salt">The salt used for encryption, only the first 16 bytes are used.</param>
        /// <returns>The decrypted password.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="encryptedPassword"/> or <paramref name="salt"/> is <c>null</c></exception>
        /// <exception cref="FormatException">The length of <paramref name="encryptedPassword"/>, ignoring white space, is not zero or a multiple of 4.-or-The format of <paramref name="encryptedPassword"/> is invalid. 
        /// <paramref name="encryptedPassword"/> contains a non-base-64 character, more than two padding characters, or a non-white space-character among the padding characters.</exception>
        /// <exception cref="ArgumentException">If <paramref name="salt"/>'s length is less than 16 (too short to decrypt with). 
        /// You can pre-emptively wrap the call to this method with a check for length, or you can wrap it in a try/catch when 
        /// catching for <see cref="ArgumentException"/>.</exception>
        public static string Decrypt(this string encryptedPassword, byte[] salt)
        {
            if (string.IsNullOrEmpty(encryptedPassword))
            {
                return string.Empty;
            }

            using (var stm = new MemoryStream())
            {
                InternalDecrypt(encryptedPassword, salt, stm);    
                return Encoding.Unicode.GetString(stm.ToArray());
            }
        }

        /// <summary>
        /// Decrypts the specified encrypted password into a <see cref="SecureString"/>.
        /// </summary>
        /// <param name="encryptedPassword">The encrypted password.</param>
        /// <param name="salt">The salt used for encryption, only the first 16 bytes are used.</param>
        /// <returns>The decrypted password.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="encryptedPassword"/> or <paramref name="salt"/> is <c>null</c></exception>
        /// <exception cref="FormatException">The length of <paramref name="encryptedPassword"/>, ignoring white space, is not zero or a multiple of 4.-or-The format of <paramref name="encryptedPassword"/> is invalid. 
        /// <paramref name="encryptedPassword"/> contains a non-base-64 character, more than two padding characters, or a non-white space-character among the padding characters.</exception>
        /// <exception cref="ArgumentException">If <paramref name="salt"/>'s length is less than 16 (too short to decrypt with). 
        /// You can pre-emptively wrap the call to this method with a check for length, or you can wrap it in a try/catch when 
        /// catching for <see cref="ArgumentException"/>.</exception>
        public static SecureString DecryptSecure(this string encryptedPassword, byte[] salt)
        {
            if (string.IsNullOrEmpty(encryptedPassword))
            {
                return new SecureString();
            }

            using (var stm = CreateSecureStringStream())
            {
                InternalDecrypt(encryptedPassword, salt, stm);
                return ((IItemProvider<SecureString>)stm).GetItem();
            }
        }

        /// <summary>
        /// Encodes the HTML special characters of the value passed in and then replaces 
        /// line returns with BR, which is the HTML equivalent of line returns.
        /// </summary>
        /// <param name="value">string value to Encode</param>
        /// <returns>System.String</returns>
        public static string HtmlEncode(this string value)
        {
            StringBuilder retValue = new StringBuilder(value);
            retValue.Replace("&", "&amp;");
            retValue.Replace("<", "&lt;");
            retValue.Replace(">", "&gt;");
            retValue.Replace(System.Environment.NewLine, "<br/>");
            return retValue.ToString();
        }

        public static IList<int> IndexOfAll(this string search, char value)
        {
            if (search == null)
            {
                throw new ArgumentNullException("search");
            }

            var result = new List<int>();
            int startIndex = 0;
            int index;
            do
            {
                index = search.IndexOf(value, startIndex);
                if (index != -1)
                {
                    result.Add(index);
                    startIndex = index + 1;
                }
            } while (index != -1 && startIndex < search.Length);

            return new ReadOnlyCollection<int>(result);
        }

        public static IList<int> IndexOfAll(this string search, string value)
        {
            if (search == null)
            {
                throw new ArgumentNullException("search");
            }

            var result = new List<int>();
            int startIndex = 0;
            int index;
            do
            {
                index = search.IndexOf(value, startIndex, StringComparison.Ordinal);
                if (index != -1)
                {
                    result.Add(index);
                    startIndex = index + 1;
                }
            } while (index != -1 && startIndex < search.Length);

            return new ReadOnlyCollection<int>(result);
        }

        public static IList<int> IndexOfAll(this string search, string value, StringComparison comparison)
        {
            if (search == null)
            {
                throw new ArgumentNullException("search");
            }

            var result = new List<int>();
            int startIndex = 0;
            int index;
            do
            {
                index = search.IndexOf(value, startIndex, comparison);
                if (index != -1)
                {
                    result.Add(index);
                    startIndex = index + 1;
                }
            } while (index != -1 && startIndex < search.Length);

            return new ReadOnlyCollection<int>(result);
        }

        public static string Join(this IEnumerable<string> values, string separator)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            string result = string.Empty;
            var stringValues = values as string[];
            if (stringValues == null)
            {
                var builder = new StringBuilder();
                foreach (string value in values)
                {
                    builder.Append(value);
                    builder.Append(separator);
                }
                if (builder.Length > 0)
                {
                    result = builder.ToString(0, builder.Length - separator.Length);
                }
            }
            else
            {
                result = string.Join(separator, stringValues);
            }
            return result;
        }

        public static string[] SplitQuoted(this string text, string seperators)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text", "text is null.");
            }

            if (seperators == null || seperators.Length < 1)
            {
                seperators = " \t";
            }

            // Use List(Of String) since we can't use Regex.Split anyway
            var arrTokens = new List<String>();
            string pattern = "\"([^\"\\\\]*[\\\\.[^\"\\\\]*]*)\"|([^" + seperators + "]+)";

            foreach (Match tok in Regex.Matches(text, pattern))
            {
                string quoted = tok.Groups[1].Value;
                string unquoted = tok.Groups[2].Value;
                if (unquoted != null && unquoted.Length > 0)
                {
                    arrTokens.Add(unquoted);
                }
                else
                {
                    arrTokens.Add(quoted);
                }
            }
            return arrTokens.ToArray();
        }

        [SuppressMessage("Melmeto.Rules", "EXCL1067:UseIEquatableWhenCheckingForEmptySecureString", Justification = "This is a special null check that is guaranteed not to allocate memory.")]
        [SuppressMessage("Melmeto.Rules", "EXCL1069:UpholdWriteOnceSecureStringSemantics", Justification = "This is completely acceptable since we are not dealing with handling secrets.")]
        public static SecureString ToSecureString(this string value)
        {
            var secured = new SecureString();
            if (!string.IsNullOrEmpty(value))
            {
                foreach (var character in value)
                {
                    secured.AppendChar(character);
                }
            }
            secured.MakeReadOnly();
            return secured;
        }

        public static string Truncate(this string value, int maxLength)
        {
            if (maxLength < 0)
            {
                throw new ArgumentOutOfRangeException("maxLength", maxLength, "Value must be greater than or equal to zero");
            }

            string result = value;
            if (string.IsNullOrEmpty(result) == false)
            {
                result = value.Length > maxLength ? result.Substring(0, maxLength) : result;
            }

            return result;
        }

        public static string QuoteText(this string value)
        {
            return QuoteText(value, '"');
        }

        /// <summary>
        /// Quotes the text with the character specified.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="quote">The quote character.</param>
        /// <returns>The quoted text.</returns>
        public static string QuoteText(this string value, char quote)
        {
            string result = value;
            if (result == null)
            {
                result = string.Empty;
            }

            if (result.Length <= 1)
            {
                result = quote + result + quote;
            }
            else
            {
                if (result[0] != quote)
                {
                    result = quote + result;
                }

                if (result[result.Length - 1] != quote)
                {
                    result = result + quote;
                }
            }
            return result;
        }

        public static string UnquoteText(this string value)
        {
            return UnquoteText(value, '"');
        }

        public static string UnquoteText(this string value, char quote)
        {
            string result = value;
            if (!string.IsNullOrEmpty(result)
                && result.Length > 1
                && result[0] == quote
                && result[result.Length - 1] == quote)
            {
                result = result.Substring(1, result.Length - 2);
            }
            return result;
        }

        public static string ToASCII(this string value)
        {
            return Encoding.ASCII.GetString(Encoding.Convert(Encoding.UTF8, Encoding.GetEncoding(Encoding.ASCII.EncodingName, new EncoderReplacementFallback(string.Empty), new DecoderExceptionFallback()), Encoding.UTF8.GetBytes(value)));
        }

        /// <summary>
        /// Determines whether the specified <see cref="SecureString"/> instances are considered equal.
        /// </summary>
        /// <param name="original">The first <see cref="SecureString"/> to compare.</param>
        /// <param name="compare">The second <see cref="SecureString"/> to compare.</param>
        /// <returns>
        /// 	<c>true</c> if both <see cref="SecureString"/> instances are equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool SecureEquals(this SecureString original, SecureString compare)
        {
            if (ReferenceEquals(original, compare))
            {
                return true;
            }

            if (original == null)
            {
                return compare == null;
            }

            if (compare == null)
            {
                return false;
            }

            // We can catch it with the lengths, since this is a protected area anyway.
            if(original.Length != compare.Length)
            {
                return false;
            }

            using(var first = CreateSecureStringStream(original))
            using (var second = CreateSecureStringStream(compare))
            {
                return first.StreamEquals(second);
            }
        }

        /// <summary>
        /// Converts the provided <see cref="SecureString"/>
        /// to a standard <see cref="String"/>.
        /// </summary>
        /// <param name="value">The secure string to convert.</param>
        /// <returns>The secure string as a standard string.</returns>
        [SuppressMessage("Melmeto.Rules", "EXCL1067:UseIEquatableWhenCheckingForEmptySecureString", Justification = "This is a special null check that is guaranteed not to allocate memory.")]
        [SuppressMessage("Melmeto.Rules", "EXCL1068:HandleStandardStringsSecurelyWhenDealingWithSecureString", Justification = "This is used for read purposes.")]
        [SuppressMessage("Melmeto.Rules", "PORT1001:UseDllImportOverPInvoke", Justification = "Doesn't look native enough for linux.")]
        public static string ToStandardString(this SecureString value)
        {
            if (value == null || value.Length == 0)
            {
                return string.Empty;
            }

            var valuePtr = Marshal.SecureStringToBSTR(value);
            try
            {
                return Marshal.PtrToStringBSTR(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(valuePtr);
            }
        }

        [SuppressMessage("Melmeto.Rules", "PORT1001:UseDllImportOverPInvoke", Justification = "Doesn't look native enough for linux.")]
        public static bool IsNullOrEmpty(this SecureString value)
        {
            return value == null || value.Length == 0;
        }

        private static void InternalDecrypt<T>(string encryptedPassword, byte[] salt, T decryptedStream) where T : Stream
        {
            var array = Convert.FromBase64String(encryptedPassword);

            // Take the salt given to us and turn it into the values we can safely
            // use as keys. This doesn't expose any more information than a 
            // serializable and non-user-facing salt.
            byte[] key = new byte[8];
            byte[] vector = new byte[8];
            Array.Copy(salt, key, 8);
            Array.Copy(salt, 8, vector, 0, 8);

            using (var algorithm = DES.Create())
            using (var noClose = CreateNonClosingStream(decryptedStream))
            using (var crypto = new CryptoStream(noClose, algorithm.CreateDecryptor(key, vector), CryptoStreamMode.Write))
            {
                crypto.Write(array, 0, array.Length);
            }
        }

        private static string InternalEncrypt(Stream stream, byte[] salt)
        {
            // Take the salt given to us and turn it into the values we can safely
            // use as keys. This doesn't expose any more information than a 
            // serializable and non-user-facing salt.
            byte[] key = new byte[8];
            byte[] vector = new byte[8];
            Array.Copy(salt, key, 8);
            Array.Copy(salt, 8, vector, 0, 8);

            using (var algorithm = DES.Create())
            using (MemoryStream encryptedStream = new MemoryStream())
            {
                using (var crypto = new CryptoStream(encryptedStream, algorithm.CreateEncryptor(key, vector), CryptoStreamMode.Write))
                {
                    StreamExtensions.CopyTo(stream, crypto);
                }

                // We don't actually want to translate this into an ASCII string so that we can add it to the registry.
                return Convert.ToBase64String(encryptedStream.ToArray());
            }
        }

        private static object CreateIOInstance(string typeName, params object[] parameters)
        {
            try
            {
                var type = Type.GetType(string.Format("{0}, Bimp", typeName), true);
                if (type != null)
                {
                    return Activator.CreateInstance(type, parameters);
                }
            }
            catch (Exception)
            {
               
            }

            var found = Type.GetType(string.Format("{0}, Melmeto.IO", typeName), true);
            if (found == null)
            {
                throw new InvalidOperationException();
            }
            return Activator.CreateInstance(found, parameters);
        }

        private static Stream CreateNonClosingStream(Stream backingStream)
        {
            return (Stream)CreateIOInstance("Melmeto.IO.NonClosingStreamWrapper", backingStream);
        }

        private static Stream CreateSecureStringStream(params object[] parameters)
        {
            return (Stream)CreateIOInstance("Melmeto.IO.SecureStringStream", parameters);
        }
    }
}
