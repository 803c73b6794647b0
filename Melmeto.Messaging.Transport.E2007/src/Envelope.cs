/*
 * Represents one queued message as an IEnvelope, either around an Exchange MailItem or loaded from
 * a stream that begins with X-Sender and X-Receiver lines. For a MailItem, it wraps the message
 * (or, for a task request, its first embedded message), mirrors the routing recipients in a
 * MailUserList kept in step by MailUserListHelper, and exposes MailItem fields and properties with
 * defaults when there is no MailItem. Changes to the sender, From and Reply-To are also recorded
 * as MailItem properties, which Complete reads back and applies in the Categorized phase. WriteTo
 * produces the stream format that Create(Stream) reads.
 */
using Melmeto.Common.Collections;
using Melmeto.IO;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Email;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using Melmeto.Common.Extensions;
using Microsoft.Exchange.Data.Transport.Routing;

namespace Melmeto.Messaging.Transport.E2007
{
	public class Envelope : IEnvelope
	{
        private const string headerMessageID = "Message-ID";
        private const string headerXSender = "X-Sender";
		private const string headerXReceiver = "X-Receiver";

	    /// <summary>
	    /// MailItem property names holding recorded sender, From and Reply-To changes until
	    /// Complete applies and removes them.
	    /// </summary>
	    private const string propertySenderUpdated = "Melmeto.Messaging.Transport.E2007.SenderUpdated";
	    private const string propertyFromUpdated = "Melmeto.Messaging.Transport.E2007.FromUpdated";
	    private const string propertyReplyToUpdated = "Melmeto.Messaging.Transport.E2007.ReplyToUpdated";

	    /// <summary>
	    /// Keeps a MailUserList and an Exchange recipient collection in step: adds and removes on
	    /// the list are forwarded to the recipients through the Before events, while Refresh
	    /// rebuilds the list from the recipients without forwarding anything.
	    /// </summary>
	    private class MailUserListHelper
	    {
            public MailUserList UserList { get; private set; }

            private EnvelopeRecipientCollection Recipients { get; set; }


	        internal void Refresh(EnvelopeRecipientCollection recipientCollection)
	        {
	            Recipients = recipientCollection;

	            if (Recipients != null)
	            {
                    // Detached so the Clear and Add calls below don't remove and re-add routing
                    // recipients; finally reattaches them even if the rebuild throws.
                    UserList.BeforeElementAdded -= UserList_BeforeElementAdded;
                    UserList.BeforeElementRemoved -= UserList_BeforeElementRemoved;

                    try
                    {
                        // Existing MailUser objects are indexed by address, ignoring case, so the
                        // rebuilt list reuses the same instances in the recipients' order and
                        // drops users whose address no longer appears.
                        Dictionary<string, MailUser> dictionary = new Dictionary<string, MailUser>(StringComparer.InvariantCultureIgnoreCase);

                        foreach (MailUser recipient in UserList)
                        {
                            dictionary[recipient.MailAddress.Address] = recipient;
                        }

                        UserList.Clear();

                        foreach (EnvelopeRecipient recipient in Recipients)
                        {
                            UserList.Add(dictionary[recipient.Address.ToString()]);
                        }
                    }
                    finally
                    {
                        UserList.BeforeElementAdded += UserList_BeforeElementAdded;
                        UserList.BeforeElementRemoved += UserList_BeforeElementRemoved;
                    }
	            }
	        }

	        internal MailUserListHelper(IEnvelope envelope, EnvelopeRecipientCollection recipientCollection)
	        {
	            Recipients = recipientCollection;
	            UserList = MailUserList.Create(envelope);

                // Dedupe just in case the pickup and routing addresses are different
                Dictionary<string, string> dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                if (Recipients != null)
                {
                    foreach (EnvelopeRecipient recipient in this.Recipients)
                    {
                        string address = recipient.Address.ToString();
                        // Two recipients whose addresses differ only in letter case yield a single
                        // MailUser.
                        if (!dictionary.ContainsKey(address))
                        {
                            UserList.Add(ToMailUser(recipient));
                            dictionary[address] = address;
                        }
                    }
                }

                // Hooked only after the initial fill, so loading the existing recipients is not
                // echoed back into the collection.
                UserList.BeforeElementAdded += UserList_BeforeElementAdded;
                UserList.BeforeElementRemoved += UserList_BeforeElementRemoved;
	        }

