/*
 * Defines, exposes and validates a set of mail notification settings kept in the inherited
 * property bag. DefineProperties registers every key from PropertyNames with a type, a default and
 * in most cases a validator. Each public property is a plain cast over Properties[key].Value,
 * except the password. The password is stored DES-encrypted under a key and IV taken from the
 * ObjectGuid of MailServerUser, so that user has to be set before the password is written or read.
 * Several validators read other properties, so whether the sender, subject, user and password are
 * valid depends on Requirements and MailServerUseCredentials.
 */
using System;
using System.Text;
using Melmeto.DirectoryServices;
using System.Security.Cryptography;

namespace Melmeto.PolicyProcessingEngine
{
    public class AdminContact : PPEObject
    {
        /// <summary>
        /// Keys into the inherited Properties bag; every accessor below looks its value up by one
        /// of these strings, so a key must match between DefineProperty and the accessor.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string AdminContactMailbox = "Console.AdminContact.Mailbox";
            public static readonly string AdminContactRequirements = "Console.AdminContact.Requirements";
            public static readonly string AdminMailSubject = "Console.AdminContact.MailSubject";
            public static readonly string AdminMailSender = "Console.AdminContact.MailSender";
            public static readonly string AdminMailLatency = "Console.AdminContact.MailLatency";
            public static readonly string AdminMailHistorySize = "Console.AdminContact.HistorySize";
            public static readonly string AdminMailServer = "Console.AdminContact.MailServer";
            public static readonly string AdminMailServerUser = "Console.AdminContact.MailServerUser";
            public static readonly string AdminMailServerUserPassword = "Console.AdminContact.MailServerUserPassword";
            public static readonly string AdminMailServerPort = "Console.AdminContact.MailServerPort";
            public static readonly string AdminMailServerUseSSL = "Console.AdminContact.MailServerUseSSL";
            public static readonly string AdminMailServerUseCredentials = "Console.AdminContact.MailServerUseCredentials";

        }

        /// <summary>
        /// Registers all twelve keys with their type and default. The validators are instance
        /// methods that read other properties of this object, so the result for one property can
        /// change when another one is set, for example the strings when Requirements changes.
        /// </summary>
        protected override void DefineProperties()
        {
            MelmetoDeclaration declaration = MelmetoDeclaration.Create();

            DefineProperty(PropertyNames.AdminContactRequirements, typeof(AdminContactRequirements), AdminContactRequirements.None, null);
            // The default subject is the product's full name followed by " Status Update".
            DefineProperty(PropertyNames.AdminMailSubject, typeof(string), declaration.ProductAdaptorDeclaration.ProductAdaptor.FullProductName + " Status Update", new Validator(this.String_Validate));
            DefineProperty(PropertyNames.AdminMailSender, typeof(string), "StatusUpdate@statusmail.example", new Validator(this.String_Validate));
            DefineProperty(PropertyNames.AdminMailLatency, typeof(int), 60, new Validator(this.Latency_Validate));
            DefineProperty(PropertyNames.AdminMailHistorySize, typeof(int), 10, new Validator(this.History_Validate));
            // The mailbox starts as null, which LDE_Validate reports as Invalid until a directory
            // entry is assigned.
            DefineProperty(PropertyNames.AdminContactMailbox, typeof(LocalDirectoryEntry), null, new Validator(this.LDE_Validate));
            DefineProperty(PropertyNames.AdminMailServer, typeof(LocalDirectoryEntry), LocalDirectoryEntry.ThisComputer, new Validator(this.LDE_Validate));
            // Null by default; MailServerUser_Validate accepts that only while
            // MailServerUseCredentials is false.
            DefineProperty(PropertyNames.AdminMailServerUser, typeof(LocalDirectoryEntry), null, new Validator(this.MailServerUser_Validate));
            // Holds the Base64 ciphertext produced by EncryptPassword, not the plain text; the
            // empty default is returned as is by the getter.
            DefineProperty(PropertyNames.AdminMailServerUserPassword, typeof(string), string.Empty, new Validator(this.MailServerUserPassword_Validate));
            // Port, SSL and credential flags are registered with no validator, so any int or bool
            // is accepted, for example a port of 0.
            DefineProperty(PropertyNames.AdminMailServerPort, typeof(int), 25);
            DefineProperty(PropertyNames.AdminMailServerUseSSL, typeof(bool), false);
            DefineProperty(PropertyNames.AdminMailServerUseCredentials, typeof(bool), false);
        }

        public LocalDirectoryEntry MailServerUser
        {
            get { return Properties[PropertyNames.AdminMailServerUser].Value as LocalDirectoryEntry; }
            set { Properties[PropertyNames.AdminMailServerUser].Value = value; }
        }

