/*
 * Persists a set of SMTP addresses in an AES-encrypted file under the common application data
 * folder. SaveUsers writes the dictionary keys, one per line, then encrypts them and stores the
 * result as Base64 text. LoadUsers reverses this: it decrypts to text and parses it with
 * TextFieldParser into a case-insensitive dictionary. Each entry maps an address to a display name
 * fetched from Utilities during the load. Display names are never stored, only recomputed. The key
 * and IV are derived once in the static initialisers, and encryption and decryption both rely on
 * them being identical.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;


namespace Melmeto.IdentityManager.Core
{
    public static class Users
    {
        /// <summary>
        /// SaveUsers does not create this folder, and File.WriteAllText throws if it is missing.
        /// </summary>
        public static readonly string UsersFilePath = string.Concat(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            @"\Melmeto Ltd\Email Alias Manager\users.exc");

        private static readonly byte[] AaaKey = Encoding.ASCII.GetBytes("<AES_KEY_PLACEHOLDER>");

        /// <summary>
        /// The same bytes serve as password and salt for 20 PBKDF2 iterations. Successive GetBytes
        /// calls return successive output, and static fields initialise in textual order. The IV is
        /// therefore the first 16 derived bytes and the key the next 32, so reordering these fields
        /// changes both.
        /// </summary>
        private static readonly DeriveBytes AesDerivedBytes = new Rfc2898DeriveBytes(AaaKey, AaaKey, 20);
        private static readonly byte[] AesIV = AesDerivedBytes.GetBytes(16);
        private static readonly byte[] AesKey = AesDerivedBytes.GetBytes(32);

        /// <summary>
        /// The text is Base64-decoded, decrypted through a CryptoStream, and read as UTF-16 to
        /// match ApplyEnAes. Any failure, including bad Base64, a wrong key or bad padding, is
        /// logged and yields an empty string. LoadUsers then parses that empty string into an empty
        /// dictionary.
        /// </summary>
        public static string ApplyDeAes(string cipherText)
        {
            try
            {
                ICryptoTransform decryptor = new AesManaged().CreateDecryptor(AesKey, AesIV);

                //Convert the Base64 string to the memory stream
                using (var reader = new MemoryStream(Convert.FromBase64String(cipherText)))
                using (var stream = new CryptoStream(reader, decryptor, CryptoStreamMode.Read))
                using (var cryptoReader = new StreamReader(stream, Encoding.Unicode))
                {
                    return cryptoReader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                var msg = "ApplyDeAes(...) in Melmeto Email Alias Manager failed with text of length " +
                          cipherText.Length + Environment.NewLine;

                // The ciphertext itself is logged only when it is shorter than 100 characters,
                // which keeps event entries short.
                if (cipherText.Length < 100)
                    msg += "'" + cipherText + "'" + Environment.NewLine;

                msg += "The users.exc file may be corrupt" + Environment.NewLine;
                Logger.EventLogError("{0}", msg);
                Logger.EventLogError(e);
                Logger.DebugMessage(Logger.LogAreaCore, "ApplyDeAes failed with ciphertext of length {0}",
                                    cipherText.Length);
                return string.Empty;
            }
        }

        public static string ApplyEnAes(string stringToCrypt)
        {
            ICryptoTransform encryptor = new AesManaged().CreateEncryptor(AesKey, AesIV);
            using (var writer = new MemoryStream())
            {
                // The CryptoStream must be disposed before ToArray, so this inner using closes
                // first and flushes the final padded block. MemoryStream.ToArray still works after
                // the stream is closed.
                using (var stream = new CryptoStream(writer, encryptor, CryptoStreamMode.Write))
                using (var cryptoWriter = new StreamWriter(stream, Encoding.Unicode))
                {
                    cryptoWriter.Write(stringToCrypt);
                }

                return Convert.ToBase64String(writer.ToArray());
            }
        }

        /// <summary>
        /// Only keys are written, each followed by Environment.NewLine, with no quoting. An address
        /// containing a comma would therefore be split on reload, because only the first field is
        /// kept. Empty keys are skipped.
        /// </summary>
        public static string GetUsersAsCSV(Dictionary<string, string> users)
        {
            var usersCSV = string.Empty;
            foreach (var kvp in users)
            {
                if (string.IsNullOrEmpty(kvp.Key))
                    continue;

                usersCSV += kvp.Key + Environment.NewLine;
            }

            return usersCSV;
        }

        /// <summary>
        /// Only the first comma-separated field of each line is used. Lines that TextFieldParser
        /// reports as malformed are silently skipped. Empty input reaches EndOfData at once and
        /// returns an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> GetUsersFromCSV(string csvContent)
        {
            var users = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            using (var reader = new StringReader(csvContent))
            using (var parser = new TextFieldParser(reader))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(",");
                while (!parser.EndOfData)
                {
                    try
                    {
                        var fields = parser.ReadFields();
                        if (fields == null || fields.Length < 0)
                            continue;

                        if (users.ContainsKey(fields[0]))
                            continue;

                        var smtpAddress = fields[0];
                        var displayName = GetDisplayNameFromSMTPAddress(smtpAddress);
                        users.Add(smtpAddress, displayName);
                    }
                    catch (MalformedLineException)
                    {
                    }
                }
            }

            return users;
        }

        /// <summary>
        /// A missing or empty file gives an empty dictionary with the same ordinal case-insensitive
        /// comparer that GetUsersFromCSV uses, so lookups behave alike on every path.
        /// </summary>
        public static Dictionary<string, string> LoadUsers()
        {
            if (File.Exists(UsersFilePath))
            {
                var cipherText = File.ReadAllText(UsersFilePath);

                if (string.IsNullOrEmpty(cipherText))
                {
                    return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                }

                var csv = ApplyDeAes(cipherText);
                return GetUsersFromCSV(csv);
            }

            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The file is overwritten in full each time. Dictionary values are discarded and
        /// regenerated on the next load.
        /// </summary>
        public static void SaveUsers(Dictionary<string, string> users)
        {
            var csv = GetUsersAsCSV(users);
            var cyphterText = ApplyEnAes(csv);
            File.WriteAllText(UsersFilePath, cyphterText);
        }

        private static string GetDisplayNameFromSMTPAddress(string anSMTPAddress)
        {
            return Utilities.GetDisplayNameFromSMTPAddress(anSMTPAddress);
        }
    }
}
