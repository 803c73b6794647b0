/*
 * Turns an Exchange Web Services item into a parsed MIME message that also keeps the item and the
 * store it came from. The public Bind takes the library's own item id, converts it, and asks the
 * server for only the id and the raw MIME content. That item then goes to the internal Bind, which
 * parses its MIME bytes into a transport EmailMessage. If an item arrives without MIME content
 * loaded, the internal Bind fetches it again by id through the public overload. Both fields are
 * set only after parsing succeeds, so a returned message always carries its source item and store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ExchangeEntities = Microsoft.Exchange.WebServices.Data;
using Melmeto.IO;

namespace Melmeto.Messaging.Store.E2007
{
	/// <summary>
	/// Inherits the parsed MIME message from the transport Message base. The IEmailMessage and
	/// IItem members are implemented explicitly, so callers reach them only through a reference
	/// typed as one of those interfaces.
	/// </summary>
	public class StoreMessage : Melmeto.Messaging.Transport.E2007.Message, IEmailMessage, IItem
	{
		/// <summary>
		/// The EWS item this message was parsed from; the internal Bind sets it right after
		/// construction. It stays null on an instance made with the parameterless constructor.
		/// </summary>
		internal ExchangeEntities.Item internalItem;
		/// <summary>
		/// The store whose ExchangeService was used to fetch the item; the internal Bind sets it
		/// together with internalItem.
		/// </summary>
		internal ExchangeStore store;

		/// <summary>
		/// Leaves internalItem and store unset; nothing shown here initialises the base message on
		/// this path.
		/// </summary>
		internal StoreMessage() { }

		/// <summary>
		/// Hands the already parsed transport message to the base class; the internal Bind fills
		/// the store fields afterwards.
		/// </summary>
		protected StoreMessage(Microsoft.Exchange.Data.Transport.Email.EmailMessage message) : base(message) { }

		/// <summary>
		/// Fetches the item from the server and builds the message from it. Any failure from the
		/// EWS Bind call reaches the caller unchanged.
		/// </summary>
		public static StoreMessage Bind(ExchangeStore store, ItemId itemId)
		{
			// IdOnly keeps the request to the identifier, and MimeContent is added so the response
			// carries the full raw message that the internal Bind parses.
			var propertySet = new ExchangeEntities.PropertySet(ExchangeEntities.BasePropertySet.IdOnly);
			propertySet.Add(ExchangeEntities.ItemSchema.MimeContent);

            // Converters.ToExchange maps the library's ItemId to the EWS id type before the server
            // call made through the store's ExchangeService.
            var bindExchangeItem = ExchangeEntities.Item.Bind(store.ExchangeService, Converters.ToExchange(itemId), propertySet);
            // The item fetched here was requested with MimeContent, so the internal Bind is
            // expected to take its parsing branch rather than fetch again.
            return Bind(store, bindExchangeItem);
        }

		/// <summary>
		/// Accepts an item that may have been loaded with any property set, for example one
		/// enumerated from a folder, and makes sure it has MIME content before parsing it.
		/// </summary>
		internal static StoreMessage Bind(ExchangeStore store, ExchangeEntities.Item item)
		{
			object value;
			// TryGetProperty reports whether MimeContent was loaded on this item instance; it does
			// not contact the server.
			if (!item.TryGetProperty(ExchangeEntities.ItemSchema.MimeContent, out value))
			{
				// Fetches again by id through the public overload, whose property set includes
				// MimeContent; the item passed in is then dropped in favour of the fetched one.
				return Bind(store, Converters.FromExchange(item.Id));
			}
			else
			{
				StoreMessage message;

				// The stream is disposed when the block ends, after EmailMessage.Create has read
				// from it.
				using (var ms = new FileBackedMemoryStream())
				{
                    // Copies the whole MIME byte array. For 2,048 bytes of content, this writes
                    // offsets 0 to 2047 and leaves Position at 2048.
                    ms.Write(item.MimeContent.Content, 0, item.MimeContent.Content.Length);
					ms.Flush();
					// Rewinds to the start; without this, Create would begin reading at the end of
					// the written bytes (2048 in the example above) and find nothing to parse.
					ms.Seek(0, System.IO.SeekOrigin.Begin);

					// The MIME parse happens here, so malformed content fails before either field
					// is assigned.
					message = new StoreMessage(Microsoft.Exchange.Data.Transport.Email.EmailMessage.Create(ms));
					// Keeps the EWS item that the MIME was read from, not a fresh fetch, so it
					// matches the parsed content.
					message.internalItem = item;
					message.store = store;
				}

				return message;
			}
		}

		#region IEmailMessage

		Melmeto.Messaging.MailUserList IEmailMessage.BccRecipients
		{
			get { throw new NotImplementedException(); }
		}

		Melmeto.Messaging.MailUserList IEmailMessage.CcRecipients
		{
			get { throw new NotImplementedException(); }
		}

		byte[] IEmailMessage.ConversationIndex
		{
			get { throw new NotImplementedException(); }
		}

		string IEmailMessage.ConversationTopic
		{
			get { throw new NotImplementedException(); }
		}

		Melmeto.Messaging.MailUser IEmailMessage.From
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		string IEmailMessage.InternetMessageId
		{
			get { throw new NotImplementedException(); }
		}

		bool? IEmailMessage.IsDeliveryReceiptRequested
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		bool IEmailMessage.IsRead
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		bool? IEmailMessage.IsReadReceiptRequested
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		bool? IEmailMessage.IsResponseRequested
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		Melmeto.Messaging.MailUser IEmailMessage.ReceivedBy
		{
			get { throw new NotImplementedException(); }
		}

		Melmeto.Messaging.MailUser IEmailMessage.ReceivedRepresenting
		{
			get { throw new NotImplementedException(); }
		}

		string IEmailMessage.References
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		Melmeto.Messaging.MailUserList IEmailMessage.ReplyTo
		{
			get { throw new NotImplementedException(); }
		}

		Melmeto.Messaging.MailUser IEmailMessage.Sender
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		Melmeto.Messaging.MailUserList IEmailMessage.ToRecipients
		{
			get { throw new NotImplementedException(); }
		}

		void IEmailMessage.Forward(Melmeto.Messaging.IBody bodyPrefix, Melmeto.Messaging.MailUserList toRecipients)
		{
			throw new NotImplementedException();
		}

		void IEmailMessage.Reply(Melmeto.Messaging.IBody bodyPrefix, bool replyAll)
		{
			throw new NotImplementedException();
		}

		void IEmailMessage.Send()
		{
			throw new NotImplementedException();
		}

		void IEmailMessage.SendAndSaveCopy()
		{
			throw new NotImplementedException();
		}

		void IEmailMessage.SendAndSaveCopy(FolderId destinationFolderId)
		{
			throw new NotImplementedException();
		}

		void IEmailMessage.SendAndSaveCopy(WellKnownFolderName destinationFolderName)
		{
			throw new NotImplementedException();
		}

		void IEmailMessage.SuppressReadReceipt()
		{
			throw new NotImplementedException();
		}

		#endregion

		#region IItem

		Melmeto.Messaging.AttachmentList IItem.Attachments
		{
			get { throw new NotImplementedException(); }
		}

		Melmeto.Messaging.IBody IItem.Body
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		System.Collections.Generic.IList<string> IItem.Categories
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		ConversationId IItem.ConversationId
		{
			get { throw new NotImplementedException(); }
		}

		string IItem.Culture
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		DateTime IItem.DateTimeCreated
		{
			get { throw new NotImplementedException(); }
		}

		DateTime IItem.DateTimeReceived
		{
			get { throw new NotImplementedException(); }
		}

		DateTime IItem.DateTimeSent
		{
			get { throw new NotImplementedException(); }
		}

		string IItem.DisplayCc
		{
			get { throw new NotImplementedException(); }
		}

		string IItem.DisplayTo
		{
			get { throw new NotImplementedException(); }
		}

		ExtendedPropertyCollection IItem.ExtendedProperties
		{
			get { throw new NotImplementedException(); }
		}

		bool IItem.HasAttachments
		{
			get { throw new NotImplementedException(); }
		}

		ItemId IItem.Id
		{
			get { throw new NotImplementedException(); }
		}

		Melmeto.Messaging.Importance IItem.Importance
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		string IItem.InReplyTo
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		Melmeto.Messaging.Mime.HeaderList IItem.InternetMessageHeaders
		{
			get { throw new NotImplementedException(); }
		}

		bool IItem.IsAssociated
		{
			get { throw new NotImplementedException(); }
		}

		bool IItem.IsAttachment
		{
			get { throw new NotImplementedException(); }
		}

		bool IItem.IsDraft
		{
			get { throw new NotImplementedException(); }
		}

		bool IItem.IsFromMe
		{
			get { throw new NotImplementedException(); }
		}

		bool IItem.IsNew
		{
			get { throw new NotImplementedException(); }
		}

		bool IItem.IsReminderSet
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		bool IItem.IsResend
		{
			get { throw new NotImplementedException(); }
		}

		bool IItem.IsSubmitted
		{
			get { throw new NotImplementedException(); }
		}

		bool IItem.IsUnmodified
		{
			get { throw new NotImplementedException(); }
		}

		string IItem.ItemClass
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		string IItem.LastModifiedName
		{
			get { throw new NotImplementedException(); }
		}

		DateTime IItem.LastModifiedTime
		{
			get { throw new NotImplementedException(); }
		}

		MimeContent IItem.MimeContent
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		FolderId IItem.ParentFolderId
		{
			get { throw new NotImplementedException(); }
		}

		DateTime IItem.ReminderDueBy
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		int IItem.ReminderMinutesBeforeStart
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		Melmeto.Messaging.Sensitivity IItem.Sensitivity
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		int IItem.Size
		{
			get { throw new NotImplementedException(); }
		}

		string IItem.Subject
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		string IItem.WebClientEditFormQueryString
		{
			get { throw new NotImplementedException(); }
		}

		string IItem.WebClientReadFormQueryString
		{
			get { throw new NotImplementedException(); }
		}

		IItem IItem.Copy(FolderId destinationFolderId)
		{
			throw new NotImplementedException();
		}

		IItem IItem.Copy(WellKnownFolderName destinationFolderName)
		{
			throw new NotImplementedException();
		}

		void IItem.Delete(DeleteMode deleteMode)
		{
			throw new NotImplementedException();
		}

		IItem IItem.Move(FolderId destinationFolderId)
		{
			throw new NotImplementedException();
		}

		IItem IItem.Move(WellKnownFolderName destinationFolderName)
		{
			throw new NotImplementedException();
		}

		bool IItem.RemoveExtendedProperty(PropertyDefinition propertyDefinition)
		{
			throw new NotImplementedException();
		}

		void IItem.SetExtendedProperty(PropertyDefinition propertyDefinition, object value)
		{
			throw new NotImplementedException();
		}

		void IItem.Save()
		{
			throw new NotImplementedException();
		}

		void IItem.Save(FolderId parentFolderId)
		{
			throw new NotImplementedException();
		}

		void IItem.Save(WellKnownFolderName parentFolderName)
		{
			throw new NotImplementedException();
		}

		void IItem.Update(ConflictResolutionMode conflictResolutionMode)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