        public LocalDirectoryEntry Mailbox
        {
            get { return Properties[PropertyNames.AdminContactMailbox].Value as LocalDirectoryEntry; }
            set { Properties[PropertyNames.AdminContactMailbox].Value = value; }
        }

        public LocalDirectoryEntry Server
        {
            get { return Properties[PropertyNames.AdminMailServer].Value as LocalDirectoryEntry; }
            set { Properties[PropertyNames.AdminMailServer].Value = value; }
        }
        
        /// <summary>
        /// Returns the decrypted text, or the stored empty string unchanged. If decryption fails,
        /// for instance because MailServerUser is now a different entry than when the value was
        /// written, DecryptPassword returns an empty string.
        /// </summary>
        public string MailServerUserPassword
        {
            get
            {
                String encryptedPassword = (string)Properties[PropertyNames.AdminMailServerUserPassword].Value;
                if (!String.IsNullOrEmpty(encryptedPassword))
                {
                    encryptedPassword = DecryptPassword(encryptedPassword);
                }
                return encryptedPassword;
            }

            set
            {
                // Encrypts with the key of the MailServerUser current at this moment; with no user
                // set, or on any encryption error, an empty string is stored and the password is
                // lost.
                Properties[PropertyNames.AdminMailServerUserPassword].Value = EncryptPassword(value);
            }
        }


        public int MailServerPort
        {
            get { return (int)Properties[PropertyNames.AdminMailServerPort].Value; }
            set { Properties[PropertyNames.AdminMailServerPort].Value = value; }
        }

        public bool MailServerUseSSL
        {
            get { return (bool)Properties[PropertyNames.AdminMailServerUseSSL].Value; }
            set { Properties[PropertyNames.AdminMailServerUseSSL].Value = value; }
        }
        
        public bool MailServerUseCredentials
        {
            get { return (bool)Properties[PropertyNames.AdminMailServerUseCredentials].Value; }
            set { Properties[PropertyNames.AdminMailServerUseCredentials].Value = value; }
        }

        public string MailSubject
        {
            get { return (string)Properties[PropertyNames.AdminMailSubject].Value; }
            set { Properties[PropertyNames.AdminMailSubject].Value = value; }
        }

        public string MailSender
        {
            get { return (string)Properties[PropertyNames.AdminMailSender].Value; }
            set { Properties[PropertyNames.AdminMailSender].Value = value; }
        }

        public int MailLatency
        {
            get { return (int)Properties[PropertyNames.AdminMailLatency].Value; }
            set { Properties[PropertyNames.AdminMailLatency].Value = value; }
        }

        public int MailHistorySize
        {
            get { return (int)Properties[PropertyNames.AdminMailHistorySize].Value; }
            set { Properties[PropertyNames.AdminMailHistorySize].Value = value; }
        }

        public AdminContactRequirements Requirements
        {
            get { return (AdminContactRequirements)Properties[PropertyNames.AdminContactRequirements].Value; }
            set { Properties[PropertyNames.AdminContactRequirements].Value = value; }
        }

