using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using Melmeto.Diagnostics;
using Melmeto.IO;

namespace Melmeto.Messaging.Store.E2007
{
    /// <summary>
    /// Represents the envelope for a single email message.
    /// </summary>
	public class Envelope : IEnvelope
	{
		private const string headerBcc = "Bcc";
		private const string headerXMessageClass = "X-MessageClass";
		private const string headerXReceiver = "X-ExReceiver";
		private const string headerXSender = "X-ExSender";

		private List<MailUser> Bcc;
		private IMessage message;
		private MailUserList recipients;

		/// <summary>
		/// Recipients are parsed immediately, so a journal body that cannot be read makes
		/// construction fail.
		/// </summary>
		private Envelope(IItem journalItem, Microsoft.Exchange.WebServices.Data.Item embeddedItem)
		{
			this.JournalItem = journalItem;
            // The embedded item is wrapped with no store, so the message only has what EWS already
            // loaded.
            this.Message = new StoreMessage(embeddedItem, null);
			ParseRecipients();
		}

		public IItem JournalItem
		{
			get;
			private set;
		}

		public string Subject
		{
            get; set;
		}

		public static Envelope CreateFromJournalReport(IItem journalItem, Microsoft.Exchange.WebServices.Data.Item embeddedMessageItem)
		{
			return new Envelope(journalItem, embeddedMessageItem);
		}

		/// <summary>
		/// Bcc entries are deduplicated case-insensitively and are also added to the recipient
		/// list, so they appear as X-ExReceiver too.
		/// </summary>
		private void AddBcc(string email)
		{
			if (!string.IsNullOrEmpty(email)
				&& Bcc.All(mailUser => !mailUser.MailAddress.Address.Equals(email, StringComparison.OrdinalIgnoreCase)))
			{
				// we've got a bcc
                MailUser user = MailUser.Create(SmtpMailAddress.Create(email), "BCC Address");
			    this.Bcc.Add(user);
			}

			AddRecipient(email);
		}

		private void AddRecipient(string email)
		{
			if (string.IsNullOrEmpty(email))
			{
				return;
			}

			ExDebug.Print("envelope", () => MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name + " " + email);

			if (Recipients.All(mailUser => !mailUser.MailAddress.Address.Equals(email, StringComparison.OrdinalIgnoreCase)))
			{
				DoAddRecipient(email);
			}
		}

		private void DoAddRecipient(string email)
		{
			ExDebug.Print("envelope", () => MethodBase.GetCurrentMethod().DeclaringType.Name + "::" + MethodBase.GetCurrentMethod().Name);

            MailUser user = MailUser.Create(SmtpMailAddress.Create(email), "Recipient Address");
            this.Recipients.Add(user);
		}

		private string ParseEmail(string value)
		{
			int cut = value.IndexOf(',');
			if (cut < 0)
			{
				cut = value.Length;
			}

			return value.Substring(0, cut);
		}

		private string ParseExpandedEmail(string value)
		{
			return ParseKeyword(value, "expanded:");
		}

		private string ParseForwardedEmail(string value)
		{
			return ParseKeyword(value, "forwarded:");
		}

		private string ParseKeyword(string value, string keyword)
		{
			// The keyword match ignores case, but the search for the closing comma starts one
			// character past the keyword.
			int keywordAt = value.ToLower().IndexOf(keyword);
			if (keywordAt >= 0)
			{
				string email;
				keywordAt += keyword.Length;
				int cut = value.IndexOf(',', Math.Min(keywordAt + 1, value.Length));
				if (cut < 0)
				{
					cut = value.Length;
				}

				email = value.Substring(keywordAt, cut - keywordAt).Trim();
				return email;
			}

			return null;
		}

