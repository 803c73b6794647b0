/*
 * Holds the diagnostic capture settings as six named properties on a PPEObject, each defined with
 * a default in DefineProperties and read or written through Properties by its name. Three
 * properties get validator callbacks that the base class invokes with the property being checked.
 * Each callback returns a ValidationResult built from that property. The recipient and extension
 * validators read the stored Enabled value, so clearing Enabled makes both pass whatever they
 * hold.
 */
using Melmeto.PolicyProcessingEngine;
using System;
using System.IO;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.DirectoryServices;

namespace Melmeto.Connectors.MailRules
{
	/// <summary>
	/// Diagnostic capture options. The attachment extension and recipient checks apply only while
	/// Enabled is set.
	/// </summary>
	public class DiagnosticsOptions : PPEObject
	{
		/// <summary>
		/// These keys link each accessor to its DefineProperty entry, so a rename must change both
		/// places together.
		/// </summary>
		public static class PropertyNames
		{
			public static readonly string Enabled = "Connectors.MailRules.Diagnostics.Enabled";
			public static readonly string MatchSubject = "Connectors.MailRules.Diagnostics.MatchSubject";
			public static readonly string MatchRecipients = "Connectors.MailRules.Diagnostics.MatchRecipients";
			public static readonly string MatchSender = "Connectors.MailRules.Diagnostics.MatchSender";
			public static readonly string AttachmentExtension = "Connectors.MailRules.Diagnostics.AttachmentExtension";
			public static readonly string DiagnosticRecipients = "Connectors.MailRules.Diagnostics.DiagnosticRecipients";
		}

		/// <summary>
		/// Returns Valid when capture is disabled or the extension is empty. Otherwise it is
		/// Invalid as soon as any character is not allowed in a file name, so ".log" passes because
		/// a dot is allowed.
		/// </summary>
		private ValidationResult ValidateAttachmentExtension(PPEProperty property)
		{
			Validity validity = Validity.Valid;

			if (Enabled)
			{
				string value = (string)property.Value;

				if (!string.IsNullOrEmpty(value))
				{

					// For example, "log" is valid, while "a*b" is an error because '*' cannot
					// appear in a file name.
					char[] invalidChars = Path.GetInvalidFileNameChars();

					validity = value.IndexOfAny(invalidChars) == -1 ? Validity.Valid : Validity.Invalid;
				}
			}

			return property.CreateValidationResult(validity);
		}

		private ValidationResult ValidateDiagnosticRecipients(PPEProperty property)
		{
			Validity validity = Validity.Valid;

			if (Enabled)
			{
				string value = (string)property.Value;

				// A whitespace-only list is an error while enabled.
				if (string.IsNullOrEmpty(value.Trim()))
				{
					validity = Validity.Invalid;
				}
				else
				{
					string[] recipients = value.Split(';');

					foreach (string recipient in recipients)
					{
						if (!SmtpAddressEntry.IsValidAddress(recipient.Trim()))
						{
							validity = Validity.Invalid;
							break;
						}
					}
				}
			}

			return property.CreateValidationResult(validity);
		}

		/// <summary>
		/// This is Enabled's own validator, so the property value is the flag being saved. When
		/// that value is false the result is Valid, whatever the criteria hold.
		/// </summary>
		private ValidationResult ValidateSettings(PPEProperty property)
		{
			Validity validity = Validity.Valid;

			if ((bool)property.Value)
			{
				// Only the subject, recipients and sender count as criteria; the attachment
				// extension does not. A whitespace-only value still counts as set.
				validity = HasSettings() ? Validity.Valid : Validity.Invalid;
			}

			return property.CreateValidationResult(validity);
		}

		/// <summary>
		/// Reads the three criteria through their accessors, so it sees the values currently stored
		/// in Properties.
		/// </summary>
		private bool HasSettings()
		{
			return !string.IsNullOrEmpty(MatchRecipients) || !string.IsNullOrEmpty(MatchSender) || !string.IsNullOrEmpty(MatchSubject);
		}

		protected override void DefineProperties()
		{
			// The check on Enabled also requires that at least one match criterion is set.
			DefineProperty(PropertyNames.Enabled, typeof(bool), false, ValidateSettings);
			// The three match criteria have no validator of their own and are checked only through
			// ValidateSettings.
			DefineProperty(PropertyNames.MatchSubject, typeof(string), string.Empty);
			DefineProperty(PropertyNames.MatchRecipients, typeof(string), string.Empty);
			DefineProperty(PropertyNames.MatchSender, typeof(string), string.Empty);
			// Defaults to empty, which passes ValidateAttachmentExtension even while capture is
			// enabled.
			DefineProperty(PropertyNames.AttachmentExtension, typeof(string), string.Empty, ValidateAttachmentExtension);
			// Defaults to empty, so enabling capture without filling this in fails validation.
			DefineProperty(PropertyNames.DiagnosticRecipients, typeof(string), string.Empty, ValidateDiagnosticRecipients);
		}

		public bool Enabled
		{
			get { return (bool)Properties[PropertyNames.Enabled].Value; }
			set { Properties[PropertyNames.Enabled].Value = value; }
		}

		public string MatchSubject
		{
			get { return (string)Properties[PropertyNames.MatchSubject].Value; }
			set { Properties[PropertyNames.MatchSubject].Value = value; }
		}

		public string MatchRecipients
		{
			get { return (string)Properties[PropertyNames.MatchRecipients].Value; }
			set { Properties[PropertyNames.MatchRecipients].Value = value; }
		}

		public string MatchSender
		{
			get { return (string)Properties[PropertyNames.MatchSender].Value; }
			set { Properties[PropertyNames.MatchSender].Value = value; }
		}

		public string AttachmentExtension
		{
			get { return (string)Properties[PropertyNames.AttachmentExtension].Value; }
			set { Properties[PropertyNames.AttachmentExtension].Value = value; }
		}

		public string DiagnosticRecipients
		{
			get { return (string)Properties[PropertyNames.DiagnosticRecipients].Value; }
			set { Properties[PropertyNames.DiagnosticRecipients].Value = value; }
		}
	}
}