            /// <summary>
            /// Removes the first recipient whose address matches, ignoring case; a list entry with
            /// no matching recipient leaves the collection unchanged.
            /// </summary>
            private void UserList_BeforeElementRemoved(object sender, BeforeCollectionChangedEventArgs<MailUser> e)
            {
                if (Recipients != null)
                {
                    EnvelopeRecipient existing = null;

                    foreach (EnvelopeRecipient recipient in Recipients)
                    {
                        if (String.Compare(e.ChangedElement.MailAddress.Address, recipient.Address.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            existing = recipient;
                            break;
                        }
                    }

                    if (existing != null)
                    {
                        Recipients.Remove(existing);
                    }
                }
            }

            private void UserList_BeforeElementAdded(object sender, BeforeCollectionChangedEventArgs<MailUser> e)
            {
                if (Recipients != null)
                {
                    // Each user added to the list becomes a new routing recipient built from its
                    // address.
                    Recipients.Add(new RoutingAddress(e.ChangedElement.MailAddress.Address));
                }
            }
	    }

		private Microsoft.Exchange.Data.Transport.MailItem _mailItem;
        private Message _message;

        private MailUser _sender;
		
        /// <summary>
        /// Stores the whole Reply-To list as its canonical string after every add or remove;
        /// Complete later splits the stored string on "; ".
        /// </summary>
        private void replyToList_Changed(object sender, CollectionChangedEventArgs<MailUser> e)
        {
            Properties[propertyReplyToUpdated] = ((MailUserList) sender).ToCanonicalString();
        }

        /// <summary>
        /// Records the new From as a string so Complete can reapply it.
        /// </summary>
        private void message_FromChanged(object sender, EventArgs e)
        {
            Properties[propertyFromUpdated] = ((Message) sender).From.ToString();
        }

	    /// <summary>
	    /// Built on the first read of Recipients and kept from then on.
	    /// </summary>
	    private MailUserListHelper recipientList;

		/// <summary>
		/// Wrapped, WrapBody and WrapperId are stored as MailItem properties: getters return the
		/// default when there is no MailItem or the property is absent, and setters require a
		/// MailItem.
		/// </summary>
		public bool Wrapped
		{
			get { return GetMailItemProperty<bool>("Melmeto.Wrapped"); }
			set
			{
				if (MailItem == null)
				{
					throw new InvalidOperationException("MailItem not set on this object");
				}
				MailItem.Properties["Melmeto.Wrapped"] = value;
			}
		}

		public string WrapBody
		{
			get { return GetMailItemProperty("Melmeto.WrapBody", String.Empty); }
			set
			{
				if (MailItem == null)
				{
					throw new InvalidOperationException("MailItem not set on this object");
				}
				MailItem.Properties["Melmeto.WrapBody"] = value;
			}
		}

		public Guid WrapperId
		{
			get { return GetMailItemProperty("Melmeto.WrapperId", Guid.Empty); }
			set
			{
				if (MailItem == null)
				{
					throw new InvalidOperationException("MailItem not set on this object");
				}
				MailItem.Properties["Melmeto.WrapperId"] = value;
			}
		}

		public Microsoft.Exchange.Data.Transport.MailItem MailItem
		{
			get { return _mailItem; }
			// Chooses which Message the envelope exposes and hooks its events; set only from the
			// MailItem constructor.
			private set
			{
				_mailItem = value;
			
				// For a task request whose first attachment holds an embedded message, that inner
				// message is wrapped instead of the outer one, so every edit through Message
				// applies to it.
				if (_mailItem.Message.MapiMessageClass.StartsWith("IPM.TaskRequest", StringComparison.OrdinalIgnoreCase)			
					&& _mailItem.Message.Attachments.Count > 0
					&& _mailItem.Message.Attachments[0].EmbeddedMessage != null)
		
				{
					_message = new Message(_mailItem.Message.Attachments[0].EmbeddedMessage);
				}
				else
				{
					_message = new Message(_mailItem.Message);
				}

                // From here on, From and Reply-To changes are written to MailItem properties.
                HookMessageEvents(_message, true);

				// Switch the from - but leave the sender
				_sender = MailUser.Create(SmtpMailAddress.Create(_mailItem.FromAddress.ToString()));
			}
		}

		public QueuedMessageEventSource Source { get; private set; }
		public Phase Phase { get; private set; }