        /// <summary>
        /// Turns the password into UTF-16 bytes, encrypts them with DES using a key and IV taken
        /// from the mail server user's GUID, and returns Base64. Any exception, including a null
        /// password making GetBytes throw, is caught and yields an empty string.
        /// </summary>
        private string EncryptPassword(string password)
        {
            try
            {
                if (MailServerUser == null)
                {
                    return "";
                }
                var originalData = Encoding.Unicode.GetBytes(password);

                // Guid.ToByteArray gives 16 bytes: bytes 0–7 become the 8-byte DES key and bytes
                // 8–15 the 8-byte IV, so the same user always gives the same key and IV.
                var localMachineFPrint = MailServerUser.ObjectGuid.ToByteArray();
                var key = new byte[8];
                var iv = new byte[8];
                
                Array.Copy(localMachineFPrint, key, 8);
                Array.Copy(localMachineFPrint, 8, iv, 0, 8);

                var desCryptoServiceProvider = new DESCryptoServiceProvider();
            
                var memoryStream = new System.IO.MemoryStream();
                var cryptoStream = new CryptoStream(memoryStream, desCryptoServiceProvider.CreateEncryptor(key, iv), CryptoStreamMode.Write);

                cryptoStream.Write(originalData, 0, originalData.Length);
                // Writes the final padded block into memoryStream; without it the last partial
                // block would be missing from ToArray and the result could not be decrypted.
                cryptoStream.FlushFinalBlock();
                
                return Convert.ToBase64String(memoryStream.ToArray());
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Reverses EncryptPassword with the same GUID-derived key and IV. Invalid Base64, a
        /// different user's GUID or bad padding throw inside the try and produce an empty string,
        /// and so does a missing MailServerUser.
        /// </summary>
        private string DecryptPassword(string password)
        {
            try
            {
                if (MailServerUser == null)
                {
                    return "";
                }
                var crytpData = Convert.FromBase64String(password);
                var desCryptoServiceProvider = new DESCryptoServiceProvider();

                var localMachineFPrint = MailServerUser.ObjectGuid.ToByteArray();
                var key = new byte[8];
                var iv = new byte[8];

                Array.Copy(localMachineFPrint, key, 8);
                Array.Copy(localMachineFPrint, 8, iv, 0, 8);

                var memoryStream = new System.IO.MemoryStream();
                var cryptoStream = new CryptoStream(memoryStream, desCryptoServiceProvider.CreateDecryptor(key, iv), CryptoStreamMode.Write);
                cryptoStream.Write(crytpData, 0, crytpData.Length);
                cryptoStream.FlushFinalBlock();
                
                return Encoding.Unicode.GetString(memoryStream.ToArray());
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Shared by the mailbox and the mail server entries: null is Invalid, an entry whose
        /// ObjectType is Computer is only a warning, and any other entry type is Valid.
        /// </summary>
        public ValidationResult LDE_Validate(PPEProperty property)
        {
            ValidationResult result;
            LocalDirectoryEntry lde = property.Value as LocalDirectoryEntry;
            if (lde == null)
            {
                result = property.CreateValidationResult(Validity.Invalid);
            }
            else if (lde.ObjectType == ObjectType.Computer)
            {
                result = property.CreateValidationResult(Validity.Warn);
            }
            else
            {
                result = property.CreateValidationResult(Validity.Valid);
            }
            return result;

        }
        /// <summary>
        /// Requires a user only while MailServerUseCredentials is true; with the flag off, even a
        /// null user is Valid.
        /// </summary>
        public ValidationResult MailServerUser_Validate(PPEProperty property)
        {
            if (!MailServerUseCredentials)
                return property.CreateValidationResult(Validity.Valid);
            if (property.Value != null)
                return property.CreateValidationResult(Validity.Valid);
            else
                return property.CreateValidationResult(Validity.Invalid);
        }

        /// <summary>
        /// Checks the decrypted password through the property getter, so a stored value that cannot
        /// be decrypted under the current user counts as empty and is Invalid while credentials are
        /// in use.
        /// </summary>
        public ValidationResult MailServerUserPassword_Validate(PPEProperty property)
        {
            if (!MailServerUseCredentials)
                return property.CreateValidationResult(Validity.Valid);
            if (!String.IsNullOrEmpty(MailServerUserPassword))
                return property.CreateValidationResult(Validity.Valid);
            else
                return property.CreateValidationResult(Validity.Invalid);
        }

        /// <summary>
        /// Reads MailLatency, which is this same property, and accepts 1 to 1440 inclusive: 60 (the
        /// default) and 1440 are Valid, 0 and 1441 are Invalid.
        /// </summary>
        public ValidationResult Latency_Validate(PPEProperty property)
        {
            if (MailLatency >= 1 && MailLatency <= 1440)
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return property.CreateValidationResult(Validity.Invalid);
        }

        /// <summary>
        /// Accepts a history size from 1 to 99 inclusive; the default of 10 passes.
        /// </summary>
        public ValidationResult History_Validate(PPEProperty property)
        {
            if (MailHistorySize >= 1 && MailHistorySize <= 99)
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            return property.CreateValidationResult(Validity.Invalid);
        }

        /// <summary>
        /// Used for the subject and the sender. When none of the MailErrors, MailLicenseWarnings or
        /// MailWarnings flags is set in Requirements, such as the default None, any value passes.
        /// Once one flag is set, the string must be non-empty: for example, Requirements =
        /// MailWarnings with an empty subject gives Invalid.
        /// </summary>
        public ValidationResult String_Validate(PPEProperty property)
        {
            if ((Requirements & AdminContactRequirements.MailErrors) != AdminContactRequirements.MailErrors &&
                (Requirements & AdminContactRequirements.MailLicenseWarnings) != AdminContactRequirements.MailLicenseWarnings &&
                (Requirements & AdminContactRequirements.MailWarnings) != AdminContactRequirements.MailWarnings)
            {
                return property.CreateValidationResult(Validity.Valid);
            }

            string value = (string)property.Value;
            if (string.IsNullOrEmpty(value))
            {
                return property.CreateValidationResult(Validity.Invalid);
            }

            return property.CreateValidationResult(Validity.Valid);
        }
    }
}
