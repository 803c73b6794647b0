/*
 * Encrypts a string with the Windows Data Protection API at machine scope and writes the
 * ciphertext as uppercase hex, then reverses both steps; the result can only be unprotected on the
 * same machine.
 */
namespace Melmeto.Data.Configuration
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    using Melmeto.Data.Configuration.ReSharper;

    /// <summary>
    ///     ProtectedString
    /// </summary>
    internal class ProtectedString
    {
        [PublicAPI]
        public static string ProtectString(string value)
        {
            // The text is encoded as UTF-16 before protection, which matches the decoding in
            // UnprotectString.
            var userData = ProtectedData.Protect(Encoding.Unicode.GetBytes(value), null, DataProtectionScope.LocalMachine);
            var stringBuilder = new StringBuilder();
            foreach (var b in userData)
            {
                stringBuilder.Append(b.ToString("X2"));
            }
            return stringBuilder.ToString();
        }

        [PublicAPI]
        public static string UnprotectString(string value)
        {
            // Expects an even-length hex string like those ProtectString returns; each pair of
            // characters becomes one byte.
            var userData = new byte[value.Length / 2];
            for (var i = 0; i < value.Length; i = i + 2)
            {
                userData[i / 2] = Convert.ToByte(value.Substring(i, 2), 16);
            }
            var bytes = ProtectedData.Unprotect(userData, null, DataProtectionScope.LocalMachine);
            return Encoding.Unicode.GetString(bytes);
        }
    }
}