		public static Envelope Create(MailItem mailItem, QueuedMessageEventSource source, Phase phase)
		{
			return new Envelope(mailItem, source, phase);
		}

		private Envelope(MailItem mailItem, QueuedMessageEventSource source, Phase phase)
		{
			MailItem = mailItem;
			Source = source;
			Phase = phase;
		}

		/// <summary>
		/// Reads the format written by WriteTo: the X-Sender header gives the sender and each
		/// X-Receiver header a recipient, and both headers are then removed so the message keeps
		/// only its own. With no MailItem, Recipients is a plain list tied to no routing
		/// collection.
		/// </summary>
		private Envelope(Stream stream)
		{
            _message = Message.Create(stream);
		    if (_message == null)
		    {
		        throw new InvalidOperationException("Unable to load envelope from stream");
		    }

            NameValueCollection headers = _message.Headers;

            // Only the first X-Sender value is used; without one, Sender stays null.
            string strSender = (headers.GetValues(headerXSender) ?? Enumerable.Empty<string>()).FirstOrDefault();
            if (!String.IsNullOrEmpty(strSender))
			{
				Sender = MailUser.Create(SmtpMailAddress.Create(strSender));
			}

            string[] receivers = headers.GetValues(headerXReceiver);
            if (receivers != null)
            {
                Recipients.AddRange(receivers.Convert(receiver => MailUser.Create(SmtpMailAddress.Create(receiver))));
            }

			// Remove the extra headers
			headers.Remove(headerXSender);
			headers.Remove(headerXReceiver);
		}

		/// <summary>
		/// Rebuilds the list from the MailItem's current recipients; does nothing before Recipients
		/// has been read or without a MailItem.
		/// </summary>
		public void RefreshRecipients()
		{
            if (recipientList != null && MailItem != null)
            {
                recipientList.Refresh(MailItem.Recipients);
            }
		}

		/// <summary>
		/// Only the Categorized phase does work; Wrapped and every other phase return at once.
		/// </summary>
		public void Complete()
		{
            switch (Phase)
            {
                case Phase.Wrapped:
                    break;
                case Phase.Categorized:
                    // Unhooked while the recorded values are applied, so setting From and Reply-To
                    // here is not recorded again; finally hooks them back even if applying fails.
                    HookMessageEvents(_message, false);

                    try
                    {
                        string senderStr = GetMailItemProperty<string>(propertySenderUpdated);
                        if (!String.IsNullOrEmpty(senderStr))
                        {
                            Sender = MailUser.Create(SmtpMailAddress.Create(senderStr));
                            // Removed right after the assignment, because the Sender setter has
                            // just recorded the same value again.
                            Properties.Remove(propertySenderUpdated);
                        }

                        string fromStr = GetMailItemProperty<string>(propertyFromUpdated);
                        if (!String.IsNullOrEmpty(fromStr))
                        {
                            Message.From = MailUser.Create(SmtpMailAddress.Create(fromStr));
                            Properties.Remove(propertyFromUpdated);
                        }

                        string replyToStr = GetMailItemProperty<string>(propertyReplyToUpdated);
                        if (!String.IsNullOrEmpty(replyToStr))
                        {
                            MailUserList mul = Message.ReplyTo;
                            mul.Clear();
                            // A stored string such as "first; second" gives two entries; empty
                            // pieces are skipped.
                            string[] replyTos = replyToStr.Split(new[] {"; "}, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string replyTo in replyTos)
                            {
                                mul.Add(SmtpMailAddress.Create(replyTo));
                            }
                            Properties.Remove(propertyReplyToUpdated);
                        }
                    }
                    finally
                    {
                        HookMessageEvents(_message, true);
                    }

                    break;
            }
        }

		/// <summary>
		/// Created on first access with the MailItem's recipients, or with no routing collection
		/// when there is no MailItem; later changes to the MailItem's recipients reach the list
		/// only through RefreshRecipients.
		/// </summary>
		public MailUserList Recipients
		{
			get
			{
                if (recipientList == null)
                {
                    recipientList = new MailUserListHelper(this, (MailItem == null ? null : MailItem.Recipients));
                }

                return recipientList.UserList;
			}
		}

