/*
 * Holds the fault-tolerance settings of the mail-rules connector as named entries in the PPEObject
 * property bag, with typed accessors that read and write those entries by the keys in
 * PropertyNames. DefineProperties registers each entry with its type, its default and, for four of
 * them, a validator. The validators read DeliveryOption and QuarantineFailureOption at validation
 * time, so the folder, account and password are only checked when messages will be quarantined.
 * The stop-service password is stored only in encrypted Base64 form, under a DES key and IV taken
 * from the stop-service account's GUID, and changing the account re-encrypts the stored password
 * under the new account's key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Melmeto.DirectoryServices;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Connectors.MailRules
{
	public class FaultToleranceOptions : PPEObject
	{
		#region Property Names

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public static class PropertyNames
		{
			/// <summary>
			/// These strings are the property-bag keys used both by DefineProperties and by every
			/// accessor below.
			/// </summary>
			public static readonly string DeliveryOption = "Connectors.MailRules.FaultTolerance.DeliveryOption";
			public static readonly string QuarantineFailureOption = "Connectors.MailRules.FaultTolerance.QuarantineFailureOption";
			public static readonly string NotifyOriginator = "Connectors.MailRules.FaultTolerance.NotifyOriginator";
			public static readonly string NotifyAdministrator = "Connectors.MailRules.FaultTolerance.NotifyAdministrator";
			public static readonly string MaxQuarantine = "Connectors.MailRules.FaultTolerance.MaxQuarantine";
			public static readonly string QuarantineFolder = "Connectors.MailRules.FaultTolerance.QuarantineFolder";
			public static readonly string StopServiceAccount = "Connectors.MailRules.FaultTolerance.StopServiceAccount";
			public static readonly string StopServiceAccountPassword = "Connectors.MailRules.FaultTolerance.StopServiceAccountPassword";
		}

		#endregion

		/// <summary>
		/// Registered as the MaxQuarantine default; ValidateQuarantine accepts any value above
		/// zero.
		/// </summary>
		private const int defaultMaxQuarantine = 50;

		#region Property Validators

		private ValidationResult ValidateFolderPath(PPEProperty property)
		{
			Validity valid = Validity.Valid;

			// The folder only matters when messages are quarantined, so for other delivery options
			// any value, including null, is valid. Directory.Exists returns false for null or
			// empty paths, so a missing folder fails in the quarantine modes.
			if (DeliveryOption == FaultToleranceDeliveryOption.Quarantine || DeliveryOption == FaultToleranceDeliveryOption.QuarantineDeliver)
			{
				valid = Directory.Exists((string)property.Value) ? Validity.Valid : Validity.Invalid;
			}

			return property.CreateValidationResult(valid);
		}

		private ValidationResult ValidateQuarantine(PPEProperty property)
		{
			Validity valid = Validity.Valid;

			int maxQuarantine = (int)property.Value;

			// Zero and negative limits are rejected: 0 gives Invalid, while 1 gives Valid.
			if (maxQuarantine <= 0)
			{
				valid = Validity.Invalid;
			}

			return property.CreateValidationResult(valid);
		}

		private ValidationResult ValidateStopServiceAccount(PPEProperty property)
		{
			Validity valid = Validity.Valid;

			// An account is required only when messages are quarantined and a quarantine failure
			// shuts down the transport service; otherwise null is accepted.
			if (WillBeQuarantined() && QuarantineFailureOption == FaultToleranceQuarantineFailureOption.ShutdownTransportService)
			{
				if (property.Value == null)
				{
					valid = Validity.Invalid;
				}
			}

			return property.CreateValidationResult(valid);
		}

		private bool WillBeQuarantined()
		{
			return (DeliveryOption == FaultToleranceDeliveryOption.Quarantine || DeliveryOption == FaultToleranceDeliveryOption.QuarantineDeliver);
		}

		private ValidationResult ValidateStopServiceAccountPassword(PPEProperty property)
		{
			Validity valid = Validity.Valid;

			// This uses the same condition as the account check, but here both null and an empty
			// string fail.
			if (WillBeQuarantined() && QuarantineFailureOption == FaultToleranceQuarantineFailureOption.ShutdownTransportService)
			{
				if (string.IsNullOrEmpty((string)property.Value))
				{
					valid = Validity.Invalid;
				}
			}

			return property.CreateValidationResult(valid);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Re-keys the stored password by decrypting it with the old account's key and encrypting
		/// the plaintext with the new account's key. It must run before the account property
		/// changes, because the old account supplies the decryption key.
		/// </summary>
		private static void UpdatePassword(LocalDirectoryEntry oldAccount, LocalDirectoryEntry newAccount, PPEProperty passwordProperty)
		{
			string password = DecryptPassword((string)passwordProperty.Value, oldAccount);
			passwordProperty.Value = EncryptPassword(password, newAccount);
		}

		/// <summary>
		/// Encrypts with the key derived from the current StopServiceAccount.
		/// </summary>
		private string EncryptPassword(string password)
		{
			return EncryptPassword(password, StopServiceAccount);
		}

		private static string EncryptPassword(string password, LocalDirectoryEntry account)
		{
			// A null or empty password is stored as an empty string rather than encrypted, and
			// DecryptPassword maps empty back to empty.
			if (string.IsNullOrEmpty(password))
			{
				return string.Empty;
			}

			// Uses UTF-16 bytes; DecryptPassword decodes with the same encoding.
			byte[] textBytes = Encoding.Unicode.GetBytes(password);
			byte[] encryptId = GetAccountId(account);
			byte[] keyBytes = new byte[8];
			byte[] ivBytes = new byte[8];

			// The 16-byte GUID is split so that bytes 0-7 become the 8-byte DES key and bytes 8-15
			// become the IV.
			Array.Copy(encryptId, keyBytes, 8);
			Array.Copy(encryptId, 8, ivBytes, 0, 8);

			using (DES algorithm = DES.Create())
			{
				using (MemoryStream ms = new MemoryStream())
				{
					// The CryptoStream must be disposed before ms.ToArray is called, so that the
					// final padded block is written into ms.
					using (CryptoStream cs = new CryptoStream(ms, algorithm.CreateEncryptor(keyBytes, ivBytes), CryptoStreamMode.Write))
					{
						cs.Write(textBytes, 0, textBytes.Length);
					}
					return Convert.ToBase64String(ms.ToArray());
				}
			}
		}

		private static byte[] GetAccountId(LocalDirectoryEntry account)
		{
			byte[] encryptId;

			// With no account, a fixed seed GUID supplies the key, so a password set before any
			// account is chosen can still be decrypted and later re-keyed by UpdatePassword.
			if (account == null)
			{
				Guid seed = s_DefaultEncryptSeed;
				encryptId = seed.ToByteArray();
			}
			else
			{
				encryptId = account.ObjectGuid.ToByteArray();
			}

			return encryptId;
		}

		private string DecryptPassword(string encryptedPassword)
		{
			return DecryptPassword(encryptedPassword, StopServiceAccount);
		}

		private static string DecryptPassword(string encryptedPassword, LocalDirectoryEntry account)
		{
			if (string.IsNullOrEmpty(encryptedPassword))
			{
				return string.Empty;
			}

			// Throws FormatException if the stored text is not valid Base64.
			byte[] textBytes = Convert.FromBase64String(encryptedPassword);
			byte[] encryptId = GetAccountId(account);
			byte[] keyBytes = new byte[8];
			byte[] ivBytes = new byte[8];

			Array.Copy(encryptId, keyBytes, 8);
			Array.Copy(encryptId, 8, ivBytes, 0, 8);

			using (DES algorithm = DES.Create())
			{
				using (MemoryStream ms = new MemoryStream())
				{
					// Decryption also runs in write mode, and disposing the CryptoStream flushes
					// the last block and removes the padding before the plaintext bytes are read
					// from ms.
					using (CryptoStream cs = new CryptoStream(ms, algorithm.CreateDecryptor(keyBytes, ivBytes), CryptoStreamMode.Write))
					{
						cs.Write(textBytes, 0, textBytes.Length);
					}
					return Encoding.Unicode.GetString(ms.ToArray());
				}
			}
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Registers every entry with its type and default, which the accessors below rely on. The
		/// defaults are Deliver, a limit of 50, no notifications, Deliver on quarantine failure,
		/// and a null folder, account and password.
		/// </summary>
		protected override void DefineProperties()
		{
			DefineProperty(PropertyNames.DeliveryOption, typeof(FaultToleranceDeliveryOption), FaultToleranceDeliveryOption.Deliver);
			DefineProperty(PropertyNames.MaxQuarantine, typeof(int), defaultMaxQuarantine, ValidateQuarantine);
			DefineProperty(PropertyNames.NotifyAdministrator, typeof(bool), false);
			DefineProperty(PropertyNames.NotifyOriginator, typeof(bool), false);
			DefineProperty(PropertyNames.QuarantineFailureOption, typeof(FaultToleranceQuarantineFailureOption), FaultToleranceQuarantineFailureOption.Deliver);
			DefineProperty(PropertyNames.QuarantineFolder, typeof(string), null, ValidateFolderPath);
			DefineProperty(PropertyNames.StopServiceAccount, typeof(LocalDirectoryEntry), null, ValidateStopServiceAccount);
			DefineProperty(PropertyNames.StopServiceAccountPassword, typeof(string), null, ValidateStopServiceAccountPassword);
		}

		#endregion

		#region Properties

		public FaultToleranceDeliveryOption DeliveryOption
		{
			get { return (FaultToleranceDeliveryOption)Properties[PropertyNames.DeliveryOption].Value; }
			set { Properties[PropertyNames.DeliveryOption].Value = value; }
		}

		public int MaxQuarantine
		{
			get { return (int)Properties[PropertyNames.MaxQuarantine].Value; }
			set { Properties[PropertyNames.MaxQuarantine].Value = value; }
		}

		public bool NotifyAdministrator
		{
			get { return (bool)Properties[PropertyNames.NotifyAdministrator].Value; }
			set { Properties[PropertyNames.NotifyAdministrator].Value = value; }
		}

		public bool NotifyOriginator
		{
			get { return (bool) Properties[PropertyNames.NotifyOriginator].Value; }
			set { Properties[PropertyNames.NotifyOriginator].Value = value; }
		}

		public FaultToleranceQuarantineFailureOption QuarantineFailureOption
		{
			get { return (FaultToleranceQuarantineFailureOption)Properties[PropertyNames.QuarantineFailureOption].Value; }
			set { Properties[PropertyNames.QuarantineFailureOption].Value = value; }
		}

		public string QuarantineFolder
		{
			get { return (string)Properties[PropertyNames.QuarantineFolder].Value; }
			set { Properties[PropertyNames.QuarantineFolder].Value = value; }
		}

		public LocalDirectoryEntry StopServiceAccount
		{
			get { return (LocalDirectoryEntry)Properties[PropertyNames.StopServiceAccount].Value; }
			set
			{
				// The password is re-encrypted only when the account changes by the != comparison,
				// and before the new account is stored, because UpdatePassword decrypts with the
				// old one. For example, switching from account A to account B decrypts with A's
				// GUID and then encrypts with B's.
				if (StopServiceAccount != value)
				{
					UpdatePassword(StopServiceAccount, value, Properties[PropertyNames.StopServiceAccountPassword]);
				}

				Properties[PropertyNames.StopServiceAccount].Value = value;
			}
		}

		/// <summary>
		/// Exposes the raw Base64 ciphertext, which is the form XML serialization writes and reads,
		/// since the plaintext property is ignored.
		/// </summary>
		public string StopServiceAccountPasswordEncrypted
		{
			get { return (string)Properties[PropertyNames.StopServiceAccountPassword].Value; }
			set { Properties[PropertyNames.StopServiceAccountPassword].Value = value; }
		}

		[XmlIgnore]
		public string StopServiceAccountPassword
		{
			// A null or empty stored value decrypts to an empty string, never to null.
			get { return DecryptPassword((string)Properties[PropertyNames.StopServiceAccountPassword].Value); }
			set
			{
				// Compares against the decrypted current value, so setting the same password
				// leaves the ciphertext untouched; null and empty both store an empty string.
				if (StopServiceAccountPassword != value)
				{
					Properties[PropertyNames.StopServiceAccountPassword].Value = EncryptPassword(value);
				}
			}
		}
		#endregion

		/// <summary>
		/// Serves as fallback key material for GetAccountId when no stop-service account is set.
		/// </summary>
		private static readonly Guid s_DefaultEncryptSeed = new Guid("{00000000-0000-0000-0000-000000000000}");
	}
}