		private void ParseRecipients()
		{
			// Bcc must be created before parsing, because AddBcc reads it.
			Bcc = new System.Collections.Generic.List<MailUser>();

			using (StreamReader sr = new StreamReader(this.JournalItem.Body.ContentReadStream.GetReadOnly()))
			{
				while (sr.Peek() > -1)
				{
					string line = sr.ReadLine();

					int colindex = line.IndexOf(':');
					// Lines with no colon, or starting with one, are skipped, and so are unknown
					// keys.
					if (colindex > 0)
					{
						string key, value;

						key = line.Substring(0, colindex);
						value = line.Substring(colindex + 1).Trim();

						switch (key.ToLower().Trim())
						{
							case "message-id":
							case "sent-on-behalf":
							case "mailbox":
							case "label":
							case "sentutc":
							case "receivedutc":
								// In this loop, continue moves on to the next line, the same as
								// break.
								continue;

							case "sender":
								{
									string email = ParseEmail(value);
									if (string.IsNullOrEmpty(email))
									{
										continue;
									}

									Sender = MailUser.Create(SmtpMailAddress.Create(email), "Sender Address");
								}
								break;

							case "to":
							case "recipient":
							case "cc":
								{
									string email = ParseEmail(value);
									AddRecipient(email);
									string forwardedEmail = ParseForwardedEmail(value);
									AddRecipient(forwardedEmail);
									string expandedEmail = ParseExpandedEmail(value);
									AddRecipient(expandedEmail);
								}
								break;

							case "bcc":
								{
									string email = ParseEmail(value);
									string expandedEmail = ParseExpandedEmail(value);

									// For a Bcc line the expanded address replaces the plain one;
									// a forwarded address is added as an ordinary recipient.
									AddBcc(!string.IsNullOrEmpty(expandedEmail) ? expandedEmail : email);
									string forwardedEmail = ParseForwardedEmail(value);
									if (!string.IsNullOrEmpty(forwardedEmail))
									{
										AddRecipient(forwardedEmail);
									}
								}
								break;

							case "subject":
								this.Subject = value;
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets a collection of MailUser objects that each contain the MailAddress and display name of a message recipient.
		/// </summary>
		public MailUserList Recipients
		{
			// Created on first use, so AddRecipient can run while the constructor is still
			// parsing.
			get { return this.recipients ?? (this.recipients = MailUserList.Create(this)); }
		}

		/// <summary>
		/// Gets the envelope sender information.
		/// </summary>
		public MailUser Sender
		{
            get; set;
		}

		/// <summary>
		/// Gets the Date Time this message was received.
		/// </summary>
		public DateTime DateTimeReceived
		{
			get { return this.JournalItem.DateTimeReceived; }
		}

		/// <summary>
		/// Gets a get/set boolean value that specifies the delivery priority of the message.
		/// </summary>
		public Priority DeliveryPriority
		{
            get; set;
		}

		/// <summary>
		/// Gets the Format Requested.
		/// </summary>
		public DsnFormatRequested DsnFormatRequested
		{
            get; set;
		}

		/// <summary>
		/// Gets the unique identifier of a message.
		/// </summary>
		/// <value>The unique identifier of a message.</value>
		public string EnvelopeId
		{
            get; set;
		}

		/// <summary>
		/// Gets the inbound delivery method.
		/// </summary>
		public DeliveryMethod InboundDeliveryMethod
		{
			get { return DeliveryMethod.Journaling; }
		}

		/// <summary>
		/// Gets the length of the message stream.
		/// </summary>
		public long MimeStreamLength
		{
			// Loads the journal item's whole MIME content just to measure its length.
			get { return this.JournalItem.MimeContent.Content.Length; }
		}

		/// <summary>
		/// Gets or sets the original authenticator.
		/// </summary>
		public string OriginalAuthenticator
		{
            get; set;
		}

		/// <summary>
		/// Gets the originating domain; always empty.
		/// </summary>
		public string OriginatingDomain
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Gets the envelope properties; always null.
		/// </summary>
		public IDictionary<string, object> Properties
		{
			get { return null; }
		}

		/// <summary>
		/// Allow push routes to be "wrapped" into a different message object via template name.
		/// </summary>
		public bool Wrapped
		{
            get; set;
		}

		/// <summary>
		/// The id of the wrapping template to use.
		/// </summary>
		public Guid WrapperId
		{
            get; set;
		}

		/// <summary>
		/// The wrapping body.
		/// </summary>
		public string WrapBody
		{
            get; set;
		}

		/// <summary>
		/// Retrieves the message content associated with this envelope.
		/// </summary>
		public IMessage Message
		{
			// If the constructor's message was replaced with null, the first attachment with an
			// embedded message is used and cached.
			get
			{
				if (this.message != null)
				{
					// If the message is already set, return it.
					return this.message;
				}

				// Parse the attachments trying to find the embedded message.
				foreach (IAttachment attachment in this.JournalItem.Attachments.Where(attachment => attachment.EmbeddedMessage != null))
				{
					this.message = attachment.EmbeddedMessage;
					break; // There should only be one attachment source message.
				}

				return this.message;
			}

			set
			{
				this.message = value;
			}
		}

		/// <summary>
		/// Writes the value of the current instance to a Stream object.
		/// </summary>
		/// <param name="stream">The stream to write to.</param>
		public void WriteTo(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

#pragma warning disable 168
			// Reading Message may search the journal's attachments when no message is set yet.
			if (this.Message == null)
			{
				throw new InvalidOperationException("No message associated with this envelope");
			}
#pragma warning restore 168

			// The wrapper stops the writer from closing the caller's stream when it is disposed.
			using (NonClosingStreamWrapper stream2 = new NonClosingStreamWrapper(stream))
			{
				using (StreamWriter writer = new StreamWriter(stream2, Encoding.ASCII))
				{
					// Write the envelope headers; a journal body with no sender leaves the sender empty
					writer.WriteLine("{0}: {1}", headerXSender, Sender != null ? Sender.ToString("D") : string.Empty);
					foreach (MailUser recipient in this.Recipients)
					{
						writer.WriteLine("{0}: {1}", headerXReceiver, recipient.ToString("D"));
					}
					foreach (MailUser user in Bcc)
					{
						writer.WriteLine("{0}: {1}", headerBcc, user.ToString("D"));
					}
					writer.WriteLine("{0}: {1}", headerXMessageClass, this.Message.MessageClass);
					// Flush before writing the message, otherwise the headers would land after the
					// message bytes.
					writer.Flush();

					this.Message.WriteTo(stream2);
				}
			}
		}
	}
}