		public MailUser Sender
		{
			get { return _sender; }
			set
			{
				// A value equal to the current sender is ignored, so assigning null while Sender
				// is already null does not throw; a real change also updates the routing
				// FromAddress and is recorded for Complete when a MailItem exists.
				if (Sender != value)
				{
					if (value == null)
					{
						throw new InvalidOperationException("Sender cannot be null");
					}

				    _sender = value;

				    if (MailItem != null)
				    {
				        string sender = value.MailAddress.ToString();
				        MailItem.FromAddress = new RoutingAddress(sender);
                        Properties[propertySenderUpdated] = sender;
				    }
				}
			}
		}

		public DateTime DateTimeReceived
		{
			get { return (MailItem != null) ? MailItem.DateTimeReceived : DateTime.MinValue; }
		}

		/// <summary>
		/// Exchange Low and High map to NonUrgent and Urgent; any other value, and the case without
		/// a MailItem, reads as Normal, and the setter maps the same pairs back.
		/// </summary>
		public Priority DeliveryPriority
		{
			get
			{
                if (MailItem == null)
                {
                    return Priority.Normal;
                }

				switch (MailItem.DeliveryPriority)
				{
					case Microsoft.Exchange.Data.Transport.DeliveryPriority.Low:
						return Priority.NonUrgent;
					case Microsoft.Exchange.Data.Transport.DeliveryPriority.High:
						return Priority.Urgent;
					default:
						return Priority.Normal;
				}
			}
			set
			{
				if (MailItem == null)
				{
					throw new InvalidOperationException("MailItem not set on this object");
				}

				switch (value)
				{
					case Priority.NonUrgent:
						MailItem.DeliveryPriority = Microsoft.Exchange.Data.Transport.DeliveryPriority.Low;
						break;
					case Priority.Urgent:
						MailItem.DeliveryPriority = Microsoft.Exchange.Data.Transport.DeliveryPriority.High;
						break;
					default:
						MailItem.DeliveryPriority = Microsoft.Exchange.Data.Transport.DeliveryPriority.Normal;
						break;
				}
			}
		}

	    public DsnFormatRequested DsnFormatRequested
		{
			get
			{
				if (MailItem == null)
				{
					return DsnFormatRequested.Simple;
				}

				// Full maps to Supported and Headers to Required; other values and the case
				// without a MailItem read as Simple, and setting Simple writes Default.
				switch (MailItem.DsnFormatRequested)
				{
					case Microsoft.Exchange.Data.Transport.DsnFormatRequested.Full:
						return DsnFormatRequested.Supported;
					case Microsoft.Exchange.Data.Transport.DsnFormatRequested.Headers:
						return DsnFormatRequested.Required;
					default:
						return DsnFormatRequested.Simple;
				}
			}
			set
			{
				if (MailItem == null)
				{
					throw new InvalidOperationException("MailItem not set on this object");
				}

				switch (value)
				{
					case DsnFormatRequested.Supported:
						MailItem.DsnFormatRequested = Microsoft.Exchange.Data.Transport.DsnFormatRequested.Full;
						break;
					case DsnFormatRequested.Required:
						MailItem.DsnFormatRequested = Microsoft.Exchange.Data.Transport.DsnFormatRequested.Headers;
						break;
					default:
						MailItem.DsnFormatRequested = Microsoft.Exchange.Data.Transport.DsnFormatRequested.Default;
						break;
				}
			}
		}

		public string EnvelopeId
		{
			get { return (MailItem != null) ? MailItem.EnvelopeId : null; }
			set
			{
				if (MailItem == null)
				{
					throw new InvalidOperationException("MailItem not set on this object");
				}

				MailItem.EnvelopeId = value;
			}
		}

		public DeliveryMethod InboundDeliveryMethod
		{
			get
			{
				if (MailItem == null)
				{
					return DeliveryMethod.Unknown;
				}

				switch (MailItem.InboundDeliveryMethod)
				{
					case Microsoft.Exchange.Data.Transport.DeliveryMethod.Pickup:
						return DeliveryMethod.Pickup;
					case Microsoft.Exchange.Data.Transport.DeliveryMethod.Replay:
						return DeliveryMethod.Replay;
					case Microsoft.Exchange.Data.Transport.DeliveryMethod.Smtp:
						return DeliveryMethod.Smtp;
					default:
						return DeliveryMethod.Unknown;
				}
			}
		}

