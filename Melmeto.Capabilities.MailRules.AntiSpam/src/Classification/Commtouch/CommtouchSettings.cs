/*
 * Holds the filter's proxy connection settings in a property bag and keeps the proxy password
 * encrypted at rest. Password decrypts on read and encrypts on write with DES, keyed from the
 * bytes of the generated trial key. Since Password is excluded from XML, UserPassword carries the
 * stored Base64 ciphertext there. Address and port are validated only when the proxy is enabled.
 * The strong address check calls back into the owning filter for a live connection test and turns
 * its status code into a message.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using Melmeto.Licensing;
using Melmeto.PolicyProcessingEngine;
using Melmeto.Common.UI;
using Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.UI;
using System.Xml.Serialization;
using System.Text;
using Melmeto.Capabilities.MailRules.AntiSpam.Protocol;

namespace Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch
{
	/// <summary>
	/// Class to encapsulate all Commtouch extra serting need to connect successfully e.g. proxy info, port, address, user names, password etc.
	/// </summary>
	public class CommtouchSettings : PPEObject
	{
		public static class PropertyNames
		{
			public const string UseProxyServer = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.UseProxyServer";
			public const string Address = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.Address";
			public const string Port = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.Port";
			public const string Authentication = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.Authentication";
			public const string UserName = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.UserName";
			public const string Password = "Melmeto.Capabilities.MailRules.AntiSpam.Features.Classification.Commtouch.CommtouchSettings.Password";
		}

		/// <summary>
		/// By default the proxy is off, with an empty address, user and password, port 0 and no
		/// authentication. Address and port carry validators that depend on UseProxyServer.
		/// </summary>
		protected override void DefineProperties()
		{
			DefineProperty(PropertyNames.UseProxyServer, typeof(bool), false);
			DefineProperty(PropertyNames.Address, typeof(string), string.Empty, ValidateAddress, StrongValidateAddress);
			DefineProperty(PropertyNames.Port, typeof(int), 0, ValidatePort);
			DefineProperty(PropertyNames.Authentication, typeof(ProxyServerAuthentication), ProxyServerAuthentication.NoAuth);
			DefineProperty(PropertyNames.UserName, typeof(string), string.Empty);
			DefineProperty(PropertyNames.Password, typeof(string), string.Empty);
		}


		public bool UseProxyServer
		{
			get
			{
				return (bool)Properties[PropertyNames.UseProxyServer].Value;
			}
			set
			{
				Properties[PropertyNames.UseProxyServer].Value = value;
			}
		}

		public string Address
		{
			get
			{
				return (string)Properties[PropertyNames.Address].Value;
			}
			set
			{
				Properties[PropertyNames.Address].Value = value;
			}
		}

		public int Port
		{
			get
			{
				return (int)Properties[PropertyNames.Port].Value;
			}
			set
			{
				Properties[PropertyNames.Port].Value = value;
			}
		}

		public ProxyServerAuthentication Authentication
		{
			get
			{
				return (ProxyServerAuthentication)Properties[PropertyNames.Authentication].Value;
			}
			set
			{
				Properties[PropertyNames.Authentication].Value = value;
			}
		}

		public string UserName
		{
			get
			{
				return (string)Properties[PropertyNames.UserName].Value;
			}
			set
			{
				Properties[PropertyNames.UserName].Value = value;
			}
		}


		/// <summary>
		/// Gives raw access to the stored value, which holds the Base64 ciphertext produced by
		/// Password rather than the plain text.
		/// </summary>
		public string UserPassword
		{
			get
			{
				return (string)Properties[PropertyNames.Password].Value;
			}
			set
			{
				Properties[PropertyNames.Password].Value = value;
			}
		}

        /// <summary>
        /// This property is not serialized itself, since the encrypted form reaches storage through
        /// UserPassword. Every read and write regenerates the key bytes from GetAccountId.
        /// </summary>
        [XmlIgnore]
		public string Password
		{
			get
			{
				return DecryptPassword((string)Properties[PropertyNames.Password].Value, GetAccountId());
			}
			set
			{
				Properties[PropertyNames.Password].Value = EncryptPassword(value, GetAccountId());
			}
		}

		/// <summary>
		/// This quick check fails only when the proxy is on and the address is empty.
		/// </summary>
		private ValidationResult ValidateAddress(PPEProperty property)
		{
			if (UseProxyServer && string.IsNullOrEmpty(Address))
			{
				return property.CreateValidationResult(Validity.Invalid);
			}

			return property.CreateValidationResult(Validity.Valid);
		}

		/// <summary>
		/// Runs a live connection test through Owner, which blocks until the library answers. With
		/// the proxy off it passes without any network call.
		/// </summary>
		private ValidationResult StrongValidateAddress(PPEProperty property)
		{
			if (UseProxyServer == false)
			{
				return property.CreateValidationResult(Validity.Valid);
			}

			string message = ValidateCommtouchAddress();

			if (string.IsNullOrEmpty(message))
			{
				return property.CreateValidationResult(Validity.Valid);
			}

			return property.CreateValidationResult(Validity.Invalid, string.Format("There was a problem checking your settings. {0}{1}", Environment.NewLine, message));
		}

		/// <summary>
		/// A negative port or one above 65535 fails only when the proxy is used, which keeps the
		/// later ushort cast in range.
		/// </summary>
		private ValidationResult ValidatePort(PPEProperty property)
		{
			if (UseProxyServer && (Port < 0 || Port > 65535))
			{
				return property.CreateValidationResult(Validity.Invalid);
			}

			return property.CreateValidationResult(Validity.Valid);
		}

		/// <summary>
		/// Null or empty input gives an empty string, matching DecryptPassword, so an empty
		/// password round-trips.
		/// </summary>
		private static string EncryptPassword(string password, byte[] id)
		{
			if (string.IsNullOrEmpty(password))
			{
				return string.Empty;
			}

            // The password is encoded as UTF-16 little-endian bytes, two per character, the same
            // encoding DecryptPassword reads back.
            byte[] input = Encoding.Unicode.GetBytes(password);

            byte[] rgbKey = new byte[8];
            byte[] rgbIv = new byte[8];

            // The first 8 bytes of id become the DES key and the next 8 the IV, so id needs at
            // least 16 bytes or Array.Copy throws.
            Array.Copy(id, rgbKey, 8);
            Array.Copy(id, 8, rgbIv, 0, 8);

            using (DES des = DES.Create())
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateEncryptor(rgbKey, rgbIv), CryptoStreamMode.Write))
                    {
                        // Closing the CryptoStream writes the final padded block, so the array is
                        // read only after the inner using ends. For example, a 3-character
                        // password is 6 bytes and becomes one 8-byte block, which is 12 Base64
                        // characters.
                        cryptoStream.Write(input, 0, input.Length);
                    }

                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
		}

		/// <summary>
		/// The key material is the ASCII bytes of the generated trial key, and its length decides
		/// whether the 16 bytes needed above are present.
		/// </summary>
		private static byte[] GetAccountId()
		{
            return  Encoding.ASCII.GetBytes(License.GenerateTrialKey());
		}

		/// <summary>
		/// Shows a wait cursor while the owner's TestConnection runs, then maps the returned code
		/// to a message. Code 0 gives an empty string and each listed code gets a fixed text.
		/// Anything else, including -1 from a caught exception, gets the Event Log message.
		/// </summary>
		internal string ValidateCommtouchAddress()
		{
			int testResult = 0;

			using (new WaitCursor())
			{
                testResult = Owner.TestConnection();
			}

            string message = string.Empty;
            switch (testResult)
            {
                case 0:
                    message = string.Empty;
                    break;
                case 1:
                    message = "General error.";
                    break;
                case 2:
                    message = "Invalid connection string.";
                    break;
                case 3:
                    message = "Invalid argument.";
                    break;
                case 100:
                    message = "Bad message format.";
                    break;
                case 200:
                    message = "General communication error.";
                    break;
                case 201:
                    message = "Unable to connect to the detection center.";
                    break;
                case 202:
                    message = "Connection to the detection center has failed.";
                    break;
                case 203:
                    message = "Connection to the detection center has timed out.";
                    break;
                case 204:
                    message = "Request to the detection center has timed out.";
                    break;
                case 300:
                    message = "There was a general error authenticating at the detection center.";
                    break;
                case 301:
                    message = "Authentication attempt at the detection center has failed.";
                    break;
                case 302:
                    message = "Authentication session has expired.";
                    break;
                case 400:
                    message = "There was a general protocol communication error.";
                    break;
                default:
                    message = "Detection center can not be reached. More information is available in the Event Log.";
                    break;
            }


            return message;
		}

        /// <summary>
        /// CommtouchFilter sets this at creation and again after deserialization, and it is
        /// excluded from XML so the settings never serialize their owner.
        /// </summary>
        [XmlIgnore]
        public CommtouchFilter Owner { get; set; }

        /// <summary>
        /// Reverses EncryptPassword with the same key and IV split. Input that is not valid Base64
        /// throws in Convert, and a mismatched key may fail the final block's padding check.
        /// </summary>
        internal static string DecryptPassword(string encryptedPassword, byte[] id)
        {
            if (string.IsNullOrEmpty(encryptedPassword))
            {
                return string.Empty;
            }

            //NOTE this is cryptic but we need to support the old algorithm which used:
            //  cryptoStream.Write(Encoding.Unicode.GetBytes(password), 0, password.Length * 2);
            // If you look at RFC2781 (http://tools.ietf.org/html/rfc2781) you can see that the encoding 
            // used by .NET (UTF-16) is the canonical one and that LE is used unless there is a leading 
            //  byte order of 0xFE 0xFF so this works. HOWEVER the NET 3.5 implementation is flawed in that it does not take this into 
            //  account so to fascilitate this the NET 3.5 SP1 implementation uses  UTF8Encoding. This does come with a further 
            //  warning however...  MSDN states that  
            //
            //   "Applications should use .NET Framework double-byte encoding (UTF-16) when interacting with external resources 
            //    that expect 2-byte character sequences. Applications should use UTF8Encoding for consistency when interacting 
            //    with other resources external to the application"

            byte[] input = Convert.FromBase64String(encryptedPassword);

            byte[] rgbKey = new byte[8];
            byte[] rgbIv = new byte[8];

            Array.Copy(id, rgbKey, 8);
            Array.Copy(id, 8, rgbIv, 0, 8);

            using (DES des = DES.Create())
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateDecryptor(rgbKey, rgbIv), CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(input, 0, input.Length);
                    }

                    return Encoding.Unicode.GetString(memoryStream.ToArray());
                }
            }
        }
    }
}
