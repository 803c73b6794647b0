/*
 * Maps one stored suspicious message to a persistent object with its sender, recipients, size,
 * direction and quarantine flag. Its attachments are linked through a named association and are
 * aggregated, so they are deleted together with the message. The body text loads only when first
 * read. FileData returns the image of the message's first attachment, which that attachment loads
 * on demand.
 */
using System;
using System.Windows.Forms;
using DevExpress.Xpo;
using System.Drawing;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance
{
	public class SuspiciousMail : XPLiteObject
	{
		public SuspiciousMail(Session session) : base(session) { }

		int fID;
		[Key]
		public int ID
		{
			get { return fID; }
			set { SetPropertyValue<int>("ID", ref fID, value); }
		}

		DateTime fSentDate;
		// XPO uses UTC so translate back to local time for display.
		public DateTime SentDate
		{
			// ToLocalTime treats values of Unspecified kind as UTC. With a +2 hour offset, a
			// stored 12:00 therefore reads back as 14:00.
			get { return fSentDate.ToLocalTime(); }
			set { SetPropertyValue<DateTime>("SentDate", ref fSentDate, value); }
		}

		int fMailDirectionID;
		public int MailDirectionID
		{
			get { return fMailDirectionID; }
			set { SetPropertyValue<int>("MailDirectionID", ref fMailDirectionID, value); }
		}

		long fSize;
		public long Size
		{
			get { return fSize; }
			set { SetPropertyValue<long>("Size", ref fSize, value); }
		}

		string fFrom;
		public string From
		{
			get { return fFrom; }
			set { SetPropertyValue<string>("From", ref fFrom, value); }
		}

		string fRecipientList;
		public string RecipientList
		{
			get { return fRecipientList; }
			set { SetPropertyValue<string>("RecipientList", ref fRecipientList, value); }
		}

		string fSubject;
		public string Subject
		{
			get { return fSubject; }
			set { SetPropertyValue<string>("Subject", ref fSubject, value); }
		}

		int fAttachmentCount;
		public int AttachmentCount
		{
			get { return fAttachmentCount; }
			set { SetPropertyValue<int>("AttachmentCount", ref fAttachmentCount, value); }
		}

		bool fIsQuarantined;
		public bool IsQuarantined
		{
			get { return fIsQuarantined; }
			set { SetPropertyValue("IsQuarantined", ref fIsQuarantined, value); }
		}

		/// <summary>
		/// Delayed means the body is left out of the row query and fetched separately on first
		/// access.
		/// </summary>
		[Delayed]
		public string BodyText
		{
			get { return GetDelayedPropertyValue<string>("BodyText"); }
			set { SetDelayedPropertyValue<string>("BodyText", value); }
		}

		/// <summary>
		/// Despite its name, this field holds the attachment object rather than an integer key.
		/// </summary>
		SuspiciousMailAttachment firstAttachmentID;
		public SuspiciousMailAttachment FirstAttachmentID
		{
			get { return firstAttachmentID; }
			set { SetPropertyValue<SuspiciousMailAttachment>("FirstAttachmentID", ref firstAttachmentID, value); }
		}

		/// <summary>
		/// The association name must match the one on SuspiciousMailAttachment.SuspiciousMail.
		/// Aggregated makes deleting the mail delete its attachments too.
		/// </summary>
		[Association("SuspiciousMail-SuspiciousMailAttachment", typeof(SuspiciousMailAttachment)), Aggregated]
		public XPCollection Attachments
		{
			get { return GetCollection("Attachments"); }
		}

		[NonPersistent]
		public Image FileData
		{
			// Precondition: FirstAttachmentID must be set; if it is null, this throws
			// NullReferenceException.
			get { return FirstAttachmentID.FileData; }
		}
	}
}