		/// <summary>
		/// With a MailItem its stored MIME length is used; otherwise the message is written to a
		/// NullStream to measure it; with neither, the result is 0.
		/// </summary>
		public long MimeStreamLength
		{
			get
			{
			    long length = 0L;

				if (MailItem != null)
				{
					length = MailItem.MimeStreamLength;
				}
				else if (Message != null)
				{
					using (var stream = new NullStream())
					{
						Message.WriteTo(stream);
						length = stream.Length;
					}
				}

				return length;
			}
		}

		public string OriginalAuthenticator
		{
			get { return (MailItem != null) ? MailItem.OriginalAuthenticator : string.Empty; }
			set
			{
				if (MailItem == null)
				{
					throw new InvalidOperationException("MailItem not set on this object");
				}

				MailItem.OriginalAuthenticator = value;
			}
		}

		public string OriginatingDomain
		{
			get { return (MailItem != null) ? MailItem.OriginatingDomain : string.Empty; }
		}

		/// <summary>
		/// Null when there is no MailItem.
		/// </summary>
		public IDictionary<string, object> Properties
		{
			get { return (MailItem != null) ? MailItem.Properties : null; }
		}

		public Message Message
		{
			get { return _message; }
		}

		IMessage IEnvelope.Message
		{
			get { return _message; }
		}

		public static IEnvelope Create(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			if (!stream.CanRead)
			{
				throw new ArgumentException("Stream does not support reading", "stream");
			}

			return new Envelope(stream);
		}

		/// <summary>
		/// Writes an X-Sender line and one X-Receiver line per recipient in ASCII, then a clone of
		/// the message without its Message-ID header, in the format the stream constructor reads
		/// back.
		/// </summary>
		public void WriteTo(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

		    if (Message == null)
		    {
		        throw new InvalidOperationException("No message associated with this envelope");
		    }

			// HACK: This cloned message is necessary to avoid an unexplainable crash when writing a message where a single MailUser
			// has appeared to have been removed from Envelope.Recipients and Envelope.Sender but finds its way back into the message.
			// The following code fixes it.
			IMessage message = (IMessage)Message.Clone();

		    NameValueCollection headers = message.Headers;

            // Remove Message-ID header so Exchange server can insert new message
            headers.Remove(headerMessageID);

            // Disposing the writer at the end of this block flushes the header lines before the
            // message bytes are written after them.
            using (NonClosingStreamWrapper nonClosing = new NonClosingStreamWrapper(stream))
            using (StreamWriter writer = new StreamWriter(nonClosing, Encoding.ASCII))
            {
                // Sender must be set here, as its address is written unconditionally.
                writer.WriteLine("{0}: {1}", headerXSender, Sender.MailAddress.Address);

                foreach (MailUser user in Recipients)
                {
                    writer.WriteLine("{0}: {1}", headerXReceiver, user.MailAddress.Address);
                }
            }

		    message.WriteTo(stream);
		}

		/// <summary>
		/// The routing address string is passed as both arguments to SmtpMailAddress.Create.
		/// </summary>
		private static MailUser ToMailUser(EnvelopeRecipient email)
		{
			RoutingAddress routingAddress = email.Address;
			return MailUser.Create(SmtpMailAddress.Create(routingAddress.ToString(), email.Address.ToString()));
		}

        private T GetMailItemProperty<T>(string propertyName)
        {
            return GetMailItemProperty(propertyName, default(T));
        }

        /// <summary>
        /// Returns defaultValue when there is no MailItem or the property is absent; a stored value
        /// of another type makes the cast throw.
        /// </summary>
        private T GetMailItemProperty<T>(string propertyName, T defaultValue)
        {
            T returnValue = defaultValue;
            object obj;

            if (MailItem != null && MailItem.Properties.TryGetValue(propertyName, out obj))
            {
                returnValue = (T) obj;
            }

            return returnValue;
        }

        /// <summary>
        /// Attaches or detaches the same three handlers, so calls must alternate: attaching twice
        /// would record each change twice.
        /// </summary>
        private void HookMessageEvents(Message message, bool hookEvents)
        {
            MailUserList replyToList = message.ReplyTo;

            if (hookEvents)
            {
                message.FromChanged += message_FromChanged;
                replyToList.ElementAdded += replyToList_Changed;
                replyToList.ElementRemoved += replyToList_Changed;
            }
            else
            {
                message.FromChanged -= message_FromChanged;
                replyToList.ElementAdded -= replyToList_Changed;
                replyToList.ElementRemoved -= replyToList_Changed;
            }
        }
	}
}
