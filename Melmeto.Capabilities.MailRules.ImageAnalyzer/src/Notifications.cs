/*
 * Holds the settings for the notices sent to a flagged message's sender and to its recipients.
 * Each setting is a named entry in the inherited Properties store, under a key from PropertyNames.
 * DefineProperties registers every key with its type and default, and attaches ValidateMailSender
 * and ValidateMailRecipient to the two on/off flags. The typed properties only cast the stored
 * values back. The two Ensure methods seed default body text and read and write through the same
 * store, so they rely on the properties already being defined.
 */
using System.Linq;
using Melmeto.PolicyProcessingEngine;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer
{
	public class Notifications : PPEObject
	{
		internal Configuration Configuration { get; set; }

		#region Properties
		/// <summary>
		/// Key strings for the property store. The From and Cc keys end in Text, but the C#
		/// properties that read them (MailSenderFrom, MailRecipientCc and the like) do not, so
		/// search by key when tracing a value.
		/// </summary>
		public struct PropertyNames
		{
			public static readonly string MailSender = "ImageAnalyser.Notifications.MailSender";
			public static readonly string MailSenderFromText = "ImageAnalyser.Notifications.MailSenderFromText";
			public static readonly string MailSenderCcText = "ImageAnalyser.Notifications.MailSenderCcText";
			public static readonly string MailSenderSubject = "ImageAnalyser.Notifications.MailSenderSubject";
			public static readonly string MailSenderText = "ImageAnalyser.Notifications.MailSenderText";
			public static readonly string MailSenderAttach = "ImageAnalyser.Notifications.MailSenderAttach";
			public static readonly string MailRecipient = "ImageAnalyser.Notifications.MailRecipient";
			public static readonly string MailRecipientFromText = "ImageAnalyser.Notifications.MailRecipientFromText";
			public static readonly string MailRecipientCcText = "ImageAnalyser.Notifications.MailRecipientCcText";
			public static readonly string MailRecipientSubject = "ImageAnalyser.Notifications.MailRecipientSubject";
			public static readonly string MailRecipientText = "ImageAnalyser.Notifications.MailRecipientText";
		}

		public string MailSenderText
		{
			get { return (string)base.Properties[PropertyNames.MailSenderText].Value; }
			set { base.Properties[PropertyNames.MailSenderText].Value = value; }
		}

		public string MailRecipientText
		{
			get { return (string)base.Properties[PropertyNames.MailRecipientText].Value; }
			set { base.Properties[PropertyNames.MailRecipientText].Value = value; }
		}

		/// <summary>
		/// Both notices start off and the address and subject strings start empty. The two body
		/// texts start null rather than empty, which lets the Ensure methods tell an untouched
		/// template from one a user cleared.
		/// </summary>
		protected override void DefineProperties()
		{
			base.DefineProperty(PropertyNames.MailSender, typeof(bool), false, ValidateMailSender);
			base.DefineProperty(PropertyNames.MailSenderFromText, typeof(string), string.Empty);
			base.DefineProperty(PropertyNames.MailSenderCcText, typeof(string), string.Empty);
			base.DefineProperty(PropertyNames.MailSenderSubject, typeof(string), string.Empty);
			base.DefineProperty(PropertyNames.MailSenderText, typeof(string), null);
			base.DefineProperty(PropertyNames.MailSenderAttach, typeof(bool), false);
			base.DefineProperty(PropertyNames.MailRecipient, typeof(bool), false, ValidateMailRecipient);
			base.DefineProperty(PropertyNames.MailRecipientFromText, typeof(string), string.Empty);
			base.DefineProperty(PropertyNames.MailRecipientCcText, typeof(string), string.Empty);
			base.DefineProperty(PropertyNames.MailRecipientSubject, typeof(string), string.Empty);
			base.DefineProperty(PropertyNames.MailRecipientText, typeof(string), null);
		}

		/// <summary>
		/// Getters cast the stored object directly, so each value must keep the type given in
		/// DefineProperties or the cast throws.
		/// </summary>
		public bool MailSender
		{
			get { return (bool)base.Properties[PropertyNames.MailSender].Value; }
			set { base.Properties[PropertyNames.MailSender].Value = value; }
		}

		public string MailSenderFrom
		{
			get { return (string)base.Properties[PropertyNames.MailSenderFromText].Value; }
			set { base.Properties[PropertyNames.MailSenderFromText].Value = value; }
		}

		public string MailSenderCc
		{
			get { return (string)base.Properties[PropertyNames.MailSenderCcText].Value; }
			set { base.Properties[PropertyNames.MailSenderCcText].Value = value; }
		}

		public string MailSenderSubject
		{
			get { return (string)base.Properties[PropertyNames.MailSenderSubject].Value; }
			set { base.Properties[PropertyNames.MailSenderSubject].Value = value; }
		}
		public bool MailSenderAttach
		{
			get { return (bool)base.Properties[PropertyNames.MailSenderAttach].Value; }
			set { base.Properties[PropertyNames.MailSenderAttach].Value = value; }
		}
		public bool MailRecipient
		{
			get { return (bool)base.Properties[PropertyNames.MailRecipient].Value; }
			set { base.Properties[PropertyNames.MailRecipient].Value = value; }
		}

		public string MailRecipientFrom
		{
			get { return (string)base.Properties[PropertyNames.MailRecipientFromText].Value; }
			set { base.Properties[PropertyNames.MailRecipientFromText].Value = value; }
		}

		public string MailRecipientCc
		{
			get { return (string)base.Properties[PropertyNames.MailRecipientCcText].Value; }
			set { base.Properties[PropertyNames.MailRecipientCcText].Value = value; }
		}

		public string MailRecipientSubject
		{
			get { return (string)base.Properties[PropertyNames.MailRecipientSubject].Value; }
			set { base.Properties[PropertyNames.MailRecipientSubject].Value = value; }
		}
		#endregion

		#region Method

		/// <summary>
		/// Checks against the MailSender flag. When the sender notice is on, both the From address
		/// and the subject must be non-empty, or the result is Invalid. Cc and body text are not
		/// checked. With the flag off the result is always Valid, whatever the other fields hold.
		/// </summary>
		public ValidationResult ValidateMailSender(PPEProperty property)
		{
			if (MailSender == true)
			{
				if (string.IsNullOrEmpty(MailSenderFrom) || string.IsNullOrEmpty(MailSenderSubject))
				{
					return property.CreateValidationResult(Validity.Invalid);
				}
			}
			return property.CreateValidationResult(Validity.Valid);
		}

		/// <summary>
		/// Applies the same rule as ValidateMailSender to the recipient notice: if it is enabled
		/// with an empty From or subject, the result is Invalid.
		/// </summary>
		public ValidationResult ValidateMailRecipient(PPEProperty property)
		{
			if (MailRecipient == true)
			{
				if (string.IsNullOrEmpty(MailRecipientFrom) || string.IsNullOrEmpty(MailRecipientSubject))
				{
					return property.CreateValidationResult(Validity.Invalid);
				}
			}
			return property.CreateValidationResult(Validity.Valid);
		}

		/// <summary>
		/// Fills the recipient body only when it is null, so an empty string a user saved is kept.
		/// Braced tokens such as {Message Sender} are stored as literal text; nothing in this class
		/// replaces them.
		/// </summary>
		public void EnsureRecipientTemplateExists()
		{
			if (MailRecipientText == null)
				MailRecipientText = "You were recently sent an email from {Message Sender} with the subject {Message Subject}. An image attached to this message may have breached our Acceptable Usage Policy.\r\n\r\nPlease reply to this email for further information.";
		}

		/// <summary>
		/// Works like EnsureRecipientTemplateExists, with the same null-only test; its text uses
		/// {All Message Recipients} in place of the sender.
		/// </summary>
		public void EnsureSenderTemplateExists()
		{
			if (MailSenderText == null)
				MailSenderText = "You recently sent an email to {All Message Recipients} with the subject {Message Subject}. An image attached to this message may have breached our Acceptable Usage Policy.\r\n\r\nPlease reply to this email for further information.";
		}

		#endregion
		public void Kill()
		{
		}
	}
}
